// Stand-in for I2 Localization: the language source read from Resources/I2Languages.csv, the current language and term lookup.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// The source is a CSV without quoting: a first row "Key" and the language names, then one row per term.
    /// It is loaded once, on first use, and dropped when the engine is reset.
    /// </summary>
    public static class LocalizationManager
    {
        private static List<string> languages;
        private static Dictionary<string, string[]> terms;
        private static string currentLanguage;

        static LocalizationManager()
        {
            EngineLoop.Resetting += () =>
            {
                languages = null;
                terms = null;
                currentLanguage = null;
            };
        }

        /// <summary>Starts as the source's first language; a name the source does not hold leaves it unchanged.</summary>
        public static string CurrentLanguage
        {
            get
            {
                Load();
                return currentLanguage;
            }
            set
            {
                Load();
                if (languages.Contains(value))
                {
                    currentLanguage = value;
                }
            }
        }

        /// <summary>The term in the current language, or null when the term (or its translation) is missing.</summary>
        public static string GetTranslation(string Term)
        {
            Load();
            int column = languages.IndexOf(currentLanguage);
            return Term != null && terms.TryGetValue(Term, out var row) && column >= 0 && column < row.Length && row[column] != ""
                ? row[column]
                : null;
        }

        private static void Load()
        {
            if (languages != null)
            {
                return;
            }

            languages = new List<string>();
            terms = new Dictionary<string, string[]>();
            var source = Resources.Load<TextAsset>("I2Languages");
            if (source == null)
            {
                Debug.LogError("I2 Localization: no language source Resources/I2Languages");
                currentLanguage = "";
                return;
            }

            var rows = source.text.Split('\n').Select(line => line.TrimEnd('\r')).Where(line => line != "").Select(line => line.Split(',')).ToList();
            languages.AddRange(rows[0].Skip(1).Select(name => name.Trim()));
            foreach (var row in rows.Skip(1))
            {
                terms[row[0].Trim()] = row.Skip(1).Select(cell => cell.Trim()).ToArray();
            }

            currentLanguage = languages.FirstOrDefault() ?? "";
        }
    }
}
