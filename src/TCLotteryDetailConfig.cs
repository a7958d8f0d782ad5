/*
 * One lottery detail: its gold cost and its weighted script entries, parsed from "scriptId|weight"
 * strings. A string without exactly two parts yields zeros.
 */
using System;
using System.Collections.Generic;

public class TCLotteryDetailConfig
{
	public int id;
    public int spendGold;
    public List<ScriptData> scriptList = new List<ScriptData>();

    public ScriptData ParseScript(string str)
    {
        string[] splitRes = str.Split('|');
        ScriptData data = new ScriptData();
        if (splitRes.Length == 2)
        {
			data.scriptId = int.Parse(splitRes[0]);
			data.weight = int.Parse(splitRes[1]);
        }
        return data;
    }

    public class ScriptData
    {
		public int scriptId;
        public int weight;
    }
}
