/*
 * Keeps a static, process-wide dictionary of values by property name, so getters and setters work
 * when no XML value exists; a name read before any write is stored and returned as "0".
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace BeldeVia
{
	public class PropertyGeneratorForDevelopingGUI
	{
		private static Dictionary<string, object> _dicUndefinedProperty = new Dictionary<string, object>();

		private static string GetPropertyNameofCaller()
		{
			StackTrace stackTrace = new StackTrace();
			// Frame 2 is the caller's caller; stripping the prefixes turns "get_Width" into
			// "Width".
			return stackTrace.GetFrame(2).GetMethod().Name.Replace("get_", "").Replace("set_", "");
		}

		public static string GetterActionIfUndefinedXML(string name)
		{
			if (!_dicUndefinedProperty.ContainsKey(name))
			{
				object value = "0";
				_dicUndefinedProperty.Add(name, value);
			}
			return _dicUndefinedProperty[name].ToString();
		}

		public static void SetterActionIfUndefinedXML(string name, object value)
		{
			if (!_dicUndefinedProperty.ContainsKey(name))
			{
				_dicUndefinedProperty.Add(name, value);
			}
			else
			{
				_dicUndefinedProperty[name] = value;
			}
		}
	}
}
