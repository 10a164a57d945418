/*
 * Keeps the application's UI language. SetLanguage builds a CultureInfo from a language key,
 * stores it and applies it to the calling thread. The other methods query the localization
 * library's language dictionary for the default and available languages. GetCurrentCulture returns
 * null until SetLanguage has run.
 */
using log4net;
using ParatiePlusLocalization;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace ParatiePlus.Util
{
    public static class LanguageHandler
    {
        static ILog logger = LogManager.GetLogger(typeof(LanguageHandler));
        
        private static CultureInfo? currentCultureInfo;
        public static void SetLanguage(KeyValuePair<string, string> locale)
        {
            logger.Debug("setting language : " + locale.Value);
            // new CultureInfo throws for an unknown key; only the calling thread's
            // CurrentUICulture changes, so number formatting (CurrentCulture) and other threads
            // keep their settings.
            currentCultureInfo = new CultureInfo(locale.Key);
            Thread.CurrentThread.CurrentUICulture = currentCultureInfo;
        }

        public static CultureInfo? GetCurrentCulture()
        {
            return currentCultureInfo;
        }


        public static KeyValuePair<string,string> GetDefaultLanguage()
        {
            // The default is chosen from the two-letter ISO name of the current thread's UI
            // culture.
            string currentLang = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

            LanguagesHandler languagesHandler = new LanguagesHandler();
            var defaultLang = languagesHandler.GetDefaultLanguage(currentLang);

            return defaultLang;
        }

        public static List<KeyValuePair<string, string>> GetAllLanguages()
        {
            List<KeyValuePair<string, string>> allLanguages = new List<KeyValuePair<string, string>>();
            LanguagesHandler languagesHandler = new LanguagesHandler();

            foreach(string key in languagesHandler.LanguageDictionary.Keys)
            {
                // Keeps only keys with exactly two letter characters; e.g. "it" is kept, "it-IT"
                // (four letters) is dropped.
                int countLetterChar = 0;
                foreach (char c in key)
                {
                    if (char.IsLetter(c))
                    {
                        countLetterChar += 1;
                    }
                }
                if(countLetterChar == 2)
                {
                    allLanguages.Add(new KeyValuePair<string, string>(key, languagesHandler.LanguageDictionary[key]));
                }
            }

            return allLanguages;
        }
    }
}
