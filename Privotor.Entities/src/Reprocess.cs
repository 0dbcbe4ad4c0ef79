using System;
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("reprocess")]
	public partial class Reprocess
	{
		public Reprocess(){}
		public class T {
			public static readonly string _Name = "reprocess";
			public static readonly int _Attributes = 6;
			public static readonly string Idreprocess = "idreprocess";
			public static readonly string Reprocessdate = "reprocessDate";
			public static readonly string Description = "description";
			public static readonly string Statuss = "statuss";
			public static readonly string Respuesta = "respuesta";
			public static readonly string Order_idorder = "order_idorder";
		}
		private int idreprocess;
		private DateTime reprocessdate;
		private string description;
		/// <summary>
		/// Statuss is a short, so it holds values from -32768 to 32767; no meaning for any value is
		/// defined here.
		/// </summary>
		private short statuss;
		private string respuesta;
		private int order_idorder;
		[Identificador(Autogenerado = true, Nombre = "idreprocess")]
		public int Idreprocess { get{ return idreprocess; } set{ idreprocess = value; }}
		public DateTime Reprocessdate { get{ return reprocessdate; } set{ reprocessdate = value; }}
		public string Description { get{ return description; } set{ description = value; }}
		public short Statuss { get{ return statuss; } set{ statuss = value; }}
		public string Respuesta { get{ return respuesta; } set{ respuesta = value; }}
		public int Order_idorder { get{ return order_idorder; } set{ order_idorder = value; }}
	}
}
