/*
 * Holds viewColabCalif rows pairing an int iduser with an int calification; unlike User, whose
 * Iduser is a string, this class reads the user id as an int.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("viewColabCalif")]
	public partial class Viewcolabcalif
	{
		public Viewcolabcalif(){}
		public class T {
			public static readonly string _Name = "viewColabCalif";
			public static readonly int _Attributes = 2;
			public static readonly string Iduser = "iduser";
			public static readonly string Calification = "calification";
		}
		private int iduser;
		private int calification;
		public int Iduser { get{ return iduser; } set{ iduser = value; }}
		public int Calification { get{ return calification; } set{ calification = value; }}
	}
}
