/*
 * Maps viewForgotAssignJobs, whose only column is the int id; T gives that name and a count of 1.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("viewForgotAssignJobs")]
	public partial class Viewforgotassignjobs
	{
		public Viewforgotassignjobs(){}
		public class T {
			public static readonly string _Name = "viewForgotAssignJobs";
			public static readonly int _Attributes = 1;
			public static readonly string Id = "id";
		}
		private int id;
		public int Id { get{ return id; } set{ id = value; }}
	}
}
