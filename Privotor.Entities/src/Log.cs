/*
 * Maps the log table: an Autogenerado long id, a logType string, a logDate, the message and a
 * user_iduser. Nested T keeps the database spelling of the columns, e.g. logType and logDate with
 * capitals.
 */
using System;
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "log" )]
	public class Log
    	{
		/// <summary>
		/// The id is a long, while the other Autogenerado ids in these entities are int.
		/// </summary>
		private long idlog;

		private string logtype;

		private DateTime logdate;

		private string message;

		private string user_iduser;

		[Identificador(Autogenerado = true, Nombre = "idlog")]
		public long Idlog
		{
			get { return idlog; }
			set { idlog = value; }
		}

		public string Logtype
		{
			get { return logtype; }
			set { logtype = value; }
		}

		public DateTime Logdate
		{
			get { return logdate; }
			set { logdate = value; }
		}

		public string Message
		{
			get { return message; }
			set { message = value; }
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

			public static readonly string _Name = "log";
			public static readonly int _Attributes = 5;
			public static readonly string Idlog = "idlog";
			public static readonly string Logtype = "logType";
			public static readonly string Logdate = "logDate";
			public static readonly string Message = "message";
			public static readonly string User_iduser = "user_iduser";
		}
	}
}
