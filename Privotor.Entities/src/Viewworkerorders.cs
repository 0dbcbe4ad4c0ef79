/*
 * Holds viewWorkerOrders rows with an int id and an int orders value, both plain get/set
 * properties with no Identificador; T lists the two names.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("viewWorkerOrders")]
	public partial class Viewworkerorders
	{
		public Viewworkerorders(){}
		public class T {
			public static readonly string _Name = "viewWorkerOrders";
			public static readonly int _Attributes = 2;
			public static readonly string Id = "id";
			public static readonly string Orders = "orders";
		}
		private int id;
		private int orders;
		public int Id { get{ return id; } set{ id = value; }}
		public int Orders { get{ return orders; } set{ orders = value; }}
	}
}
