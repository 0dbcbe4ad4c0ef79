/*
 * Maps the admin table to a class with a single string column, user_iduser, marked with
 * Identificador; nested T repeats the table and column names as constants.
 */
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "admin" )]
	public class Admin
    	{
		private string user_iduser;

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

			public static readonly string _Name = "admin";
			public static readonly int _Attributes = 1;
			public static readonly string User_iduser = "user_iduser";
		}
	}
}
