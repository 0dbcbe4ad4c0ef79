using System;
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("user_feedback")]
	public partial class User_feedback
	{
		public User_feedback(){}
		public class T {
			public static readonly string _Name = "user_feedback";
			public static readonly int _Attributes = 4;
			public static readonly string Idfeedback = "idfeedback";
			public static readonly string M_date = "m_date";
			public static readonly string Message = "message";
			public static readonly string User_iduser = "user_iduser";
		}
		private long idfeedback;
		/// <summary>
		/// Stays DateTime.MinValue until a date is assigned.
		/// </summary>
		private DateTime m_date;
		private string message;
		private string user_iduser;
		[Identificador(Autogenerado = true, Nombre = "idfeedback")]
		public long Idfeedback { get{ return idfeedback; } set{ idfeedback = value; }}
		public DateTime M_date { get{ return m_date; } set{ m_date = value; }}
		public string Message { get{ return message; } set{ message = value; }}
		public string User_iduser { get{ return user_iduser; } set{ user_iduser = value; }}
	}
}
