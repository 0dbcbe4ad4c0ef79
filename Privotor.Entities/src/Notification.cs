/*
 * Maps the notification table: an Autogenerado id, a notifdate, Int16 viewed and type fields,
 * message and other strings, and a user_iduser. Nested T lists the seven columns in database
 * spelling.
 */
using System;
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "notification" )]
	public class Notification
    	{
		private int idnotification;

		/// <summary>
		/// Notifdate is a non-nullable DateTime and reads DateTime.MinValue until it is set.
		/// </summary>
		private DateTime notifdate;

		/// <summary>
		/// Viewed is an Int16, not a bool, and nothing here limits it to particular values; the
		/// code that writes the field decides what each number means.
		/// </summary>
		private Int16 viewed;

		private Int16 type;

		private string message;

		private string other;

		private string user_iduser;

		[Identificador(Autogenerado = true, Nombre = "idnotification")]
		public int Idnotification
		{
			get { return idnotification; }
			set { idnotification = value; }
		}

		public DateTime Notifdate
		{
			get { return notifdate; }
			set { notifdate = value; }
		}

		public Int16 Viewed
		{
			get { return viewed; }
			set { viewed = value; }
		}

		public Int16 Type
		{
			get { return type; }
			set { type = value; }
		}

		public string Message
		{
			get { return message; }
			set { message = value; }
		}

		public string Other
		{
			get { return other; }
			set { other = value; }
		}

		public string User_iduser
		{
			get { return user_iduser; }
			set { user_iduser = value; }
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "notification";
			public static readonly int _Attributes = 7;
			public static readonly string Idnotification = "idnotification";
			public static readonly string Notifdate = "notifdate";
			public static readonly string Viewed = "viewed";
			public static readonly string Type = "type";
			public static readonly string Message = "message";
			public static readonly string Other = "other";
			public static readonly string User_iduser = "user_iduser";
		}
	}
}
