/*
 * Scene singleton that picks, stores and serves the active Language. Awaken sets Instance and runs
 * SetAutomatic. SetAutomatic reads the saved PlayerPrefs "Lang" value or maps the device's system
 * language to an eLanguage, moves on to the next enabled language if that one is disabled, saves
 * the result and runs Init on both the current and the default Language. The static Localize,
 * GetFont and GetMaterial search the scene for the instance on first use if Awaken hasn't run,
 * then read the current language. Fonts and materials stay cached in static fields until ResetFont
 * clears them, which ChangeNextLanguage does before it switches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Localization : MonoBehaviour
{
    public List<Language> languages = new List<Language>();
    public string layerName;
    /// <summary>
    /// Language that GetWord falls back to for missing or empty entries.
    /// </summary>
    public Language.eLanguage defaultLanguageId;

    [System.NonSerialized]
    public Language defaultLanguage;
    Language.eLanguage currentLanguageId;
    Language currentLanguage;
    /// <summary>
    /// Shared by every caller. Only ResetFont clears them; SetLanguage alone does not.
    /// </summary>
    static Font general_font, general_font_2;
    static Material general_material, general_material2;

    static public Localization Instance = null;

    #region PUBLIC FUNC

    public void Awaken()
    {
        Instance = this;
        SetAutomatic();
    }

    void SetAutomatic()
    {
        // -1 means nothing has been saved yet, so the system language decides.
        int lang = PlayerPrefs.GetInt("Lang", -1);
        if (lang == -1)
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    lang = (int)Language.eLanguage.USA;
                    break;
                case SystemLanguage.French:
                    lang = (int)Language.eLanguage.French;
                    break;
                case SystemLanguage.Italian:
                    lang = (int)Language.eLanguage.Italian;
                    break;
                case SystemLanguage.German:
                    lang = (int)Language.eLanguage.German;
                    break;
                case SystemLanguage.Spanish:
                    lang = (int)Language.eLanguage.Spanish;
                    break;
                case SystemLanguage.Portuguese:
                    lang = (int)Language.eLanguage.Portugal;
                    break;
                case SystemLanguage.Russian:
                    lang = (int)Language.eLanguage.Russian;
                    break;
                case SystemLanguage.Korean:
                    lang = (int)Language.eLanguage.Korean;
                    break;
                case SystemLanguage.Chinese:
                    lang = (int)Language.eLanguage.Chinese;
                    break;
                case SystemLanguage.Japanese:
                    lang = (int)Language.eLanguage.Japanese;
                    break;
                case SystemLanguage.Hungarian:
                    lang = (int)Language.eLanguage.Hungarian;
                    break;
                case SystemLanguage.Vietnamese:
                    lang = (int)Language.eLanguage.Vietnamese;
                    break;
                case SystemLanguage.Thai:
                    lang = (int)Language.eLanguage.Thai;
                    break;
                // Any system language not listed maps to USA. No case here yields British or
                // India, so those come only from a saved value.
                default:
                    lang = (int)Language.eLanguage.USA;
                    break;
            }

        }

        Debug.Log("Lang1 = " + (Language.eLanguage)lang);

        if (!GetLanguage((Language.eLanguage)lang).Enabled)
        {
            // Starting at -1 makes ChangeNextLanguage's first increment land on USA, and it walks
            // forward to the first enabled language. With USA disabled and French enabled, the
            // result is French. ChangeNextLanguage already applies the language, and SetLanguage
            // below runs again with the same id.
            this.currentLanguageId = (Language.eLanguage)(-1);
            ChangeNextLanguage();
            lang = (int)this.currentLanguageId;
        }

        Debug.Log("Lang2 = " + (Language.eLanguage)lang);

        PlayerPrefs.SetInt("Lang", lang);
        SetLanguage((Language.eLanguage)lang);

        defaultLanguage = GetLanguage(defaultLanguageId);
        // When the default and current languages are the same object, this second Init is harmless
        // because of Init's key check.
        defaultLanguage.Init();
    }

    public Language.eLanguage CurrentLanguageId
    {
        set
        {
            currentLanguageId = value;
        }
        get
        {
            return currentLanguageId;
        }
    }

    public void SetLanguage(Language.eLanguage language)
    {
        this.currentLanguageId = language;
        currentLanguage = GetLanguage(currentLanguageId);
        currentLanguage.Init();
        // Saves the choice so the next SetAutomatic uses it instead of the system language.
        PlayerPrefs.SetInt("Lang", (int)currentLanguageId);
    }

    Language GetLanguage(Language.eLanguage langId)
    {
        // Linear search that returns the first entry with that id, or null.
        foreach (Language _lang in languages)
        {
            if (_lang.language == langId)
                return _lang;
        }
        return null;
    }

    public void ChangeNextLanguage()
    {
        // The do-while always advances at least once and wraps from the entry before MAX back to
        // USA. It needs at least one enabled language to stop.
        do
        {
            currentLanguageId++;
            if (currentLanguageId == Language.eLanguage.MAX)
                currentLanguageId = Language.eLanguage.USA;
        }
        while (!GetLanguage(currentLanguageId).Enabled);

        // Clearing the cache makes GetFont and GetMaterial reload for the new language.
        Localization.ResetFont();
        SetLanguage(currentLanguageId);
    }

    #endregion

    #region STATIC FUNC
    public static string Localize(string key)
    {
        if (Instance == null)
        {
            // Lazy setup when Awaken hasn't run: the scene is searched for a Localization and
            // SetAutomatic is run on it. If none is found, "N/A" is returned.
            Instance = FindObjectOfType(typeof(Localization)) as Localization;
            if (Instance != null)
                Instance.SetAutomatic();
            else
                return "N/A";
        }

        string preWord = string.Empty;
        // The result is the current language's GetWord, including its fallback to the default
        // language.
        return preWord + string.Empty + Instance.currentLanguage.GetWord(key);
    }

    public static void ResetFont()
    {
        general_font = null;
        general_font_2 = null;
        general_material = null;
        general_material2 = null;
    }

    public static Font GetFont(eFont index = eFont.Font1)
    {
        if (Instance == null)
        {
            // Same lazy lookup as Localize, but with no "N/A" branch.
            Instance = FindObjectOfType(typeof(Localization)) as Localization;
            if (Instance != null)
                Instance.SetAutomatic();
        }

        // Only Chinese loads its own font, and uses it for both slots. Every other language,
        // listed or default, uses the general fonts. A font loads only when its cache field is
        // empty, so after a switch to or from Chinese the old font is returned until ResetFont.
        switch (Instance.currentLanguageId)
        {
            case Language.eLanguage.Russian:
                if (index == eFont.Font1 && general_font == null)
                    general_font = Resources.Load<Font>("font_general");
                if (index == eFont.Font2 && general_font_2 == null)
                    general_font_2 = Resources.Load<Font>("font_general_2");
                break;
            case Language.eLanguage.Korean:
                if (index == eFont.Font1 && general_font == null)
                    general_font = Resources.Load<Font>("font_general");
                if (index == eFont.Font2 && general_font_2 == null)
                    general_font_2 = Resources.Load<Font>("font_general_2");
                break;
            case Language.eLanguage.Chinese:
                if (index == eFont.Font1 && general_font == null)
                    general_font = Resources.Load<Font>("font_chinese");
                if (index == eFont.Font2 && general_font_2 == null)
                    general_font_2 = Resources.Load<Font>("font_chinese");
                break;
            case Language.eLanguage.Japanese:
                if (index == eFont.Font1 && general_font == null)
                    general_font = Resources.Load<Font>("font_general");
                if (index == eFont.Font2 && general_font_2 == null)
                    general_font_2 = Resources.Load<Font>("font_general_2");
                break;
            case Language.eLanguage.Hungarian:
                if (index == eFont.Font1 && general_font == null)
                    general_font = Resources.Load<Font>("font_general");
                if (index == eFont.Font2 && general_font_2 == null)
                    general_font_2 = Resources.Load<Font>("font_general_2");
                break;
            default:
                if (index == eFont.Font1 && general_font == null)
                    general_font = Resources.Load<Font>("font_general");
                if (index == eFont.Font2 && general_font_2 == null)
                    general_font_2 = Resources.Load<Font>("font_general_2");
                break;
        }

        return index == eFont.Font1 ? general_font : general_font_2;
    }

    public static Material GetMaterial(eFont font = eFont.Font1)
    {
        if (Instance == null)
        {
            Instance = FindObjectOfType(typeof(Localization)) as Localization;
            if (Instance != null)
                Instance.SetAutomatic();
        }

        // Same choice as GetFont. Chinese uses one material for both slots; all other languages
        // use the general materials with an "_m" suffix.
        switch (Instance.currentLanguageId)
        {
            case Language.eLanguage.Russian:
                if (font == eFont.Font1 && general_material == null)
                    general_material = Resources.Load<Material>("font_general_m");
                if (font == eFont.Font2 && general_material2 == null)
                    general_material2 = Resources.Load<Material>("font_general_2_m");
                break;
            case Language.eLanguage.Korean:
                if (font == eFont.Font1 && general_material == null)
                    general_material = Resources.Load<Material>("font_general_m");
                if (font == eFont.Font2 && general_material2 == null)
                    general_material2 = Resources.Load<Material>("font_general_2_m");
                break;
            case Language.eLanguage.Chinese:
                if (font == eFont.Font1 && general_material == null)
                    general_material = Resources.Load<Material>("font_chinese_m");
                if (font == eFont.Font2 && general_material2 == null)
                    general_material2 = Resources.Load<Material>("font_chinese_m");
                break;
            case Language.eLanguage.Japanese:
                if (font == eFont.Font1 && general_material == null)
                    general_material = Resources.Load<Material>("font_general_m");
                if (font == eFont.Font2 && general_material2 == null)
                    general_material2 = Resources.Load<Material>("font_general_2_m");
                break;
            case Language.eLanguage.Hungarian:
                if (font == eFont.Font1 && general_material == null)
                    general_material = Resources.Load<Material>("font_general_m");
                if (font == eFont.Font2 && general_material2 == null)
                    general_material2 = Resources.Load<Material>("font_general_2_m");
                break;
            default:
                if (font == eFont.Font1 && general_material == null)
                    general_material = Resources.Load<Material>("font_general_m");
                if (font == eFont.Font2 && general_material2 == null)
                    general_material2 = Resources.Load<Material>("font_general_2_m");
                break;
        }

        return font == eFont.Font1 ? general_material : general_material2;
    }

    public static string GetLangName(Language.eLanguage langId)
    {
        // British, India, Thai and Vietnamese have no name key here and return an empty string.
        switch (langId)
        {
            case Language.eLanguage.USA:
                return Localize("LANG_english");
            case Language.eLanguage.French:
                return Localize("LANG_french");
            case Language.eLanguage.Italian:
                return Localize("LANG_italian");
            case Language.eLanguage.German:
                return Localize("LANG_german");
            case Language.eLanguage.Spanish:
                return Localize("LANG_spanish");
            case Language.eLanguage.Portugal:
                return Localize("LANG_portugal");
            case Language.eLanguage.Russian:
                return Localize("LANG_russian");
            case Language.eLanguage.Japanese:
                return Localize("LANG_japanese");
            case Language.eLanguage.Korean:
                return Localize("LANG_korean");
            case Language.eLanguage.Chinese:
                return Localize("LANG_chinese");
            case Language.eLanguage.Hungarian:
                return Localize("LANG_hungarian");
            default:
                return string.Empty;
        }
    }

    public static string GetMetricSystemDistance()
    {
        // UseImperialSystem returns false, so this gives "km"; GetMetricSystemSpeed likewise gives
        // "km/h".
        if (UseImperialSystem())
            return "miles";

        return "km";
    }

    public static string GetMetricSystemSpeed()
    {
        if (UseImperialSystem())
            return "mph";

        return "km/h";
    }

    public static bool UseImperialSystem()
    {
        // Fixed to false, so both unit methods return their metric strings.
        return false;
    }


    #endregion
}
