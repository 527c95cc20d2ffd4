/*
 * Reads "key:value" text files from the streaming-assets lang folder. Init loads the language
 * table and must run before Load, which accepts only codes in that table. Load reads "<code>.lang"
 * into the active map. Get looks up an R member by its name and falls back to "%Name%" when no
 * language is loaded or the key is missing, so text still shows. LoadDefault tries "en" and only
 * logs a failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Domain.Entities
{
    internal static class PairReader
    {
        /// <summary>
        /// Splits on the first colon only, so "title:A: B" gives key "title" and value "A: B".
        /// Empty lines and lines without a colon are dropped, nothing is trimmed, and a repeated
        /// key makes ToDictionary throw.
        /// </summary>
        public static IDictionary<string, string> Read(string filePath) =>
            LoadRaw(filePath)
                .Where(line => !String.IsNullOrEmpty(line))
                .Select(line => line.Split(LanguageFileSplitSybmols, 2, StringSplitMode))
                .Where(array => array.Length == 2)
                .ToDictionary(array => array[0], array => array[1]);

        const StringSplitOptions StringSplitMode = StringSplitOptions.None;
        static readonly char[] LanguageFileSplitSybmols = {':'};

        static IEnumerable<string> LoadRaw(string langFile) => File.ReadAllLines(langFile);
    }

    public static class Localization
    {
        private const string LanguageFileExtension = "lang";
        private const string DefaultLanguageCode = "en";

        private static readonly string LanguagesDirectory = Application.streamingAssetsPath + "/lang";
        private static readonly string LanguageTableFilePath = LanguagesDirectory + "/langtable";

        public static string LangCode { get; private set; }
        public static IDictionary<string, string> LangTable;

        private static IDictionary<string, string> map;

        public static void Init()
        {
            // Keys of the table are the accepted language codes for Load.
            LangTable = PairReader.Read(LanguageTableFilePath);
        }

        public static void Load(string langCode)
        {
            try
            {
                // Needs Init first; the check rejects codes missing from the table before any file
                // is read.
                if (!LangTable.ContainsKey(langCode)) throw new Exception("Language not found");
                // Map and LangCode change only after the file reads without error, so a failed
                // Load keeps the previous language.
                map = PairReader.Read(LanguagesDirectory + "/" + langCode + "." + LanguageFileExtension);
                Localization.LangCode = langCode;
                Debug.Log($"{nameof(Localization)} :: Загружен язык " + langCode);
            }
            catch (Exception e)
            {
                Debug.LogError($"{nameof(Localization)} :: Exception while loading language {langCode} :\n{e}");
                throw;
            }
        }

        public static void LoadDefault()
        {
            try
            {
                Load(DefaultLanguageCode);
            }
            catch (Exception)
            {
                // Failure is only logged; Get then returns "%Key%" placeholders unless an earlier
                // language is still loaded.
                Debug.LogError($"{nameof(Localization)} :: Не удалось установить default language. Работают заглушки.");
            }
        }

        public static string Get(R value)
        {
            string key = value.ToString();
            // Example: for member R.Title with no entry, the result is "%Title%".
            return map != null && map.ContainsKey(key) ? map[key] : "%" + key + "%";
        }

        public static string Get(R value, params object[] args)
        {
            // Formats the translated text with args; the text's braces must match the arguments or
            // string.Format throws FormatException.
            return string.Format(Get(value), args);
        }

        public static string Localized(this R value) => Localization.Get(value);
        public static string Localized(this R value, params object[] args) => Localization.Get(value, args);
    }
}
