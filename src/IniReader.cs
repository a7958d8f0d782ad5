using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads an ini file under StreamingAssets: [section] lines and key=value lines; lines starting
/// with ';' or '#' are comments. A missing file leaves the reader empty; an unreadable one is
/// also logged.
/// </summary>
public class IniReader
{
    private Dictionary<string, Dictionary<string, string>> m_Sections = new Dictionary<string, Dictionary<string, string>>();
    private bool m_bCanRead = false;

    public IniReader(string path)
    {
        string filePath = Application.streamingAssetsPath + "/" + path;
        if (!File.Exists(filePath))
        {
            return;
        }
        try
        {
            Parse(File.ReadAllLines(filePath, Encoding.UTF8));
            m_bCanRead = true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + " file : " + filePath);
        }
    }

    public bool CanRead()
    {
        return m_bCanRead;
    }

    /// <summary>
    /// Keys before the first [section] go to the section "".
    /// </summary>
    private void Parse(string[] lines)
    {
        Dictionary<string, string> section = new Dictionary<string, string>();
        m_Sections[string.Empty] = section;
        foreach (string raw in lines)
        {
            string line = raw.Trim();
            if (line.Length == 0 || line[0] == ';' || line[0] == '#')
            {
                continue;
            }
            if (line[0] == '[' && line[line.Length - 1] == ']')
            {
                string name = line.Substring(1, line.Length - 2).Trim();
                if (!m_Sections.ContainsKey(name))
                {
                    m_Sections[name] = new Dictionary<string, string>();
                }
                section = m_Sections[name];
                continue;
            }
            int index = line.IndexOf('=');
            if (index > 0)
            {
                section[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
            }
        }
    }
}
