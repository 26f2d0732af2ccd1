// Replacement for the PlayerPrefsX array helper, written from its caller (UpgradeHandler): bool
// arrays kept in PlayerPrefs as a string of 0 and 1.
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    /// <summary>Empty when nothing is stored.</summary>
    public static bool[] GetBoolArray(string key)
    {
        return PlayerPrefs.GetString(key).Select(c => c == '1').ToArray();
    }

    /// <summary>The stored array, else size entries of defaultValue.</summary>
    public static bool[] GetBoolArray(string key, bool defaultValue, int size)
    {
        bool[] stored = GetBoolArray(key);
        return stored.Length > 0 ? stored : Enumerable.Repeat(defaultValue, size).ToArray();
    }

    public static void SetBoolArray(string key, bool[] array)
    {
        PlayerPrefs.SetString(key, new string(array.Select(b => b ? '1' : '0').ToArray()));
    }
}
