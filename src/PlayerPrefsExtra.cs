/*
 * Stores bools in PlayerPrefs as 1 or 0. Reading treats only 1 as true, so a stored 2 reads as
 * false.
 */
using UnityEngine;

public class PlayerPrefsExtra
{
    public static bool GetBool(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
