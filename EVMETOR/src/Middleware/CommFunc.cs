using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EVMETOR.Middleware
{
    /// <summary>
    /// Helpers of the POS client: the hidden settings (an INI file, HidePara.ini, in the application base) and the
    /// PRIVATO exchange folder.
    /// </summary>
    public static class CommFunc
    {
        private static string HideParaFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HidePara.ini"); }
        }

        public static string GetHideParaValue(string key, string defaultValue, string section)
        {
            var lines = File.Exists(HideParaFile) ? File.ReadAllLines(HideParaFile, Encoding.UTF8).ToList() : new List<string>();
            int index = FindKey(lines, key, section);
            return index < 0 ? defaultValue : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        public static void SetHideParaValue(string key, string value, string section)
        {
            var lines = File.Exists(HideParaFile) ? File.ReadAllLines(HideParaFile, Encoding.UTF8).ToList() : new List<string>();
            int index = FindKey(lines, key, section);
            if (index >= 0)
                lines[index] = key + "=" + value;
            else
            {
                int sectionLine = lines.FindIndex(l => l.Trim().Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase));
                if (sectionLine < 0)
                {
                    lines.Add("[" + section + "]");
                    sectionLine = lines.Count - 1;
                }
                lines.Insert(sectionLine + 1, key + "=" + value);
            }
            File.WriteAllLines(HideParaFile, lines, Encoding.UTF8);
        }

        /// <summary>The line of key in section, or -1.</summary>
        private static int FindKey(List<string> lines, string key, string section)
        {
            string current = null;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2);
                else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && line.Contains("=")
                    && line.Substring(0, line.IndexOf('=')).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Lays out the TXT folder that PRIVATO and WX.exe exchange through, with the base-station and terminal lists in
        /// the format the settings window describes, where they are not there yet.
        /// </summary>
        public static void UnzipPRIVATOText()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TXT");
            Directory.CreateDirectory(path);
            var templates = new Dictionary<string, string> { { "基站.TXT", "1 COM1" }, { "点菜机.TXT", "001 1" } };
            foreach (var template in templates)
            {
                string file = Path.Combine(path, template.Key);
                if (!File.Exists(file))
                    File.WriteAllText(file, template.Value + Environment.NewLine, Encoding.Default);
            }
        }
    }
}
