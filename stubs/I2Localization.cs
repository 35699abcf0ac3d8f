// Stand-in for I2 Localization (I2.Loc), the game's translated texts.
// ScriptLocalization.Get looks a term up in the game's language source, shipped here in its plainest form:
// Resources/I2Languages.csv beside the build output, rows of "term,English" (quoted fields may hold commas, quotes
// and line breaks). A term it lacks comes back as the term. Only English exists: no language switching, no RTL fixes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		static Dictionary<string, string> terms;

		public static string Get(string Term)
		{
			if (terms == null) terms = Load(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv"));
			return Term != null && terms.TryGetValue(Term, out string text) ? text : Term;
		}

		static Dictionary<string, string> Load(string path)
		{
			var result = new Dictionary<string, string>();
			if (!File.Exists(path))
			{
				UnityEngine.Debug.LogError("[i2] no language source at " + path);
				return result;
			}
			List<List<string>> rows = ParseCsv(File.ReadAllText(path));
			for (int i = 1; i < rows.Count; i++)
				if (rows[i].Count >= 2 && rows[i][0].Length > 0) result[rows[i][0]] = rows[i][1];
			return result;
		}

		static List<List<string>> ParseCsv(string csv)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < csv.Length; i++)
			{
				char c = csv[i];
				if (quoted)
				{
					if (c != '"') field.Append(c);
					else if (i + 1 < csv.Length && csv[i + 1] == '"') { field.Append('"'); i++; }
					else quoted = false;
				}
				else if (c == '"') quoted = true;
				else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
				else if (c == '\n')
				{
					row.Add(field.ToString()); field.Clear();
					rows.Add(row); row = new List<string>();
				}
				else if (c != '\r') field.Append(c);
			}
			if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
			return rows;
		}
	}
}
