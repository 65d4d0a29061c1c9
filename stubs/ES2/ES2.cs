// Stand-in for the ES2 save package (ES2), written from this project's calls: "file?tag=name" values in a text file per file name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class ES2
{
    public static void Save<T>(T value, string identifier)
    {
        string tag;
        string path = PathOf(identifier, out tag);
        Dictionary<string, string> values = Read(path);
        // Values go to a text file as invariant-culture strings, one tab-separated line per tag,
        // so only types Convert can turn to text and back will load again; Easy Save 2 itself
        // writes binary files.
        values[tag] = Convert.ToString(value, CultureInfo.InvariantCulture);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, string> pair in values)
            lines.Add(pair.Key + "\t" + pair.Value);
        File.WriteAllLines(path, lines);
    }

    public static bool Exists(string identifier)
    {
        string tag;
        string path = PathOf(identifier, out tag);
        return Read(path).ContainsKey(tag);
    }

    public static T Load<T>(string identifier)
    {
        string tag;
        string path = PathOf(identifier, out tag);
        return (T)Convert.ChangeType(Read(path)[tag], typeof(T), CultureInfo.InvariantCulture);
    }

    private static string PathOf(string identifier, out string tag)
    {
        int query = identifier.IndexOf('?');
        string file = query < 0 ? identifier : identifier.Substring(0, query);
        tag = query < 0 ? "" : identifier.Substring(query + 1);
        if (tag.StartsWith("tag="))
            tag = tag.Substring(4);
        return Path.Combine(Application.persistentDataPath, file);
    }

    private static Dictionary<string, string> Read(string path)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        if (!File.Exists(path))
            return values;
        foreach (string line in File.ReadAllLines(path))
        {
            string[] parts = line.Split('\t', 2);
            if (parts.Length == 2)
                values[parts[0]] = parts[1];
        }
        return values;
    }
}
