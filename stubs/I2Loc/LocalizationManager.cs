// Stands in for I2.Loc, the I2 Localization plug-in: terms are read once from the game's
// translations file Resources/I2Languages.csv (columns Key and English) beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> s_Terms;

        public static string GetTranslation(string Term)
        {
            if (s_Terms == null) s_Terms = Load(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv"));
            string text;
            if (s_Terms.TryGetValue(Term, out text)) return text;
            Debug.Log("LocalizationManager: missing term " + Term);
            return string.Empty;
        }

        // CSV: a quoted field may hold commas, newlines and doubled quotes. The first row is the header.
        static Dictionary<string, string> Load(string path)
        {
            Dictionary<string, string> terms = new Dictionary<string, string>();
            string csv = File.ReadAllText(path);
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false, header = true;
            for (int i = 0; i <= csv.Length; i++)
            {
                char c = i < csv.Length ? csv[i] : '\n';
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < csv.Length && csv[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',' || c == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    if (c == ',') continue;
                    if (!header && row.Count > 1) terms[row[0]] = row[1];
                    header = false;
                    row.Clear();
                }
                else if (c != '\r') field.Append(c);
            }
            return terms;
        }
    }
}
