/*
 * Maps the bank table: an idbank identifier flagged Autogenerado, a name and an enabled flag.
 * Nested T holds the same table and column names as string constants, with _Attributes counting
 * the three mapped columns.
 */
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "bank" )]
	public class Bank
    	{
		private int idbank;

		private string name;

		private bool enabled;

		[Identificador(Autogenerado = true, Nombre = "idbank")]
		public int Idbank
		{
			get { return idbank; }
			set { idbank = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "bank";
			public static readonly int _Attributes = 3;
			public static readonly string Idbank = "idbank";
			public static readonly string Name = "name";
			public static readonly string Enabled = "enabled";
		}
	}
}
