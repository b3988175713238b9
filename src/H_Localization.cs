using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game texts by key in the selected language. The table is Resources/Localization.csv, read with
/// H_LoadText_CSV: one line per key, fields split by ';', the key first and then one column per
/// GameLanguage in enum order. '#' in a text is a line break that the callers replace themselves.
/// </summary>
public static class H_Localization
{
    const string FileName = "Localization";
    const char Separator = ';';

    /// <summary>Raised after SetLang so that shown texts re-read their keys.</summary>
    public static event Action LanguageChanged;

    static Dictionary<string, string[]> texts;
    static int currentLang = (int)GameLanguage.English;

    /// <summary>
    /// Reads the table. With reload false a table already read is kept, as at the terms window
    /// before the settings are loaded.
    /// </summary>
    public static void LoadLanguages(bool reload = true)
    {
        if (texts != null && !reload)
            return;

        texts = new Dictionary<string, string[]>();
        string[] lines = H_LoadText_CSV.LoadColumnToArray(FileName);
        if (lines == null)
            return;

        // The first line names the columns.
        for (int i = 1; i < lines.Length; i++)
        {
            string[] fields = lines[i].Split(Separator);
            if (fields.Length < 2 || fields[0].Length == 0)
                continue;
            string[] values = new string[fields.Length - 1];
            Array.Copy(fields, 1, values, 0, values.Length);
            texts[fields[0]] = values;
        }
    }

    /// <summary>Selects the language column (a GameLanguage value), stores it in the settings and raises LanguageChanged.</summary>
    public static void SetLang(int lang)
    {
        if (texts == null)
            LoadLanguages();

        currentLang = lang;
        SavesManager saves = SavesManager.Instance;
        if (saves != null && saves.Settings != null)
            saves.Settings.language = (GameLanguage)lang;

        if (LanguageChanged != null)
            LanguageChanged();
    }

    /// <summary>The text of key in the current language; a key missing from the table comes back as it is.</summary>
    public static string GetTextLang(string key)
    {
        return GetTextLang(key, key);
    }

    /// <summary>
    /// The text of key in the current language. A key missing from the table gives fallback; an
    /// empty cell gives the English text.
    /// </summary>
    public static string GetTextLang(string key, string fallback)
    {
        if (texts == null)
            LoadLanguages();

        string[] values;
        if (key == null || !texts.TryGetValue(key, out values))
            return fallback;

        if (currentLang >= 0 && currentLang < values.Length && values[currentLang].Length > 0)
            return values[currentLang];

        int english = (int)GameLanguage.English;
        return english < values.Length && values[english].Length > 0 ? values[english] : fallback;
    }

    static readonly string[] Blackwords = { "fuck", "shit", "bitch", "cunt", "dick", "хуй", "пизд", "бля", "сука" };

    /// <summary>The player name with every listed swear word (any letter case) masked by '*'.</summary>
    public static string AntiBlackword(string name)
    {
        if (string.IsNullOrEmpty(name))
            return name;

        char[] result = name.ToCharArray();
        string lower = name.ToLowerInvariant();
        foreach (string word in Blackwords)
        {
            int at = lower.IndexOf(word, StringComparison.Ordinal);
            while (at >= 0)
            {
                for (int i = at; i < at + word.Length; i++)
                    result[i] = '*';
                at = lower.IndexOf(word, at + word.Length, StringComparison.Ordinal);
            }
        }
        return new string(result);
    }
}
