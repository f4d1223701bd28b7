// Stand-in for the translation library Mgl.I18n: looks keys up in Locales/<locale>.json beside the program.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Mgl
{
    public class I18n
    {
        static Dictionary<string, string> texts = new Dictionary<string, string>();

        public static I18n Instance { get; } = new I18n();

        public static string CurrentLocale { get; private set; }

        /// <summary>A locale with no translation file translates nothing.</summary>
        public static void SetLocale(string locale)
        {
            CurrentLocale = locale;
            string path = Path.Combine(System.AppContext.BaseDirectory, "Locales", locale + ".json");
            texts = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        /// <summary>The key's text in the current locale, or the key itself, with {0}... filled from args.</summary>
        public string __(string key, params object[] args)
        {
            string text;
            if (!texts.TryGetValue(key, out text))
            {
                text = key;
            }
            return args.Length == 0 ? text : string.Format(text, args);
        }
    }
}
