/*
 * Holds the player's combat object and routes play events to it. Initalize creates TCCombatPlayer
 * and subscribes the player to armor, jewelry, shoe and weapon slot changes, which ItemUpdate
 * forwards to combat; Reset and Destroy unsubscribe. Update ticks combat and refreshes the
 * away-from-fighting display. Death, rebirth and level-up trigger audio and UI.
 */
using UnityEngine;
using Game.UI;


public class TCPlayer : TCItemQueue.IItemUpdateInterface
{
	private TCCombatPlayer m_Combat;
	protected TCRoleAttrConfig m_GrowInfo;
    public bool immuneInjury = false;

	private long m_CreateTime;

    private UIMain m_UIMain;

    protected bool m_is999Level = false;

	public TCPlayer()
    {
        m_GrowInfo = Singleton<TCPlayerManager>.Instance.roleAttrConfig;
		m_CreateTime = Game.GameManager.Instance.gameTimer.now.ToBinary();
    }

	/// <summary>
	/// Must run before alive, Attack, the Trigger methods or ItemUpdate, since they dereference
	/// m_Combat without a null check; only Update guards it.
	/// </summary>
	public void Initalize()
	{
		m_Combat = new TCCombatPlayer();
		m_Combat.Initialze(this);

		Singleton<TCItemQueue>.Instance.RegisterListener(TCItemQueue.ItemPosition.Armor, this);
		Singleton<TCItemQueue>.Instance.RegisterListener(TCItemQueue.ItemPosition.Jewelry, this);
		Singleton<TCItemQueue>.Instance.RegisterListener(TCItemQueue.ItemPosition.Shoe, this);
		Singleton<TCItemQueue>.Instance.RegisterListener(TCItemQueue.ItemPosition.Weapon, this);
	}
	
	public void Reset()
	{
		Singleton<TCItemQueue>.Instance.UnregisterListener(TCItemQueue.ItemPosition.Armor, this);
		Singleton<TCItemQueue>.Instance.UnregisterListener(TCItemQueue.ItemPosition.Jewelry, this);
		Singleton<TCItemQueue>.Instance.UnregisterListener(TCItemQueue.ItemPosition.Shoe, this);
		Singleton<TCItemQueue>.Instance.UnregisterListener(TCItemQueue.ItemPosition.Weapon, this);
	}

	/// <summary>
	/// The constructor stamps the current game time, and the initializer then replaces it with the
	/// saved value. Combat is not created here, so Initalize is still needed.
	/// </summary>
	public static TCPlayer LoadPlayerBySaveData(TCGameSaveData data)
	{
		return new TCPlayer()
		{
			m_CreateTime = data.createTime
		};
	}

	public void Destroy()
	{
		Reset();
	}

	public TCCombatPlayer combat
	{
		get { return m_Combat; }
	}

	public TCRoleAttrConfig growInfo
	{
		get { return m_GrowInfo; }
	}

	public bool alive
	{
		get { return m_Combat.alive; }
	}

	public long createTime
	{
		get { return m_CreateTime; }
	}

	public TCBuffQueue buffQueue
	{
		get { return Singleton<TCBuffQueue>.Instance; }
	}

    /// <summary>
    /// Looked up on first use and cached; a null result is looked up again on the next access.
    /// </summary>
    public UIMain uiMain
    {
        get
        {
            if(m_UIMain == null)
            {
                m_UIMain = Singleton<UIManager>.Instance.GetUI<UIMain>() as UIMain;
            }
            return m_UIMain;
        }
    }

	public void Update(float deltaTime)
	{
		if(m_Combat != null)
		{
			m_Combat.Update(deltaTime);

			//auto fighting time
			uiMain.UpdateAwayFromFighting(m_Combat);
		}
	}

    //change game level
    public bool is999Level
    {
        get
        {
            return m_is999Level;
        }
    }

    /// <summary>
    /// Only 1 turns the flag on; every other value turns it off.
    /// </summary>
    public void Set999Level(int num)
    {
        if (num == 1)
        {
            m_is999Level = true;
        }
        else
        {
            m_is999Level = false;
        }
        Debug.Log("is999Level:" + m_is999Level); 
    }

	//call internal by cell always
	public void ClickCell(TCActor ator)
	{
	}

	public bool Attack(TCMonster monster)
	{
		return m_Combat.Attack(monster.combat, true);
	}

	public bool TriggerTask(TCTask task)
	{
		return m_Combat.TriggerTask(task);
	}

	public bool TriggerStore(TCStore store)
	{
		return m_Combat.TriggerStore(store);
	}

	public bool TriggerLottery(TCLottery lottery)
	{
		return m_Combat.TriggerLottery(lottery);
	}

	public void ItemUpdate(TCItemQueue.ItemPosition pos, TCItemInstance item, TCItemQueue.ItemOperation ope)
	{
		m_Combat.ItemUpdate(pos, item, ope);
	}

	/// <summary>
	/// Looping effects pass 0 as the second argument and one-shot effects pass 4.
	/// </summary>
	public void PlayDamageEffect(int id, bool loop)
	{
		if(loop)
		{
			Singleton<UIManager>.Instance.GetUI<UIPlayerDamageWnd>().PlayDamageEffect(id, 0);
		}
		else
		{
			Singleton<UIManager>.Instance.GetUI<UIPlayerDamageWnd>().PlayDamageEffect(id, 4);
		}
	}

    /// <summary>
    /// If the level has a model, it learns which monster killed the player when the killer's combat
    /// is a TCCombatMonster, or null otherwise. The death sounds, the role info refresh and the
    /// death window follow.
    /// </summary>
    public void OnDie(TCCombat monster)
    {
        TCLevel level = Singleton<TCChapterManager>.Instance.curChapter.curLevel;
        if (level.levelModel != null)
        {
            if (monster is TCCombatMonster)
                level.levelModel.OnPlayerDie((monster as TCCombatMonster).monster);
            else
                level.levelModel.OnPlayerDie(null);
        }
        TCBmgAudioSource.instatnce.OnPlayerDie();
        TCPlayerAudioSource.instatnce.PlayerDie();
        Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(this, TCPlayerManager.UpdateInfo.RoleInfo);

        UIPlayerDieWnd.instatnce.Die();
    }

    public void OnReborn()
    {
        TCBmgAudioSource.instatnce.OnPlayerReborn();
    }
    public void LevelUp()
    {
        TCPlayerAudioSource.instatnce.LeveUp();

    }
}
