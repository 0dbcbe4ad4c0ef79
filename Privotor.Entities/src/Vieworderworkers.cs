/*
 * Holds vieworderworkers rows pairing an int idorder with a string worker; the table name here is
 * all lowercase, unlike the other view names.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("vieworderworkers")]
	public partial class Vieworderworkers
	{
		public Vieworderworkers(){}
		public class T {
			public static readonly string _Name = "vieworderworkers";
			public static readonly int _Attributes = 2;
			public static readonly string Idorder = "idorder";
			public static readonly string Worker = "worker";
		}
		private int idorder;
		private string worker;
		public int Idorder { get{ return idorder; } set{ idorder = value; }}
		public string Worker { get{ return worker; } set{ worker = value; }}
	}
}
