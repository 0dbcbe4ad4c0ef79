/*
 * Maps the orderTemplate table: an order template with a name, description, enabled flag and
 * contribid, plus an unpersisted list of Job_has_ordertemplate links. The list is neither created
 * nor filled in this class, so Jobs stays null until a caller assigns it.
 */
using PhantomDb.Entidades;
using System.Collections.Generic;
namespace Privotor.Entities
{
	[Tabla( "orderTemplate" )]
	public class Ordertemplate
    	{
		private int idordertemplate;

		private string templatename;

		private string description;

		private bool enabled;

		private int contribid;

		[Identificador(Autogenerado = true, Nombre = "idorderTemplate")]
		public int Idordertemplate
		{
			get { return idordertemplate; }
			set { idordertemplate = value; }
		}

		public string Templatename
		{
			get { return templatename; }
			set { templatename = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		/// <summary>
		/// Contribid is the only property here mapped through an explicit Atributo, which names its
		/// column and sets ValorNulo to 0.
		/// </summary>
		[Atributo(Nombre = "contribid", ValorNulo = 0)]
		public int Contribid
		{
			get { return contribid; }
			set { contribid = value; }
		}

		/// <summary>
		/// Backing field for Jobs; it is null until assigned, so callers check it before iterating.
		/// </summary>
		List<Job_has_ordertemplate> jobs;
		/// <summary>
		/// Lista de relación entre modulos y un modelo de pedido. Este campo no es persistente
		/// en la base de datos.
		/// </summary>
		[IgnorarAtributo]
		public List<Job_has_ordertemplate> Jobs
		{
			get { return jobs; }
			set { jobs = value; }
		}

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "orderTemplate";
			/// <summary>
			/// Five counts the persisted columns; Jobs is left out.
			/// </summary>
			public static readonly int _Attributes = 5;
			public static readonly string Idordertemplate = "idorderTemplate";
			public static readonly string Templatename = "templateName";
			public static readonly string Description = "description";
			public static readonly string Enabled = "enabled";
			public static readonly string Contribid = "contribid";
		}
	}
}
