// Stand-in for SmartLocalization's LanguageManager: the texts of one language, from Resources/SmartLocalization/<code>.txt.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        public static LanguageManager Instance { get; } = new LanguageManager();

        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        /// <summary>Loads the language's "Key=Value" lines (UTF-8), e.g. "de".</summary>
        public void ChangeLanguage(string code)
        {
            texts.Clear();
            var asset = (TextAsset)Resources.Load("SmartLocalization/" + code);
            foreach (var line in asset.text.Split('\n'))
            {
                int i = line.IndexOf('=');
                if (i > 0) texts[line.Substring(0, i)] = line.Substring(i + 1).TrimEnd('\r');
            }
        }

        /// <summary>The current language's text; a missing key is returned as it is.</summary>
        public string GetTextValue(string key) => texts.TryGetValue(key, out var v) ? v : key;
    }
}
