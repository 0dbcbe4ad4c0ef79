using System;
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("user_history")]
	public partial class User_history
	{
		public User_history(){}
		public class T {
			public static readonly string _Name = "user_history";
			public static readonly int _Attributes = 6;
			public static readonly string Idhistory = "idhistory";
			public static readonly string M_type = "m_type";
			public static readonly string M_date = "m_date";
			public static readonly string Message = "message";
			public static readonly string Data = "data";
			public static readonly string Iduser = "iduser";
		}
		private long idhistory;
		private short m_type;
		private DateTime m_date;
		private string message;
		/// <summary>
		/// Data and Message are plain strings with no length or format check in their properties.
		/// </summary>
		private string data;
		private string iduser;
		[Identificador(Autogenerado = true, Nombre = "idhistory")]
		public long Idhistory { get{ return idhistory; } set{ idhistory = value; }}
		public short M_type { get{ return m_type; } set{ m_type = value; }}
		public DateTime M_date { get{ return m_date; } set{ m_date = value; }}
		public string Message { get{ return message; } set{ message = value; }}
		public string Data { get{ return data; } set{ data = value; }}
		public string Iduser { get{ return iduser; } set{ iduser = value; }}
	}
}
