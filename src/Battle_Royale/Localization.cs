/*
 * Loads a tab-separated string table from the Resources asset "localization" and serves strings
 * for the active language. After a header row, each line holds a key followed by one column per
 * entry of languages, in that list's order. Init loads the table, then applies the profile's saved
 * language, or maps the device language through conformity; the choice falls back to English and
 * is written back via Boot.Data. Lookups fall back to English, then to the key itself. OnSpawn
 * must run before Init because it fills conformity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class Localization : BaseObj
    {
        private class LangData
        {
            /// <summary>
            /// Position in languages, which is also the table column after the key.
            /// </summary>
            public int index;
            public PseudoLanguage sysLang;
            public Dictionary<string, CueData> cues = new Dictionary<string, CueData>();

            public LangData(int index, PseudoLanguage lang)
            {
                this.index = index;
                this.sysLang = lang;
            }
        }

        private class CueData
        {
            public string key;
            public string value;

            public CueData(string _key, string _value)
            {
                this.key = _key;
                this.value = _value;
            }
        }

        /// <summary>
        /// A saved value of Unknown means no language has been chosen yet, so Init falls back to
        /// the device language.
        /// </summary>
        public enum PseudoLanguage
        {
            Unknown         = 0,
            English         = 1,
            Russian         = 2, //RU

            SpanishLAT      = 3, //MX
            SpanishUA       = 4, //US

            PortugueseEU    = 5, //PT
            PortugueseBR    = 6, //BR

            French          = 7, //FR
            German          = 8, //DE
            Japanese        = 9, //JP
            Korean          = 10, //KR
            ChineseTW       = 11, //TW
            ChineseCN       = 12, //CN
        }

        public delegate void LocalizationHandler();

        private PseudoLanguage currentLang;
        /// <summary>
        /// The first substitution uses "%tag" and later ones "%tag2", "%tag3" and so on.
        /// </summary>
        private const string TAG = "%tag";


        private Dictionary<SystemLanguage, PseudoLanguage> conformity = new Dictionary<SystemLanguage, PseudoLanguage>();
        /// <summary>
        /// GetLocale indexes this list by a language's position in languages, so both lists must
        /// keep the same length and order.
        /// </summary>
        public readonly List<string> locales = new List<string>
        {
            "en",                   //English
            "ru",                   //Russian

            "es-eu",                //Spanish
            "es-la",                //Spanish

            "pt-eu",                //Portuguese
            "pt-br",                //Portuguese

            "fr",                   //French
            "de",                   //German
            "ja",                   //Japanese
            "ko",                   //Korean
            "zh-s",                 //chineese
            "zh-t",                 //chineese
        };

        /// <summary>
        /// The order sets the column order of the table and each LangData index; after Load, the
        /// first entry is the active language until one is set.
        /// </summary>
        public readonly List<Localization.PseudoLanguage> languages = new List<Localization.PseudoLanguage>
        {
            PseudoLanguage.English,         //English
            PseudoLanguage.Russian,         //Russian
            PseudoLanguage.SpanishUA,       //SpanishUA
            PseudoLanguage.SpanishLAT,      //SpanishLAT
            PseudoLanguage.PortugueseEU,    //PortugueseEU
            PseudoLanguage.PortugueseBR,    //PortugueseBR    
            PseudoLanguage.French,          //French        
            PseudoLanguage.German,          //German         
            PseudoLanguage.Japanese,        //Japanese       
            PseudoLanguage.Korean,          //Korean        
            PseudoLanguage.ChineseCN,       //ChineseCN     
            PseudoLanguage.ChineseTW,       //ChineseTW        
        };

        public List<PseudoLanguage> Languages { get { return this.languages; } }
        public PseudoLanguage CurrentLang { get { return this.currentLang; } }

        /// <summary>
        /// Starts with an empty delegate, so SetLanguage can invoke it without a null check.
        /// </summary>
        public event LocalizationHandler OnLanguageChanged = delegate { };

        private Dictionary<PseudoLanguage, LangData> langs = new Dictionary<PseudoLanguage, LangData>();
        private LangData lang;

        protected override void OnSpawn()
        {
            base.OnSpawn();
            
            // Maps device languages onto table languages. Spanish goes to SpanishUA, Portuguese to
            // PortugueseEU and Chinese to ChineseTW; others are handled in InitLang.
            this.conformity.Add(SystemLanguage.English,    PseudoLanguage.English);
            this.conformity.Add(SystemLanguage.Russian,    PseudoLanguage.Russian);

            this.conformity.Add(SystemLanguage.Spanish,    PseudoLanguage.SpanishUA);
            this.conformity.Add(SystemLanguage.Portuguese, PseudoLanguage.PortugueseEU);

            this.conformity.Add(SystemLanguage.French,     PseudoLanguage.French);
            this.conformity.Add(SystemLanguage.German,     PseudoLanguage.German);
            this.conformity.Add(SystemLanguage.Japanese,   PseudoLanguage.Japanese);
            this.conformity.Add(SystemLanguage.Korean,     PseudoLanguage.Korean);

            this.conformity.Add(SystemLanguage.Chinese, PseudoLanguage.ChineseTW);
        }

        public void Init()
        {
            // Load runs synchronously, so langs is filled before a language is applied below.
            this.Load("localization", () =>
            {

            });
            PseudoLanguage savedLang = Boot.Data.Profile.lang;

            if (savedLang != PseudoLanguage.Unknown)
            {
                InitLang(savedLang);
            }
            else
            {
                InitLang(Application.systemLanguage);
            }
        }

        public void InitLang(SystemLanguage lang)
        {
            // A device language missing here, for example SystemLanguage.Italian, falls back to
            // English.
            if (!this.conformity.ContainsKey(lang))
            {
                lang = SystemLanguage.English;
            }

            InitLang(this.conformity[lang]);
        }

        public void InitLang(PseudoLanguage lang)
        {
            // A language absent from the table, such as Unknown, falls back to English.
            if (!this.languages.Contains(lang))
            {
                lang = PseudoLanguage.English;
            }

            this.SetLanguage(lang);

            // Stores the choice so the next Init restores it from the profile.
            Boot.Data.SetLanguage(lang);
        }

        public PseudoLanguage GetLanguage()
        {
            return this.lang.sysLang;
        }
        
        public int GetIndex(PseudoLanguage lang)
        {
            // Needs Load to have filled langs; the index equals the language's position in
            // languages.
            return this.langs[lang].index;
        }

        public string GetLocale(PseudoLanguage lang)
        {
            return this.locales[this.languages.IndexOf(lang)];
        }

        /// <summary>
        /// Expects newLang to exist in langs; listeners are notified only after the switch.
        /// </summary>
        public void SetLanguage(PseudoLanguage newLang)
        {
            this.currentLang = newLang;
            this.lang = this.langs[newLang];

            this.OnLanguageChanged();
        }

        public bool Has(string key)
        {
            return this.lang.cues.ContainsKey(key);
        }

        public List<string> GetArray(string[] key)
        {
            // Pre-sized with nulls; a key missing from both the current language and English stays
            // null, whereas Get returns the key.
            List<string> res = new List<string>(new string[key.Length]);
            CueData data;

            for ( int i = 0; i < key.Length; i++ )
            {
                if ( this.lang.cues.TryGetValue( key[i], out data ) )
                {
                    res[i] = data.value;
                }
                else if ( this.langs.ContainsKey( PseudoLanguage.English ) )
                {
                    LangData eng = this.langs[PseudoLanguage.English];

                    if ( eng != null && eng.cues != null )
                    {
                        if ( eng.cues.TryGetValue( key[i], out data ) )
                        {
                            res[i] = data.value;
                        }
                    }
                }
            }

            return res;
        }

        public string Get(string key)
        {
            CueData data;

            // Tries the current language, then English, and finally returns the key itself so
            // missing text stays visible.
            if (this.lang.cues.TryGetValue(key, out data))
            {
                return data.value;
            }
            else if (this.langs.ContainsKey(PseudoLanguage.English))
            {
                LangData eng = this.langs[PseudoLanguage.English];

                if (eng != null && eng.cues != null)
                {
                    if (eng.cues.TryGetValue(key, out data))
                    {
                        return data.value;
                    }
                }
            }
            return key;
        }

        public string Get(string key, params string[] tags)
        {
            string value = this.Get(key);

            // Replaces from the last tag down because "%tag" is a prefix of "%tag2". For "%tag
            // beat %tag2" with tags A and B, "%tag2" becomes B first, then "%tag" becomes A,
            // giving "A beat B".
            for (int i = tags.Length - 1; i >= 0; i--)
            {
                string tag = (i == 0) ? TAG : TAG + (i + 1);
                value = value.Replace(tag, tags[i]);
            }

            return value;
        }

        public void Load(string locPath, Action callback)
        {
            TextAsset data = Resources.Load<TextAsset>(locPath);

            if (data == null)
            {
                Debug.Log("Localization Load Failed :: can't load file " + locPath);
                callback();
                return;
            }

            string source = data.text;

            // The text is read before the asset is unloaded.
            Resources.UnloadAsset(data);

            // Rebuilds every language entry so a reload starts empty, and makes the first language
            // active.
            this.langs.Clear();
            int index = 0;

            foreach (var localization in this.languages)
            {
                this.langs.Add(localization, new LangData(index, localization));
                index++;
            }

            this.lang = this.langs[this.languages[0]];

            string[] cues = source.Split('\n');

            // Starts at 1 to skip the header row.
            for (int c = 1; c < cues.Length; c++)
            {
                // Trim removes the carriage return of CRLF lines, and also any trailing tabs, so
                // empty trailing cells add no entry and those languages fall back to English.
                string[] vals = cues[c].Trim().Split('\t');

                if (vals.Length == 0)
                    continue;

                string key = vals[0];

                // Extra columns beyond the language count are ignored; with 12 languages, v runs
                // from 1 to 12.
                for (int v = 1, l = Math.Min(vals.Length, this.languages.Count + 1); v < l; v++)
                {
                    this.langs[this.languages[v - 1]].cues.Add(key, new CueData(key, vals[v]));
                }
            }

            callback();
        }
    }
}
