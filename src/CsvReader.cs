/*
 * Reads comma-separated text line by line, from either a Resources TextAsset or a plain file, and
 * hands out the current line's fields one at a time. The constructor opens the stream and loads
 * the first line. ReadLine advances, skipping lines that start with '#', and resets the field
 * cursor. ReadString and the numeric readers each consume the next field through the shared
 * m_curIndexInLine.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;

public class CsvReader
{
	StreamReader m_streamR;
	string m_curLineString;
	/// <summary>
	/// Fields of the current line, consumed in order; null once the stream is exhausted.
	/// </summary>
	string[] m_curStringInLine;
	int m_curIndexInLine = 0;
	char[] m_trimChar = { ' ', '\r' , '\t'};
	public CsvReader(string filePath, bool asset = true)
	{
		string assetPath = string.Empty;
		try
		{

			if (asset)
			{
                // Resources.Load expects a path without an extension, so "data/items.csv" becomes
                // "data/items".
                assetPath = filePath.Replace(".csv", string.Empty);
                TextAsset csvAsset = Resources.Load<TextAsset>(assetPath);
                MemoryStream ms = new MemoryStream(csvAsset.bytes);
                m_streamR = new StreamReader(ms, Encoding.UTF8);
			}
			else
			{
				FileInfo fi = new FileInfo(filePath);
				m_streamR = fi.OpenText();
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + " file : " + assetPath);
		};

		// If opening failed, the line and fields stay null, so IsCanRead returns false and
		// ReadLine returns null.
		if (m_streamR == null)
			return;

		// The first line gets a plain comma split, with no quoted-comma masking and no '#'
		// skipping.
		m_curLineString = m_streamR.ReadLine();
		m_curStringInLine = m_curLineString.Split(',');
		m_curIndexInLine = 0;
	}

	public string curLineString { get { return m_curLineString; } }

    ~CsvReader()
    {
        if (m_streamR != null)
            m_streamR.Close();
    }
    public void Close()
    {
    	m_streamR.Close();
    }


	public bool IsCanRead()
	{
		if (m_curLineString == null || m_curStringInLine == null  || m_curStringInLine.Length <= m_curIndexInLine)
		{
			return false;
		}
		
		return true;
	}

	public bool IsDescription()
	{
		// ReadLine skips '#' lines, so this can only be true for the first line that the
		// constructor loads.
		if (IsCanRead() && m_curLineString.Length > 0 && m_curLineString[0] == '#')
			return true;
		
		return false;
	}

	public string ReadLine()
	{
		if (m_streamR == null)
			return null;

		m_curLineString = m_streamR.ReadLine();
		if (m_curLineString != null)  
		{
			// "\\n"  -> 语言表里，有 \n  的换行符

			m_curLineString = m_curLineString.Replace("\\n","\n");   // 把 \\n 变成java手机可以识别的格式LF
			// Quote-comma-quote is masked before the split so that it stays inside one field. For
			// example, 1,"x","y" becomes [1, "x,y"], with the quotes kept.
			m_curLineString = m_curLineString.Replace("\",\"","@&@");
			bool repalce = false;      // 修改 string fomate
			if (m_curLineString.Contains("@&@"))
			{
				repalce = true;
			}

			m_curStringInLine = m_curLineString.Split(',');   // 按照  .Split(',') 再把替换回 ","
			if (repalce)
			{
				for(int i=0; i < m_curStringInLine.Length; i++)
				{
					m_curStringInLine[i] = m_curStringInLine[i].Replace("@&@",",");
				}
			}

			m_curIndexInLine = 0;
		}
		else
		{
			m_curStringInLine = null;
			m_curIndexInLine = 0;
		}

		//注释返回另一行
		if (IsCanRead() && m_curLineString.Length > 0 && m_curLineString[0] == '#')
		{
		   // Recursion passes over consecutive comment lines until it reaches a normal line or the
		   // end of the stream.
		   return ReadLine();
		}	
		
		return m_curLineString;
	}

	public string ReadString(char[] trim = null)
	{
		if ( m_curStringInLine != null && m_curStringInLine.Length > m_curIndexInLine)
		{
			string str = m_curStringInLine[m_curIndexInLine++];
			
			if (trim == null)
				str = str.Trim(m_trimChar);
			else
				str = str.Trim(trim);
			
			return str;
		}

		return null;
	}

	/// <summary>
	/// Returns def when the field is missing or not an integer. For example, "abc" gives -1.
	/// </summary>
	public int ReadInt(int def = -1)
	{		
		string str = ReadString();
        try
        {
            int i = int.Parse(str);
            return i;
        }
        catch 
        {
            
        }
		
		return def;
	}

	public uint ReadUInt(uint def = 0)
	{		
		string str = ReadString();
		uint i;
		// TryParse fails on null or negative text, so "-3" yields def.
		if (uint.TryParse(str, out i))
		{
			return i;
		}
		
		return def;
	}
	
	public float ReadFloat(float def = -1)
	{		
		string str = ReadString();
        try
        {
            // Parsing follows the current culture's number format. A missing or invalid field
            // returns def.
            float i = float.Parse(str);
            return i;
        }
        catch
        {

        }
		
		return def;
	}
	


	
}
