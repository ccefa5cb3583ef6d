/*
 * Serializable table of localized words for one language. Init copies the serialized dictionary
 * list into dict_fast for lookups and, when PreloadTextures is set, loads a Texture2D from
 * Resources for each picture word. GetWord falls back to the default language held by Localization
 * when a key is missing or its value is empty.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class Language
{

    [Serializable]
    public class Word
    {
        public string key;
        public string val;
        public bool isPic;
        public string fontName;

        public Word(string key, string val, bool isPic, string fontName)
        {
            this.key = key;
            this.val = val;
            this.isPic = isPic;
            this.fontName = fontName;
        }

        public Word(string key, string val, bool isPic)
        {
            this.key = key;
            this.val = val;
            this.isPic = isPic;
            this.fontName = "default";
        }
    }

    public List<Word> dictionary = new List<Word>();

    private Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Not serialized, so it is empty after loading until Init fills it.
    /// </summary>
    [NonSerialized]
    public Dictionary<string, Word> dict_fast = new Dictionary<string, Word>();

    public eLanguage language;
    public bool Enabled;
    public bool PreloadTextures;

    public enum eLanguage
    {
        USA = 0,
        French,
        Italian,
        German,
        Spanish,
        Portugal,
        Russian,
        Korean,
        Chinese,
        Japanese,
        Hungarian,
        British,
        India,
        Thai,
        Vietnamese,
        MAX,
    }

    public void Init()
    {
        foreach (Word w in dictionary)
        {
            // Init runs on every SetLanguage and may hit the same object twice. For a repeated key
            // the first entry wins, and skipping existing keys keeps Dictionary.Add from throwing.
            if (!dict_fast.ContainsKey(w.key))
            {
                dict_fast.Add(w.key, w);
            }
        }

        if (PreloadTextures)
        {
            foreach (Word w in dictionary)
            {
                if (w.isPic && !textures.ContainsKey(w.key))
                {
                    // The path is the enum name, a slash, then the word's value. French with the
                    // value "flag" loads "French/flag".
                    Texture2D t = (Texture2D)Resources.Load(language.ToString() + "/" + w.val, typeof(Texture2D));
                    textures.Add(w.key, t);
                }
            }
        }
    }

    public string GetWord(string key)
    {
        if (key != null && dict_fast.ContainsKey(key))
        {
            // An empty value in a non-default language defers to the default language. In the
            // default language itself, an empty value comes back as is.
            if (dict_fast[key].val == string.Empty && language != Localization.Instance.defaultLanguageId)
                return Localization.Instance.defaultLanguage.GetWord(key);
            // Stored text writes line breaks as a literal backslash-n, which is turned into a real
            // newline here.
            return string.Empty + dict_fast[key].val.Replace("\\n", "\n");
        }
        else
        {
            if (language != Localization.Instance.defaultLanguageId)
                return Localization.Instance.defaultLanguage.GetWord(key);
            return string.Empty;
        }
    }

    public Texture2D GetPic(string key)
    {
        // Only keys loaded by Init with PreloadTextures have an entry. Any other key makes the
        // Dictionary indexer throw KeyNotFoundException.
        return textures[key];
    }
}
