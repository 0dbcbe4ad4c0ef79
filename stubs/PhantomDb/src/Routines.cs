// Replacement of the ORM library's stored procedure call, written for this project from its callers.
using System.Collections.Generic;

namespace EasyPhantom.Routines
{
	public class Procedure
	{
		public string Name { get; private set; }
		public List<KeyValuePair<string, object>> InParams { get; private set; }

		public Procedure(string name)
		{
			Name = name;
			InParams = new List<KeyValuePair<string, object>>();
		}

		public void AddInParam(string name, object value)
		{
			InParams.Add(new KeyValuePair<string, object>(name, value));
		}
	}
}
