/*
 * Maps one line item of an order: a description, an Int16 status, the quantity and prices, the job
 * and order ids, the assigned worker, its dates and a stored subtotal. GetTotal computes the price
 * from Amount, Quantity and Fixamount. UpdateTotal writes that result to Subtotal and records a
 * modification time. Subtotal does not follow the inputs on its own, so UpdateTotal has to run
 * after any of the three changes.
 */
using System;
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "orderitem" )]
	public class Orderitem
    	{
		private int idorderitem;

		private string description;

		/// <summary>
		/// Statuss is an Int16, while StatusJob.ToString takes an OrderItemStatus, so the value is
		/// cast before it gets a label.
		/// </summary>
		private Int16 statuss;

		private int quantity;

		private float amount;

		private float fixamount;

		private int job_idjob;

		private int order_idorder;

		private string worker;

		private DateTime assigneddate;

		private DateTime estimateddate;

		private DateTime enddate;
		
		private DateTime mod_date;

        private float subtotal;

		[Identificador(Autogenerado = true, Nombre = "idorderItem")]
		public int Idorderitem
		{
			get { return idorderitem; }
			set { idorderitem = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public Int16 Statuss
		{
			get { return statuss; }
			set { statuss = value; }
		}

		public int Quantity
		{
			get { return quantity; }
			set { quantity = value; }
		}

		public float Amount
		{
			get { return amount; }
			set { amount = value; }
		}

		public float Fixamount
		{
			get { return fixamount; }
			set { fixamount = value; }
		}

		public int Job_idjob
		{
			get { return job_idjob; }
			set { job_idjob = value; }
		}

		public int Order_idorder
		{
			get { return order_idorder; }
			set { order_idorder = value; }
		}

		public string Worker
		{
			get { return worker; }
			set { worker = value; }
		}

		public DateTime Assigneddate
		{
			get { return assigneddate; }
			set { assigneddate = value; }
		}

		public DateTime Estimateddate
		{
			get { return estimateddate; }
			set { estimateddate = value; }
		}

		public DateTime Enddate
		{
			get { return enddate; }
			set { enddate = value; }
		}

		public DateTime Mod_date
		{
			get { return mod_date; }
			set { mod_date = value; }
		}

        public float Subtotal
        {
            get { return subtotal; }
            set { subtotal = value; }
        }

		[IgnorarAtributo]
		public object Tag { get; set; }

        /// <summary>
        /// Calcula el valor del item y lo devuelve
        /// </summary>
        public float GetTotal()
        {
            // Fixamount is multiplied by Quantity and Amount is added once, e.g. Amount 100,
            // Quantity 3 and Fixamount 20 give 100 + 3 * 20 = 160. With Quantity 0 the result is
            // just Amount.
            return (this.Amount + (this.Quantity)*this.Fixamount);
        }

        /// <summary>
        /// Actualiza el valor subtotal según el valor actual de las propiedades
        /// Quantity, Amount, y Fixamount.
        /// </summary>
        public void UpdateTotal()
        {
			// Mod_date is stamped with local time from DateTime.Now, then the freshly computed
			// total is stored.
			this.Mod_date = DateTime.Now;
            this.Subtotal = this.GetTotal();
        }

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "orderItem";
			/// <summary>
			/// Fourteen counts the persisted columns; Tag is left out.
			/// </summary>
			public static readonly int _Attributes = 14;
			public static readonly string Idorderitem = "idorderItem";
			public static readonly string Description = "description";
			public static readonly string Statuss = "statuss";
			public static readonly string Quantity = "quantity";
			public static readonly string Amount = "amount";
			public static readonly string Fixamount = "fixamount";
			public static readonly string Job_idjob = "job_idjob";
			public static readonly string Order_idorder = "order_idorder";
			public static readonly string Worker = "worker";
			public static readonly string Assigneddate = "assignedDate";
			public static readonly string Estimateddate = "estimatedDate";
			public static readonly string Enddate = "endDate";
			public static readonly string Mod_date = "mod_date";
			public static readonly string Subtotal = "subtotal";
        }
	}
}
