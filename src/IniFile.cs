using System;
using System.Collections.Generic;
using System.IO;

namespace Ini
{
	/// <summary>
	/// Reads and writes the keys of an INI file: "[Section]" lines, each followed by its
	/// "Key=Value" lines. Section and key names match whatever their case.
	/// </summary>
	public class IniFile
	{
		public string path;

		public IniFile(string INIPath)
		{
			path = INIPath;
		}

		// Sets the key in its section, adding the key, the section or the file where missing;
		// every other line stays as it was.
		public void IniWriteValue(string Section, string Key, string Value)
		{
			List<string> lines = new List<string>(ReadLines());
			int iEnd;
			int iKey = FindKey(lines, Section, Key, out iEnd);
			if (iKey != -1)
			{
				lines[iKey] = Key + "=" + Value;
			}
			else if (iEnd != -1)
			{
				lines.Insert(iEnd, Key + "=" + Value);
			}
			else
			{
				lines.Add("[" + Section + "]");
				lines.Add(Key + "=" + Value);
			}
			File.WriteAllLines(path, lines.ToArray());
		}

		// The key's value in that section, or "" where the file, the section or the key is missing.
		public string IniReadValue(string Section, string Key)
		{
			string[] lines = ReadLines();
			int iEnd;
			int iKey = FindKey(lines, Section, Key, out iEnd);
			if (iKey == -1)
			{
				return "";
			}
			string sLine = lines[iKey];
			return sLine.Substring(sLine.IndexOf('=') + 1).Trim();
		}

		private string[] ReadLines()
		{
			return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
		}

		// Returns the line that holds Key in Section, or -1. iEnd is the line after the section's
		// last entry, where a new key goes, or -1 when the section is missing.
		private static int FindKey(IList<string> lines, string Section, string Key, out int iEnd)
		{
			iEnd = -1;
			bool bInSection = false;
			for (int i = 0; i < lines.Count; i++)
			{
				string sLine = lines[i].Trim();
				if (sLine.StartsWith("[") && sLine.EndsWith("]"))
				{
					bInSection = string.Equals(sLine.Substring(1, sLine.Length - 2).Trim(), Section, StringComparison.OrdinalIgnoreCase);
					iEnd = bInSection ? i + 1 : iEnd;
				}
				else if (bInSection && sLine != "")
				{
					int iEquals = sLine.IndexOf('=');
					if (iEquals > 0 && string.Equals(sLine.Substring(0, iEquals).Trim(), Key, StringComparison.OrdinalIgnoreCase))
					{
						return i;
					}
					iEnd = i + 1;
				}
			}
			return -1;
		}
	}
}
