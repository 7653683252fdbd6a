using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace PumpControl_UI
{
    /// <summary>
    /// The interface texts: one resource dictionary per language, Languages/&lt;language&gt;.xaml
    /// beside the program (strings keyed as Helper.TryFindTranslation looks them up).
    /// </summary>
    public static class Localization
    {
        private const string LANGUAGES_FOLDER = "Languages";

        private static ResourceDictionary languageDictionary;

        private static string LanguagesFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LANGUAGES_FOLDER);

        /// <summary>
        /// The languages that have a file, e.g. "en-US".
        /// </summary>
        public static List<string> GetLanguageListFromFiles()
        {
            if (!Directory.Exists(LanguagesFolder))
                return new List<string>();
            return Directory.GetFiles(LanguagesFolder, "*.xaml").Select(Path.GetFileNameWithoutExtension).OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Replaces the texts of the application with those of the language; a language without a
        /// file leaves them as they are.
        /// </summary>
        public static void SetLanguage(string language)
        {
            var file = Path.Combine(LanguagesFolder, language + ".xaml");
            if (!File.Exists(file))
                return;

            ResourceDictionary dictionary;
            using (var stream = File.OpenRead(file))
                dictionary = (ResourceDictionary)XamlReader.Load(stream);

            var dictionaries = Application.Current.Resources.MergedDictionaries;
            if (languageDictionary != null)
                dictionaries.Remove(languageDictionary);
            dictionaries.Add(dictionary);
            languageDictionary = dictionary;
        }
    }
}
