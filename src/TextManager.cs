using LitJson;
using UnityEngine;

/// <summary>
/// Holds the translation table of the chosen language. The table is a flat JSON object in a
/// Resources folder, named like the stored language, for example local_en.json.
/// </summary>
public static class TextManager
{
    static JsonData _table;

    /// <summary>
    /// True while a table is in use. With no table the callers show their own English text.
    /// </summary>
    public static bool setLng
    {
        get { LoadSavedLanguage(); return _table != null; }
    }

    public static void SetLanguage(string lng)
    {
        // A language without a table leaves no table in use, so the callers' own text shows.
        TextAsset jsonTextFile = Resources.Load(lng) as TextAsset;
        _table = jsonTextFile != null ? JsonMapper.ToObject(jsonTextFile.text) : null;
    }

    public static string GetText(string key)
    {
        LoadSavedLanguage();
        // A missing key shows the key itself, which is the English text the callers use.
        if (_table == null || !_table.ContainsKey(key)) return key;
        return (string)_table[key];
    }

    static void LoadSavedLanguage()
    {
        // The language chosen in the settings is saved, so it is used again on the next start.
        if (_table == null && PlayerPrefs.HasKey("UsedLanguage"))
        {
            SetLanguage(PlayerPrefs.GetString("UsedLanguage"));
        }
    }
}
