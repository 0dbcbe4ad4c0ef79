/*
 * Holds one row of viewWorkerTotalItems, named through PhantomDb's Tabla attribute, as an id and
 * an item count; the nested T class gives table and column names as strings.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
    [Tabla("viewWorkerTotalItems")]
    public class Viewworkertotalitems
    {
        private int id;
        private int items;

        public int Id { get { return id; } set { id = value; } }
        public int Items { get { return items; } set { items = value; } }

        public class T
        {
            public static readonly string _Name = "viewWorkerTotalItems";
            /// <summary>
            /// Counts the mapped columns, id and items.
            /// </summary>
            public static readonly int _Attributes = 2;
            public static readonly string Id = "id";
            public static readonly string Items = "items";
        }
    }
}
