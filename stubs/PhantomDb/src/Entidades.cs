// Replacement of the ORM library's entity attributes, written for this project from its callers.
using System;

namespace PhantomDb.Entidades
{
	/// <summary>
	/// Table that a class is stored in.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TablaAttribute : Attribute
	{
		public string Nombre { get; private set; }

		public TablaAttribute(string table)
		{
			Nombre = table;
		}
	}

	/// <summary>
	/// Key column; several on one class form a composite key.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class IdentificadorAttribute : Attribute
	{
		public string Nombre { get; set; }
		public bool Autogenerado { get; set; }
		public bool Modificable { get; set; }

		public IdentificadorAttribute()
		{
			Modificable = true;
		}
	}

	/// <summary>
	/// Column options: another column name, a value stored through PASSWORD(), or the value that
	/// is written as NULL.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class AtributoAttribute : Attribute
	{
		public string Nombre { get; set; }
		public bool Encriptado { get; set; }
		public object ValorNulo { get; set; }
	}

	/// <summary>
	/// Property that is not stored.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class IgnorarAtributoAttribute : Attribute
	{
	}

	/// <summary>
	/// A column to read.
	/// </summary>
	public class GetValue
	{
		public string Column { get; private set; }

		public GetValue(string column)
		{
			Column = column;
		}
	}

	/// <summary>
	/// A column to write.
	/// </summary>
	public class EditValue
	{
		public string Column { get; private set; }

		public EditValue(string column)
		{
			Column = column;
		}
	}
}
