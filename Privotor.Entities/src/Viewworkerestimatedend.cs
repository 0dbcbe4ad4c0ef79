/*
 * Maps viewWorkerEstimatedEnd with two int columns, worker and estimatedDate. Estimateddate is
 * typed int rather than DateTime, so any date reaches this class only as a number.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("viewWorkerEstimatedEnd")]
	public partial class Viewworkerestimatedend
	{
		public Viewworkerestimatedend(){}
		public class T {
			public static readonly string _Name = "viewWorkerEstimatedEnd";
			public static readonly int _Attributes = 2;
			public static readonly string Worker = "worker";
			public static readonly string Estimateddate = "estimatedDate";
		}
		private int worker;
		private int estimateddate;
		public int Worker { get{ return worker; } set{ worker = value; }}
		public int Estimateddate { get{ return estimateddate; } set{ estimateddate = value; }}
	}
}
