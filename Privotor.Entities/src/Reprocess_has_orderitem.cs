/*
 * Links a reprocess to an order item through two int columns, both marked with Identificador, and
 * nothing else; T gives the table and column names in their camel-case spellings such as
 * orderItem_idorderItem.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("reprocess_has_orderItem")]
	public partial class Reprocess_has_orderitem
	{
		public Reprocess_has_orderitem(){}
		public class T {
			public static readonly string _Name = "reprocess_has_orderItem";
			public static readonly int _Attributes = 2;
			public static readonly string Reprocess_idreprocess = "reprocess_idreprocess";
			public static readonly string Orderitem_idorderitem = "orderItem_idorderItem";
		}
		/// <summary>
		/// Both ids default to 0 until assigned.
		/// </summary>
		private int reprocess_idreprocess;
		private int orderitem_idorderitem;
		[Identificador(Nombre = "reprocess_idreprocess")]
		public int Reprocess_idreprocess { get{ return reprocess_idreprocess; } set{ reprocess_idreprocess = value; }}
		[Identificador(Nombre = "orderItem_idorderItem")]
		public int Orderitem_idorderitem { get{ return orderitem_idorderitem; } set{ orderitem_idorderitem = value; }}
	}
}
