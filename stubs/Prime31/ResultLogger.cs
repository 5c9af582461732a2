// Stands in for the Facebook plug-in's result logger: prints a decoded result readably, nested
// Hashtables and ArrayLists indented, other values as they are.
using System.Collections;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public static class ResultLogger
	{
		public static void logObject(object result)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, result, 0);
			Debug.Log(sb.ToString());
		}

		static void Write(StringBuilder sb, object value, int depth)
		{
			string pad = new string(' ', 2 * (depth + 1));
			if (value is Hashtable)
			{
				sb.Append("{\n");
				foreach (DictionaryEntry e in (Hashtable)value)
				{
					sb.Append(pad).Append(e.Key).Append(": ");
					Write(sb, e.Value, depth + 1);
					sb.Append('\n');
				}
				sb.Append(' ', 2 * depth).Append('}');
			}
			else if (value is ArrayList)
			{
				sb.Append("[\n");
				foreach (object item in (ArrayList)value)
				{
					sb.Append(pad);
					Write(sb, item, depth + 1);
					sb.Append('\n');
				}
				sb.Append(' ', 2 * depth).Append(']');
			}
			else
				sb.Append(value == null ? "null" : value.ToString());
		}
	}
}
