using System;
using System.Collections;

namespace Caldelin.Props
{
	/// <summary>
	/// Typed reads of string properties. A property that is missing or does not parse gives the
	/// default.
	/// </summary>
	public class SimpleProperties
	{
		/// <summary>
		/// Simple lists are comma-separated values.
		/// </summary>
		public enum ListType { Simple }

		private SimpleProperties() {}

		public static string LoadString(IGetProperty props, string name, string def)
		{
			string val = props.GetProperty(name);
			return (val != null) ? val : def;
		}

		public static int LoadInt(IGetProperty props, string name, int def)
		{
			try {
				string val = props.GetProperty(name);
				return (val != null) ? Int32.Parse(val.Trim()) : def;
			} catch(FormatException) {
				return def;
			}
		}

		public static bool LoadBool(IGetProperty props, string name, bool def)
		{
			return Convert2.ToBool(props.GetProperty(name), def);
		}

		public static void LoadList(IGetProperty props, string name, IList list, ListType type)
		{
			Convert2.ToList(props.GetProperty(name), list, ',');
		}
	}

	/// <summary>
	/// Conversions of property strings.
	/// </summary>
	public class Convert2
	{
		private Convert2() {}

		/// <summary>
		/// "true", "yes", "on" and "1" in any case are true; null is false.
		/// </summary>
		public static bool ToBool(string val)
		{
			return ToBool(val, false);
		}

		public static bool ToBool(string val, bool def)
		{
			if (val == null) return def;
			switch (val.Trim().ToLower()) {
				case "true": case "yes": case "on": case "1":
					return true;
				case "false": case "no": case "off": case "0":
					return false;
				default:
					return def;
			}
		}

		/// <summary>
		/// Reads "a=1,b=2" (pairs separated by ',' or ';') into the dictionary; a key with no '='
		/// gets "true".
		/// </summary>
		public static void ToDictionary(string val, IDictionary dict)
		{
			if (val == null) return;
			foreach (string pair in val.Split(',', ';')) {
				string p = pair.Trim();
				if (p.Length == 0) continue;
				int eq = p.IndexOf('=');
				if (eq < 0) dict[p] = "true";
				else dict[p.Substring(0, eq).Trim()] = p.Substring(eq + 1).Trim();
			}
		}

		/// <summary>
		/// Adds each non-empty trimmed item of val, split at the separator, to the list.
		/// </summary>
		public static void ToList(string val, IList list, char separator)
		{
			if (val == null) return;
			foreach (string item in val.Split(separator)) {
				string s = item.Trim();
				if (s.Length > 0) list.Add(s);
			}
		}
	}
}
