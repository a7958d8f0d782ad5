/*
 * Loads one tip per row of the Tips CSV, after two header lines, and returns a random one on
 * request.
 */
using UnityEngine;
using System.Collections.Generic;
public class TCTipsManager : Singleton<TCTipsManager> {
    private List<string> m_AllTipsList = new List<string>();

    public void Initialze()
    {
        //初始化tips
        CsvReader reader = new CsvReader("Config/Tips", true);
        if (reader.IsCanRead())
        {
            //第一行信息无效,略过
            reader.ReadLine();
            reader.ReadLine();
            while (reader.IsCanRead())
            {
                m_AllTipsList.Add(reader.ReadString());
                reader.ReadLine();
            }
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so every index is in range. At least
    /// one tip must be loaded, and a second Initialze appends every tip again.
    /// </summary>
    public string GetTips()
    {
        int index = Random.Range(0, m_AllTipsList.Count);
        return m_AllTipsList[index];
    }
}
