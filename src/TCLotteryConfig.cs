/*
 * A lottery config that lists weighted detail entries. getDetail maps a list index to its detail
 * config through TCActorManager and returns null when the index is out of range.
 */
using System;
using System.Collections.Generic;

public class TCLotteryConfig : TCActorConfig
{
	public string invalidCondition;
	public List<LotteryDetailData> detailList = new List<LotteryDetailData>();

	public LotteryDetailData ParseScript(string str)
	{
		// Parses "id|weight"; for example, "12|30" gives detail 12 with weight 30. Any other
		// number of parts leaves both values at 0.
		string[] splitRes = str.Split('|');
		LotteryDetailData data = new LotteryDetailData();
		if (splitRes.Length == 2)
		{
			data.lotteryDetailId = int.Parse(splitRes[0]);
			data.weight = int.Parse(splitRes[1]);
		}
		return data;
	}

	public TCLotteryDetailConfig getDetail(int index)
	{
		if (index >= 0 && index < detailList.Count)
		{
			int lotteryDetailId = detailList[index].lotteryDetailId;
			return Singleton<TCActorManager>.Instance.GetLotteryDetailConfig (lotteryDetailId);
		}
		return null;
		
	}

	public class LotteryDetailData
	{
		public int lotteryDetailId;
		public int weight;
	}
}
