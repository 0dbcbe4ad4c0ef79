using System;
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("transferFrom")]
	public partial class Transferfrom
	{
		public Transferfrom(){}
		public class T {
			public static readonly string _Name = "transferFrom";
			public static readonly int _Attributes = 6;
			public static readonly string Idtransferfrom = "idtransferFrom";
			public static readonly string Amount = "amount";
			public static readonly string Transferdate = "transferDate";
			public static readonly string Description = "description";
			public static readonly string Bank_idbank = "bank_idbank";
			public static readonly string Contador = "contador";
		}
		private int idtransferfrom;
		/// <summary>
		/// Amount is a float, so decimal amounts are held in binary floating point and may not
		/// match their decimal text exactly.
		/// </summary>
		private float amount;
		private DateTime transferdate;
		private string description;
		/// <summary>
		/// Bank_idbank defaults to 0 when not assigned.
		/// </summary>
		private int bank_idbank;
		private string contador;
		[Identificador(Autogenerado = true, Nombre = "idtransferFrom")]
		public int Idtransferfrom { get{ return idtransferfrom; } set{ idtransferfrom = value; }}
		public float Amount { get{ return amount; } set{ amount = value; }}
		public DateTime Transferdate { get{ return transferdate; } set{ transferdate = value; }}
		public string Description { get{ return description; } set{ description = value; }}
		public int Bank_idbank { get{ return bank_idbank; } set{ bank_idbank = value; }}
		public string Contador { get{ return contador; } set{ contador = value; }}
	}
}
