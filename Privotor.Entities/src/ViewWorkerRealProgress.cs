/*
 * Holds one row of viewWorkerRealProgress, named through PhantomDb's Tabla attribute, as an id and
 * an integer percent; the nested T class gives table and column names as strings.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
    [Tabla("viewWorkerRealProgress")]
    public class Viewworkerrealprogress
    {
        private int id;
        private int percent;
        
        public int Id { get { return id; } set { id = value; } }
        public int Percent { get { return percent; } set { percent = value; } }

        public class T
        {
            public static readonly string _Name = "viewWorkerRealProgress";
            /// <summary>
            /// Counts the mapped columns, id and percent.
            /// </summary>
            public static readonly int _Attributes = 2;
            public static readonly string Id = "id";
            public static readonly string Percent = "percent";
        }
    }
}
