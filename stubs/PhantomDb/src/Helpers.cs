// Replacement of the ORM library's helpers, written for this project from its callers.
using System;
using System.Data;

namespace PhantomDb.Helpers
{
	/// <summary>
	/// Reads the first cell of the first table of a query result.
	/// </summary>
	public static class DataSetHelper
	{
		public static bool IsEmpty(DataSet ds)
		{
			return ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0 ||
				ds.Tables[0].Rows[0][0] == DBNull.Value;
		}

		public static bool GetValueAsBoolean(DataSet ds)
		{
			return !IsEmpty(ds) && Convert.ToBoolean(ds.Tables[0].Rows[0][0]);
		}

		public static int GetValueAsInt32(DataSet ds)
		{
			return IsEmpty(ds) ? 0 : Convert.ToInt32(ds.Tables[0].Rows[0][0]);
		}

		public static float GetValueAsFloat(DataSet ds)
		{
			return IsEmpty(ds) ? 0 : Convert.ToSingle(ds.Tables[0].Rows[0][0]);
		}
	}

	public static class DataBaseHelper
	{
		/// <summary>
		/// SQL expression of the stored form of a password, to compare with the password column.
		/// </summary>
		public static string CreatePassword(string password)
		{
			return "PASSWORD('" + (password ?? "").Replace("\\", "\\\\").Replace("'", "''") + "')";
		}
	}
}
