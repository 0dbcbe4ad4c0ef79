/*
 * Keeps one user_mail_options row per string Iduser, marked with Identificador, with five boolean
 * flags: On_assign, On_new_pps, On_new_pay, On_conform_pps and On_expire_pps. A freshly
 * constructed object has every flag false, since bool fields default to false.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("user_mail_options")]
	public partial class User_mail_options
	{
		public User_mail_options(){}
		public class T {
			public static readonly string _Name = "user_mail_options";
			public static readonly int _Attributes = 6;
			public static readonly string Iduser = "iduser";
			public static readonly string On_assign = "on_assign";
			public static readonly string On_new_pps = "on_new_pps";
			public static readonly string On_new_pay = "on_new_pay";
			public static readonly string On_conform_pps = "on_conform_pps";
			public static readonly string On_expire_pps = "on_expire_pps";
		}
		private string iduser;
		/// <summary>
		/// Each flag is a plain bool with no null state, so an unset value and false cannot be told
		/// apart on the object.
		/// </summary>
		private bool on_assign;
		private bool on_new_pps;
		private bool on_new_pay;
		private bool on_conform_pps;
		private bool on_expire_pps;
		[Identificador(Nombre = "iduser")]
		public string Iduser { get{ return iduser; } set{ iduser = value; }}
		public bool On_assign { get{ return on_assign; } set{ on_assign = value; }}
		public bool On_new_pps { get{ return on_new_pps; } set{ on_new_pps = value; }}
		public bool On_new_pay { get{ return on_new_pay; } set{ on_new_pay = value; }}
		public bool On_conform_pps { get{ return on_conform_pps; } set{ on_conform_pps = value; }}
		public bool On_expire_pps { get{ return on_expire_pps; } set{ on_expire_pps = value; }}
	}
}
