/*
 * Holds a viewCCItems row: the int idorder, the string worker and the float cost. T lists those
 * three and _Attributes is 3, while Cdate is a fourth DateTime property with no entry in T.
 */
using System;
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("viewCCItems")]
	public partial class Viewccitems
	{
		public Viewccitems(){}
		public class T {
			public static readonly string _Name = "viewCCItems";
			public static readonly int _Attributes = 3;
			public static readonly string Idorder = "idorder";
			public static readonly string Worker = "worker";
			public static readonly string Cost = "cost";
		}
		private int idorder;
		private string worker;
		private float cost;
		/// <summary>
		/// Cdate stays DateTime.MinValue until set.
		/// </summary>
		private DateTime cdate;
		public int Idorder { get{ return idorder; } set{ idorder = value; }}
		public string Worker { get{ return worker; } set{ worker = value; }}
		public float Cost { get{ return cost; } set{ cost = value; }}
		public DateTime Cdate { get{ return cdate; } set{ cdate = value; }}
	}
}
