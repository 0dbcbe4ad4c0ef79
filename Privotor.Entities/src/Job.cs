using PhantomDb.Entidades;
namespace Privotor.Entities
{
	[Tabla( "job" )]
	public class Job
    	{
		private int idjob;

		private string name;

		private bool cuantificable;

		private float amount;

		private float fixamount;

		private string codigo;

		private bool enabled;

		/// <summary>
		/// The key comes from the database and is flagged as not modifiable.
		/// </summary>
		[Identificador( Autogenerado = true, Nombre = "idjob", Modificable = false)]
		public int Idjob
		{
			get { return idjob; }
			set { idjob = value; }
		}

		/// <summary>
		/// Nombre de la tarea o módulo
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Es cuantificable? (contar la cantidad de items asociados)
		/// </summary>
		public bool Cuantificable
		{
			get { return cuantificable; }
			set { cuantificable = value; }
		}

		/// <summary>
		/// Costo de la tarea o el módulo.
		/// </summary>
		public float Amount
		{
			get { return amount; }
			set { amount = value; }
		}

		/// <summary>
		/// Precio fijo asociado a la tarea que permite aumenar el precio de una tarea
		/// aunque no se use ninguno de sus atributos, solo tarea cuantificable.
		/// </summary>
		public float Fixamount
		{
			get { return fixamount; }
			set { fixamount = value; }
		}

		/// <summary>
		/// Código de la tarea o del módulo.
		/// </summary>
		public string Codigo
		{
			get { return codigo; }
			set { codigo = value; }
		}

		/// <summary>
		/// Indica si la tarea o el módulo se encuentra habilitado o no.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

        /// <summary>
        /// These defaults keep the strings from being null and make a new job enabled with zero
        /// prices.
        /// </summary>
        public Job()
        {
            this.Amount = 0;
            this.Codigo = "";
            this.Cuantificable = false;
            this.Enabled = true;
            this.Fixamount = 0;
            this.Name = "";
        }

        public override string ToString()
        {
            // E.g. Name "X" and Codigo "01" give "X (01)"; the empty defaults give " ()".
            return this.Name + " ("+ this.Codigo+")";
        }

		public class T
		{
			 public T()
			 { }

			public static readonly string _Name = "job";
			/// <summary>
			/// Seven persisted columns; add to this count whenever a property is mapped.
			/// </summary>
			public static readonly int _Attributes = 7;
			public static readonly string Idjob = "idjob";
			public static readonly string Name = "name";
			public static readonly string Cuantificable = "cuantificable";
			public static readonly string Amount = "amount";
			public static readonly string Fixamount = "fixamount";
			public static readonly string Codigo = "codigo";
			public static readonly string Enabled = "enabled";
		}
	}
}
