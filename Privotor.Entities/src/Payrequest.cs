/*
 * Carries one row of the payrequest table with sixteen columns, each a private field behind a
 * pass-through property, and T lists the same sixteen column names plus _Name and the count.
 * Idpayrequest is the Identificador with Autogenerado set. User_resolver and Charge are the only
 * properties that also carry an Atributo with a ValorNulo value.
 */
using System;
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("payrequest")]
	public partial class Payrequest
	{
		public Payrequest(){}
		public class T {
			public static readonly string _Name = "payrequest";
			public static readonly int _Attributes = 16;
			public static readonly string Idpayrequest = "idpayrequest";
			public static readonly string Resolved = "resolved";
			public static readonly string Requestdate = "requestdate";
			public static readonly string Paydate = "paydate";
			public static readonly string Amount = "amount";
			public static readonly string Resolvenote = "resolvenote";
			public static readonly string Code = "code";
			public static readonly string Resolveddate = "resolveddate";
			public static readonly string Description = "description";
			public static readonly string Methodcode = "methodcode";
			public static readonly string User_client = "user_client";
			public static readonly string User_resolver = "user_resolver";
			public static readonly string Paymethod = "paymethod";
			public static readonly string Charge = "charge";
			public static readonly string Money_idmoney = "money_idmoney";
			public static readonly string Money_updated = "money_updated";
		}
		/// <summary>
		/// Unset fields keep the language defaults: 0 for the ints and the float, false for
		/// resolved, null for strings and DateTime.MinValue for each date, so Paydate and
		/// Resolveddate read as MinValue until assigned.
		/// </summary>
		private int idpayrequest;
		private bool resolved;
		private DateTime requestdate;
		private DateTime paydate;
		/// <summary>
		/// Amount is a single-precision float, so a value such as 0.1 is stored inexactly and sums
		/// of many amounts can drift in the last digits.
		/// </summary>
		private float amount;
		private string resolvenote;
		private string code;
		private DateTime resolveddate;
		private string description;
		private string methodcode;
		private string user_client;
		private string user_resolver;
		private string paymethod;
		private int charge;
		private string money_idmoney;
		private DateTime money_updated;
		[Identificador(Autogenerado = true, Nombre = "idpayrequest")]
		public int Idpayrequest { get{ return idpayrequest; } set{ idpayrequest = value; }}
		public bool Resolved { get{ return resolved; } set{ resolved = value; }}
		public DateTime Requestdate { get{ return requestdate; } set{ requestdate = value; }}
		public DateTime Paydate { get{ return paydate; } set{ paydate = value; }}
		public float Amount { get{ return amount; } set{ amount = value; }}
		public string Resolvenote { get{ return resolvenote; } set{ resolvenote = value; }}
		public string Code { get{ return code; } set{ code = value; }}
		public DateTime Resolveddate { get{ return resolveddate; } set{ resolveddate = value; }}
		public string Description { get{ return description; } set{ description = value; }}
		public string Methodcode { get{ return methodcode; } set{ methodcode = value; }}
		public string User_client { get{ return user_client; } set{ user_client = value; }}
		/// <summary>
		/// ValorNulo is an empty string here, matching the string type of User_resolver.
		/// </summary>
		[Atributo(Nombre = "user_resolver", ValorNulo = "")]
		public string User_resolver { get{ return user_resolver; } set{ user_resolver = value; }}
		public string Paymethod { get{ return paymethod; } set{ paymethod = value; }}
		/// <summary>
		/// ValorNulo is 0 here, matching the int type of Charge.
		/// </summary>
		[Atributo(Nombre = "charge", ValorNulo = 0)]
		public int Charge { get{ return charge; } set{ charge = value; }}
		public string Money_idmoney { get{ return money_idmoney; } set{ money_idmoney = value; }}
		public DateTime Money_updated { get{ return money_updated; } set{ money_updated = value; }}
	}
}
