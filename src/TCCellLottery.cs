/*
 * Lottery cell laid out as a 3x3 grid, with eight prize detail cells around a center button that
 * drives a status machine. Attaching an actor builds the grid and sets Ready. Begin starts a
 * highlight circling the ring with shrinking step intervals, and once Rolling the button can call
 * Stop, which draws the result from the lottery actor. The highlight then slows until it rests on
 * that cell and the award fires. A monster award waits in NotReady until that monster dies, then
 * returns to Ready with a refreshed prize list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Game.UI;

public class TCCellLottery : TCCell, TCCombat.ICombatAction, TCPlayerManager.IPlayerInfoUpdate
{
    /// <summary>
    /// States are listed in the order one draw passes through them; FixedUpdate animates only
    /// BeginRoll, Rolling and Stoping.
    /// </summary>
    public enum LotteryStatus
    {
        NotReady,
        Ready,
        BeginRoll,
        Rolling,
        Stoping,
        TriggerAward
    }

    protected LotteryStatus m_LotteryStatus;
    protected TCMonster m_Monster;
    private TCCellLotteryButton m_Button;
    
    /// <summary>
    /// Ring position drawn by Stop; it stays -1 until the first draw.
    /// </summary>
    protected int m_RollIndex = -1;
    protected List<TCCellLotteryDetail> m_LotteryDetailList = new List<TCCellLotteryDetail>();
    

    private bool m_EnoughGold;
    #region rolling animation property
    /// <summary>
    /// Seconds between highlight steps: a roll starts at 0.45, speeds up to 0.1, then slows to 0.6
    /// before landing.
    /// </summary>
    private float m_BeginRatio = 0.45f;
    private float m_MinRollRatio = 0.1f;
    private float m_MaxRollRatio = 0.6f;
    private float m_RollRatio;
    private float m_Timer = 0f;
    /// <summary>
    /// m_CurRollIndex is the ring cell lit on the next step, and m_PreRollIndex is the one lit now.
    /// </summary>
    private int m_CurRollIndex;
    private int m_PreRollIndex;
    #endregion
    #region property
    public LotteryStatus lotteryStatus 
    {
        get
        {
            return m_LotteryStatus;
        }
    }

    public int triggerAwardIndex
    {
        get
        {
            return m_RollIndex;
        }
    }

    public TCMonster monster
    {
        get
        {
            return m_Monster;
        }
    }

    public TCLottery lottery
    {
        get
        {
            return actor != null ? actor as TCLottery : null; 
        }
    }

    public TCCellLotteryDetail GetTriggerDetail(int index)
    {
        // There is no bounds check, so index must be within the detail list, 0 to 7 once the grid
        // is built.
        return m_LotteryDetailList[index];
    }

    public TCCellLotteryAudioSource lotteryAudioSource
    {
        get
        {
            // The cast relies on CreateAudio having stored a TCCellLotteryAudioSource in
            // m_AudioSource.
            return (TCCellLotteryAudioSource)audioSource;
        }
    }

    public bool enoughGold
    {
        get
        {
            return m_EnoughGold;
        }
    }
    #endregion
    #region overwrite
    protected override void Initialze()
    {
        base.Initialze();
        m_Type = CellType.Lottery;
        GameObject Button = new GameObject();
        Button.name = "Button";
        m_Button = Button.AddComponent<TCCellLotteryButton>();
        m_Button.rectTransform.SetParent(transform, false);
        m_Button.cellLottery = this;
        // The button starts hidden and the status starts NotReady until an actor is attached.
        m_Button.SetShow(false);
        m_LotteryStatus = LotteryStatus.NotReady;
    }

    protected override void CreateAudio()
    {
        base.CreateAudio();
        // Replaces the source made by the base call so that lotteryAudioSource can cast it.
        m_AudioSource = new TCCellLotteryAudioSource(this);
    }

    #region UI
    public void OnUpdateLotteryDetail()
    {
        m_Button.SetGoldText(lottery.spendGold);
        int count = 0;
        foreach (TCCellLotteryDetail detail in m_LotteryDetailList)
        {
            // Details take script ids by list position, so scriptList needs at least as many
            // entries as there are detail cells.
            detail.SetAwardData(this, lottery.lotteryDetailConfig.scriptList[count].scriptId);
            count++;
        }
    }
    
    private void InitLotteryDetailCell()
    {
        // The grid is built only once, and later attaches reuse the same cells.
        if(m_LotteryDetailList.Count == 0)
        {
            float itemWidth = width / 3;
            float itemHeight = height / 3;
        
            int cellIndex = 0;
            // Grid index i is row i/3 and column i%3, and slot 4 is the center, which holds the
            // button.
            for (int i = 0; i < 9; i++)
            {
                if(i == 4)
                {
                    // With a 300x300 cell each item is 100x100, and the button sits at (100,
                    // -100), the middle slot.
                    m_Button.position = new Vector2(itemWidth, -itemHeight);
                    m_Button.width = itemWidth;
                    m_Button.height = itemHeight;
                    continue;
                }
                TCCellLotteryDetail detail = CreateLotteryDetail(i);
                detail.transform.SetParent(transform, false);
                detail.width = itemWidth;
                detail.height = itemHeight;
                int row = i / 3;
                int col = i % 3;

                // Only the top row keeps its own grid slot. The rest are placed so that list order
                // runs clockwise: list 3 at right-middle, 4 bottom-right, 5 bottom-center, 6
                // bottom-left and 7 left-middle, which is the order the highlight walks.
                if(i <= 2)
                {
                    detail.position = new Vector2(col * itemWidth, row * -itemHeight);
                }
                else if(i == 3)
                {
                    detail.position = new Vector2(2 * itemWidth, -itemHeight);
                }
                else if( i == 5)
                {
                    detail.position = new Vector2(2 * itemWidth, 2 * -itemHeight);
                }
                else if( i == 6)
                {
                    detail.position = new Vector2(itemWidth, 2 * -itemHeight);
                }
                else if( i == 7)
                {
                    detail.position = new Vector2(0, 2 * -itemHeight);
                }
                else if( i == 8)
                {
                    detail.position = new Vector2(0, -itemHeight);
                }
                detail.SetShow(false);
                m_LotteryDetailList.Add(detail);
                cellIndex++;
            }
        }
    }
    #endregion
    #region Actor life
    public override void AttachActor(TCActor actor)
    {
        // A second attach while an actor is held is ignored.
        if (m_Actor == null)
        {
            base.AttachActor(actor);
            
            InitLotteryDetailCell();
            Ready();
        }
    }

    private TCCellLotteryDetail CreateLotteryDetail(int index)
    {
        GameObject detailGO = new GameObject();
        detailGO.name = index.ToString();
        TCCellLotteryDetail detail = detailGO.AddComponent<TCCellLotteryDetail>();
        return detail;
    }
    #endregion
    #region player info update
    public void PlayerInfoUpdate(TCPlayer player, TCPlayerManager.UpdateInfo info)
    {
        if(info == TCPlayerManager.UpdateInfo.LevelAndGold)
        {
            // m_EnoughGold starts false, so the button hears nothing until gold first reaches the
            // cost, and afterwards only on each change.
            bool isState = player.combat.gold >= lottery.spendGold;
            if (isState != enoughGold)
            {
                m_EnoughGold = isState;
                m_Button.OnGoldChange(enoughGold);
            }
        }
    }
    #endregion
    #region button and object event
    public void ClickByButton()
    {
        // Clicks act only on an unlocked cell that has an actor and a living player.
        if (status == TCActor.ActorStatus.Unlock)
        {
            if (actor == null)
            {
                Debug.LogError("该格子还没有挂上对应的Actor");
                return;
            }
            if (!Singleton<TCPlayerManager>.Instance.player.alive)
            {
                return;
            }

            bool result = true;
            // Ready starts a draw through the actor's Clicked, Rolling stops it, and any other
            // state counts as an invalid click.
            if (m_LotteryStatus == LotteryStatus.Ready)
            {
                result = actor.Clicked();
            }
            else if (m_LotteryStatus == LotteryStatus.Rolling)
            {
                Stop();
            }
            else
            {
                result = false;
            }

            // Status is read again after Clicked; if it is no longer Unlock, neither sound plays.
            if (result && status == TCActor.ActorStatus.Unlock)
            {
                clickAudioSource.Click();
            }
            else if (!result)
            {
                clickAudioSource.InvalidClick();
            }
        }
    }
    
    public override bool OnClick()
    {
        // The base click logic is skipped, so draws start only from the button through
        // ClickByButton.
        return false;
    }
    #endregion
    #region status change
    public override void Unknow()
    {
        base.Unknow ();
    }

    public override void Lock()
    {
        base.Lock();
    }

    public override void DetachActor()
    {
        Singleton<TCPlayerManager>.Instance.UnregisterListener(this, TCPlayerManager.UpdateInfo.LevelAndGold);
        base.DetachActor();
    }

    public override void Invalid()
    {
        base.Invalid();
    }

    public override void Unlock()
    {
        foreach (TCCellLotteryDetail detailCell in m_LotteryDetailList)
        {
            detailCell.SetShow(true);
        }
        m_Button.SetShow(true);

        base.Unlock();
        // Gold updates are heard from here until DetachActor unregisters the listener.
        Singleton<TCPlayerManager>.Instance.RegisterListener(this, TCPlayerManager.UpdateInfo.LevelAndGold);
    }

    protected override void UpdateIcon()
    {
        // The cell's own icon stays hidden because the grid takes its place.
        ShowIcon(false);
    }

    public override void UpdateUI()
    {
        base.UpdateUI();
    }
    #endregion
    #endregion
    #region roll time
    public void Begin()
    {
        // Only a Ready lottery starts, with the highlight beginning at ring cell 0 and 0.45 s
        // steps.
        if (m_LotteryStatus == LotteryStatus.Ready)
        {
            m_LotteryStatus = LotteryStatus.BeginRoll;
            m_Button.OnUpdateLotteryStatus(m_LotteryStatus);
            m_RollRatio = m_BeginRatio;
            m_CurRollIndex = 0;
        }
    }

    public void Stop()
    {
        if (m_LotteryStatus == LotteryStatus.Rolling)
        {
            // The result is fixed the moment Stop is accepted, and the rest of the roll only
            // animates toward it.
            m_RollIndex = lottery.Roll();
            m_LotteryStatus = LotteryStatus.Stoping;
            m_Button.OnUpdateLotteryStatus(m_LotteryStatus);
        }
    }

    private void EnableStopRoll()
    {
        if (m_LotteryStatus == LotteryStatus.BeginRoll)
        {
            m_LotteryStatus = LotteryStatus.Rolling;
            m_Button.OnUpdateLotteryStatus(m_LotteryStatus);
        }
    }

    private void FixedUpdate()
    {
        if (m_LotteryStatus == LotteryStatus.Ready || m_LotteryStatus == LotteryStatus.TriggerAward || m_LotteryStatus == LotteryStatus.NotReady)
        {
            return;
        }

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer advances by
        // fixed steps.
        m_Timer += Time.deltaTime;
        if (m_Timer >= m_RollRatio)
        {
            m_Timer = 0f;
            RollingAnimation();
        }
        if (m_LotteryStatus == LotteryStatus.BeginRoll)
        {
            // Each step closes fixedDeltaTime*0.6 of the gap to 0.1. With a 0.02 s step that is
            // 1.2%, so the 0.35 gap drops below 0.02 after about 237 steps, roughly 4.7 s, and
            // only then can the button stop the roll.
            m_RollRatio = Mathf.Lerp(m_RollRatio, m_MinRollRatio, Time.fixedDeltaTime * 0.6f);
            if (m_RollRatio - m_MinRollRatio < 0.02f)
            {
                m_RollRatio = m_MinRollRatio;
                EnableStopRoll();
            }
        }
        else if (m_LotteryStatus == LotteryStatus.Stoping)
        {
            if (m_MaxRollRatio != m_RollRatio)
            {
                // With a 0.02 s step the interval grows by 0.002 per step and reaches 0.6 from 0.1
                // in about 245 steps; the snap makes the inequality test above false from then on.
                m_RollRatio += Time.fixedDeltaTime * 0.1f;
                if (m_MaxRollRatio - m_RollRatio < 0.01f)
                {
                    m_RollRatio = m_MaxRollRatio;
                }
            }
            // The award fires only once the roll is at its slowest and the lit cell is the drawn
            // one, so the highlight keeps circling at 0.6 s steps until it lands there.
            if (m_MaxRollRatio - m_RollRatio < 0.02f && m_PreRollIndex == m_RollIndex)
            {
                m_LotteryStatus = LotteryStatus.TriggerAward;
                GetTriggerDetail(m_RollIndex).TriggerAward();
            }
        }
    }

    private void RollingAnimation()
    {
        // m_PreRollIndex carries over from the previous roll, so the first step of a new roll
        // clears the cell that was last awarded.
        m_LotteryDetailList[m_PreRollIndex].OnSelect(false);
        m_LotteryDetailList[m_CurRollIndex].OnSelect(true);
        m_PreRollIndex = m_CurRollIndex;

        lotteryAudioSource.OnSelectLotteryDetail();

        ++m_CurRollIndex;
        // Wraps after the eight ring cells (3*3 minus the center), so index 7 goes back to 0.
        if (m_CurRollIndex >= (3 * 3 - 1))
        {
            m_CurRollIndex = 0;
        }
    }
    #endregion

    public void TriggerMonster(TCMonster monster)
    {
        // Only an award in progress can take a monster, and the lottery then waits in NotReady
        // until that monster dies.
        if (lotteryStatus == TCCellLottery.LotteryStatus.TriggerAward)
        {
            m_LotteryStatus = LotteryStatus.NotReady;

            m_Monster = monster;
            m_Button.OnUpdateLotteryStatus(m_LotteryStatus);
            monster.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
            lotteryAudioSource.TriggerMonster();
        }
    }

    public void TriggerGold()
    {
        // Plays a sound only and leaves the status unchanged.
        lotteryAudioSource.TriggerGold();
    }

    #region combat 
    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        if (action == TCCombat.CombatAction.Die)
        {
            // Only the death of the awarded monster puts the lottery back to Ready.
            if (@actor == monster.combat)
            {
                Ready();
                m_Monster = null;
            }
        }
    }
    #endregion

    public void Ready()
    {
        // The guard keeps repeated calls from refreshing the prize list again.
        if (m_LotteryStatus != LotteryStatus.Ready)
        {
            m_LotteryStatus = LotteryStatus.Ready;
            m_Button.OnUpdateLotteryStatus(m_LotteryStatus);
            lottery.RefreshLotteryDetailList();
            OnUpdateLotteryDetail();
        }
    }


    protected override void OnPointerEnter()
    {
        base.OnPointerEnter();

    }

    protected override void OnPointerExit()
    {
        base.OnPointerExit();
        if (UIImageItem.dragImageData != null)
        {
            // Leaving the cell clears the store field of any image currently being dragged.
            UIImageItem.dragImageData.store = null;
        }
    }

    protected override float InvalidAnimation()
    {
        // The details and button fade over the same duration as the base animation, which is
        // returned unchanged.
        float duration = base.InvalidAnimation();
        foreach (TCCellLotteryDetail detail in m_LotteryDetailList)
        {
            detail.FadeOutAnimation(duration);
        }
        m_Button.FadeOutAnimation(duration);
        return duration;
    }

    protected override void ResetCell()
    {
        base.ResetCell();
        foreach (TCCellLotteryDetail detailCell in m_LotteryDetailList)
        {
            detailCell.Reset();
        }
        m_Button.Reset();
    }


    
}
