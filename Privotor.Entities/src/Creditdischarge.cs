/*
 * Maps the creditDischarge table: one discharge record for a client with an Autogenerado id,
 * mDate, an Int16 type, a float amount, a description, a tag and client_iduser. Nested T gives the
 * database column spellings, such as mDate for the Mdate property.
 */
using System;
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "creditDischarge" )]
	public class Creditdischarge
    	{
		private int idcreditdischarge;

		private DateTime mdate;

		private Int16 type;

		private float amount;

		private string description;

		private string tag;

		private string client_iduser;

		[Identificador(Autogenerado = true, Nombre = "idcreditDischarge")]
		public int Idcreditdischarge
		{
			get { return idcreditdischarge; }
			set { idcreditdischarge = value; }
		}

		public DateTime Mdate
		{
			get { return mdate; }
			set { mdate = value; }
		}

		/// <summary>
		/// Type is stored as a raw Int16 with no range check here; DischargeType declares Int16
		/// constants 0 to 3 of the same type, and any other number is accepted just as well.
		/// </summary>
		public Int16 Type
		{
			get { return type; }
			set { type = value; }
		}

		public float Amount
		{
			get { return amount; }
			set { amount = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		public string Client_iduser
		{
			get { return client_iduser; }
			set { client_iduser = value; }
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "creditDischarge";
			public static readonly int _Attributes = 7;
			public static readonly string Idcreditdischarge = "idcreditDischarge";
			public static readonly string Mdate = "mDate";
			public static readonly string Type = "type";
			public static readonly string Amount = "amount";
			public static readonly string Description = "description";
			public static readonly string Tag = "tag";
			public static readonly string Client_iduser = "client_iduser";
		}
	}
}
