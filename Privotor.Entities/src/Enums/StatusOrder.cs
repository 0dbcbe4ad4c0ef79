/*
 * Gives Spanish labels to OrderStatus values and wraps them for list display. StatusOrder.ToString
 * maps each of seven statuses to a label. ComboOrderStatus pairs a status's integer with that
 * label, which it computes once in its constructor. GetComboOrderStatus builds one wrapper per
 * status, so a list can show the labels while code reads back Value.
 */
using System;

namespace Privotor.Entities.Enums
{
    public static class StatusOrder
    {
        //Retorna un String asociado con el estado del pedido
        public static String ToString(OrderStatus order)
        {
            switch(order)
            {
                case OrderStatus.Accepted:
                    return("Supervisada");
                case OrderStatus.Archived:
                    return("Conformada");
                case OrderStatus.Closed:
                    return("Cerrada");
                case OrderStatus.Openned:
                    return("Abierta");
                case OrderStatus.Rejected:
                    return("Rechazada");
                case OrderStatus.Waiting:
                    return("En espera");
                case OrderStatus.Payed:
                            return ("Liquidada");
                // An unmapped value throws, so constructing ComboOrderStatus with such an integer
                // throws as well.
                default:
                    throw new Exception("Estado desconocido");
            }
        }

    }

    //Hago este objeto para poder listar todos los estados de pedido posibles. 
    public class ComboOrderStatus
    {
        private string name;
        private int value;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }

        //Constructor
        public ComboOrderStatus(int value)
        {
            this.value = value;
            // Name is fixed here; setting Value later does not refresh it, so the two can drift
            // apart.
            this.name = StatusOrder.ToString((OrderStatus)value); 
        }

        public override string ToString()
        {
            return this.name;
        }

        //Retorna un listado de todos los estados de pedido posibles
        public static Object[] GetComboOrderStatus()
        {
            // The array order sets the display order. Returning the array as Object[] relies on
            // array covariance, so storing anything other than a ComboOrderStatus into the result
            // throws ArrayTypeMismatchException.
            var orders = new ComboOrderStatus[] 
            {
                new ComboOrderStatus((int)OrderStatus.Accepted),
                new ComboOrderStatus((int)OrderStatus.Archived),
                new ComboOrderStatus((int)OrderStatus.Closed),
                new ComboOrderStatus((int)OrderStatus.Openned),
                new ComboOrderStatus((int)OrderStatus.Rejected),
                new ComboOrderStatus((int)OrderStatus.Waiting),
                new ComboOrderStatus((int)OrderStatus.Payed)
            };

            return orders;
        }
    }

}
