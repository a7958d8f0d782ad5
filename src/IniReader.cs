using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads an ini file under StreamingAssets. A missing file leaves the reader empty; an unreadable
/// one is also logged.
/// </summary>
public class IniReader
{
    private string[] m_Lines;

    public IniReader(string path)
    {
        string filePath = Application.streamingAssetsPath + "/" + path;
        if (!File.Exists(filePath))
        {
            return;
        }
        try
        {
            m_Lines = File.ReadAllLines(filePath, Encoding.UTF8);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + " file : " + filePath);
        }
    }

    public bool CanRead()
    {
        return m_Lines != null;
    }
}
