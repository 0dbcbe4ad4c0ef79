/*
 * Maps the creditCharge table: one charge with an Autogenerado id, its date, a float amount, an
 * image string and two user-id strings, client_iduser and user_charger. Nested T holds the column
 * names in their database spelling, which differs in case from the property names, e.g. Chargedate
 * maps to chargeDate.
 */
using System;
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "creditCharge" )]
	public class Creditcharge
    	{
		private int idcreditcharge;

		private DateTime chargedate;

		private float amount;

		private string image;

		private string client_iduser;

		private string user_charger;

		/// <summary>
		/// The identifier name has a capital C (idcreditCharge), matching T.Idcreditcharge rather
		/// than the property's casing.
		/// </summary>
		[Identificador(Autogenerado = true, Nombre = "idcreditCharge")]
		public int Idcreditcharge
		{
			get { return idcreditcharge; }
			set { idcreditcharge = value; }
		}

		public DateTime Chargedate
		{
			get { return chargedate; }
			set { chargedate = value; }
		}

		public float Amount
		{
			get { return amount; }
			set { amount = value; }
		}

		public string Image
		{
			get { return image; }
			set { image = value; }
		}

		public string Client_iduser
		{
			get { return client_iduser; }
			set { client_iduser = value; }
		}

		public string User_charger
		{
			get { return user_charger; }
			set { user_charger = value; }
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "creditCharge";
			public static readonly int _Attributes = 6;
			public static readonly string Idcreditcharge = "idcreditCharge";
			public static readonly string Chargedate = "chargeDate";
			public static readonly string Amount = "amount";
			public static readonly string Image = "image";
			public static readonly string Client_iduser = "client_iduser";
			public static readonly string User_charger = "user_charger";
		}
	}
}
