/*
 * Holds one supervisor_califica_worker row: two string user ids, both marked with Identificador,
 * plus an int order id, a short Calification and a free-text Note. Order_idorder carries no
 * Identificador, unlike the two user ids.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("supervisor_califica_worker")]
	public partial class Supervisor_califica_worker
	{
		public Supervisor_califica_worker(){}
		public class T {
			public static readonly string _Name = "supervisor_califica_worker";
			public static readonly int _Attributes = 5;
			public static readonly string Supervisor_user_iduser = "supervisor_user_iduser";
			public static readonly string Worker_user_iduser = "worker_user_iduser";
			public static readonly string Order_idorder = "order_idorder";
			public static readonly string Calification = "calification";
			public static readonly string Note = "note";
		}
		private string supervisor_user_iduser;
		private string worker_user_iduser;
		private int order_idorder;
		/// <summary>
		/// Calification is a short and its property does no range check, so any value from -32768
		/// to 32767 can be set.
		/// </summary>
		private short calification;
		private string note;
		[Identificador(Nombre = "supervisor_user_iduser")]
		public string Supervisor_user_iduser { get{ return supervisor_user_iduser; } set{ supervisor_user_iduser = value; }}
		[Identificador(Nombre = "worker_user_iduser")]
		public string Worker_user_iduser { get{ return worker_user_iduser; } set{ worker_user_iduser = value; }}
		public int Order_idorder { get{ return order_idorder; } set{ order_idorder = value; }}
		public short Calification { get{ return calification; } set{ calification = value; }}
		public string Note { get{ return note; } set{ note = value; }}
	}
}
