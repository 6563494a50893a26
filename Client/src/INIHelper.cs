using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// INI文件读写 ([section] key=value), in managed code so that it runs on any platform; names of
/// sections and keys are compared without regard to case, as the Windows private-profile calls do.
/// </summary>
public static class INIHelper
{
    /// <summary>
    /// 读取, or "" when the file, section or key is not there.
    /// </summary>
    public static string Read(string section, string key, string path)
    {
        if (!File.Exists(path))
        {
            return string.Empty;
        }
        string current = null;
        foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
        {
            string line = raw.Trim();
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                current = line.Substring(1, line.Length - 2).Trim();
            }
            else if (current != null && current.Equals(section, StringComparison.OrdinalIgnoreCase))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && line.Substring(0, eq).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(eq + 1).Trim();
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 写入: sets the key in its section, adding the section, the key or the file as needed.
    /// </summary>
    public static void Write(string section, string key, string value, string path)
    {
        List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
        string current = null;
        int sectionEnd = -1;
        for (int i = 0; i < lines.Count; i++)
        {
            string line = lines[i].Trim();
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                current = line.Substring(1, line.Length - 2).Trim();
                if (current.Equals(section, StringComparison.OrdinalIgnoreCase))
                {
                    sectionEnd = i + 1;
                }
            }
            else if (current != null && current.Equals(section, StringComparison.OrdinalIgnoreCase))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && line.Substring(0, eq).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    lines[i] = key + "=" + value;
                    File.WriteAllLines(path, lines, Encoding.UTF8);
                    return;
                }
                if (line.Length > 0)
                {
                    sectionEnd = i + 1;
                }
            }
        }
        if (sectionEnd < 0)
        {
            lines.Add("[" + section + "]");
            sectionEnd = lines.Count;
        }
        lines.Insert(sectionEnd, key + "=" + value);
        string folder = Path.GetDirectoryName(Path.GetFullPath(path));
        Directory.CreateDirectory(folder);
        File.WriteAllLines(path, lines, Encoding.UTF8);
    }
}
