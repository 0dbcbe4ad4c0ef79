/*
 * Maps the contador table, addressed by the string user_iduser, with cuit, a float money value,
 * folder, a confirmed flag and a nacimiento date. Name is a display value that IgnorarAtributo
 * keeps out of persistence, and ToString joins it to the user id. Nested T lists only the six
 * persisted columns, so Name is absent and _Attributes is 6.
 */
using System;
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "contador" )]
	public class Contador
    	{
		private string user_iduser;

		private string cuit;

		private float money;

		private string folder;

		private bool confirmed;

		/// <summary>
		/// Nacimiento is a non-nullable DateTime and reads DateTime.MinValue until it is set.
		/// </summary>
		private DateTime nacimiento;

		[Identificador(Nombre = "user_iduser")]
		public string User_iduser
		{
			get { return user_iduser; }
			set { user_iduser = value; }
		}

		public string Cuit
		{
			get { return cuit; }
			set { cuit = value; }
		}

		public float Money
		{
			get { return money; }
			set { money = value; }
		}

		public string Folder
		{
			get { return folder; }
			set { folder = value; }
		}

		public bool Confirmed
		{
			get { return confirmed; }
			set { confirmed = value; }
		}

		public DateTime Nacimiento
		{
			get { return nacimiento; }
			set { nacimiento = value; }
		}
		
		string name;
		/// <summary>
		/// Texto auxiliar que contiene el nombre del usuario, este campo no
		/// se envía a la base de datos.
		/// </summary>
		[IgnorarAtributo]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public override string ToString()
		{
			// A null Name is concatenated as an empty string, e.g. user id "u1" with no name gives
			// "u1 - ".
			return User_iduser + " - " + Name;
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "contador";
			public static readonly int _Attributes = 6;
			public static readonly string User_iduser = "user_iduser";
			public static readonly string Cuit = "cuit";
			public static readonly string Money = "money";
			public static readonly string Folder = "folder";
			public static readonly string Confirmed = "confirmed";
			public static readonly string Nacimiento = "nacimiento";
		}
	}
}
