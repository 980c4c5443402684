// A stand-in for an outside helper that keeps arrays in the engine's PlayerPrefs, written for this
// project from its callers: an int array is kept as a comma-separated string under its key.
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX
{
    /// <summary>
    /// Returns an empty array for a key never set.
    /// </summary>
    public static int[] GetIntArray(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return new int[0];
        }
        string stored = PlayerPrefs.GetString(key);
        if (stored.Length == 0)
        {
            return new int[0];
        }
        string[] parts = stored.Split(',');
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
        }
        return values;
    }

    public static void SetIntArray(string key, int[] values)
    {
        string[] parts = new string[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            parts[i] = values[i].ToString(CultureInfo.InvariantCulture);
        }
        PlayerPrefs.SetString(key, string.Join(",", parts));
    }
}
