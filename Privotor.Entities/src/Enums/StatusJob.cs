/*
 * Turns an OrderItemStatus into its Spanish display label.
 */
using System;

namespace Privotor.Entities.Enums
{
    public static class StatusJob
    {
        //Retorna un String asociado con el estado de una tarea de un pedido.
        public static String ToString(OrderItemStatus order)
        {
            // Only four states have labels. Any other value, such as an undefined integer cast to
            // the enum, reaches default and throws a plain Exception, so callers that display
            // stored numbers must expect it.
            switch(order)
            {
                case OrderItemStatus.Unassigned:
                    return("Sin asignar");
                case OrderItemStatus.Unstarted:
                    return("Asignada");
                case OrderItemStatus.Working:
                    return("Trabajando");
                case OrderItemStatus.Finished:
                    return("Finalizado");
                default:
                    throw new Exception("Estado desconocido");
            }
        }
    }
}
