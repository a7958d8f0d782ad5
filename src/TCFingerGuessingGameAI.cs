/*
 * Runs a hammer, shield and sword guessing game between this monster and the player, with buff 14
 * marking that the player is still in the room. Entering the room adds the buff and listens for
 * the first hit on the monster. That hit starts a round loop: Talk picks the monster's hidden
 * choice, and _onExcute cycles the display cell's icon every 0.1 seconds. ShowResult freezes the
 * icon on that choice, and after a border flash CheckWinner scores the round, deals 50 pure damage
 * to the loser and, if the monster still lives, flashes again and calls BeginGame. Leaving the
 * room removes the buff, which makes BeginGame and CheckWinner return without acting and so ends
 * the loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class TCFingerGuessingGameAI : TCMonsterAI, TCCombat.ICombatAction
{
    public enum FingerGuessingGame
    {
        Hammer,
        Shield,
        Sword
    }

    public enum GameResult
    {
        Win,
        Lost,
        Tie
    }

    private enum Status
    {
        NotReady, WaitFromPlayerResult, ShowResult
    }

    protected Sprite m_OrignSprite;
    protected Sprite m_LostSprite;
    protected Sprite m_WinSprite;
    protected Sprite m_TieSprite;

    /// <summary>
    /// Set by the first hit after entering the room, so later hits don't restart the game;
    /// PlayerEnterRoom clears it.
    /// </summary>
    protected bool m_BeginGame;

    /// <summary>
    /// Cell that shows the monster's cycling and chosen icons, looked up in Initialize; its click
    /// is turned off while a round runs.
    /// </summary>
    private TCCell m_ShowerCell;

    private float m_Timer;

    private Status m_Status;

    private Sprite m_Hammer;
    private Sprite m_Shield;
    private Sprite m_Sword;

    private Sprite m_HammerSelect;
    private Sprite m_ShieldSelect;
    private Sprite m_SwordSelect;

    /// <summary>
    /// Index of the icon shown while cycling; -1 makes the first SwitchSprite show index 0, Hammer.
    /// </summary>
    private int m_CurSpriteIndex = -1;

    /// <summary>
    /// The monster's hidden pick for the current round, set in Talk and compared in CheckWinner.
    /// </summary>
    private FingerGuessingGame m_Result;

    /// <summary>
    /// These actors get UnknownUnlock when the game starts, ActorUnknow on leaving the room, and
    /// are destroyed when the monster dies.
    /// </summary>
    private List<TCActor> m_ListUnlockActor = new List<TCActor>();

    public TCFingerGuessingGameAI(TCMonster monster, string param)
        : base(monster, param)
    {
    }

    public override void Initialize()
    {
        m_ListUnlockActor.Add(TCActorManager.Instance.GetActorByConfigId(100047));
        m_ListUnlockActor.Add(TCActorManager.Instance.GetActorByConfigId(100049));
        m_ListUnlockActor.Add(TCActorManager.Instance.GetActorByConfigId(100050));
        m_ListUnlockActor.Add(TCActorManager.Instance.GetActorByConfigId(100051));

        m_Hammer = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10015);
        m_Shield = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10016);
        m_Sword = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10017);

        m_HammerSelect = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10020);
        m_ShieldSelect = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10021);
        m_SwordSelect = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10022);



        m_ShowerCell = TCChapterManager.Instance.curChapter.curLevel.GetCell(100047, false);
        m_OrignSprite = monster.cell.iconSprite;
        m_LostSprite = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10029);
        m_WinSprite = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10031);
        m_TieSprite = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10030);

        // CheckCanAttack always refuses, and DamageFixedDelegate zeroes any hit that has a source;
        // stopRegenStatus is also set here.
        monster.combat.damageFixed += DamageFixedDelegate;
        monster.combat.checkCanAttack += CheckCanAttack;
        monster.combat.stopRegenStatus = true;
    }

    public override void OnMonsterDie()
    {
        // Clears buff 14, destroys the unlock actors and drops the player death listener; cells 0
        // and 1, looked up with the true flag, are invalidated if found.
        TCBuffQueue.Instance.RemovePlayerBuff(14, true);

        foreach (TCActor actor in m_ListUnlockActor)
        {
            TCActorManager.Instance.DestroyActor(actor);
        }

        m_ListUnlockActor.Clear();

        TCPlayerManager.Instance.player.combat.UnregisterActionListener(this);

        TCCell pillar = TCChapterManager.Instance.curChapter.curLevel.GetCell(0, true);
        if (pillar != null)
        {
            pillar.Invalid();
        }

        pillar = TCChapterManager.Instance.curChapter.curLevel.GetCell(1, true);
        if (pillar != null)
        {
            pillar.Invalid();
        }
    }

    public void PlayerEnterRoom()
    {
        // Buff 14 marks the player as present; BeginGame and CheckWinner check for it before
        // acting.
        TCBuffInstance buff = TCBuffManager.Instance.CreateBuffInstance(14);
        TCBuffQueue.Instance.AddPlayerBuff(buff, TCPlayerManager.Instance.player);

        monster.OnTalk(12, false, 8f);

        // Only the first hit matters: OnCombatAction unregisters this listener once the game
        // starts.
        monster.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);

        m_Status = Status.NotReady;
        m_BeginGame = false;
        // Each entry restores full health and refreshes the cell.
        monster.combat.SetHp(monster.combat.hpMax, false);
        monster.cell.UpdateUI();
        // The player's death restores the monster to full health (see OnCombatAction).
        TCPlayerManager.Instance.player.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
    }

    public void PlayerExitRoom()
    {
        // Removing buff 14 stops the round loop: a pending BeginGame or CheckWinner callback finds
        // no buff and returns.
        TCBuffQueue.Instance.RemovePlayerBuff(14, true);

        monster.combat.UnregisterActionListener(this);

        if (monster.IsTalking)
        {
            monster.OnTalkFinish();
        }

        foreach (TCActor actor in m_ListUnlockActor)
        {
            actor.ActorUnknow();
        }

        // NotReady stops _onExcute from cycling icons.
        m_Status = Status.NotReady;
        TCPlayerManager.Instance.player.combat.UnregisterActionListener(this);
    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        // UnderAttack starts the game only once; Die comes from the player listener and resets the
        // monster's health to max.
        if (action == TCCombat.CombatAction.UnderAttack && !m_BeginGame)
        {
            m_BeginGame = true;
            monster.combat.UnregisterActionListener(this);
            InitGame();
        }
        else if (action == TCCombat.CombatAction.Die)
        {
            monster.combat.SetHp(monster.combat.hpMax, false);
            monster.cell.UpdateUI();
        }
    }

    private void InitGame()
    {
        foreach (TCActor actor in m_ListUnlockActor)
        {
            actor.UnknownUnlock();
        }

        BeginGame(null);
    }

    private void BeginGame(object param)
    {
        TCBuffInstance buff = TCBuffQueue.Instance.GetPlayerBuff(14);
        // Skipped when buff 14 is gone or a room switch is in progress; nothing then schedules
        // another BeginGame, so the loop stops.
        if (buff != null&&!TCChapterManager.Instance.curChapter.levelContent.switchRoomNow)
        {
            Talk();
            TCPillarProcess_FignerGuessingGame.BeginGame();
            m_Status = Status.WaitFromPlayerResult;
            m_Timer = 0;
            m_ShowerCell.canClick = false;
            // Resetting to -1 makes every round's cycle start at Hammer.
            m_CurSpriteIndex = -1;
        }
    }

    private void CheckCanAttack(TCCombat target, bool triggerByPlayer, ref bool bResult)
    {
        // Always refuses, so the monster never attacks.
        bResult = false;
    }

    public void DamageFixedDelegate(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
    {
        // Only damage with no enemy, item or buff keeps its value; damage from any source is
        // zeroed.
        if (enemy == null && item == null && buff == null)
        {
            damage = value;
            return;
        }
        damage = 0;
    }

    protected override void _onExcute()
    {
        if (m_Status == Status.WaitFromPlayerResult)
        {
            m_Timer += Time.deltaTime;
            // Each time 0.1 seconds of frame time has built up, the icon advances one step; the
            // timer goes back to 0, and any time past 0.1 is dropped.
            if (m_Timer >= 0.1f)
            {
                m_Timer = 0;
                SwitchSprite();
            }
        }
    }

    public void SwitchSprite()
    {
        // Cycles 0, 1, 2, 0: from 2 the next value is 3 % 3 = 0, and the cast maps these to
        // Hammer, Shield, Sword.
        m_CurSpriteIndex += 1 ;

        m_CurSpriteIndex %= 3 ;
        SetSprite((FingerGuessingGame)m_CurSpriteIndex, false);
    }

    private void SetSprite(FingerGuessingGame result, bool bSelect)
    {
        // bSelect picks the highlighted icon, used when the choice is revealed; the plain icons
        // are used while cycling.
        if (bSelect)
        {
            switch (result)
            {
                case FingerGuessingGame.Hammer:
                    m_ShowerCell.SetIcon(m_HammerSelect, 1f); break;
                case FingerGuessingGame.Shield:
                    m_ShowerCell.SetIcon(m_ShieldSelect, 1f); break;
                case FingerGuessingGame.Sword:
                    m_ShowerCell.SetIcon(m_SwordSelect, 1f); break;
            }
        }
        else
        {
            switch (result)
            {
                case FingerGuessingGame.Hammer:
                    m_ShowerCell.SetIcon(m_Hammer, 1f); break;
                case FingerGuessingGame.Shield:
                    m_ShowerCell.SetIcon(m_Shield, 1f); break;
                case FingerGuessingGame.Sword:
                    m_ShowerCell.SetIcon(m_Sword, 1f); break;
            }
        }
    }

    public void ShowResult(TCPillarProcess_FignerGuessingGame playerResult)
    {
        m_Timer = 0;

        SetSprite(m_Result, true);

        // ShowResult status stops the cycling in _onExcute, so the revealed icon stays.
        m_Status = Status.ShowResult;

        // Both cells flash for 3 seconds; only the display cell's flash calls back, passing
        // playerResult to CheckWinner.
        m_ShowerCell.FlashBorder(0.4f, 3.0f, CheckWinner, playerResult, null);
        playerResult.pillar.cellPillar.FlashBorder(0.4f, 3.0f, null, null, null);
    }

    private void CheckWinner(object param)
    {
        TCBuffInstance buff = TCBuffQueue.Instance.GetPlayerBuff(14);
        // No scoring after the player has left or during a room switch.
        if (buff == null || TCChapterManager.Instance.curChapter.levelContent.switchRoomNow)
            return;
        TCPillarProcess_FignerGuessingGame pillarprocess = (TCPillarProcess_FignerGuessingGame)param;
        GameResult result;
        // Result is from the player's side, comparing the pillar's type with m_Result: Hammer
        // beats Shield, Sword beats Hammer, Shield beats Sword. Example: player Sword against
        // monster Shield gives Lost.
        if (pillarprocess.curType == m_Result)
        {
            result = GameResult.Tie;
        }
        else
        {
            if (pillarprocess.curType == FingerGuessingGame.Hammer)
            {
                if (m_Result == FingerGuessingGame.Sword)
                {
                    result = GameResult.Lost;
                }
                else
                {
                    result = GameResult.Win;
                }
            }
            else if (pillarprocess.curType == FingerGuessingGame.Sword)
            {
                if (m_Result == FingerGuessingGame.Shield)
                {
                    result = GameResult.Lost;
                }
                else
                {
                    result = GameResult.Win;
                }
            }
            else
            {
                if (m_Result == FingerGuessingGame.Hammer)
                {
                    result = GameResult.Lost;
                }
                else
                {
                    result = GameResult.Win;
                }
            }
        }

        if (result == GameResult.Tie)
        {
            Tie();
        }
        else if (result == GameResult.Win)
        {
            Win();
        }
        else
        {
            Lost();
        }

        // If Win's damage left the monster dead, no further round is scheduled; otherwise the 2.4
        // second flash calls BeginGame for the next round.
        if (monster.alive)
        {
            pillarprocess.SetResultSprite(result);
            m_ShowerCell.FlashBorder(0.4f, 2.4f, BeginGame, null, null);
            pillarprocess.pillar.cellPillar.FlashBorder(0.4f, 2.4f, null, null, null);
        }
    }

    public void Win()
    {
        // Player won: the display shows m_LostSprite, the monster's loss, and the monster takes 50
        // pure damage with no enemy, item or buff, the kind DamageFixedDelegate does not zero.
        monster.monsterCell.UnderAttack();
        m_ShowerCell.SetIcon(m_LostSprite, 1f);
        monster.OnTalk(10, true, 3.0f);
		monster.combat.Hurt(50f, TCCommon.AttackType.Pure, null, null, null);
    }

    public void Lost()
    {
        // Player lost: the player takes 50 pure damage and the display shows the monster's win
        // icon.
        TCPlayerManager.Instance.player.combat.Hurt(50f, TCCommon.AttackType.Pure, null, null, null);
        m_ShowerCell.SetIcon(m_WinSprite, 1f);
        monster.OnTalk(9, true, 3.0f);
    }

    public void Tie()
    {
        m_ShowerCell.SetIcon(m_TieSprite, 1f);
        monster.OnTalk(11, true, 3.0f);
    }

    public void Talk()
    {
        // Integer Random.Range excludes the upper bound, so id runs from 50 to 66 and sets both
        // the talk line and the pick; 65 and 66 fall to default, a pick among all three.
        int id = Random.Range(50, 67);
        monster.OnTalk(id, true, 100f);
        switch (id)
        {
            case 50:
                // Range(0, 2) gives 0 or 1: Hammer or Shield.
                m_Result = (FingerGuessingGame)Random.Range(0, 2);
                break;
            case 51:
                // Range(1, 3) gives 1 or 2: Shield or Sword.
                m_Result = (FingerGuessingGame)Random.Range(1, 3);
                break;
            case 52:
                if (Random.Range(0, 2) == 0)
                {
                    m_Result = FingerGuessingGame.Sword;
                }
                else
                {
                    m_Result = FingerGuessingGame.Hammer;
                }
                break;
            case 53:
                m_Result = FingerGuessingGame.Sword;
                break;
            case 54:
                m_Result = FingerGuessingGame.Hammer;
                break;
            case 55:
                m_Result = FingerGuessingGame.Shield;
                break;
            case 56:
                m_Result = FingerGuessingGame.Hammer;
                break;
            case 57:
                m_Result = FingerGuessingGame.Shield;
                break;
            case 58:
                m_Result = FingerGuessingGame.Sword;
                break;
            case 59:
                m_Result = FingerGuessingGame.Shield;
                break;
            case 60:
                m_Result = FingerGuessingGame.Sword;
                break;
            case 61:
                m_Result = FingerGuessingGame.Hammer;
                break;
            case 62:
                m_Result = FingerGuessingGame.Hammer;
                break;
            case 63:
                m_Result = FingerGuessingGame.Shield;
                break;
            case 64:
                m_Result = FingerGuessingGame.Sword;
                break;
            default:
                m_Result = (FingerGuessingGame)Random.Range(0, 3);
                break;
        }
    }
}
