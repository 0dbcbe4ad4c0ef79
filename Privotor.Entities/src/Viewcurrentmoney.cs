/*
 * Maps viewCurrentMoney with two int columns, m_idmoney and m_updated, exposed as M_idmoney and
 * M_updated. M_updated is an int here, while Payrequest keeps Money_updated as a DateTime.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("viewCurrentMoney")]
	public partial class Viewcurrentmoney
	{
		public Viewcurrentmoney(){}
		public class T {
			public static readonly string _Name = "viewCurrentMoney";
			public static readonly int _Attributes = 2;
			public static readonly string M_idmoney = "m_idmoney";
			public static readonly string M_updated = "m_updated";
		}
		private int m_idmoney;
		private int m_updated;
		public int M_idmoney { get{ return m_idmoney; } set{ m_idmoney = value; }}
		public int M_updated { get{ return m_updated; } set{ m_updated = value; }}
	}
}
