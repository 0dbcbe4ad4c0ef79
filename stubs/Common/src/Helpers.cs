// Replacement of the Common library's helpers, written for this project from its callers.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace Common.Helpers
{
	public static class URLHelper
	{
		/// <summary>
		/// Joins two parts of a path or URL with a single '/'.
		/// </summary>
		public static string Combine(string url, string part)
		{
			if (string.IsNullOrEmpty(url))
				return part;
			if (string.IsNullOrEmpty(part))
				return url;
			return url.TrimEnd('/') + "/" + part.TrimStart('/');
		}
	}

	/// <summary>
	/// Turns stored text back into a value: numbers in the current culture, as OptionsService
	/// writes them, bools, enums, strings.
	/// </summary>
	public static class SConverter
	{
		public static T Convert<T>(string value)
		{
			Type type = typeof(T);
			if (type.IsEnum)
				return (T)Enum.Parse(type, value, true);
			if (type == typeof(bool) && (value == "0" || value == "1"))
				return (T)(object)(value == "1");
			return (T)System.Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
		}
	}

	/// <summary>
	/// Writes a [Serializable] object to a file and reads it back.
	/// </summary>
	public static class Serializer
	{
		public static void Serialize(string file, object value)
		{
			using (FileStream fs = File.Create(file))
			{
				new BinaryFormatter().Serialize(fs, value);
			}
		}

		public static T Deserialize<T>(string file)
		{
			using (FileStream fs = File.OpenRead(file))
			{
				return (T)new BinaryFormatter().Deserialize(fs);
			}
		}
	}

	public static class HashingHelper
	{
		/// <summary>
		/// The file's MD5 as lower case hex.
		/// </summary>
		public static string GetMd5HashFile(string file)
		{
			using (MD5 md5 = MD5.Create())
			using (FileStream fs = File.OpenRead(file))
			{
				return string.Concat(md5.ComputeHash(fs).Select(b => b.ToString("x2")).ToArray());
			}
		}
	}

	public static class HttpHelper
	{
		/// <summary>
		/// The IPv4 address of a host name; a ":port" suffix is kept.
		/// </summary>
		public static string GetIpFromHostname(string host)
		{
			string port = string.Empty;
			int colon = host.LastIndexOf(':');
			if (colon >= 0)
			{
				port = host.Substring(colon);
				host = host.Substring(0, colon);
			}
			IPAddress address = Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
			return address + port;
		}
	}

	public static class StringToHtml
	{
		/// <summary>
		/// Line breaks of a text become &lt;br/&gt;; the text may already hold HTML, which stays.
		/// </summary>
		public static string Parse(string text)
		{
			return (text ?? string.Empty).Replace("\r\n", "\n").Replace("\n", "<br/>");
		}
	}
}
