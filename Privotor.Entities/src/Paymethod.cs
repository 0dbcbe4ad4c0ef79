/*
 * Holds one row of the paymethod table as a plain data object: each column has a private backing
 * field and a get/set property that only reads or writes it, and the nested T class gives the
 * column names as strings. Idpaymethod, a string, is the one property marked with Identificador.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("paymethod")]
	public partial class Paymethod
	{
		public Paymethod(){}
		/// <summary>
		/// These name strings are used in place of literals; _Attributes is 6, matching the six
		/// column constants and the six properties below.
		/// </summary>
		public class T {
			public static readonly string _Name = "paymethod";
			public static readonly int _Attributes = 6;
			public static readonly string Idpaymethod = "idpaymethod";
			public static readonly string Description = "description";
			public static readonly string Url = "url";
			public static readonly string Payurl = "payurl";
			public static readonly string Validator = "validator";
			public static readonly string Enabled = "enabled";
		}
		private string idpaymethod;
		private string description;
		private string url;
		private string payurl;
		private string validator;
		private bool enabled;
		[Identificador(Nombre = "idpaymethod")]
		public string Idpaymethod { get{ return idpaymethod; } set{ idpaymethod = value; }}
		public string Description { get{ return description; } set{ description = value; }}
		public string Url { get{ return url; } set{ url = value; }}
		public string Payurl { get{ return payurl; } set{ payurl = value; }}
		public string Validator { get{ return validator; } set{ validator = value; }}
		public bool Enabled { get{ return enabled; } set{ enabled = value; }}
	}
}
