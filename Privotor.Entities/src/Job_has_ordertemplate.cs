/*
 * Maps the job_has_orderTemplate link table, which ties a job to an order template and records a
 * quantity.
 */
using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "job_has_orderTemplate" )]
	public class Job_has_ordertemplate
    	{
		private int idjob;

		private int idtemplate;

		private int quantity;

		[Identificador(Nombre = "idjob")]
		public int Idjob
		{
			get { return idjob; }
			set { idjob = value; }
		}

		/// <summary>
		/// Idjob and Idtemplate both carry Identificador, so a row is addressed by the job and
		/// template pair. Neither is flagged Autogenerado, so the caller supplies both values.
		/// </summary>
		[Identificador(Nombre = "idtemplate")]
		public int Idtemplate
		{
			get { return idtemplate; }
			set { idtemplate = value; }
		}

		public int Quantity
		{
			get { return quantity; }
			set { quantity = value; }
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "job_has_orderTemplate";
			public static readonly int _Attributes = 3;
			public static readonly string Idjob = "idjob";
			public static readonly string Idtemplate = "idtemplate";
			public static readonly string Quantity = "quantity";
		}
	}
}
