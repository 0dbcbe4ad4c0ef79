// Replacement of the ORM library's DAO base, written for this project from its callers. It builds
// its SQL from the entity attributes and runs it on MariaDB through MySqlConnector; values go in as
// parameters, and the where strings that callers pass are used as given.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EasyPhantom.Routines;
using MySqlConnector;
using PhantomDb.Entidades;
using PhantomDb.Helpers;

namespace EasyPhantom.DAO
{
	public abstract class AbstractDAO<T> where T : class, new()
	{
		/// <summary>
		/// The connection string is read from the PRIVOTOR_DB environment variable; by default it
		/// is the local server that the project's db script starts.
		/// </summary>
		private const string DefaultConnection = "Server=127.0.0.1;Port=3307;Database=privotor;User ID=privotor;Password=privotor;SslMode=None;ConvertZeroDateTime=true;CharSet=utf8mb4";

		private class Column
		{
			public PropertyInfo Property;
			public string Name;
			public bool Key;
			public bool Auto;
			public bool Modifiable;
			public bool Encrypted;
			public object NullValue;
		}

		private static readonly string table;
		private static readonly List<Column> columns = new List<Column>();
		private static readonly Dictionary<string, Column> byName = new Dictionary<string, Column>();

		static AbstractDAO()
		{
			TablaAttribute tabla = (TablaAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(TablaAttribute));
			table = Quote(tabla != null ? tabla.Nombre : typeof(T).Name);
			foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!p.CanRead || !p.CanWrite || p.IsDefined(typeof(IgnorarAtributoAttribute), true))
					continue;
				IdentificadorAttribute id = (IdentificadorAttribute)Attribute.GetCustomAttribute(p, typeof(IdentificadorAttribute));
				AtributoAttribute at = (AtributoAttribute)Attribute.GetCustomAttribute(p, typeof(AtributoAttribute));
				Column c = new Column
				{
					Property = p,
					Name = Plain(at != null && at.Nombre != null ? at.Nombre : id != null && id.Nombre != null ? id.Nombre : p.Name),
					Key = id != null,
					Auto = id != null && id.Autogenerado,
					Modifiable = id == null || id.Modificable,
					Encrypted = at != null && at.Encriptado,
					NullValue = at != null ? at.ValorNulo : null
				};
				columns.Add(c);
				byName[c.Name.ToLowerInvariant()] = c;
			}
		}

		private static string Plain(string name)
		{
			return name.Trim('`');
		}

		private static string Quote(string name)
		{
			return "`" + Plain(name) + "`";
		}

		private static IEnumerable<Column> Keys
		{
			get { return columns.Where(c => c.Key); }
		}

		private static string ConnectionString
		{
			get { return Environment.GetEnvironmentVariable("PRIVOTOR_DB") ?? DefaultConnection; }
		}

		private static string Param(List<object> values, object value)
		{
			if (value is DateTime)
			{
				// DATETIME columns keep whole seconds, so keys and comparisons use whole seconds too.
				DateTime d = (DateTime)value;
				value = new DateTime(d.Ticks - d.Ticks % TimeSpan.TicksPerSecond, d.Kind);
			}
			values.Add(value ?? DBNull.Value);
			return "@p" + (values.Count - 1);
		}

		private static string Value(Column c, T row, List<object> values)
		{
			object value = c.Property.GetValue(row, null);
			if (c.NullValue != null && value != null &&
				value.Equals(Convert.ChangeType(c.NullValue, c.Property.PropertyType, CultureInfo.InvariantCulture)))
			{
				value = null;
			}
			string p = Param(values, value);
			return c.Encrypted && value != null ? "PASSWORD(" + p + ")" : p;
		}

		private static string KeyWhere(T row, List<object> values)
		{
			return string.Join(" AND ", Keys.Select(k => Quote(k.Name) + "=" + Value(k, row, values)).ToArray());
		}

		private static string Assign(IEnumerable<Column> set, T row, List<object> values)
		{
			return string.Join(",", set.Select(c => Quote(c.Name) + "=" + Value(c, row, values)).ToArray());
		}

		private static IEnumerable<Column> Named(IEnumerable<string> names)
		{
			foreach (string n in names)
			{
				Column c;
				if (!byName.TryGetValue(Plain(n).ToLowerInvariant(), out c))
					throw new ArgumentException("La columna " + n + " no pertenece a " + table);
				yield return c;
			}
		}

		private static string ColumnList(string[] names)
		{
			return names == null || names.Length == 0 ? "*" : string.Join(",", names.Select(Quote).ToArray());
		}

		private static R Execute<R>(string sql, List<object> values, Func<MySqlCommand, R> run)
		{
			using (MySqlConnection cn = new MySqlConnection(ConnectionString))
			{
				cn.Open();
				using (MySqlCommand cmd = new MySqlCommand(sql, cn))
				{
					for (int i = 0; values != null && i < values.Count; i++)
						cmd.Parameters.AddWithValue("@p" + i, values[i]);
					return run(cmd);
				}
			}
		}

		private static DataSet Run(string sql, List<object> values)
		{
			return Execute(sql, values, cmd =>
			{
				DataSet ds = new DataSet();
				using (MySqlDataAdapter adapter = new MySqlDataAdapter(cmd))
				{
					adapter.Fill(ds);
				}
				return ds;
			});
		}

		private static long RunInsert(string sql, List<object> values)
		{
			return Execute(sql, values, cmd =>
			{
				cmd.ExecuteNonQuery();
				return cmd.LastInsertedId;
			});
		}

		private static List<T> Map(DataSet ds)
		{
			List<T> list = new List<T>();
			if (ds.Tables.Count == 0)
				return list;
			foreach (DataRow r in ds.Tables[0].Rows)
			{
				T row = new T();
				foreach (DataColumn dc in r.Table.Columns)
				{
					Column c;
					object value = r[dc];
					if (value == DBNull.Value || !byName.TryGetValue(dc.ColumnName.ToLowerInvariant(), out c))
						continue;
					try
					{
						c.Property.SetValue(row, c.Property.PropertyType.IsInstanceOfType(value) ? value :
							Convert.ChangeType(value, c.Property.PropertyType, CultureInfo.InvariantCulture), null);
					}
					catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
					{
						// A view column that does not fit the property's type leaves the default.
					}
				}
				list.Add(row);
			}
			return list;
		}

		private List<T> Select(string what, string where, List<object> values)
		{
			return Map(Run("SELECT " + what + " FROM " + table + (where == null ? "" : " WHERE " + where), values));
		}

		public virtual List<T> List()
		{
			return Select("*", null, null);
		}

		public virtual List<T> List(string where)
		{
			return Select("*", where, null);
		}

		public List<T> List(string where, params string[] columns)
		{
			return Select(ColumnList(columns), where, null);
		}

		public List<T> ListDistinct(string where, params string[] columns)
		{
			return Select("DISTINCT " + ColumnList(columns), where, null);
		}

		public T Get(T row)
		{
			return Get(row, new string[0]);
		}

		/// <summary>
		/// The row found by row's key, with the given columns (all when none); its key is the one
		/// asked for, even when the key columns are not among those read.
		/// </summary>
		public T Get(T row, params string[] columns)
		{
			List<object> values = new List<object>();
			T found = Select(ColumnList(columns), KeyWhere(row, values), values).FirstOrDefault();
			if (found != null)
			{
				foreach (Column k in Keys)
					k.Property.SetValue(found, k.Property.GetValue(row, null), null);
			}
			return found;
		}

		public T Get(T row, params GetValue[] values)
		{
			return Get(row, values.Select(v => v.Column).ToArray());
		}

		public T Get(string where)
		{
			return Select("*", where, null).FirstOrDefault();
		}

		public T Get(string where, params string[] columns)
		{
			return Select(ColumnList(columns), where, null).FirstOrDefault();
		}

		/// <summary>
		/// Returns the row with its generated key, or null when the database refuses it.
		/// </summary>
		public virtual T Insert(T row)
		{
			List<object> values = new List<object>();
			List<Column> set = columns.Where(c => !c.Auto).ToList();
			string sql = "INSERT INTO " + table + " (" + string.Join(",", set.Select(c => Quote(c.Name)).ToArray()) +
				") VALUES (" + string.Join(",", set.Select(c => Value(c, row, values)).ToArray()) + ")";
			try
			{
				long id = RunInsert(sql, values);
				foreach (Column auto in columns.Where(c => c.Auto))
					auto.Property.SetValue(row, Convert.ChangeType(id, auto.Property.PropertyType), null);
				return row;
			}
			catch (MySqlException)
			{
				return null;
			}
		}

		public virtual T Save(T row)
		{
			if (Exists(row))
			{
				Update(row);
				return row;
			}
			return Insert(row);
		}

		public virtual void Update(T row)
		{
			Update(row, columns.Where(c => !c.Key).Select(c => c.Name).ToArray());
		}

		public virtual void Update(T row, params string[] columns)
		{
			List<object> values = new List<object>();
			string set = Assign(Named(columns), row, values);
			Run("UPDATE " + table + " SET " + set + " WHERE " + KeyWhere(row, values), values);
		}

		public void Update(T row, params EditValue[] values)
		{
			Update(row, values.Select(v => v.Column).ToArray());
		}

		/// <summary>
		/// Writes every column of row, its changeable keys included, on the row that oldRow's key
		/// locates.
		/// </summary>
		public virtual void Update(T row, T oldRow)
		{
			List<object> values = new List<object>();
			string set = Assign(columns.Where(c => !c.Auto && c.Modifiable), row, values);
			Run("UPDATE " + table + " SET " + set + " WHERE " + KeyWhere(oldRow, values), values);
		}

		public void Delete(T row)
		{
			List<object> values = new List<object>();
			Run("DELETE FROM " + table + " WHERE " + KeyWhere(row, values), values);
		}

		public void Delete(string where)
		{
			Run("DELETE FROM " + table + " WHERE " + where, null);
		}

		public bool Exists(T row)
		{
			List<object> values = new List<object>();
			return DataSetHelper.GetValueAsBoolean(Run("SELECT COUNT(*)>0 FROM " + table + " WHERE " + KeyWhere(row, values), values));
		}

		public bool Exists(string where)
		{
			return DataSetHelper.GetValueAsBoolean(Run("SELECT COUNT(*)>0 FROM " + table + " WHERE " + where, null));
		}

		public DataSet ExecuteQuery(string sql)
		{
			return Run(sql, null);
		}

		/// <summary>
		/// The arguments go into the call as given, so a string argument comes already quoted.
		/// </summary>
		public DataSet ExecuteFunction(string name, params object[] args)
		{
			return Run("SELECT " + name + "(" + string.Join(",", args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture)).ToArray()) + ")", null);
		}

		public DataSet ExecuteProcedure(Procedure procedure)
		{
			List<object> values = new List<object>();
			string args = string.Join(",", procedure.InParams.Select(p => Param(values, p.Value)).ToArray());
			return Run("CALL " + procedure.Name + "(" + args + ")", values);
		}
	}
}
