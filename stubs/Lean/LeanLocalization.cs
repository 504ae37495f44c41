// Stand-in for Lean Localization: English phrases read from the plain data file shipped with the
// game, <folder of the running assembly>/Localization/English.txt, one `key=phrase` a line.
using System;
using System.Collections.Generic;
using System.IO;

namespace Lean.Localization
{
    public static class LeanLocalization
    {
        static Dictionary<string, string> _phrases;

        public static string CurrentLanguage
        {
            get { return "English"; }
        }

        // null when the phrase is unknown.
        public static string GetTranslationText(string phraseName)
        {
            if (_phrases == null)
            {
                _phrases = new Dictionary<string, string>();
                string path = Path.Combine(AppContext.BaseDirectory, "Localization", CurrentLanguage + ".txt");
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int separator = line.IndexOf('=');
                        if (separator > 0)
                            _phrases[line.Substring(0, separator)] = line.Substring(separator + 1);
                    }
                }
            }
            return phraseName != null && _phrases.TryGetValue(phraseName, out string text) ? text : null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class LeanPhraseNameAttribute : Attribute
    {
    }
}
