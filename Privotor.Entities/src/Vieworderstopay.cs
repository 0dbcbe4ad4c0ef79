/*
 * Maps viewOrdersToPay with its single int column idorder, held in a plain get/set property with
 * no Identificador.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("viewOrdersToPay")]
	public partial class Vieworderstopay
	{
		public Vieworderstopay(){}
		public class T {
			public static readonly string _Name = "viewOrdersToPay";
			public static readonly int _Attributes = 1;
			public static readonly string Idorder = "idorder";
		}
		private int idorder;
		public int Idorder { get{ return idorder; } set{ idorder = value; }}
	}
}
