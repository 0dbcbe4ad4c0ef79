/*
 * Maps one order row: lifecycle dates from creation through client acceptance, a period date, an
 * Int16 status, module values, notes, the client id and a supervisor. The class only holds data,
 * and nothing in it changes the status or stamps dates. Tag is an in-memory slot kept out of
 * persistence, and nested T lists the sixteen persisted columns in database spelling.
 */
using System;
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	/// <summary>
	/// The table name is backtick-quoted because ORDER is an SQL keyword; T._Name repeats the
	/// quoted form, so queries built from it keep the quoting.
	/// </summary>
	[Tabla( "`order`" )]
	public class Order
    	{
		private int idorder;

		private DateTime creationdate;

		private DateTime opendate;

		/// <summary>
		/// All the date fields are non-nullable DateTime, so an unset date reads as
		/// DateTime.MinValue rather than null.
		/// </summary>
		private DateTime closedate;

		private DateTime accepteddate;

		private DateTime estimateddate;

		private DateTime clientaccepteddate;

		/// <summary>
		/// Statuss holds the status as an Int16, while StatusOrder.ToString takes an OrderStatus,
		/// so the value is cast first, e.g. StatusOrder.ToString((OrderStatus)order.Statuss).
		/// </summary>
		private Int16 statuss;

		private float modulevalue;

		private DateTime perioddate;

		private string notes;

		private string colabnotes;

		/// <summary>
		/// Client_idclient is an int, the same type as Client.Idclient.
		/// </summary>
		private int client_idclient;

		private string supervisor;

        private float modulevalue2;

        private float conformedvalue;

		[Identificador(Autogenerado = true, Nombre = "idorder")]
		public int Idorder
		{
			get { return idorder; }
			set { idorder = value; }
		}

		public DateTime Creationdate
		{
			get { return creationdate; }
			set { creationdate = value; }
		}

		public DateTime Opendate
		{
			get { return opendate; }
			set { opendate = value; }
		}

		public DateTime Closedate
		{
			get { return closedate; }
			set { closedate = value; }
		}

		public DateTime Accepteddate
		{
			get { return accepteddate; }
			set { accepteddate = value; }
		}

		public DateTime Estimateddate
		{
			get { return estimateddate; }
			set { estimateddate = value; }
		}

		public DateTime Clientaccepteddate
		{
			get { return clientaccepteddate; }
			set { clientaccepteddate = value; }
		}

		public Int16 Statuss
		{
			get { return statuss; }
			set { statuss = value; }
		}

		/// <summary>
		/// Valor del módulo en Pesos para los módulos de lista 1
		/// </summary>
		public float Modulevalue
		{
			get { return modulevalue; }
			set { modulevalue = value; }
		}

		public DateTime Perioddate
		{
			get { return perioddate; }
			set { perioddate = value; }
		}

		public string Notes
		{
			get { return notes; }
			set { notes = value; }
		}

		public string Colabnotes
		{
			get { return colabnotes; }
			set { colabnotes = value; }
		}

		public int Client_idclient
		{
			get { return client_idclient; }
			set { client_idclient = value; }
		}

		public string Supervisor
		{
			get { return supervisor; }
			set { supervisor = value; }
		}
        
        /// <summary>
        /// Valor del módulo 2
        /// </summary>
		public float Modulevalue2
		{
			get { return modulevalue2; }
			set { modulevalue2 = value; }
		}

		public float Conformedvalue
		{
			get { return conformedvalue; }
			set { conformedvalue = value; }
		}

		/// <summary>
		/// Campo auxiliar para el programa, no se guarda en la base
		/// </summary>
		[IgnorarAtributo]
		public object Tag { get; set; }

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "`order`";
			/// <summary>
			/// Sixteen counts the persisted properties; Tag is not among them.
			/// </summary>
			public static readonly int _Attributes = 16;
			public static readonly string Idorder = "idorder";
			public static readonly string Creationdate = "creationDate";
			public static readonly string Opendate = "openDate";
			public static readonly string Closedate = "closeDate";
			public static readonly string Accepteddate = "acceptedDate";
			public static readonly string Estimateddate = "estimatedDate";
			public static readonly string Clientaccepteddate = "clientAcceptedDate";
			public static readonly string Statuss = "statuss";
			public static readonly string Modulevalue = "moduleValue";
			public static readonly string Perioddate = "periodDate";
			public static readonly string Notes = "notes";
			public static readonly string Colabnotes = "colabNotes";
			public static readonly string Client_idclient = "client_idclient";
			public static readonly string Supervisor = "supervisor";
			public static readonly string Modulevalue2 = "moduleValue2";
			public static readonly string Conformedvalue = "conformedvalue";

		}
	}
}
