// Replacement of the Common library's exception, written for this project from its callers.
using System;

namespace Common.Exceptions
{
	/// <summary>
	/// An error whose message is shown to the user, with an optional window title.
	/// </summary>
	public class Excepcion : Exception
	{
		public string Title { get; private set; }

		public Excepcion(string message)
			: this(message, "Error")
		{
		}

		public Excepcion(string message, string title)
			: base(message)
		{
			Title = title;
		}
	}
}
