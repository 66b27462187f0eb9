/*
 * Keeps settings as strings in a dictionary: the constructor fills it from the file, the typed
 * getters parse the stored text and fall back to the caller's default when the key is missing or
 * does not parse, and the setters store text. Changes stay in memory until Save rewrites the whole
 * file.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace SaveData { }

/// <summary>
/// key=value lines kept in &lt;persistentDataPath&gt;/&lt;name&gt;.ini; the constructor loads the file if
/// it exists. Numbers are written and read in the invariant culture.
/// </summary>
public class IniFile
{
    private readonly Dictionary<string, string> values = new Dictionary<string, string>();

    public IniFile(string name)
    {
        string path = GetPath(name);
        if (!File.Exists(path)) {
            return;
        }
        foreach (string line in File.ReadAllLines(path)) {
            // Splits at the first '=', so "a=b=c" gives key "a" with value "b=c"; lines with no
            // '=' or starting with it are skipped, and a repeated key keeps its last value.
            int split = line.IndexOf('=');
            if (split > 0) {
                values[line.Substring(0, split)] = line.Substring(split + 1);
            }
        }
    }

    private static string GetPath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + ".ini");
    }

    public bool ContainsKey(string key)
    {
        return values.ContainsKey(key);
    }

    public string GetString(string key, string defaultValue)
    {
        return values.TryGetValue(key, out string value) ? value : defaultValue;
    }

    public int GetInt(string key, int defaultValue)
    {
        // A missing key passes null, which fails to parse; NumberStyles.Integer also rejects
        // "1.5", so both give the default.
        return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
    }

    public float GetFloat(string key, float defaultValue)
    {
        return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : defaultValue;
    }

    public bool GetBool(string key, bool defaultValue)
    {
        return bool.TryParse(GetString(key, null), out bool value) ? value : defaultValue;
    }

    public void SetString(string key, string value)
    {
        values[key] = value;
    }

    public void Set(string key, float value)
    {
        values[key] = value.ToString(CultureInfo.InvariantCulture);
    }

    public void Set(string key, bool value)
    {
        // bool.ToString writes "True" or "False", which bool.TryParse in GetBool reads back.
        values[key] = value.ToString();
    }

    public void Clear()
    {
        values.Clear();
    }

    public void Save(string name)
    {
        var lines = new List<string>();
        foreach (var pair in values) {
            lines.Add(pair.Key + "=" + pair.Value);
        }
        File.WriteAllLines(GetPath(name), lines);
    }
}
