// Stand-in for kernel32's private-profile (INI file) calls, which are Windows-only.
// It reads and writes real INI files in Shift_JIS: sections and keys match without case,
// the default is used when a key is absent, and a write creates the file and section
// or replaces the value in place.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MilaLio.Stdlib
{
	public static class Win32Api
	{
		private static Encoding Enc { get { return Tool.sjisEnc; } }

		private static List<string> ReadLines(string file)
		{
			return File.Exists(file) ? new List<string>(File.ReadAllLines(file, Enc)) : new List<string>();
		}
		private static string SectionOf(string line)
		{
			string t = line.Trim();
			return t.StartsWith("[") && t.EndsWith("]") ? t.Substring(1, t.Length - 2).Trim() : null;
		}
		// Index of the key's line inside the section, or -1; end is where the section stops.
		private static int Find(List<string> lines, string app, string key, out int sectionLine, out int end)
		{
			sectionLine = -1; end = lines.Count;
			for (int i = 0; i < lines.Count; i++)
			{
				string s = SectionOf(lines[i]);
				if (s == null) continue;
				if (sectionLine >= 0) { end = i; break; }
				if (string.Equals(s, app, StringComparison.OrdinalIgnoreCase)) sectionLine = i;
			}
			if (sectionLine < 0 || key == null) return -1;
			for (int i = sectionLine + 1; i < end; i++)
			{
				int eq = lines[i].IndexOf('=');
				if (eq > 0 && !lines[i].TrimStart().StartsWith(";") && string.Equals(lines[i].Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase)) return i;
			}
			return -1;
		}
		private static string Value(string line)
		{
			string v = line.Substring(line.IndexOf('=') + 1).Trim();
			if (v.Length >= 2 && (v[0] == '"' || v[0] == '\'') && v[v.Length - 1] == v[0]) v = v.Substring(1, v.Length - 2);
			return v;
		}

		public static uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName)
		{
			int section, end;
			List<string> lines = ReadLines(lpFileName);
			// A null section or key name gives the default in this stub, unlike kernel32, which
			// then returns the names of all sections or of all the section's keys.
			int i = Find(lines, lpAppName, lpKeyName, out section, out end);
			string v = i >= 0 ? Value(lines[i]) : (lpDefault ?? string.Empty).TrimEnd();
			if (nSize > 0 && v.Length > nSize - 1) v = v.Substring(0, (int)nSize - 1);
			lpReturnedString.Length = 0;
			lpReturnedString.Append(v);
			return (uint)v.Length;
		}
		public static int GetPrivateProfileInt(string lpAppName, string lpKeyName, int nDefault, string lpFileName)
		{
			int section, end;
			List<string> lines = ReadLines(lpFileName);
			int i = Find(lines, lpAppName, lpKeyName, out section, out end);
			if (i < 0) return nDefault;
			string v = Value(lines[i]);
			int n = 0;
			while (n < v.Length && (char.IsDigit(v[n]) || (n == 0 && v[n] == '-'))) n++;
			int r;
			return int.TryParse(v.Substring(0, n), out r) ? r : 0;
		}
		public static uint WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName)
		{
			try
			{
				int section, end;
				List<string> lines = ReadLines(lpFileName);
				int i = Find(lines, lpAppName, lpKeyName, out section, out end);
				if (lpKeyName == null)
				{
					if (section >= 0) lines.RemoveRange(section, end - section);
				}
				else if (lpString == null)
				{
					if (i >= 0) lines.RemoveAt(i);
				}
				else if (i >= 0)
				{
					lines[i] = lines[i].Substring(0, lines[i].IndexOf('=')).Trim() + "=" + lpString;
				}
				else if (section >= 0)
				{
					int at = end;
					while (at > section + 1 && lines[at - 1].Trim().Length == 0) at--;
					lines.Insert(at, lpKeyName + "=" + lpString);
				}
				else
				{
					lines.Add("[" + lpAppName + "]");
					lines.Add(lpKeyName + "=" + lpString);
				}
				File.WriteAllLines(lpFileName, lines.ToArray(), Enc);
				return 1;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				return 0;
			}
		}
	}
}
