// Stand-in for I2 Localization (translation package): the term table.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static Dictionary<string, string> terms;

        /// <summary>
        /// The term's English text from the TextAsset "I2Languages" (header line, then each line split
        /// at its first comma), loaded once; null for a missing term.
        /// </summary>
        public static string GetTranslation(string term)
        {
            if (terms == null)
            {
                terms = new Dictionary<string, string>();
                TextAsset asset = Resources.Load<TextAsset>("I2Languages");
                string[] lines = asset == null ? new string[0] : asset.text.Split('\n');
                for (int i = 1; i < lines.Length; i++)
                {
                    string line = lines[i].TrimEnd('\r');
                    int comma = line.IndexOf(',');
                    if (comma > 0)
                    {
                        terms[line.Substring(0, comma)] = line.Substring(comma + 1);
                    }
                }
            }
            return term != null && terms.TryGetValue(term, out string text) ? text : null;
        }
    }
}
