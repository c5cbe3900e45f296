using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Key-value store kept in memory and written as JSON to save.json under persistentDataPath. Save
/// writes every value; the first read or write before Load loads the file.
/// </summary>
public static class SaveSystem
{
    static Dictionary<string, string> values;

    static string path
    {
        get { return Application.persistentDataPath + "/save.json"; }
    }

    static Dictionary<string, string> Values
    {
        get
        {
            if (values == null)
                Load();
            return values;
        }
    }

    /// <summary>
    /// Replaces the in-memory values, so changes set since the last Save are dropped.
    /// </summary>
    public static void Load()
    {
        if (File.Exists(path))
            values = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
        else
            values = new Dictionary<string, string>();
    }

    public static void Save()
    {
        // Reading Values first loads the file if nothing is loaded yet, so a Save before any Set
        // writes back the same contents.
        File.WriteAllText(path, JsonConvert.SerializeObject(Values, Formatting.Indented));
    }

    public static bool HasHey(string key)
    {
        return Values.ContainsKey(key);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        string value;
        return Values.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        Values[key] = value;
    }

    // Numbers are kept in the invariant culture, so the file reads back the same on any device.
    public static int GetInt(string key, int defaultValue = 0)
    {
        // Stored text that is not an integer, such as a value set by SetString, throws
        // FormatException instead of giving defaultValue.
        return HasHey(key) ? int.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        Values[key] = value.ToString(CultureInfo.InvariantCulture);
    }

    public static float GetFloat(string key, float defaultValue = 0)
    {
        return HasHey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue;
    }

    public static void SetFloat(string key, float value)
    {
        // "R" writes enough digits for float.Parse to give back the same value.
        Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
    }

    public static double GetDouble(string key, double defaultValue = 0)
    {
        return HasHey(key) ? double.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue;
    }

    public static void SetDouble(string key, double value)
    {
        Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        return HasHey(key) ? bool.Parse(Values[key]) : defaultValue;
    }

    public static void SetBool(string key, bool value)
    {
        // Writes "True" or "False"; bool.Parse reads either regardless of case.
        Values[key] = value.ToString();
    }
}
