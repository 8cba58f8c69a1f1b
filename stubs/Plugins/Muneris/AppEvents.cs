// Stand-in for the Muneris SDK's AppEvents (analytics and event-triggered services; not on this machine): keeps every report.
using System.Collections;
using System.Collections.Generic;

namespace Muneris.AppEvent
{
	public static class AppEvents
	{
		// Each report as "name" or "name {k=v, ...}" (keys sorted).
		public static readonly List<string> Reports = new List<string>();

		public static void Report(string name)
		{
			Reports.Add(name);
		}

		public static void Report(string name, Hashtable parameters)
		{
			if (parameters == null || parameters.Count == 0)
			{
				Reports.Add(name);
				return;
			}
			List<string> pairs = new List<string>();
			foreach (DictionaryEntry entry in parameters)
				pairs.Add(entry.Key + "=" + entry.Value);
			pairs.Sort(System.StringComparer.Ordinal);
			Reports.Add(name + " {" + string.Join(", ", pairs) + "}");
		}

		public static void Reset()
		{
			Reports.Clear();
		}
	}
}
