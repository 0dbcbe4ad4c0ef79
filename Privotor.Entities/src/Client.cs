/*
 * Maps the client table with an Autogenerado identifier idclient and three string columns: name,
 * contador and folder. Nested T lists the four column names as constants.
 */
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "client" )]
	public class Client
    	{
		private int idclient;

		private string name;

		private string contador;

		private string folder;

		[Identificador(Autogenerado = true, Nombre = "idclient")]
		public int Idclient
		{
			get { return idclient; }
			set { idclient = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Contador
		{
			get { return contador; }
			set { contador = value; }
		}

		public string Folder
		{
			get { return folder; }
			set { folder = value; }
		}

		/// <summary>
		/// Returns only Name, so anything that displays the object as text shows the client name; a
		/// null Name makes this return null.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "client";
			public static readonly int _Attributes = 4;
			public static readonly string Idclient = "idclient";
			public static readonly string Name = "name";
			public static readonly string Contador = "contador";
			public static readonly string Folder = "folder";
		}
	}
}
