/*
 * Runs a two-phase boss fight on grid cells. In the first phase the boss never attacks, and the
 * player can hit it only while no summoned helper is alive. Crossing HP bands summons helpers,
 * each finished wave costs the boss a tenth of its max HP, and every summon and helper death sends
 * an orb to one of seven cells. Below 40% HP the boss regenerates every frame while the player
 * hits revived orbs: the orb matching the boss's tree icon costs it 50 HP, and any other orb heals
 * it by 50. Regaining full HP resets the fight to the first phase.
 */
#define ENABLE_LOG
using UnityEngine;
using Game.UI;
using System.Collections.Generic;
using Game.BuffScript;

public class TCLieBossAI : TCMonsterAI
    , TCCombat.ICombatAction
    , TCActor.IActorAction
{
    /// <summary>
    /// Status1 is the summoning phase and Status2 the orb phase; _onExcute switches to Status2 at
    /// 40% HP and Reset switches back.
    /// </summary>
    private enum Status
    {
        Status1,
        Status2,
    }

    private Status m_Status = Status.Status1;
    /// <summary>
    /// Counts CallMonster calls since the last Reset; from the third call on, a wave summons a pair
    /// instead of one helper.
    /// </summary>
    private int m_CallMonsterCount = 0;
    /// <summary>
    /// m_CallMonster holds the 100055 helper of the current wave and m_CallLastMonster the second
    /// helper of a pair; each is nulled when its Die event arrives, and both null means no wave is
    /// active.
    /// </summary>
    private TCMonster m_CallMonster;
    private TCMonster m_CallLastMonster;

    /// <summary>
    /// Fixed helper cells; in the first two waves the single helper goes to one of them, chosen by
    /// the same coin flip that picks its buff.
    /// </summary>
    private TCCell m_GoodCell;
    private TCCell m_EvilCell;

    /// <summary>
    /// m_BallCellList and m_BallIdList share the creation index, while m_BallList holds the spawned
    /// orbs in the order OnCreateBall receives them.
    /// </summary>
    private List<TCCell> m_BallCellList = new List<TCCell>();
    private List<TCMonster> m_BallList = new List<TCMonster>();
    private List<int> m_BallIdList = new List<int>();
    /// <summary>
    /// Index of the last orb sent; it starts at -1 so the first CreateBall uses 0, and at 7 or more
    /// nothing is sent.
    /// </summary>
    private int m_CreateBallIndex = -1;

    /// <summary>
    /// Boss icons for the orb phase; SetBall shows the one at the same index as the chosen target
    /// in m_BallList.
    /// </summary>
    private List<Sprite> m_TreeSpriteList = new List<Sprite>();
    private TCMonster m_TargetBall;
    /// <summary>
    /// Read for iconScale when the boss icon is set and for externAttr when helpers are boosted.
    /// </summary>
    private TCSoulPowerBuff m_SoulPowerBuff;

    public TCLieBossAI(TCMonster monster
        , string param)
        : base(monster, param)
    {
    }

    public override void Initialize()
    {
        m_GoodCell = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(100018, false);
        m_EvilCell = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(100040, false);

        m_BallCellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(100022, false));
        m_BallCellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(100035, false));
        m_BallCellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(100036, false));
        m_BallCellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(100037, false));
        m_BallCellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(100052, false));
        m_BallCellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(100053, false));
        m_BallCellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(100054, false));

        m_BallIdList.Add(100057);
        m_BallIdList.Add(100058);
        m_BallIdList.Add(100059);
        m_BallIdList.Add(100060);
        m_BallIdList.Add(100061);
        m_BallIdList.Add(100062);
        m_BallIdList.Add(100063);

        m_TreeSpriteList.Add(Singleton<TCIconManager>.Instance.CreateActorIconSprite(10033));
        m_TreeSpriteList.Add(Singleton<TCIconManager>.Instance.CreateActorIconSprite(10034));
        m_TreeSpriteList.Add(Singleton<TCIconManager>.Instance.CreateActorIconSprite(10035));
        m_TreeSpriteList.Add(Singleton<TCIconManager>.Instance.CreateActorIconSprite(10036));
        m_TreeSpriteList.Add(Singleton<TCIconManager>.Instance.CreateActorIconSprite(10037));
        m_TreeSpriteList.Add(Singleton<TCIconManager>.Instance.CreateActorIconSprite(10038));
        m_TreeSpriteList.Add(Singleton<TCIconManager>.Instance.CreateActorIconSprite(10039));

        // Buff 4 on the boss must carry a TCSoulPowerBuff, or the as cast leaves null, which the
        // icon and helper code later read.
        TCBuffInstance buffInstance = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 4);
        m_SoulPowerBuff = buffInstance.buffScript as TCSoulPowerBuff;

        // Both hooks are removed again in OnMonsterDie.
        monster.combat.checkCanAttack += CheckCanAttackPlayer;
        Singleton<TCPlayerManager>.Instance.player.combat.checkCanAttack += CheckPlayerCanAttackTree;

        // With built-in regeneration off, BossRegen and the orb heal are the only ways the boss
        // gains HP.
        monster.combat.stopRegenStatus = true;

        monster.RegisterActionListener(TCActor.ActionType.Unlock, this);
    }

    /// <summary>
    /// When the boss itself becomes unlocked, its cell animator is frozen by setting its speed to
    /// zero.
    /// </summary>
    public void OnActorAction(TCActor cell, TCActor.ActionType type)
    {
        if (type == TCActor.ActionType.Unlock)
        {
            if (cell == monster)
            {
                if(monster.monsterCell != null)
                {
                    monster.monsterCell.animator.speed = 0;
                }
            }
        }
    }

    /// <summary>
    /// Returns to the summoning phase: counters start over so orbs are sent again from index 0, the
    /// normal icon comes back and every orb is destroyed.
    /// </summary>
    private void Reset()
    {
        monster.monsterCell.UpdateUI();

        m_Status = Status.Status1;

        m_CallMonsterCount = 0;
        m_CreateBallIndex = -1;
        m_CallLastMonster = null;
        m_CallMonster = null;

        Sprite sprite = Singleton<TCIconManager>.Instance.CreateActorIconSprite(monster.config.icon);
        monster.cell.SetIcon(sprite, m_SoulPowerBuff.iconScale);

        foreach (TCMonster item in m_BallList)
        {
            item.feignDeath = false;
            Singleton<TCActorManager>.Instance.DestroyActor(item);
        }

        m_BallList.Clear();
    }

    /// <summary>
    /// Keeps the boss from ever attacking.
    /// </summary>
    void CheckCanAttackPlayer(TCCombat target
        , bool triggerByPlayer
        , ref bool bResult)
    {
        bResult = false;
    }

    /// <summary>
    /// Other targets and already refused attacks are left alone; an allowed attack on the boss
    /// stays allowed only in Status1 with no helper alive.
    /// </summary>
    void CheckPlayerCanAttackTree(TCCombat target
        , bool triggerByPlayer
        , ref bool bResult)
    {
        if (target == monster.combat)
        {
            if (bResult)
            {
                if (m_Status == Status.Status1
                    && m_CallMonster == null
                    && m_CallLastMonster == null)
                {
                    bResult = true;
                }
                else
                {
                    bResult = false;
                }
            }
        }
    }

    public override void OnMonsterDie()
    {
        monster.combat.checkCanAttack -= CheckCanAttackPlayer;
        Singleton<TCPlayerManager>.Instance.player.combat.checkCanAttack -= CheckPlayerCanAttackTree;

        foreach (TCMonster item in m_BallList)
        {
            item.feignDeath = false;
            Singleton<TCActorManager>.Instance.DestroyActor(item);
        }

        m_BallList.Clear();
    }

    /// <summary>
    /// Handles Die events from helpers and FeignDeath events from orbs.
    /// </summary>
    public void OnCombatAction(TCCombat.CombatAction action
        , TCCombat actor
        , TCCombat target
        , int damage = 0)
    {
        if (action == TCCombat.CombatAction.Die)
        {
            if (m_CallMonster != null
                && m_CallMonster.combat == actor)
            {
                actor.UnregisterActionListener(this);
                m_CallMonster = null;

                // In waves one and two the single helper's death always costs 10% of max HP; in a
                // pair wave the cost is taken once, by whichever helper dies second.
                if (m_CallMonsterCount <= 2)
                {
                    monster.combat.Hurt(monster.combat.hpMax * 0.1f, TCCommon.AttackType.Pure);
                }
                else
                {
                    if (m_CallLastMonster == null)
                    {
                        monster.combat.Hurt(monster.combat.hpMax * 0.1f, TCCommon.AttackType.Pure);
                    }
                }

                // Three summons plus helper deaths of one, one and two send exactly seven orbs,
                // one per orb cell.
                CreateBall();
            }
            else if (m_CallLastMonster != null
                && m_CallLastMonster.combat == actor)
            {
                actor.UnregisterActionListener(this);
                m_CallLastMonster = null;

                if (m_CallMonster == null)
                {
                    monster.combat.Hurt(monster.combat.hpMax * 0.1f, TCCommon.AttackType.Pure);
                }

                CreateBall();
            }
        }
        else if (action == TCCombat.CombatAction.FeignDeath)
        {
            // Orb events count only in the orb phase; in Status1 they change nothing.
            if (m_Status == Status.Status2)
            {
                // Dropping the target orb costs the boss 50 HP, and dropping any other heals it by
                // 50, so the player must match the boss's icon.
                if (m_TargetBall.combat == actor)
                {
                    monster.monsterCell.UnderAttack();
                    monster.combat.Hurt(50, TCCommon.AttackType.Pure);
                }
                else
                {
                    monster.monsterCell.Cure();
                    monster.combat.SetHp(monster.combat.hp + 50);
                }

                // A new target is drawn only while the boss lives, since the 50 damage can kill
                // it.
                if (monster.alive == true)
                {
                    SetBall();
                }
            }
        }
    }

    /// <summary>
    /// A phase switch takes one call, and the new phase's work starts on the next; in Status2, full
    /// HP resets the fight, otherwise the boss regenerates.
    /// </summary>
    protected override void _onExcute()
    {
        if (m_Status == Status.Status1)
        {
            // Example: with hpMax 1000 the switch happens at hp 400 or lower.
            if (monster.combat.hp <= monster.combat.hpMax * 0.4f)
            {
                m_Status = Status.Status2;
            }
            else
            {
                ProcessStatus1();
            }
        }
        else if (m_Status == Status.Status2)
        {
            if (monster.combat.hp == monster.combat.hpMax)
            {
                Reset();
            }
            else
            {
                ProcessStatus2();
            }
        }
    }

    private void ProcessStatus1()
    {
        if (m_CallMonster == null
            && m_CallLastMonster == null)
        {
            // Summons only inside (0.8, 0.9], (0.6, 0.7] or (0.4, 0.5] and only between waves; a
            // wave's end costs 10%, so a boss at 0.85 drops to 0.75 and must be hit down to 0.7
            // before the next wave.
            float val = monster.combat.hp / monster.combat.hpMax;
            bool bResult = false;

            if (val <= 0.9f & val > 0.8f)
            {
                bResult = true;
            }
            else if (val <= 0.7f & val > 0.6f)
            {
                bResult = true;
            }
            else if (val <= 0.5f & val > 0.4f)
            {
                bResult = true;
            }

            if (bResult == true)
            {
                CallMonster();
            }
        }
    }

    private void ProcessStatus2()
    {
        BossRegen();
    }

    /// <summary>
    /// Restores 50 HP over a time that shrinks as HP falls: 6 s at 300 or more, 5 s at 200, 4 s at
    /// 100 and 3 s below. Example: at hp 150 it gains 12.5 HP per second, scaled by the frame's
    /// Time.deltaTime.
    /// </summary>
    private void BossRegen()
    {
        float time = 0;

        if (monster.hp >= 300)
        {
            time = 6;
        }
        else if (monster.hp >= 200)
        {
            time = 5;
        }
        else if (monster.hp >= 100)
        {
            time = 4;
        }
        else
        {
            time = 3;
        }

        float incease = 50 / time;
        monster.combat.SetHp(monster.combat.hp + incease * Time.deltaTime);
    }

    /// <summary>
    /// Advances the orb index and, while it is below the cell count, plays a flying-icon effect
    /// toward the orb cell, passing OnCreateBall as the callback with the index as its parameter.
    /// </summary>
    private void CreateBall()
    {
        m_CreateBallIndex++;

        if (m_CreateBallIndex < m_BallCellList.Count)
        {
            int index = m_CreateBallIndex;

            // The flight starts half a cell right of and half a cell below the boss cell position,
            // and the icon is half the size of the boss icon.
            Vector2 pos = monster.cell.transform.TransformDirection(monster.cell.transform.position);
            pos.x += monster.cell.width * 0.5f;
            pos.y -= monster.cell.height * 0.5f;
            TCMonsterConfig config = Singleton<TCActorManager>.Instance.GetMonsterConfig(m_BallIdList[index]);
            Sprite sprite = Singleton<TCIconManager>.Instance.CreateActorIconSprite(config.icon);

            TCMonsterEatOther.Create(pos
                , m_BallCellList[index].rectTransform
                , sprite
                , monster.cell.icon.rectTransform.sizeDelta * 0.5f
                , TCMonsterEatOther.ScaleModel.MaxToMin
                , 0.03f
                , OnCreateBall
                , index);
        }
    }

    /// <summary>
    /// Turns the orb cell into a monster cell if needed, storing the cell ChangeType returns, then
    /// places and initialises the orb, stops its regeneration and sets it to feign death.
    /// </summary>
    void OnCreateBall(object param)
    {
        int index = (int)param;

        TCMonster ball = Singleton<TCActorManager>.Instance.CreateActor(m_BallIdList[index]) as TCMonster;

        if(m_BallCellList[index].type != TCCell.CellType.Monster)
        {
            m_BallCellList[index] = m_BallCellList[index].ChangeType(TCCell.CellType.Monster);
        }

        m_BallCellList[index].AttachActor(ball);

        ball.Initialize(true);

        ball.combat.stopRegenStatus = true;

        m_BallList.Add(ball);

        ball.feignDeath = true;

        // In Status1 the orb takes 1 pure damage at once; in Status2 it gets 3 to 6 HP and a new
        // target is drawn from the list that now includes it.
        if (m_Status == Status.Status1)
        {
            ball.combat.Hurt(1, TCCommon.AttackType.Pure);
        }
        else
        {
            ball.combat.baseProperties.hpMax = Random.Range(3, 7);
            ball.combat.SetHp(ball.combat.baseProperties.hpMax);

            ball.cell.UpdateUI();

            SetBall();
        }

        // After these hooks every hit on the orb deals exactly 1 damage, so its HP equals the hits
        // needed, and orbs never attack the player; the Status1 hit above lands before the damage
        // hook exists.
        ball.combat.RegisterActionListener(TCCombat.CombatAction.FeignDeath, this);
        ball.combat.damageFixed += fixedBallDamage;
        ball.combat.checkCanAttack += CheckBallCanAttackPlayer;
    }

    private void fixedBallDamage(ref float value
           , TCCommon.AttackType attakcType
           , TCCombat enemy
           , TCItemInstance item
           , TCBuffInstance buff
           , out float damage)
    {
        damage = 1f;
    }

    private void CheckBallCanAttackPlayer(TCCombat target
        , bool triggerByPlayer
        , ref bool bResult)
    {
        bResult = false;
    }

    /// <summary>
    /// Draws a target among the orbs that have landed. Every orb is revived and given 3-6 HP again
    /// (Random.Range excludes 7).
    /// </summary>
    private void SetBall()
    {
        int index = Random.Range(0, m_BallList.Count);

        monster.cell.SetIcon(m_TreeSpriteList[index], m_SoulPowerBuff.iconScale);

        m_TargetBall = m_BallList[index];

        foreach (TCMonster item in m_BallList)
        {
            if(item.alive == false)
            {
                item.Reborn();
            }

            item.combat.baseProperties.hpMax = Random.Range(3, 7);
            item.combat.SetHp(item.combat.baseProperties.hpMax);
            item.cell.UpdateUI();
        }
    }

    /// <summary>
    /// Raises hpMax, atk, def and regen each by externAttr times itself, truncated to int, then
    /// fills HP. Example: hpMax 200 with externAttr 0.5 becomes 300, with hp 300.
    /// </summary>
    private void AddMonsterExterndAttr(TCMonster targetMonster)
    {
        targetMonster.combat.baseProperties.hpMax += (int)(targetMonster.combat.baseProperties.hpMax * m_SoulPowerBuff.externAttr);
        targetMonster.combat.baseProperties.atk += (int)(targetMonster.combat.baseProperties.atk * m_SoulPowerBuff.externAttr);
        targetMonster.combat.baseProperties.def += (int)(targetMonster.combat.baseProperties.def * m_SoulPowerBuff.externAttr);
        targetMonster.combat.baseProperties.regen += (int)(targetMonster.combat.baseProperties.regen * m_SoulPowerBuff.externAttr);

        targetMonster.combat.SetHp(targetMonster.combat.baseProperties.hpMax);
    }

    /// <summary>
    /// Waves one and two place one 100055 helper, with buff 6 on the good cell or buff 7 on the
    /// evil cell; from wave three, a 100055 helper with buff 6 and a 100056 helper with buff 7 fill
    /// both cells. Every helper is boosted and registered for its Die event.
    /// </summary>
    private void CallMonster()
    {
        m_CallMonsterCount++;

        if (m_CallMonsterCount > 2)
        {
            m_CallMonster = Singleton<TCActorManager>.Instance.CreateActor(100055) as TCMonster;
            m_CallLastMonster = Singleton<TCActorManager>.Instance.CreateActor(100056) as TCMonster;

            AddMonsterExterndAttr(m_CallMonster);
            AddMonsterExterndAttr(m_CallLastMonster);

            TCBuffInstance goodBuff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(6);
            TCBuffInstance evilBuff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(7);

            m_GoodCell.AttachActor(m_CallMonster);
            m_EvilCell.AttachActor(m_CallLastMonster);

            m_CallMonster.Initialize(true);
            m_CallLastMonster.Initialize(true);

            Singleton<TCBuffQueue>.Instance.AddMonsterBuff(m_CallMonster, goodBuff);
            Singleton<TCBuffQueue>.Instance.AddMonsterBuff(m_CallLastMonster, evilBuff);

            m_CallMonster.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
            m_CallLastMonster.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
        }
        else
        {
            m_CallMonster = Singleton<TCActorManager>.Instance.CreateActor(100055) as TCMonster;
            AddMonsterExterndAttr(m_CallMonster);

            bool bEvil = true;
            TCBuffInstance buff = null;

            // With int arguments Random.Range(0, 2) returns 0 or 1, an even coin flip.
            if (Random.Range(0, 2) == 0)
            {
                bEvil = false;
                buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(6);
            }
            else
            {
                bEvil = true;
                buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(7);
            }

            if (bEvil == true)
            {
                m_EvilCell.AttachActor(m_CallMonster);
            }
            else
            {
                m_GoodCell.AttachActor(m_CallMonster);
            }

            m_CallMonster.Initialize(true);

            Singleton<TCBuffQueue>.Instance.AddMonsterBuff(m_CallMonster, buff);

            m_CallMonster.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
        }

        // Each wave sends one orb as it starts.
        CreateBall();
    }
}
