/*
 * Maps the erp_module table: an Autogenerado idmodule, a name, a float cost and an enabled flag,
 * with nested T mirroring the four column names.
 */
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "erp_module" )]
	public class Erp_module
    	{
		private int idmodule;

		private string name;

		private float cost;

		private bool enabled;

		[Identificador(Autogenerado = true, Nombre = "idmodule")]
		public int Idmodule
		{
			get { return idmodule; }
			set { idmodule = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Cost is a single-precision float, so decimal amounts are rounded, e.g. 0.1 is held as
		/// about 0.100000001.
		/// </summary>
		public float Cost
		{
			get { return cost; }
			set { cost = value; }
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

			public static readonly string _Name = "erp_module";
			public static readonly int _Attributes = 4;
			public static readonly string Idmodule = "idmodule";
			public static readonly string Name = "name";
			public static readonly string Cost = "cost";
			public static readonly string Enabled = "enabled";
		}
	}
}
