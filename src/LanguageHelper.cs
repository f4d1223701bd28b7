/*
 * Maps the device's reported system language to a short locale code string. One static method
 * reads Application.systemLanguage and chooses the code in a single switch, returning English for
 * any language it does not list. It keeps no state and does not set the current locale itself; it
 * only returns the string.
 */
using UnityEngine;
using Mgl;

public class LanguageHelper {
    /// <summary>
    /// The result is a lowercase code, usually two letters, but Chinese variants carry a region
    /// suffix. For example, a device set to Traditional Chinese gets zh-tw, while plain Chinese and
    /// Simplified Chinese both get zh-cn.
    /// </summary>
    public static string GetLocaleCodeSystemLanguage() {

        SystemLanguage systemLanguage = Application.systemLanguage;
        // Starting at en means English is returned even when no case assigns a value.
        string localeCode = "en";
        // The default label comes first, but in C# it runs only when no named case matches, so new
        // cases can go anywhere in the list.
        switch (systemLanguage) {
            // Languages without a mapping fall back to English
            default:
                localeCode = "en";
                break;
            case SystemLanguage.Afrikaans:
                localeCode = "af";
                break;
            case SystemLanguage.Arabic:
                localeCode = "ar";
                break;
            case SystemLanguage.Basque:
                localeCode = "eu";
                break;
            case SystemLanguage.Belarusian:
                localeCode = "by";
                break;
            case SystemLanguage.Bulgarian:
                localeCode = "bg";
                break;
            case SystemLanguage.Catalan:
                localeCode = "ca";
                break;
            case SystemLanguage.Chinese:
                localeCode = "zh-cn";
                break;
            case SystemLanguage.Czech:
                localeCode = "cs";
                break;
            case SystemLanguage.Danish:
                localeCode = "da";
                break;
            case SystemLanguage.Dutch:
                localeCode = "nl";
                break;
            case SystemLanguage.English:
                localeCode = "en";
                break;
            case SystemLanguage.Estonian:
                localeCode = "et";
                break;
            case SystemLanguage.Faroese:
                localeCode = "fo";
                break;
            case SystemLanguage.Finnish:
                localeCode = "fi";
                break;
            case SystemLanguage.French:
                localeCode = "fr";
                break;
            case SystemLanguage.German:
                localeCode = "de";
                break;
            case SystemLanguage.Greek:
                localeCode = "el";
                break;
            // Each string here has to equal the locale name that the translation data uses. For
            // example, Hebrew gives iw and Indonesian gives in, rather than he or id.
            case SystemLanguage.Hebrew:
                localeCode = "iw";
                break;
            case SystemLanguage.Hungarian:
                localeCode = "hu";
                break;
            case SystemLanguage.Icelandic:
                localeCode = "is";
                break;
            case SystemLanguage.Indonesian:
                localeCode = "in";
                break;
            case SystemLanguage.Italian:
                localeCode = "it";
                break;
            case SystemLanguage.Japanese:
                localeCode = "ja";
                break;
            case SystemLanguage.Korean:
                localeCode = "ko";
                break;
            case SystemLanguage.Latvian:
                localeCode = "lv";
                break;
            case SystemLanguage.Lithuanian:
                localeCode = "lt";
                break;
            case SystemLanguage.Norwegian:
                localeCode = "no";
                break;
            case SystemLanguage.Polish:
                localeCode = "pl";
                break;
            case SystemLanguage.Portuguese:
                localeCode = "pt";
                break;
            case SystemLanguage.Romanian:
                localeCode = "ro";
                break;
            case SystemLanguage.Russian:
                localeCode = "ru";
                break;
            case SystemLanguage.SerboCroatian:
                localeCode = "sh";
                break;
            case SystemLanguage.Slovak:
                localeCode = "sk";
                break;
            case SystemLanguage.Slovenian:
                localeCode = "sl";
                break;
            case SystemLanguage.Spanish:
                localeCode = "es";
                break;
            case SystemLanguage.Swedish:
                localeCode = "sv";
                break;
            case SystemLanguage.Thai:
                localeCode = "th";
                break;
            case SystemLanguage.Turkish:
                localeCode = "tr";
                break;
            case SystemLanguage.Ukrainian:
                localeCode = "uk";
                break;
            // Unknown gets its own code instead of the English fallback, so a device that cannot
            // report its language does not end up with en.
            case SystemLanguage.Unknown:
                localeCode = "rn";
                break;
            case SystemLanguage.Vietnamese:
                localeCode = "vi";
                break;
            // Simplified and plain Chinese share zh-cn and read from one locale. Traditional
            // Chinese stays separate as zh-tw.
            case SystemLanguage.ChineseSimplified:
                localeCode = "zh-cn";
                break;
            case SystemLanguage.ChineseTraditional:
                localeCode = "zh-tw";
                break;
        }
        return localeCode;
    }
}
