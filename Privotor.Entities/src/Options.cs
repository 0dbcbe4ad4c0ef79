/*
 * Maps the options table as keyed settings: a string idoption identifier, its valor and a
 * description, with nested T holding the three column names.
 */
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "options" )]
	public class Options
    	{
		private string idoption;

		/// <summary>
		/// Valor is a string, so a numeric or boolean option has to be converted by the code that
		/// reads it.
		/// </summary>
		private string valor;

		private string description;

		[Identificador(Nombre = "idoption")]
		public string Idoption
		{
			get { return idoption; }
			set { idoption = value; }
		}

		public string Valor
		{
			get { return valor; }
			set { valor = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "options";
			public static readonly int _Attributes = 3;
			public static readonly string Idoption = "idoption";
			public static readonly string Valor = "valor";
			public static readonly string Description = "description";
		}
	}
}
