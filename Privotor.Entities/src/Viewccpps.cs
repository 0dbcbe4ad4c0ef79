/*
 * Maps viewCCPPS with two int columns, idorder and worker; here worker is an int, whereas
 * Viewccitems and Vieworderworkers hold it as a string.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("viewCCPPS")]
	public partial class Viewccpps
	{
		public Viewccpps(){}
		public class T {
			public static readonly string _Name = "viewCCPPS";
			public static readonly int _Attributes = 2;
			public static readonly string Idorder = "idorder";
			public static readonly string Worker = "worker";
		}
		private int idorder;
		private int worker;
		public int Idorder { get{ return idorder; } set{ idorder = value; }}
		public int Worker { get{ return worker; } set{ worker = value; }}
	}
}
