/*
 * Maps the supervisor table, whose only column is the string user_iduser, marked with
 * Identificador; T holds that name and a count of 1.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("supervisor")]
	public partial class Supervisor
	{
		public Supervisor(){}
		public class T {
			public static readonly string _Name = "supervisor";
			public static readonly int _Attributes = 1;
			public static readonly string User_iduser = "user_iduser";
		}
		private string user_iduser;
		[Identificador(Nombre = "user_iduser")]
		public string User_iduser { get{ return user_iduser; } set{ user_iduser = value; }}
	}
}
