/*
 * Maps the orderattach_has_worker table, which records for each worker whether an order attachment
 * was downloaded and when. Its three Identificador properties repeat both identifier parts of
 * Orderattach, the file and the order id, and add the worker's user id, so a row refers to one
 * attachment for one worker.
 */
using System;
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "orderattach_has_worker" )]
	public class Orderattach_has_worker
    {
		private string orderattach_file;

		private int orderattach_order_idorder;

		private string worker_user_iduser;

		private bool downloaded;

		/// <summary>
		/// Downdate is a non-nullable DateTime and reads DateTime.MinValue until it is set,
		/// including while Downloaded is false.
		/// </summary>
		private DateTime downdate;

		[Identificador(Nombre = "orderattach_file")]
		public string Orderattach_file
		{
			get { return orderattach_file; }
			set { orderattach_file = value; }
		}

		[Identificador(Nombre = "orderattach_order_idorder")]
		public int Orderattach_order_idorder
		{
			get { return orderattach_order_idorder; }
			set { orderattach_order_idorder = value; }
		}

		[Identificador(Nombre = "worker_user_iduser")]
		public string Worker_user_iduser
		{
			get { return worker_user_iduser; }
			set { worker_user_iduser = value; }
		}

		public bool Downloaded
		{
			get { return downloaded; }
			set { downloaded = value; }
		}

		public DateTime Downdate
		{
			get { return downdate; }
			set { downdate = value; }
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "orderattach_has_worker";
			public static readonly int _Attributes = 5;
			public static readonly string Orderattach_file = "orderattach_file";
			public static readonly string Orderattach_order_idorder = "orderattach_order_idorder";
			public static readonly string Worker_user_iduser = "worker_user_iduser";
			public static readonly string Downloaded = "downloaded";
			public static readonly string Downdate = "downdate";
		}
	}
}
