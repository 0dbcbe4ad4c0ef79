/*
 * Maps the extra table, which stores a string value for each pair of idextra and user_iduser.
 */
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "extra" )]
	public class Extra
    	{
		private string idextra;

		private string value;

		private string user_iduser;

		[Identificador(Nombre = "idextra")]
		public string Idextra
		{
			get { return idextra; }
			set { idextra = value; }
		}

		public string Value
		{
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Both Idextra and User_iduser carry Identificador, so a row is addressed by the pair, and
		/// the same idextra can appear once for each user.
		/// </summary>
		[Identificador(Nombre = "user_iduser")]
		public string User_iduser
		{
			get { return user_iduser; }
			set { user_iduser = value; }
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "extra";
			public static readonly int _Attributes = 3;
			public static readonly string Idextra = "idextra";
			public static readonly string Value = "value";
			public static readonly string User_iduser = "user_iduser";
		}
	}
}
