/*
 * A lottery actor that first picks a detail config by weight from its TCLotteryConfig, then rolls
 * a weighted script slot from that detail. RefreshLotteryDetailList loads the detail and the slot
 * weights, so it must run before Roll or spendGold can give meaningful results. On unlock, the
 * lottery either registers an invalid condition or invalidates itself at once.
 */
using UnityEngine;

public class TCLottery : TCActor
{
	protected TCActorUnlockCondition m_InvalidCondition;

    private int m_totalWeight;
	/// <summary>
	/// Slot weights copied in order from the chosen detail's scriptList; Roll scans all eight
	/// slots.
	/// </summary>
	private int[] m_weights = new int[8];

	protected TCLotteryDetailConfig m_LotteryDetailConfig;

    public TCLottery(TCActorConfig config) : base(config)
    {}

    public int spendGold
    {
        get
        {
			if (lotteryDetailConfig == null)
			{
				return 0;
			}
            return lotteryDetailConfig.spendGold;
        }
    }

    public TCLotteryDetailConfig lotteryDetailConfig
    {
        get { return m_LotteryDetailConfig; }
    }

	public void RefreshLotteryDetailList()
	{
		int totalWeight = 0;
		foreach (TCLotteryConfig.LotteryDetailData data in lotteryConfig.detailList)
		{
			totalWeight += data.weight;
		}

		// The weights form consecutive bands. Example: weights 3, 5 and 2 give a total of 10; a
		// draw of 4 misses [0,3) and lands in [3,8), giving index 1. If no band matches, index
		// ends at the list count and getDetail returns null.
		int weightRandom = Random.Range (0, totalWeight);
		int weightLow = 0, weightHigh = 0, index = 0;
		foreach (TCLotteryConfig.LotteryDetailData data in lotteryConfig.detailList)
		{
			weightLow = weightHigh;
			weightHigh = weightLow + data.weight;
			
			if (weightRandom >= weightLow && weightRandom < weightHigh)
			{
				break;
			}
			index++;
		}

		TCLotteryDetailConfig config = lotteryConfig.getDetail(index);
		// The slot weights are reloaded only when a different detail is picked.
		if (m_LotteryDetailConfig != config)
		{
			if (config != null)
			{
				m_totalWeight = 0;

				m_LotteryDetailConfig = config;
				
				int chanceIndex = 0;
				foreach (TCLotteryDetailConfig.ScriptData data in config.scriptList)
				{
					m_weights[chanceIndex] = data.weight;
					m_totalWeight += data.weight;
					chanceIndex ++;
				}
			}
			else
			{
				Debug.LogError("没有找到博彩项目：" + index);
			}
		}
	}

    public override bool UnlockActor()
    {
        if (base.UnlockActor())
        {
			// Without an invalid condition, the lottery finishes and invalidates right after it
			// unlocks.
			if (lotteryConfig.invalidCondition != null && lotteryConfig.invalidCondition != string.Empty)
			{
				m_InvalidCondition = Singleton<TCUnlockConditionManager>.Instance.CreateCondition(this, lotteryConfig.invalidCondition, InvalidLottery);
			}
			else
			{
				InvalidLottery();
			}
			return true;
        }
        return false;
    }

	private bool InvalidLottery()
	{
		Finish();
		Invalid();
		return true;
	}

    public TCLotteryConfig lotteryConfig
    {
        get { return config as TCLotteryConfig; }
    }

    public TCCellLottery cellLottery
    {
        get { return cell as TCCellLottery; }
    }

    protected override bool ClickedByPlayer(TCPlayer player)
    {
        if (player != null)
        {
            return player.TriggerLottery(this);
        }
        return false;
    }

    public int Roll()
    {
        // Returns the slot whose band holds the draw, using the same band scheme as above. Returns
        // -1 when no band holds it, for example when all weights are 0.
        int weightRandom = Random.Range(0, m_totalWeight);
        int weightLow = 0, weightHigh = 0;
        for (int index = 0; index < 8; index++)
        {
            weightLow = weightHigh;
            weightHigh = weightLow + m_weights[index];

            if (weightRandom >= weightLow && weightRandom < weightHigh)
            {
                return index;
            }
        }
        return -1;
    }

    public void BeginRoll()
    {
        if (cellLottery != null)
        {
            cellLottery.Begin();
        }
    }

    public void StopRoll()
    {
		
	}
}
