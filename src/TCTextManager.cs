/*
 * Loads the TextDict CSV into an id-to-string table when the manager is constructed and serves
 * lookups by id, returning an empty string for unknown ids.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.UI;
using Game.Script;

public class TCTextManager : Singleton<TCTextManager>
{
    private Dictionary<int,string> m_TextDict = new Dictionary<int, string>();
    public TCTextManager()
    {
        LoadItemConfig(); 
    }
    private void Initialze()
    {

    }

    private void LoadItemConfig()
    {
        CsvReader reader = new CsvReader("Config/TextDict", true);
        if (reader.IsCanRead())
        {
            //第一行信息无效,略过
            reader.ReadLine();
            // Two header lines are skipped before the data. Each row is an id followed by its
            // text, and for a repeated id the first text is kept.
            reader.ReadLine();
            while (reader.IsCanRead())
            {
                int id = reader.ReadInt(-1);
                if (!m_TextDict.ContainsKey(id))
                {
                    m_TextDict.Add(id,reader.ReadString());
                }
                reader.ReadLine();
            }
        }
    }

    public string GetText(int id)
    {
        if (m_TextDict.ContainsKey(id))
        {
            return m_TextDict[id];
        }
        return string.Empty;
    }
}
