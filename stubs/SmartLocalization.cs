// Stand-in for the SmartLocalization plug-in's LanguageManager: it reads the plain key=value
// language files that ship beside the game (Language.<code>.txt).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
        public event ChangeLanguageEventHandler OnChangeLanguage;

        private static LanguageManager instance;
        private Dictionary<string, string> texts = new Dictionary<string, string>();

        private string loadedCode;

        /// <summary>Loads en-GB on first use.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.Load("en-GB");
                }
                return instance;
            }
        }

        private bool Load(string code)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Language." + code + ".txt");
            if (!File.Exists(path))
            {
                return false;
            }
            Dictionary<string, string> loaded = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    loaded[line.Substring(0, split)] = line.Substring(split + 1).Replace("\\n", "\n");
                }
            }
            texts = loaded;
            loadedCode = code;
            return true;
        }

        /// <summary>The current language's text, or the key where it has none.</summary>
        public string GetTextValue(string key)
        {
            return texts.TryGetValue(key, out string value) ? value : key;
        }

        /// <summary>A code with no data keeps the current language.</summary>
        public void ChangeLanguage(string code)
        {
            if (!Load(code))
            {
                Debug.Log("No language data for " + code + "; keeping " + loadedCode);
                return;
            }
            if (OnChangeLanguage != null)
            {
                OnChangeLanguage(this);
            }
        }
    }
}
