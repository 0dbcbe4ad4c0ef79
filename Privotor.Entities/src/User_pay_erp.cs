/*
 * Represents one user_pay_erp row, with Identificador on both the int Idmodule and the string
 * Iduser. It also holds three dates (last buy, expiration and last use), an int Iddischarge and a
 * bool Expired.
 */
using System;
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("user_pay_erp")]
	public partial class User_pay_erp
	{
		public User_pay_erp(){}
		public class T {
			public static readonly string _Name = "user_pay_erp";
			public static readonly int _Attributes = 7;
			public static readonly string Idmodule = "idmodule";
			public static readonly string Iduser = "iduser";
			public static readonly string D_last_buy = "d_last_buy";
			public static readonly string D_expiration = "d_expiration";
			public static readonly string D_last_use = "d_last_use";
			public static readonly string Iddischarge = "iddischarge";
			public static readonly string Expired = "expired";
		}
		private int idmodule;
		private string iduser;
		/// <summary>
		/// Each date defaults to DateTime.MinValue when not set.
		/// </summary>
		private DateTime d_last_buy;
		private DateTime d_expiration;
		private DateTime d_last_use;
		private int iddischarge;
		/// <summary>
		/// Expired is stored as given and is not computed from D_expiration, so the two can
		/// disagree unless both are updated.
		/// </summary>
		private bool expired;
		[Identificador(Nombre = "idmodule")]
		public int Idmodule { get{ return idmodule; } set{ idmodule = value; }}
		[Identificador(Nombre = "iduser")]
		public string Iduser { get{ return iduser; } set{ iduser = value; }}
		public DateTime D_last_buy { get{ return d_last_buy; } set{ d_last_buy = value; }}
		public DateTime D_expiration { get{ return d_expiration; } set{ d_expiration = value; }}
		public DateTime D_last_use { get{ return d_last_use; } set{ d_last_use = value; }}
		public int Iddischarge { get{ return iddischarge; } set{ iddischarge = value; }}
		public bool Expired { get{ return expired; } set{ expired = value; }}
	}
}
