/*
 * Carries one viewFindErrors row of seven int columns: the order, order item and job ids, amount,
 * fixamount, and the columns job-amount and job-fixamount. None of the properties carries
 * Identificador.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("viewFindErrors")]
	public partial class Viewfinderrors
	{
		public Viewfinderrors(){}
		public class T {
			public static readonly string _Name = "viewFindErrors";
			public static readonly int _Attributes = 7;
			public static readonly string Idorder = "idorder";
			public static readonly string Idorderitem = "idorderItem";
			public static readonly string Idjob = "idjob";
			public static readonly string Amount = "amount";
			/// <summary>
			/// These two column strings keep the hyphen, while the properties Job_amount and
			/// Job_fixamount use underscores, so the exact column spelling appears only in these T
			/// strings.
			/// </summary>
			public static readonly string Job_amount = "job-amount";
			public static readonly string Fixamount = "fixamount";
			public static readonly string Job_fixamount = "job-fixamount";
		}
		private int idorder;
		private int idorderitem;
		private int idjob;
		private int amount;
		private int job_amount;
		private int fixamount;
		private int job_fixamount;
		public int Idorder { get{ return idorder; } set{ idorder = value; }}
		public int Idorderitem { get{ return idorderitem; } set{ idorderitem = value; }}
		public int Idjob { get{ return idjob; } set{ idjob = value; }}
		public int Amount { get{ return amount; } set{ amount = value; }}
		public int Job_amount { get{ return job_amount; } set{ job_amount = value; }}
		public int Fixamount { get{ return fixamount; } set{ fixamount = value; }}
		public int Job_fixamount { get{ return job_fixamount; } set{ job_fixamount = value; }}
	}
}
