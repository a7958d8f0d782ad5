/*
 * A pillar actor with its own three-state cycle: NotActive until it is activated, then switching
 * between ActiveUnselect and ActiveSelect on each click. An optional TCPillarProcess subclass,
 * chosen by name from the config, gets hooks on click, status switch, activation and destruction.
 * Activation happens in Initialize when no active condition is created; otherwise the pillar waits
 * until ActivePillar is called.
 */
using System;

public class TCPillar : TCActor
{
	
    public enum PillarStatus
    {
        NotActive,
        ActiveSelect,
        ActiveUnselect,
    }

    /// <summary>
    /// Starts as NotActive, the enum's default value.
    /// </summary>
    protected PillarStatus m_PillarStatus;

    protected TCPillarProcess m_PillarProcess;
    private TCActorUnlockCondition m_ActiveCondition;

	/// <summary>
	/// When true, clicks are ignored even on an active pillar.
	/// </summary>
	public bool lockPillar;

    public TCPillar(TCActorConfig config) : base(config)
    {
        CreatePillarProcess();
    }
    public PillarStatus pillarStatus
    {
        get { return m_PillarStatus; }
    }
    private void CreatePillarProcess()
    {
        // Builds the class name "TCPillarProcess_" plus processScript and constructs it with this
        // pillar. An unknown type or a constructor that throws is logged and leaves no process.
        if (pillarConfig.processScript != string.Empty)
        {
            string processType = "TCPillarProcess_" + pillarConfig.processScript;
            try
            {
                Type outerType = Type.GetType(processType);
                m_PillarProcess = Activator.CreateInstance(outerType, this) as TCPillarProcess;
            }
            catch
            {
                UnityEngine.Debug.LogError("创建pillar process " + processType + "失败");
            }
        }
    }

    public TCActorUnlockCondition activeCondition
    {
        get { return m_ActiveCondition; }
    }

    public TCPillarConfig pillarConfig
    {
        get { return config as TCPillarConfig; }
    }

    public TCCellPillar cellPillar
    {
        get { return cell as TCCellPillar; }
    }

    protected override bool ClickedByPlayer(TCPlayer player)
    {
		// Only an unlocked, active pillar without lockPillar reacts. The status switches before
		// the process's OnClick runs, so the process sees the new state.
		if (status == ActorStatus.Unlock && m_PillarStatus != PillarStatus.NotActive && !lockPillar)
        {
            if (m_PillarStatus == PillarStatus.ActiveUnselect)
            {
                OnSelect();
            }
            else if (m_PillarStatus == PillarStatus.ActiveSelect)
            {
                OnUnselect();
            }

            if (m_PillarProcess != null)
            {
                m_PillarProcess.OnClick();
            }

            return true;
        }

        return false;
    }

    public void OnSelect()
    {
        if (m_PillarStatus != PillarStatus.NotActive)
        {
            m_PillarStatus = PillarStatus.ActiveSelect;
            cellPillar.Select();
            if (m_PillarProcess != null)
            {
                m_PillarProcess.OnSwitchStatus();
            }
        }
    }

    public void OnUnselect()
    {
        if (m_PillarStatus != PillarStatus.NotActive)
        {
            m_PillarStatus = PillarStatus.ActiveUnselect;
            cellPillar.Unselect();
            if (m_PillarProcess != null)
            {
                m_PillarProcess.OnSwitchStatus();
            }
        }
    }

    override public void Initialize(bool autoUnlock, bool playEffect)
    {
        base.Initialize(autoUnlock, playEffect);

        // Created after base initialization. A null condition means the pillar activates
        // immediately.
        m_ActiveCondition = Singleton<TCUnlockConditionManager>.Instance.CreatePillarActiveCondtion(this);

        if (activeCondition == null)
        {
            ActivePillar();
        }
    }

    public bool ActivePillar()
    {
        // Activates only once; later calls return false. OnUnselect then applies the cell's
        // unselected state and tells the process about the switch.
        if (m_PillarStatus == PillarStatus.NotActive)
        {
            m_PillarStatus = PillarStatus.ActiveUnselect;
            cellPillar.ActivePillar();
            if (m_PillarProcess != null)
            {
                m_PillarProcess.OnActivePillar();
            }

            OnUnselect();

            return true;
        }
        return false;
    }

    override protected void Invalid()
    {
		if (m_PillarProcess != null)
		{
			m_PillarProcess.OnDestroy();
		}

        if (m_ActiveCondition != null)
        {
            m_ActiveCondition.Finish();
        }
        base.Invalid();
    }
}
