/*
 * Maps viewActiveOrders, which has the single int column idorder; the property carries no
 * Identificador and only stores the value.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("viewActiveOrders")]
	public partial class Viewactiveorders
	{
		public Viewactiveorders(){}
		public class T {
			public static readonly string _Name = "viewActiveOrders";
			public static readonly int _Attributes = 1;
			public static readonly string Idorder = "idorder";
		}
		private int idorder;
		public int Idorder { get{ return idorder; } set{ idorder = value; }}
	}
}
