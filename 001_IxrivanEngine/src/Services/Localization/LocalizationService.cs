/*
 * Translates English source phrases into a chosen locale from a JSON file, and builds an Android
 * Resources object in that locale for string-resource lookups. The constructor fills a table of
 * supported locales. Load resolves Locale.auto against the system UI culture and clears the phrase
 * dictionary. For any locale but English it then tries to fill that dictionary with translations
 * keyed by a hash of the English phrase. GetTranslation reads the dictionary and falls back to the
 * source phrase. SetLocale reloads from the stored file path, clears the bitmap font cache,
 * rebuilds the Android resources and only then raises OnLocaleChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.IO;
using Android.Content;
using Android.Content.Res;
using Microsoft.Xna.Framework.Input.Touch;
using Android.Util;
using Android.App;
using Microsoft.Xna.Framework.Media;
using Android.Provider;
using Ixrivan.Engine.Services.Input;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Ixrivan.Engine.Geometry;
using Ixrivan.Engine.Geometry.Generators;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Ixrivan.Engine.Services.Localization
{
    public class LocalizationService : GameComponent
    {
        public delegate void OnLocaleChangedHandler();
        /// <summary>
        /// Starts with an empty handler, so SetLocale can raise the event even when nobody has
        /// subscribed.
        /// </summary>
        public event OnLocaleChangedHandler OnLocaleChanged = () => { };

        /// <summary>
        /// Supported locales keyed by Locale, filled once in the constructor; the lookups by
        /// EffectiveLocale elsewhere expect that locale's entry to be here.
        /// </summary>
        private Dictionary<Locale, LocaleInfo> _localeInfos = new Dictionary<Locale, LocaleInfo>();
        /// <summary>
        /// Maps the hash of an English source phrase (see HashPhrase) to its translation; it is
        /// empty whenever English is in effect.
        /// </summary>
        private Dictionary<UInt32, string> _dict;
        /// <summary>
        /// File path that SetLocale reloads from; empty until SetLocalizationFilePath or Load sets
        /// it.
        /// </summary>
        private string _currentFilename;
		private ILogger _logger;
		/// <summary>
		/// Android resources configured for the effective locale; null until
		/// _UpdateAndroidResources first runs.
		/// </summary>
		private Resources _resources;

		/// <summary>
		/// What the caller asked for, possibly Locale.auto; EffectiveLocale below holds the
		/// resolved locale.
		/// </summary>
		public Locale SelectedLocale
        {
            get;
            private set;
        }

        /// <summary>
        /// The locale actually used for lookups. It is the system match when SelectedLocale is
        /// auto, and English after Load finds the requested language missing from the file.
        /// </summary>
        public Locale EffectiveLocale
        {
            get;
            private set;
        }

        public LanguageType CurrentLanguageType
        {
            get
            {
                return _localeInfos[EffectiveLocale].LangType;
            }
        }

        public LocalizationService(Game game) : base(game)
        {
            // Disabled so the Game does not call Update on it; all work happens through explicit
            // calls.
            Enabled = false;
            _dict = new Dictionary<uint, string>();

            _AddLocaleInfo(new LocaleInfo(Locale.en, LanguageType.European, "en", null, "en", "US"));
            _AddLocaleInfo(new LocaleInfo(Locale.fr, LanguageType.European, "fr", null, "fr", "FR"));
            // Regional variants list their regions. Brazilian Portuguese is added before plain pt,
            // Colombian Spanish before plain es, and the two Chinese entries differ only by region,
            // so order decides which entry matches a given name.
            _AddLocaleInfo(new LocaleInfo(Locale.ptBR, LanguageType.European, "pt", new string[] { "BR" }, "pt-BR", "BR"));
            _AddLocaleInfo(new LocaleInfo(Locale.zhHans, LanguageType.Asian, "zh", new string[] { "CN" }, "zh-Hans", "CHS"));
            _AddLocaleInfo(new LocaleInfo(Locale.zhHant, LanguageType.Asian, "zh", new string[] { "TW", "HK" }, "zh-Hant", "CHT"));
            _AddLocaleInfo(new LocaleInfo(Locale.de, LanguageType.European, "de", null, "de", "DE"));
            _AddLocaleInfo(new LocaleInfo(Locale.it, LanguageType.European, "it", null, "it", "IT"));
            _AddLocaleInfo(new LocaleInfo(Locale.pl, LanguageType.European, "pl", null, "pl", "PL"));
            _AddLocaleInfo(new LocaleInfo(Locale.pt, LanguageType.European, "pt", null, "pt", "PT"));
            _AddLocaleInfo(new LocaleInfo(Locale.ru, LanguageType.European, "ru", null, "ru", "RU"));
            _AddLocaleInfo(new LocaleInfo(Locale.esCO, LanguageType.European, "es", new string[] { "CO" }, "es-CO", "CO"));
            _AddLocaleInfo(new LocaleInfo(Locale.es, LanguageType.European, "es", null, "es", "ES"));
            _AddLocaleInfo(new LocaleInfo(Locale.ko, LanguageType.Asian, "ko", null, "ko", "KR"));
            _AddLocaleInfo(new LocaleInfo(Locale.ja, LanguageType.Asian, "ja", null, "ja", "JP"));

            _currentFilename = "";
            // English needs no file, so translation calls work before any Load and return their
            // input.
            SelectedLocale = EffectiveLocale = Locale.en;

            _logger = LoggingService.GetLogger<LocalizationService>();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _localeInfos = null;
                _dict = null;

            }

            base.Dispose(disposing);
        }

        private void _AddLocaleInfo(LocaleInfo info)
        {
            // Dictionary.Add throws on a repeated key, so each Locale may appear in the table only
            // once.
            _localeInfos.Add(info.Locale, info);
        }

        public void SetLocale(Locale locale)
        {
            {
                // Reloads from the stored path, so for any locale but English the path must
                // already be set through SetLocalizationFilePath or an earlier Load. Listeners run
                // last, after the dictionary, font cache and Android resources are all updated.
                Load(_currentFilename, locale);
                GE.BitmapFontManager.ClearFontsCache();
                // Passes EffectiveLocale rather than the argument, so auto becomes the resolved
                // system locale and a failed load yields English resources.
                _UpdateAndroidResources(EffectiveLocale);
                OnLocaleChanged();
            }
        }

        private void _UpdateAndroidResources(Locale locale)
        {
            // Copies the activity's current configuration so that only the locale differs in the
            // new Resources.
            var config = new Configuration(Game.Activity.Resources.Configuration);
            var localeInfo = _localeInfos[locale];
            var twoLetterIsoName = localeInfo.TwoLetterIsoName;
            var regions = localeInfo.Regions;
            // Only the first listed region is used: zhHant gives a zh/TW Java locale, while
            // entries without regions, such as fr, give a language-only one.
            var region = regions != null && regions.Length != 0 ? regions[0] : null;
            var javaLocale = region != null
                             ? new Java.Util.Locale(twoLetterIsoName, region)
                             : new Java.Util.Locale(twoLetterIsoName);
            config.Locale = javaLocale;
            var metrics = new DisplayMetrics();
            var activity = (Android.App.Activity)Game.Activity;
            activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            _resources = new Resources(Game.Activity.Assets, metrics, config);
        }

        public void SetLocalizationFilePath(string path)
        {
            // Only stores the path; translations stay as they are until Load or SetLocale runs.
            _currentFilename = path;
        }

        public void Load(string fileName, Locale locale)
        {
            _logger.Log("Started loading locale " + locale);
            _currentFilename = fileName;
            SelectedLocale = locale;
            // Cleared before the locale is resolved, so English or a missing language leaves no
            // translations from the previous load.
            _dict.Clear();
            EffectiveLocale = SelectedLocale == Locale.auto
                ? _GetSystemLocale()
                : SelectedLocale;
            _logger.Log("Selected locale: " + SelectedLocale + ", effective locale: " + EffectiveLocale);

            // English is the source language, so no file is opened and the dictionary stays empty.
            if (EffectiveLocale != Locale.en)
            {
                using (var titleStream = TitleContainer.OpenStream(_currentFilename))
                {
                    using (var reader = new StreamReader(titleStream))
                    {
                        using (var jsonReader = new JsonTextReader(reader))
                        {
                            var json = (JObject)JToken.ReadFrom(jsonReader);
                            // The file holds a "languages" array of codes and a "texts" object.
                            // Each property name in "texts" is an English phrase, mapped to an
                            // object of translations keyed by code.
                            var languages = (JArray)json["languages"];

                            var code = _localeInfos[EffectiveLocale].JsonCode;
                            // The listed codes are compared ignoring case, but text[code] below
                            // looks up the property by the exact code.
                            if (languages.Any(jLang => string.Equals(jLang.ToString(), code, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                var texts = json["texts"];

                                if (texts.HasValues)
                                {
                                    // Values() yields each phrase's translation object; its parent
                                    // JProperty carries the English phrase as its name.
                                    foreach (var text in texts.Values())
                                    {
                                        var jsonPhrase = ((JProperty)text.Parent).Name;
                                        var newPhrase = text[code].ToString();

                                        var hashPhrase = HashPhrase(jsonPhrase);
                                        // Dictionary.Add throws on a repeated hash, so a phrase
                                        // listed twice, or two phrases with the same hash, stop
                                        // the load.
                                        _dict.Add(hashPhrase, newPhrase);
                                    }
                                }
                            }
                            else
                            {
                                // Reports the missing language, then falls back to English with an
                                // empty dictionary; this path returns before the finished message
                                // is logged.
                                Trace.Assert(false, "LocalizationService: language not found in json");
                                EffectiveLocale = Locale.en;
                                return;
                            }
                        }
                    }
                }
            }

            _logger.Log("Finished loading");
        }

        public string GetTranslation(string phrase)
        {
            // Null or empty input yields an empty string, not null.
            if (string.IsNullOrEmpty(phrase))
                return "";

            if (EffectiveLocale == Locale.en)
                return phrase;

            string newPhrase = null;
            // An empty translation counts as missing, so the source phrase is shown instead.
            if (_dict.TryGetValue(HashPhrase(phrase), out newPhrase) && !string.IsNullOrEmpty(newPhrase))
                return newPhrase;

            return phrase;
        }

        public string GetTranslation(string phrase, params object[] args)
        {
            // The translated string becomes the format, so it must keep the placeholders the
            // arguments fill; string.Format throws FormatException when a placeholder index
            // exceeds the arguments.
            var str = GetTranslation(phrase);
            return string.Format(str, args);
        }

		public string GetAndroidTranslation(int id, string defaultText)
		{
			// Built lazily on the first call, using EffectiveLocale at that moment; afterwards
			// only SetLocale rebuilds it, and Load alone does not.
			if (_resources == null)
			{
				_UpdateAndroidResources(EffectiveLocale);
			}
			return _resources.GetString(id);
		}

		public bool HasTranslation(string phrase)
        {
            // Checks the key only, so a phrase with an empty translation counts as present even
            // though GetTranslation returns the source. In English this is false, because the
            // dictionary is empty.
            var hash = HashPhrase(phrase);
            return _dict.ContainsKey(hash);
        }

        private void CheckJson()
        {
        }

        /// <summary>
        /// Returns the first table entry, in enumeration order, whose IsNameMatches accepts the
        /// name; with no match it reports false and sets English.
        /// </summary>
        private bool _FindLocale(string name, out Locale locale)
        {
            foreach (var item in _localeInfos)
            {
                var localeInfo = item.Value;
                if (localeInfo.IsNameMatches(name))
                {
                    locale = localeInfo.Locale;
                    return true;
                }
            }

            locale = Locale.en;
            return false;
        }

        /// <summary>
        /// Splits at the first hyphen: "zh-Hant-TW" gives "zh" and "Hant-TW", and "en" gives "en"
        /// with an empty region.
        /// </summary>
        private static void _SplitLocaleName(string nameToSplit, out string locale, out string region)
        {
            int hyphenIndex = nameToSplit.IndexOf('-');
            if (hyphenIndex != -1)
            {
                locale = nameToSplit.Substring(0, hyphenIndex);
                region = nameToSplit.Substring(hyphenIndex + 1);
            }
            else
            {
                locale = nameToSplit;
                region = "";
            }
        }

        private Locale _GetSystemLocale()
        {
            Locale localeAuto;

            string preferredLanguage = null;

            string currentLanguage = null;
            if (string.IsNullOrEmpty(currentLanguage))
            {
                // The UI culture name, such as "pt-BR", is the input for the matching below.
                currentLanguage = System.Globalization.CultureInfo.CurrentUICulture.Name;
            }

            string currentLocalization; // locale only, without region
            string currentRegion;
            _SplitLocaleName(currentLanguage, out currentLocalization, out currentRegion);
            _logger.Log("CurrentLanguage = " + currentLanguage);

            if (!string.IsNullOrEmpty(preferredLanguage))
            {
                _logger.Log("PreferredLanguage = " + preferredLanguage);

                string preferredLocalization, preferredRegion;
                _SplitLocaleName(preferredLanguage, out preferredLocalization, out preferredRegion);

                if (!string.IsNullOrEmpty(currentRegion) && _FindLocale(preferredLocalization + "-" + currentRegion, out localeAuto))
                {
                    return localeAuto;
                }

                if (_FindLocale(preferredLanguage, out localeAuto))
                {
                    return localeAuto;
                }

                if (_FindLocale(preferredLocalization, out localeAuto))
                {
                    return localeAuto;
                }
            }

            // The full name is tried first so a regional entry can win: "zh-TW" matches zhHant
            // through its region list, and "pt-PT" matches plain pt because it contains "pt".
            if (_FindLocale(currentLanguage, out localeAuto))
            {
                return localeAuto;
            }

            // Falls back to the language part alone, then to English when nothing in the table
            // matches.
            if (_FindLocale(currentLocalization, out localeAuto))
            {
                return localeAuto;
            }

            return Locale.en;
        }

        private UInt32 HashPhrase(string phrase)
        {
            // A djb2-style hash: start at 5381, then for each character multiply by 33 (shift by 5
            // plus itself) and add the character, so "a" gives 5381 * 33 + 97 = 177670. In an
            // unchecked context overflow wraps, and different phrases can share a hash.
            UInt32 hash = 5381;
            foreach (char c in phrase)
            {
                hash = ((hash << 5) + hash) + c;
            }

            return hash;
        }

		/// <summary>
		/// Per-locale data: a two-letter language code and optional regions, used for matching and
		/// for the Java locale; a name matched against culture names; and the code that selects
		/// this language in the JSON file.
		/// </summary>
		private class LocaleInfo
		{
			public Locale Locale { get; private set; }
			public LanguageType LangType { get; private set; }
			public string TwoLetterIsoName { get; private set; }
			public string[] Regions { get; private set; }
			public string Name { get; private set; }
			public string JsonCode { get; private set; }

			public LocaleInfo(Locale locale, LanguageType langType, string twoLetterIsoName, string[] regions, string name, string jsonCode)
			{
				Locale = locale;
				LangType = langType;
				TwoLetterIsoName = twoLetterIsoName;
				Regions = regions;
				Name = name;
				JsonCode = jsonCode;
			}

			public bool IsNameMatches(string name)
			{
				// Substring match in both directions: "pt-PT" contains "pt", so the plain pt entry
				// accepts it, and "zh" is contained in "zh-Hans".
				if (Name.Contains(name) || name.Contains(Name))
				{
					return true;
				}

				if (Regions != null)
				{
					// Exact language-plus-region match, so "zh" + "-" + "HK" accepts "zh-HK".
					var found = Regions.Any(region => TwoLetterIsoName + "-" + region == name);
					if (found)
						return true;
				}

				// Finally the bare language code alone.
				if (TwoLetterIsoName == name)
				{
					return true;
				}

				return false;
			}
		}
	}
}
