using System;
using System.ComponentModel;
using System.Reflection;

namespace MilaLio.DBService
{
	public static class EventDatum
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.IgnoreCase;

		/// <summary>
		/// The key field of an event, by .NET Framework's name (EVENT_DATAGRIDVIEWCELLPAINTING,
		/// EventClick) or by Mono's (CellPaintingEvent, ClickEvent).
		/// </summary>
		public static FieldInfo GetEventKeyField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
				string stem = name;
				if (stem.StartsWith("EVENT_", StringComparison.OrdinalIgnoreCase))
				{
					stem = stem.Substring(6);
					if (stem.StartsWith(t.Name, StringComparison.OrdinalIgnoreCase)) stem = stem.Substring(t.Name.Length);
				}
				else if (stem.StartsWith("Event")) stem = stem.Substring(5);
				if (f == null) f = t.GetField(stem + "Event", All | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			return null;
		}
		/// <summary>
		/// True while the control has a handler for the event that the key name names.
		/// </summary>
		public static bool IsGetEventID(Component control, string name)
		{
			FieldInfo f = GetEventKeyField(control.GetType(), name);
			if (f == null) return false;
			PropertyInfo p = typeof(Component).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance);
			EventHandlerList events = (EventHandlerList)p.GetValue(control, null);
			return events[f.GetValue(control)] != null;
		}
	}
}
