/*
 * Loads a flat JSON map from English text to translated text for the game's current language,
 * falling back to en.json, and registers each pair with the game's localization manager. Get and
 * its wrappers (GetFmt, Loc, LocStr, LocFmt, Str, Tr) look text up in that map and return the
 * English text unchanged when no entry exists. If loading has not yet succeeded, each lookup first
 * retries it, using the remembered root path or the executing assembly's directory. Static fields
 * hold all of this state, so a successful load happens at most once per process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Mafi;
using Mafi.Localization;

namespace MinerStatueMOD
{
    /// <summary>
    /// Custom translation system using external JSON files that ship with the mod.
    /// Edit translations/*.json — no recompilation needed.
    /// Files are named by two-letter language code: en.json, zh.json, ja.json, etc.
    /// </summary>
    internal static class ModTranslation
    {
        /// <summary>
        /// Keyed by the exact, case-sensitive English text; only Initialize fills it, and it clears
        /// the map before merging.
        /// </summary>
        private static readonly Dictionary<string, string> s_translations = new Dictionary<string, string>();
        /// <summary>
        /// Becomes true only after a file was read and registered, so a missing file or an
        /// exception leaves it false and later Get calls try again.
        /// </summary>
        private static bool s_initialized;

        /// <summary>Reads from modRootPath/translations/.</summary>
        public static void Initialize(string modRootPath)
        {
            if (s_initialized)
                return;

            try
            {
                // Stored before anything can throw, so TryInitialize can reuse the path even when
                // this attempt fails.
                s_modRootPath = modRootPath;
                string langId = LocalizationManager.CurrentLangInfo.CultureInfoId;
                // Keeps the first two characters of the culture id, so "zh-CN" gives "zh"; a null
                // or one-character id falls back to "en".
                string langCode = langId != null && langId.Length >= 2 ? langId.Substring(0, 2) : "en";

                string translationsDir = Path.Combine(modRootPath, "translations");
                string jsonPath = Path.Combine(translationsDir, langCode + ".json");
                if (!File.Exists(jsonPath))
                {
                    jsonPath = Path.Combine(translationsDir, "en.json");
                }

                if (File.Exists(jsonPath))
                {
                    string json = File.ReadAllText(jsonPath);
                    // Drops entries left by an earlier attempt that filled the map but threw
                    // before the flag was set.
                    s_translations.Clear();
                    Dictionary<string, string> dict = ParseJson(json);
                    AddRange(s_translations, dict);

                    // Register all translations with the game's localization system
                    foreach (var kvp in dict)
                    {
                        LocalizationManager.CreateAlreadyLocalizedStr(kvp.Key, kvp.Value);
                    }

                    s_initialized = true;
                    Log.Info($"[MinerStatueMOD] ModTranslation: loaded {dict.Count} entries from {jsonPath}");
                }
                else
                {
                    Log.Warning($"[MinerStatueMOD] ModTranslation: translation file not found: {jsonPath}");
                }
            }
            catch (Exception ex)
            {
                Log.Warning($"[MinerStatueMOD] ModTranslation.Initialize failed: {ex.Message}");
            }
        }

        /// <summary>Get translation for English text. Returns translation or original.</summary>
        public static string Get(string englishText)
        {
            if (!s_initialized)
                TryInitialize();

            // A null argument makes TryGetValue throw ArgumentNullException, which Get does not
            // catch.
            if (s_translations.TryGetValue(englishText, out string value))
            {
                return value;
            }
            return englishText;
        }

        private static void TryInitialize()
        {
            if (s_initialized)
                return;

            try
            {
                string modDir = s_modRootPath;
                if (string.IsNullOrEmpty(modDir))
                {
                    // Used when Initialize was never called; if Location is empty, modDir stays
                    // empty and no load is attempted.
                    string location = Assembly.GetExecutingAssembly().Location;
                    if (!string.IsNullOrEmpty(location))
                    {
                        modDir = Path.GetDirectoryName(location);
                    }
                }

                if (!string.IsNullOrEmpty(modDir))
                {
                    Initialize(modDir);
                }
            }
            catch (Exception ex)
            {
                Log.Warning($"[MinerStatueMOD] ModTranslation.TryInitialize failed: {ex.Message}");
            }
        }

        public static string GetFmt(string template, params object[] args)
        {
            string fmt = Get(template);
            try
            {
                // If the translated template has a bad placeholder, such as "{2}" with only two
                // arguments, the FormatException makes it fall back to the English template; an
                // error from that template propagates.
                return string.Format(fmt, args);
            }
            catch
            {
                return string.Format(template, args);
            }
        }

        public static LocStrFormatted Loc(string text)
        {
            return new LocStrFormatted(Get(text));
        }

        public static string LocStr(string text)
        {
            return Get(text);
        }

        public static LocStrFormatted LocFmt(string template, params object[] args)
        {
            return new LocStrFormatted(GetFmt(template, args));
        }

        public static LocStr Str(string id, string enUs, string comment = "")
        {
            string text = Get(enUs);
            return LocalizationManager.GetLocalizedString0Arg(id, text, comment, false, false);
        }

        public static string Tr(string key)
        {
            return Get(key);
        }

        /// <summary>Simple JSON parser for flat {"key":"value"} format.</summary>
        private static Dictionary<string, string> ParseJson(string json)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Matches each quoted "key": "value" pair whose strings may contain backslash escapes;
            // nesting is ignored and non-string values are skipped, and a repeated key keeps its
            // last value.
            MatchCollection matches = Regex.Matches(json, "\"((?:[^\"\\\\]|\\\\.)*)\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"");

            foreach (Match match in matches)
            {
                string key = Unescape(match.Groups[1].Value);
                string value = Unescape(match.Groups[2].Value);
                dict[key] = value;
            }

            return dict;
        }

        private static string Unescape(string s)
        {
            return s.Replace("\\\"", "\"").Replace("\\\\", "\\").Replace("\\n", "\n")
                    .Replace("\\t", "\t");
        }

        /// <summary>
        /// Existing keys are overwritten by the values in other.
        /// </summary>
        private static void AddRange(this Dictionary<string, string> dict, Dictionary<string, string> other)
        {
            foreach (KeyValuePair<string, string> kv in other)
            {
                dict[kv.Key] = kv.Value;
            }
        }

        /// <summary>
        /// Written by Initialize and read by TryInitialize for the lazy retry.
        /// </summary>
        private static string s_modRootPath;
    }
}
