using System.Collections.Generic;

namespace ParatiePlus.Util
{
    /// <summary>
    /// The languages the program offers, keyed by culture name ("en", "it"), with the name shown for
    /// each. LanguageHandler lists them and picks the default one.
    /// </summary>
    public class LanguagesHandler
    {
        public Dictionary<string, string> LanguageDictionary { get; } = new Dictionary<string, string>
        {
            { "en", "English" },
            { "it", "Italiano" }
        };

        /// <summary>
        /// The language of the given two-letter code, or English when the program does not offer it.
        /// </summary>
        public KeyValuePair<string, string> GetDefaultLanguage(string twoLetterLanguageName)
        {
            string key = twoLetterLanguageName != null && LanguageDictionary.ContainsKey(twoLetterLanguageName) ? twoLetterLanguageName : "en";
            return new KeyValuePair<string, string>(key, LanguageDictionary[key]);
        }
    }
}
