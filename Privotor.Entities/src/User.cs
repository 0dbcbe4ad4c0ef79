/*
 * Maps a user row with fourteen columns and adds in-memory helpers. ToString joins the non-empty
 * iduser, name and lname; Search matches words against that text; and IsConnected combines the
 * Connected flag with the age of Connectionsignal. Status, Type and Password carry Atributo names
 * written with backticks, and Password also has Encriptado set.
 */
using System;
using System.Linq;
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("user")]
	public partial class User
	{
		public User(){}
		public class T {
			public static readonly string _Name = "user";
			public static readonly int _Attributes = 14;
			public static readonly string Iduser = "iduser";
			public static readonly string Name = "name";
			public static readonly string Lname = "lname";
			public static readonly string Password = "password";
			public static readonly string Status = "`status`";
			public static readonly string Type = "`type`";
			public static readonly string Registerdate = "registerDate";
			public static readonly string Mail = "mail";
			public static readonly string Skype = "skype";
			public static readonly string Phone1 = "phone1";
			public static readonly string Phone2 = "phone2";
			public static readonly string Connected = "connected";
			public static readonly string Connectionsignal = "connectionSignal";
			public static readonly string Motivoeliminado = "motivoEliminado";
		}
        #region Variables,Propiedades Y Metodos [user]
		/// <summary>
		/// Splits the query on single spaces and returns true if any piece occurs, ignoring case,
		/// in ToString(). For example, with iduser "u7", name "Alpha" and lname "Beta", the query
		/// "beta zz" matches through "beta". An empty query, or one with two spaces in a row,
		/// yields an empty piece that every text contains, so the result is true. A null query
		/// throws.
		/// </summary>
		public bool Search(string search)
		{
			if (search.Split(' ').Any(a => ToString().ToLower().Contains(a.ToLower())))
				return true;
			return false;
		}
		/// <summary>
		/// True only when Connected is set and Connectionsignal is less than a minute before
		/// DateTime.Now. A signal 30 seconds old gives 0.5 minutes and true, while one 90 seconds
		/// old gives 1.5 and false; a signal later than now gives a negative span and also true.
		/// </summary>
		public bool IsConnected()
		{
			if (!Connected) return false;
			return (DateTime.Now - Connectionsignal).TotalMinutes < 1;
		}        
		/// <summary>
		/// Skips null or empty parts, so a user with only iduser "u7" gives "u7", and one with none
		/// of the three gives an empty string.
		/// </summary>
		public override string ToString()
		{
			var l = new System.Collections.Generic.List<string>();
			if (!string.IsNullOrEmpty(iduser)) l.Add(iduser);
			if (!string.IsNullOrEmpty(name)) l.Add(name);
			if (!string.IsNullOrEmpty(lname)) l.Add(lname);
			return string.Join(" ", l.ToArray());
		}
        #endregion
		private string iduser;
		private string name;
		private string lname;
		private string password;
		private short status;
		private short type;
		private DateTime registerdate;
		private string mail;
		private string skype;
		private string phone1;
		private string phone2;
		private bool connected;
		private DateTime connectionsignal;
		private string motivoeliminado;
		[Identificador(Nombre = "iduser")]
		public string Iduser { get{ return iduser; } set{ iduser = value; }}
		public string Name { get{ return name; } set{ name = value; }}
		public string Lname { get{ return lname; } set{ lname = value; }}
		[Atributo(Nombre = "`Password`", Encriptado = true)]
		public string Password { get{ return password; } set{ password = value; }}
		[Atributo(Nombre = "`status`")]
		public short Status { get{ return status; } set{ status = value; }}
		[Atributo(Nombre = "`type`")]
		public short Type { get{ return type; } set{ type = value; }}
		public DateTime Registerdate { get{ return registerdate; } set{ registerdate = value; }}
		public string Mail { get{ return mail; } set{ mail = value; }}
		public string Skype { get{ return skype; } set{ skype = value; }}
		public string Phone1 { get{ return phone1; } set{ phone1 = value; }}
		public string Phone2 { get{ return phone2; } set{ phone2 = value; }}
		public bool Connected { get{ return connected; } set{ connected = value; }}
		public DateTime Connectionsignal { get{ return connectionsignal; } set{ connectionsignal = value; }}
		public string Motivoeliminado { get{ return motivoeliminado; } set{ motivoeliminado = value; }}
	}
}
