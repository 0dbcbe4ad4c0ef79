/*
 * Maps the money table: a string idmoney, an updated timestamp, a name, a symbol and a float
 * modules value, with nested T listing the five columns.
 */
using System;
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "money" )]
	public class Money
    	{
		private string idmoney;

		private DateTime updated;

		private string name;

		private string symbol;

		private float modules;

		[Identificador(Nombre = "idmoney")]
		public string Idmoney
		{
			get { return idmoney; }
			set { idmoney = value; }
		}

		/// <summary>
		/// Updated also carries Identificador, so a row is addressed by idmoney together with the
		/// timestamp. Records with the same idmoney and a different Updated value are separate
		/// rows, and matching one means supplying both values.
		/// </summary>
		[Identificador(Nombre = "updated")]
		public DateTime Updated
		{
			get { return updated; }
			set { updated = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Symbol
		{
			get { return symbol; }
			set { symbol = value; }
		}

		public float Modules
		{
			get { return modules; }
			set { modules = value; }
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "money";
			public static readonly int _Attributes = 5;
			public static readonly string Idmoney = "idmoney";
			public static readonly string Updated = "updated";
			public static readonly string Name = "name";
			public static readonly string Symbol = "symbol";
			public static readonly string Modules = "modules";
		}
	}
}
