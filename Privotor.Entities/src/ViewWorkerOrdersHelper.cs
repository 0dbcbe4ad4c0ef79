/*
 * Holds one row of viewWorkerOrdersHelper, named through PhantomDb's Tabla attribute, as an id and
 * an order number; the nested T class repeats the table and column names as strings.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
    [Tabla("viewWorkerOrdersHelper")]
    public class Viewworkerordershelper
    {
        private int id;
        private int order;

        public int Id { get { return id; } set { id = value; } }
        public int Order { get { return order; } set { order = value; } }

        public class T
        {
            public static readonly string _Name = "viewWorkerOrdersHelper";
            /// <summary>
            /// Counts the mapped columns, id and order.
            /// </summary>
            public static readonly int _Attributes = 2;
            public static readonly string Id = "id";
            public static readonly string Order = "order";
        }
    }
}
