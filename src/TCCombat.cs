/*
 * Holds a combatant's hit points, stamina and stats, and runs attacks, damage, death, rounds and
 * the away-from-fight countdown. Effective stats are the sum of base, extern and buff properties,
 * recomputed on every read. An attack flows Attack → target.UnderAttack → Hurt → CalDamage, then
 * through the damageFixed event, then hp is reduced and Die runs at zero. Healing and stamina
 * gains requested with animation are kept as pending amounts that Update eases in frame by frame.
 * Action and attribute listeners live in per-type lists, and unregistering is deferred until the
 * next register, clear or fire.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// combat info, include hp, atk, def, regen
/// </summary>
public class TCCombat
{
    public enum CombatAction
    {
        Attack,
        UnderAttack,
        Reborn,
        FeignDeath,
        Die,
        Round,
        AfterDie,
    }

    /// <summary>
    /// An Attr change also notifies CombatStatus and HeathStatus listeners through
    /// OnUpdateProperties.
    /// </summary>
    public enum CombatAttrType
    {
        LevelUp,

        HeathStatus,
        CombatStatus,
        Attr,
        Buff,
    }

    #region 参数
    /// <summary>
    /// Starts at 1 here and is advanced by NextRound after each player-triggered attack while
    /// alive.
    /// </summary>
    protected int m_Round;
    protected TCCombatProperty m_BaseProperties;
    protected TCCombatProperty m_BuffProperties;
    private TCCombatProperty m_ExternProperties;
    protected float m_hp;
    /// <summary>
    /// Pending hp still to be eased in by UpdateCure; SetHp with animation adds to it.
    /// </summary>
    protected float m_TargetHp;
    protected float m_sta;//体力
    /// <summary>
    /// Pending stamina still to be eased in by UpdateSta; SetSta with animation adds to it.
    /// </summary>
    protected float m_TargetSta;

    /// <summary>
    /// Read by TCCombatMonster to suspend regeneration and the monster cell's away-from-fight
    /// update.
    /// </summary>
    public bool stopRegenStatus;
    protected bool m_Alive;

    /// <summary>
    /// Lerp rate per second for both hp and stamina easing.
    /// </summary>
    protected float m_TargetHpSpeed = 2;
    /// <summary>
    /// Seconds without a hit before the combatant counts as out of combat again.
    /// </summary>
    protected float m_AwayFromFightSpendTime = 10;
    /// <summary>
    /// Extra seconds that Update spends before the normal countdown starts running.
    /// </summary>
    protected float m_ExternAwayFromFightSpendTime;
    protected float m_AwayFromFightTimer;
    protected bool m_bAwayFromFighting;

    #endregion
    #region 事件
    public delegate void CheckCanAttackDelegate(TCCombat target, bool triggerByPlayer, ref bool bResult);
    public event CheckCanAttackDelegate checkCanAttack;

    public delegate void DamageFixedDelegate(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage);
    public event DamageFixedDelegate damageFixed;
    #endregion    
    #region Interface
    public interface ICombatAction
    {
        void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0);
    }

    public interface ICombatAttrUpdate
    {
        void OnAttrUpdate(CombatAttrType type, TCCombat combat);
    }
    #endregion

    #region Observe
    /// <summary>
    /// Listeners per action type; a listener registered for several types sits in several lists.
    /// </summary>
    Dictionary<CombatAction, List<ICombatAction>> m_ActionListeners = new Dictionary<CombatAction, List<ICombatAction>>();
    /// <summary>
    /// Listeners waiting for removal; deferring it lets a listener unregister from inside a fire
    /// loop without its list changing during enumeration.
    /// </summary>
    List<ICombatAction> m_TemRemoveActionList = new List<ICombatAction>();

    Dictionary<CombatAttrType, List<ICombatAttrUpdate>> m_AttrListeners = new Dictionary<CombatAttrType, List<ICombatAttrUpdate>>();
    List<ICombatAttrUpdate> m_TemRemoveAttrList = new List<ICombatAttrUpdate>();

    #endregion


    #region 外部接口

    public TCCombat()
    {
        m_BaseProperties = new TCCombatProperty();
        m_BuffProperties = new TCCombatProperty();
        m_ExternProperties = new TCCombatProperty();
        m_Round = 1;
        m_Alive = true;
        // Going through the property setter also zeroes the extra time and the timer.
        bAwayFromFighting = true;
    }

    public virtual TCCombatProperty properties
    {
        get
        {
            return baseProperties + externProperties + buffProperties;
        }
    }

    public int round
    {
        get
        {
            return m_Round;
        }
    }

    public virtual TCCombatProperty baseProperties
    {
        get
        {
            return m_BaseProperties;
        }
    }

    public virtual TCCombatProperty buffProperties
    {
        get
        {
            return m_BuffProperties;
        }
    }


    public TCCombatProperty externProperties
    {
        get
        {
            return m_ExternProperties;
        }
    }

    public float hpMax
    {
        get
        {
            return properties.hpMax;
        }
    }

    public float hp
    {
        get
        {
            return m_hp;
        }
    }

    public float staMax
    {
        get
        {
            return properties.staMax;
        }
    }

    public float sta
    {
        get
        {
            return m_sta;
        }
    }

    public virtual float atk
    {
        get
        {
            return properties.atk;
        }
    }

    public virtual float def
    {
        get
        {
            return properties.def;
        }
    }

    public virtual float regen
    {
        get
        {
            // Negative summed regen reads as 0.
            if (properties.regen < 0)
            {
                return 0;
            }
            return properties.regen;
        }
    }
    public float regenRatio
    {
        get
        {
            return regen;
        }
    }
    public float staRegenRatio
    {
        get
        {
            // Stamina regenerates at an eighth of regen: regen 16 gives 2.
            return regen / 8f;
        }
    }

    public bool alive
    {
        get
        {
            return m_Alive;
        }
        set
        {
            m_Alive = value;
        }
    }

    public virtual int level
    {
        get
        {
            return 1;
        }
    }

    public float awayFromFigthTimeRatio
    {
        get
        {
            // Fraction of the countdown still to run: with the default 10 seconds, 0 elapsed gives
            // 1 and 4 elapsed gives 0.6, falling to 0 at the 10-second mark.
            float ret = 1 - m_AwayFromFightTimer / m_AwayFromFightSpendTime;
            return ret;
        }
    }

    public bool bAwayFromFighting
    {
        get
        {
            return m_bAwayFromFighting;
        }
        // Entering combat (false) takes the elapsed timer seconds off the extra time, clamped at
        // 0, while leaving combat drops any extra time. Both reset the timer, so every hit through
        // Hurt restarts the countdown. Example: extra 5 and timer 4, then a hit leaves extra 1 and
        // timer 0.
        set
        {
            m_bAwayFromFighting = value;
            if (!value)
            {
                m_ExternAwayFromFightSpendTime -= m_AwayFromFightTimer;
                if (m_ExternAwayFromFightSpendTime < 0)
                {
                    m_ExternAwayFromFightSpendTime = 0;
                }
            }
            else
            {
                m_ExternAwayFromFightSpendTime = 0;
            }
            m_AwayFromFightTimer = 0;
        }
    }

    /// <summary>
    /// 增加脱战时间
    /// </summary>
    /// <param name="time">时间（秒）</param>
    public void AddAwayFromFightTime(float time)
    {
        // Extra seconds only accumulate while in combat.
        if (!bAwayFromFighting)
        {
            m_ExternAwayFromFightSpendTime += time;
        }
    }

    #region Action

    /// <summary>
    /// 检查是否能攻击对方
    /// </summary>
    protected virtual bool IsCanAttack(TCCombat target, bool triggerByPlayer)
    {
        // Starts true, and every subscriber gets the same variable by reference, so whichever
        // handler writes it last decides.
        if (checkCanAttack != null)
        {
            bool ret = true;
            checkCanAttack(target, triggerByPlayer, ref ret);
            return ret;
        }
        return true;
    }

    /// <summary>
    /// 用自己的atk攻击对方
    /// </summary>
    public virtual bool Attack(TCCombat target, bool triggerByPlayer)
    {
        // Both sides must be alive; otherwise nothing happens and no round passes.
        if (target.alive && alive)
        {
            bool result = false;
            if (IsCanAttack(target, triggerByPlayer))
            {
                if (triggerByPlayer)
                {
                    // Attack listeners hear about the attack before the target takes damage, and
                    // only for player-triggered attacks.
                    FireAllActionListeners(CombatAction.Attack, target);
                }
                target.UnderAttack(this, TCCommon.AttackType.Physics);
                result = true;
                // Only the attacker is marked here; the target marks itself in Hurt.
                bAwayFromFighting = false;
            }
            // A player-triggered attempt uses up a round even when IsCanAttack refused it, unless
            // the attacker is no longer alive.
            if (triggerByPlayer && alive)
            {
                NextRound();
            }
            return result;
        }
        return false;
    }

    /// <summary>
    /// Physics damage depends on the attacker's level and on how the attack value compares with
    /// this combatant's def. Pure passes the value through, and other types yield 0.
    /// </summary>
    protected void CalDamage(float value, TCCombat enemy, TCCommon.AttackType type, out float damage)
    {
        damage = 0;
        switch (type)
        {
            case TCCommon.AttackType.Physics:
                {
                    // Example: attacker level 10 gives 0.6*10+13 = 19, and atk 30 against def 10
                    // gives a factor of 1 + 20/40 = 1.5, so 28.5, which the random 0.9 to 1.1
                    // scale turns into 25.65 to 31.35. Equal atk and def give a factor of 1; with
                    // non-negative atk and def the factor stays between 0 and 2.
                    damage = (0.6f * enemy.level + 13) * (1 + (value - def) / (value + def));
                    damage = damage * UnityEngine.Random.Range(0.9f, 1.1f);
                }
                break;

            case TCCommon.AttackType.Pure:
                {
                    damage = value;
                }
                break;
        }
        if (damage < 0)
        {
            damage = 0;
        }
    }

    /// <summary>
    /// Adds p on top of the current extern properties, rescales hp and sta so they keep their
    /// fraction of the maximum, and notifies listeners.
    /// </summary>
    public void AddExternProperties(TCCombatProperty p)
    {
        TCCombatProperty oldProperties = new TCCombatProperty();
        // Summed before extern changes, because SetStatus needs the old maxima to compute the
        // fractions.
        oldProperties = properties;
        TCCombatProperty ext = new TCCombatProperty();
        ext = p + m_ExternProperties;
        m_ExternProperties = ext;
        SetStatus(properties, oldProperties);
        OnUpdateProperties(CombatAttrType.Attr);
    }

    /// <summary>
    /// 进入下个回合
    /// 回合结束处理
    /// 回合开始处理
    /// </summary>
    protected virtual void NextRound()
    {
        // Fires Round listeners with no target; a dead combatant's round does not advance.
        if (alive)
        {
            m_Round++;
            FireAllActionListeners(CombatAction.Round, null);
        }
    }

    /// <summary>
    /// 受到攻击
    /// </summary>
    public virtual bool UnderAttack(TCCombat enemy, TCCommon.AttackType type)
    {
        // The attacker's atk is truncated to a whole number before Hurt, and the damage is
        // computed as Physics.
        return Hurt((uint)enemy.atk, TCCommon.AttackType.Physics, enemy, null);
    }

    /// <summary>
    /// 用value更改Hp
    /// </summary>
    public void SetHp(float value, bool animation = false)
    {
        // Without animation hp is set at once and clamped to 0..hpMax. With animation the
        // difference goes into m_TargetHp for Update to ease in, capped so hp plus pending stays
        // within hpMax.
        if (!animation)
        {
            if (value < 0)
            {
                value = 0;
            }
            m_hp = value;
            if (m_hp > properties.hpMax)
            {
                m_hp = properties.hpMax;
            }
        }
        else
        {
            // Example: with hp 40 and hpMax 100, SetHp(70, true) makes pending 30; a following
            // SetHp(120, true) adds 80, and the cap brings pending to 60.
            m_TargetHp += (value - hp);
            if (m_TargetHp + hp > properties.hpMax)
            {
                m_TargetHp = properties.hpMax - hp;
            }
        }
    }

    /// <summary>
    /// 用value更改Sta
    /// </summary>
    public void SetSta(float value, bool animation)
    {
        // Same rules as SetHp but against staMax; the animated amount is eased in by UpdateSta.
        if (!animation)
        {
            if (value < 0)
            {
                value = 0;
            }
            m_sta = value;
            if (m_sta > properties.staMax)
            {
                m_sta = properties.staMax;
            }
        }
        else
        {
            m_TargetSta += (value - sta);
            if (m_TargetSta + sta > properties.staMax)
            {
                m_TargetSta = properties.staMax - sta;
            }
        }
    }

    /// <summary>
    /// 用value的攻击力攻击
    /// 受到value攻击
    /// </summary>
    public bool Hurt(float value, TCCommon.AttackType attackType, TCCombat enemy = null, TCItemInstance item = null, TCBuffInstance buff = null)
    {
        // A dead combatant ignores the hit. Returns true only when this hit kills.
        if (!alive)
        {
            return false;
        }
        // Any hit, even one for zero damage, puts this combatant in combat and restarts the
        // away-from-fight countdown.
        bAwayFromFighting = false;
        bool die = false;
        float realValue = 0;
        CalDamage(value, enemy, attackType, out realValue);

        // Subscribers may rewrite the computed damage, and the result is clamped at 0 again
        // afterwards.
        if (damageFixed != null)
        {
            damageFixed(ref realValue, attackType, enemy, item, buff, out realValue);
        }
        if (realValue < 0)
        {
            realValue = 0;
        }

        // When the player's is999Level is set, damage becomes current hp plus one, so this hit
        // takes hp to 0.
        if (Singleton<TCPlayerManager>.Instance.player.is999Level)
        {
            realValue = m_hp + 1;
        }

        // Only the whole part is subtracted: 28.7 removes 28 hp, and damage below 1 removes
        // nothing.
        m_hp -= (int)realValue;
        if (m_hp <= 0)
        {
            m_hp = 0;
        }
        // UnderAttack listeners only hear about hits with a known attacker, and they get the
        // truncated damage.
        if (enemy != null)
        {
            FireAllActionListeners(CombatAction.UnderAttack, enemy, (int)realValue);
        }

        // m_hp was clamped to exactly 0 above, so the equality holds for every lethal hit.
        if (m_hp == 0)
        {
            Die(enemy);
            die = true;
        }

        return die;
    }

    /// <summary>
    /// Marks the combatant dead and, unless suppressed, fires Die listeners with the killer, which
    /// may be null, before any listeners are cleared.
    /// </summary>
    public virtual void Die(TCCombat target, bool callListener = true)
    {
        m_Alive = false;
        if (callListener)
        {
            FireAllActionListeners(CombatAction.Die, target);
        }
        //人物死了不用清理事件，复活需要用到
        if (this != Singleton<TCPlayerManager>.Instance.player.combat)
        {
            ClearAllActionListener();
            ClearAllAttrListener();
        }
    }

    /// <summary>
    /// While in combat, the extra seconds count down first; only once they are used up does the
    /// timer run, and reaching m_AwayFromFightSpendTime switches back out of combat. Returns true
    /// when hp or stamina moved this frame.
    /// </summary>
    public virtual bool Update(float deltaTime)
    {
        if (!bAwayFromFighting)
        {
            if (m_ExternAwayFromFightSpendTime > 0)
            {
                m_ExternAwayFromFightSpendTime -= deltaTime;
                if (m_ExternAwayFromFightSpendTime <= 0)
                {
                    m_ExternAwayFromFightSpendTime = 0;
                }
            }
            else
            {
                m_AwayFromFightTimer += deltaTime;
                if (m_AwayFromFightTimer >= m_AwayFromFightSpendTime)
                {
                    bAwayFromFighting = true;
                }
            }
        }
        // Stamina is updated before the || so that it still runs when UpdateCure returns true.
        bool staUpdated = UpdateSta(deltaTime);
        return UpdateCure(deltaTime) || staUpdated;
    }

    /// <summary>
    /// Moves hp by the fraction deltaTime*m_TargetHpSpeed of the way toward hp plus pending (capped
    /// at hpMax), then takes the moved amount off pending. Example: hp 40, pending 30 and deltaTime
    /// 0.1 give t = 0.2, so hp becomes 46 and pending 24. Mathf.Lerp clamps t to 1, so a frame of
    /// 0.5 seconds or longer covers the whole gap.
    /// </summary>
    protected bool UpdateCure(float deltaTime)
    {
        if (m_TargetHp > 0)
        {
            float realHp = m_TargetHp + m_hp;
            if (realHp > properties.hpMax)
            {
                realHp = properties.hpMax;
            }
            float p = Mathf.Lerp(m_hp, realHp, deltaTime * m_TargetHpSpeed);
            m_TargetHp -= (p - m_hp);
            m_hp = p;
            if (m_hp > properties.hpMax)
            {
                m_hp = properties.hpMax;
                m_TargetHp = 0;
            }
            return true;
        }
        return false;

    }

    protected bool UpdateSta(float deltaTime)
    {
        if (m_TargetSta > 0)
        {
            // Each step covers only a fraction of the gap, so a remainder of 0.1 or less is added
            // directly to finish the animation.
            if (m_TargetSta > 0.1f)
            {
                float realSta = m_TargetSta + m_sta;
                if (realSta > staMax)
                {
                    realSta = staMax;
                }
                float p = Mathf.Lerp(m_sta, realSta, deltaTime * m_TargetHpSpeed);
                m_TargetSta -= (p - m_sta);
                m_sta = p;
                if (m_sta > staMax)
                {
                    m_sta = staMax;
                    m_TargetSta = 0;
                }
            }
            else
            {
                m_sta += m_TargetSta;
                m_TargetSta = 0;
            }
            return true;
        }
        return false;

    }

    /// <summary>
    /// Only flips alive and notifies Reborn listeners; hp and stats are left unchanged here.
    /// </summary>
    public virtual void Reborn()
    {
        m_Alive = true;
        FireAllActionListeners(CombatAction.Reborn, null);
    }

    /// <summary>
    /// Call after buff properties change; it clamps a living combatant's current hp and sta to the
    /// new maxima.
    /// </summary>
    public virtual void OnUpdateBuffProperties()
    {
        if (alive)
        {
            if (m_hp > properties.hpMax)
            {
                m_hp = properties.hpMax;
            }

            if (m_sta > properties.staMax)
            {
                m_sta = properties.staMax;
            }
        }
    }
    #endregion


    #endregion

    #region 子类接口
    /// <summary>
    /// An Attr change notifies CombatStatus and then HeathStatus listeners before the Attr
    /// listeners.
    /// </summary>
    protected virtual void OnUpdateProperties(CombatAttrType type)
    {
        if (type == CombatAttrType.Attr)
        {
            FireAllAttrListeners(CombatAttrType.CombatStatus);
            FireAllAttrListeners(CombatAttrType.HeathStatus);
        }
        FireAllAttrListeners(type);
    }

    /// <summary>
    /// Keeps hp and sta at the same fraction of their maxima: hp 50 of 100 becomes 75 when hpMax
    /// rises to 150.
    /// </summary>
    public virtual void SetStatus(TCCombatProperty newAttr, TCCombatProperty oldAttr)
    {
        float p = (float)hp / oldAttr.hpMax;
        m_hp = p * newAttr.hpMax;
        p = sta / oldAttr.staMax;
        m_sta = p * newAttr.staMax;
    }
    #endregion

    #region CombatAction Action

    public void RegisterActionListener(CombatAction action, ICombatAction i)
    {
        // Pending removals are applied first, so a listener that is unregistered and then
        // re-registered stays registered. Duplicates for the same action are ignored.
        RemoveActionTempListeners();
        if (m_ActionListeners.ContainsKey(action))
        {
            if (!m_ActionListeners[action].Contains(i))
            {
                m_ActionListeners[action].Add(i);
            }
        }
        else
        {
            m_ActionListeners.Add(action, new List<ICombatAction>());
            m_ActionListeners[action].Add(i);
        }
    }

    public void UnregisterActionListener(ICombatAction i)
    {
        // Queues removal from every action type; it takes effect on the next register, clear or
        // fire.
        if (!m_TemRemoveActionList.Contains(i))
        {
            m_TemRemoveActionList.Add(i);
        }
    }

    protected void ClearAllActionListener()
    {
        RemoveActionTempListeners();
        m_ActionListeners.Clear();
    }

    protected void RemoveActionTempListeners()
    {
        // Checks every CombatAction value for each queued listener, then empties the queue.
        foreach (ICombatAction rmc in m_TemRemoveActionList)
        {
            foreach (CombatAction action in Enum.GetValues(typeof(CombatAction)))
            {
                if (m_ActionListeners.ContainsKey(action) && m_ActionListeners[action].Contains(rmc))
                {
                    m_ActionListeners[action].Remove(rmc);
                }
            }
        }
        m_TemRemoveActionList.Clear();
    }

    protected void FireAllActionListeners(CombatAction type, TCCombat target, int damage = 0)
    {
        // Queued removals are applied first, so an unregistered listener is not called.
        RemoveActionTempListeners();
        if (m_ActionListeners.ContainsKey(type))
        {
            foreach (ICombatAction item in m_ActionListeners[type])
            {
                item.OnCombatAction(type, this, target, damage);
            }
        }
    }
    #endregion

    #region Combat Status

    /// <summary>
    /// 添加Attr监听
    /// </summary>
    public void RegisterAttrListener(TCCombat.CombatAttrType type, ICombatAttrUpdate i)
    {
        // Follows the same deferred-removal and duplicate rules as action listeners.
        RemoveAttrTempListeners();
        if (m_AttrListeners.ContainsKey(type))
        {
            if (!m_AttrListeners[type].Contains(i))
            {
                m_AttrListeners[type].Add(i);
                // A new listener is called at once with the current state, so it does not have to
                // wait for the next change.
                i.OnAttrUpdate(type, this);
            }
        }
        else
        {
            m_AttrListeners.Add(type, new List<ICombatAttrUpdate>());
            m_AttrListeners[type].Add(i);
            i.OnAttrUpdate(type, this);
        }
    }

    public void UnregisterAttrListener(ICombatAttrUpdate combat)
    {
        // Applied on the next register, clear or fire of attribute listeners.
        if (!m_TemRemoveAttrList.Contains(combat))
        {
            m_TemRemoveAttrList.Add(combat);
        }
    }

    protected void ClearAllAttrListener()
    {
        RemoveAttrTempListeners();
        m_AttrListeners.Clear();
    }

    protected void RemoveAttrTempListeners()
    {
        if (m_TemRemoveAttrList.Count > 0)
        {
            foreach (ICombatAttrUpdate rmc in m_TemRemoveAttrList)
            {
                foreach (CombatAttrType action in Enum.GetValues(typeof(CombatAttrType)))
                {
                    if (m_AttrListeners.ContainsKey(action) && m_AttrListeners[action].Contains(rmc))
                    {
                        m_AttrListeners[action].Remove(rmc);
                    }
                }
            }
            m_TemRemoveAttrList.Clear();
        }
    }

    protected void FireAllAttrListeners(CombatAttrType type)
    {
        RemoveAttrTempListeners();
        if (m_AttrListeners.ContainsKey(type))
        {
            foreach (ICombatAttrUpdate item in m_AttrListeners[type])
            {
                item.OnAttrUpdate(type, this);
            }
        }
    }
    #endregion
}
