/*
 * Represents one rejectedorder row: an int Order_idorder marked with Identificador, a message, a
 * rejection date and a string user id. The date column is spelled rejectedDate in T, while the
 * field and property names are all lowercase.
 */
using System;
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("rejectedorder")]
	public partial class Rejectedorder
	{
		public Rejectedorder(){}
		public class T {
			public static readonly string _Name = "rejectedorder";
			public static readonly int _Attributes = 4;
			public static readonly string Order_idorder = "order_idorder";
			public static readonly string Message = "message";
			public static readonly string Rejecteddate = "rejectedDate";
			public static readonly string User_iduser = "user_iduser";
		}
		private int order_idorder;
		private string message;
		/// <summary>
		/// Defaults to DateTime.MinValue when never set.
		/// </summary>
		private DateTime rejecteddate;
		private string user_iduser;
		[Identificador(Nombre = "order_idorder")]
		public int Order_idorder { get{ return order_idorder; } set{ order_idorder = value; }}
		public string Message { get{ return message; } set{ message = value; }}
		public DateTime Rejecteddate { get{ return rejecteddate; } set{ rejecteddate = value; }}
		public string User_iduser { get{ return user_iduser; } set{ user_iduser = value; }}
	}
}
