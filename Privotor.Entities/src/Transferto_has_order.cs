/*
 * Links a transfer to an order with the two int ids transferTo_idtransfer and order_idorder, both
 * marked with Identificador, plus a float Amount for each link. T spells the column names in the
 * same mixed case as the table name transferTo_has_order.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("transferTo_has_order")]
	public partial class Transferto_has_order
	{
		public Transferto_has_order(){}
		public class T {
			public static readonly string _Name = "transferTo_has_order";
			public static readonly int _Attributes = 3;
			public static readonly string Transferto_idtransfer = "transferTo_idtransfer";
			public static readonly string Order_idorder = "order_idorder";
			public static readonly string Amount = "amount";
		}
		private int transferto_idtransfer;
		private int order_idorder;
		private float amount;
		[Identificador(Nombre = "transferTo_idtransfer")]
		public int Transferto_idtransfer { get{ return transferto_idtransfer; } set{ transferto_idtransfer = value; }}
		[Identificador(Nombre = "order_idorder")]
		public int Order_idorder { get{ return order_idorder; } set{ order_idorder = value; }}
		public float Amount { get{ return amount; } set{ amount = value; }}
	}
}
