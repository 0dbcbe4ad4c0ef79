/*
 * Maps the orderattach table: a file attached to an order, with its date, a description and an
 * important flag. File and Order_idorder both carry Identificador, so an attachment is addressed
 * by its file value together with the order id.
 */
using System;
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "orderattach" )]
	public class Orderattach
    	{
		private string file;

		private DateTime filedate;

		private string description;

		private bool important;

		private int order_idorder;

		[Identificador(Nombre = "file")]
		public string File
		{
			get { return file; }
			set { file = value; }
		}

		public DateTime Filedate
		{
			get { return filedate; }
			set { filedate = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public bool Important
		{
			get { return important; }
			set { important = value; }
		}

		/// <summary>
		/// Because the order id is part of the identifier, the same file value can appear under
		/// different orders as separate rows.
		/// </summary>
		[Identificador(Nombre = "order_idorder")]
		public int Order_idorder
		{
			get { return order_idorder; }
			set { order_idorder = value; }
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "orderattach";
			public static readonly int _Attributes = 5;
			public static readonly string File = "file";
			public static readonly string Filedate = "filedate";
			public static readonly string Description = "description";
			public static readonly string Important = "important";
			public static readonly string Order_idorder = "order_idorder";
		}
	}
}
