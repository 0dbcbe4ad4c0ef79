using System;
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("transferTo")]
	public partial class Transferto
	{
		public Transferto(){}
		public class T {
			public static readonly string _Name = "transferTo";
			public static readonly int _Attributes = 6;
			public static readonly string Idtransfer = "idtransfer";
			public static readonly string Amount = "amount";
			public static readonly string Transferdate = "transferDate";
			public static readonly string Description = "description";
			public static readonly string Transferfile = "transferFile";
			public static readonly string Idworker = "idworker";
		}
        #region Variables,Propiedades Y Metodos [transferTo]
		/// <summary>
		/// Joins date, amount and description with " - ". For example, an amount of 150 and the
		/// description "fee" give the date as dd/MM/yyyy followed by " - $150 - fee". The $ is
		/// literal text, and the date separator and number format follow the current culture.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0:dd/MM/yyyy} - ${1} - {2}",Transferdate,Amount,Description);
		}
        #endregion
		private int idtransfer;
		private float amount;
		private DateTime transferdate;
		private string description;
		private string transferfile;
		private string idworker;
		[Identificador(Autogenerado = true, Nombre = "idtransfer")]
		public int Idtransfer { get{ return idtransfer; } set{ idtransfer = value; }}
		public float Amount { get{ return amount; } set{ amount = value; }}
		public DateTime Transferdate { get{ return transferdate; } set{ transferdate = value; }}
		public string Description { get{ return description; } set{ description = value; }}
		public string Transferfile { get{ return transferfile; } set{ transferfile = value; }}
		public string Idworker { get{ return idworker; } set{ idworker = value; }}
	}
}
