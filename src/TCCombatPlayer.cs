/*
 * Holds the player's combat state on top of TCCombat. Final properties stack base stats, attribute
 * points, buffs, equipment and extern values, while current hp, sta, atk, def and regen move
 * toward those properties over time. Update, called every frame, runs in order the dying countdown
 * and rebirth, the post-rebirth refill or normal regeneration, pending experience, and the easing
 * of atk, def and regen, then notifies TCPlayerManager. Gold and experience are shown as thrown
 * images and credited by pickup callbacks. Initialze must run first, since almost every
 * notification passes the player it stores.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.UI;

/// <summary>
/// Player 的战斗相关参数
/// </summary>
public class TCCombatPlayer : TCCombat
{
    /// <summary>
    /// 装备的属性
    /// </summary>
    protected TCCombatProperty m_EquipProperties;

    /// <summary>
    /// 属性点分配
    /// </summary>
    protected AttributePointStruct m_attributePoint;

    /// <summary>
    /// 装备的词条效果
    /// </summary>
    protected TCEquipmentEffect m_EquipmentEffect;

    /// <summary>
    /// Level, player and base stats stay unset until Initialze is called.
    /// </summary>
    public TCCombatPlayer()
    {
        m_EquipProperties = new TCCombatProperty();
        m_attributePoint = new AttributePointStruct();
        m_deathTimes = 0;
    }
    #region 数据

    /// <summary>
    /// 升级增加经验的速度，乘上升级一半所需经验的比值
    /// </summary>
    protected float m_AddExpSpeed = 0.5f;

    /// <summary>
    /// 等级
    /// </summary>
    protected int m_level;

    /// <summary>
    /// 总经验
    /// </summary>
    protected int m_TotalExp;

    /// <summary>
    /// 总金钱
    /// </summary>
    protected int m_TotalGold;

    /// <summary>
    /// 经验值
    /// </summary>
    protected float m_exp;

    /// <summary>
    /// 还需要获取的经验
    /// </summary>
    protected float m_TargetExp;

    /// <summary>
    /// 总共需要获取的经验
    /// </summary>
    protected float m_TargetTotalExp;

    /// <summary>
    /// 最大经验值
    /// </summary>
    protected int m_expMax;

    /// <summary>
    /// 金钱
    /// </summary>
    protected int m_gold;

    /// <summary>
    /// 攻击力
    /// </summary>
    protected float m_atk;

    /// <summary>
    /// 防御力
    /// </summary>
    protected float m_Def;

    /// <summary>
    /// 回复力
    /// </summary>
    protected float m_Regen;

    /// <summary>
    /// player自己
    /// </summary>
    protected TCPlayer m_Player;
    #endregion

    /// <summary>
    /// Static screen target for thrown gold images, shared by all instances and filled on the first
    /// throw; Vector3.zero means not yet computed.
    /// </summary>
    [System.NonSerialized]
    protected static Vector3 m_MoneyPosition = Vector3.zero;
    /// <summary>
    /// Same lazy, shared cache as the gold target, used for thrown experience images.
    /// </summary>
    [System.NonSerialized]
    protected static Vector3 m_ExpPosition = Vector3.zero;
    /// <summary>
    /// 最终的属性值
    /// </summary>
    public override TCCombatProperty properties
    {
        get
        {
            // Builds a new object on every access through the + operators, so callers receive a
            // snapshot and changing its fields does not change the player.
            return baseProperties + buffProperties + equipProperties + externProperties;
        }
    }

    /// <summary>
    /// 基础属性值
    /// </summary>
    public override TCCombatProperty baseProperties
    {
        get
        {
            // Uses the attribute-point overload of +, so each regen point adds 1.5 hpMax and 1
            // regen, and each attack or defend point adds 1 atk or def.
            return m_BaseProperties + attributePoint;
        }
    }

    /// <summary>
    /// 装备提供的属性值
    /// </summary>
    public TCCombatProperty equipProperties
    {
        get
        {
            return m_EquipProperties;
        }
    }

    /// <summary>
    /// 属性点分配
    /// </summary>
    public AttributePointStruct attributePoint
    {
        get
        {
            return m_attributePoint;
        }
    }

    /// <summary>
    /// 词条效果
    /// </summary>
    public TCEquipmentEffect equipmentEffect
    {
        get
        {
            return m_EquipmentEffect;
        }
    }

    ///等级
    public override int level
    {
        get
        {
            return m_level;
        }
    }

    /// 总经验值
    public int totalExp
    {
        get
        {
            return m_TotalExp;
        }
    }

    /// 总金钱量
    public int totalGold
    {
        get
        {
            return m_TotalGold;
        }
    }

    /// 当前经验
    public float exp
    {
        get
        {
            return m_exp;
        }
    }

    /// 最大经验值
    public int expMax
    {
        get
        {
            return m_expMax;
        }
    }

    /// 金钱
    public int gold
    {
        get
        {
            return m_gold;
        }
    }

    /// 攻击力
    public override float atk
    {
        get
        {
            return m_atk;
        }
    }

    /// 防御力
    public override float def
    {
        get
        {
            return m_Def;
        }
    }

    /// 回复力
    public override float regen
    {
        get
        {
            return m_Regen;
        }
    }

    /// 所属角色
    public TCPlayer player
    {
        get
        {
            return m_Player;
        }
    }

    /// 是否正在进行死亡重生回复
    public bool bRegenForDeath
    {
        get
        {
            return m_bRegenForDeath;
        }
    }

    /// 死亡次数
    public int deathTimes
    {
        get
        {
            return m_deathTimes;
        }
    }

    /// 重置属性点的次数
    public int resetAttrCount
    {
        get
        {
            return attributePoint.resetAttrCount;
        }
    }

    /// 重生回复所需时间
    public int regenForDeathTime
    {
        get
        {
            return m_RegenForDeathTime;
        }
    }

    /// 重生回复进程
    public float regenForDeathTimer
    {
        get
        {
            return m_RegenForDeathTimer;
        }
    }

    #region 属性点数部分操作

    /// 重置属性点数，bPay = true 重置需要花费钱
    public void ResetAttriubtePoint(bool bPay)
    {
        //没花钱 或者 花钱成功
        if (!bPay || Pay(m_attributePoint.resetMoney))
        {
            // The hp fraction is taken before points return to the pool, so hp keeps the same
            // share of the new hpMax. Pay runs first only when bPay is true. Reset(true) is passed
            // in both cases, so free resets also move the price up.
            var cur = hp / hpMax;
            m_attributePoint.Reset(true);
            SetHp(cur * hpMax);
            Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.LevelAndGold);
            Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.Attribute);
            Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.Status);
        }
    }

    /// setPoint
    public void SetAttributePoint(AttributePointStruct.AttributePointType type, int point)
    {
        // Only regen points change hpMax, so hp is rescaled to its previous fraction only for
        // Regen. Listeners are notified whether or not SetPoint accepted the points.
        var cur = hp / hpMax;
        m_attributePoint.SetPoint(type, point);
        if (type == AttributePointStruct.AttributePointType.Regen)
            SetHp(hpMax * cur);
        Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.Attribute);
        Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.Status);

        OnUpdateProperties(CombatAttrType.Attr);
    }
    #endregion
    #region 初始化
    /// 初始化
    public void Initialze(TCPlayer player)
    {
        // If the player has no growInfo, only level and player are set and base properties and
        // status keep their defaults.
        m_level = 1;
        m_Player = player;
        TCRoleAttrConfig cfg = player.growInfo;
        if (cfg != null)
        {
            TCRoleAttrConfig.TCRoleAttrData growInfo = cfg.GetRoleGrowInfoByLevel(level);
            SetBaseProperties(growInfo);
            //填充状态值
            ResetStatus();
        }
    }

    /// <summary>
    /// Copies one level's growth row into the base properties; called at start-up and on each
    /// level-up.
    /// </summary>
    private void SetBaseProperties(TCRoleAttrConfig.TCRoleAttrData growInfo)
    {
        m_BaseProperties.hpMax = growInfo.hp;
        m_BaseProperties.staMax = growInfo.sta;
        // At or beyond the configured maximum level expMax becomes 0, so UpdateExp moves no
        // experience.
        if (TCRoleAttrConfig.TCRoleAttrData.maxLevel <= level)
        {
            m_expMax = 0;
        }
        else
        {
            m_expMax = growInfo.nextLvExp;
        }
        m_BaseProperties.atk = growInfo.atk;
        m_BaseProperties.def = growInfo.def;
        // Base regen is fixed at 10 here rather than read from the growth row.
        m_BaseProperties.regen = 10;
    }

    /// 初始化状态值
    private void ResetStatus()
    {
        // Regen starts at the full final property, including buffs and equipment, while hp, sta,
        // atk and def start from base values only.
        m_Regen = properties.regen;
        m_hp = m_BaseProperties.hpMax;
        m_sta = m_BaseProperties.staMax;
        m_atk = m_BaseProperties.atk;
        m_Def = m_BaseProperties.def;
    }
    #endregion

    #region 状态相关
    /// <summary>
    /// 更新，如果一次更新都没有发生返回false，否则返回true
    /// </summary>
    /// <param name="deltaTime">间隔时间</param>
    /// <returns>是否更新成功</returns>
    public override bool Update(float deltaTime)
    {
        // While dead, Dying drains status each frame and returns true once the countdown has run
        // out, and Reborn then starts the post-rebirth refill.
        if (!alive)
        {
            if (Dying(deltaTime))
            {
                Reborn();
            }
        }

        // The || stops after RegenForDeath when it returns true, so normal regeneration does not
        // run while the rebirth refill is active.
        var hasLock = RegenForDeath(deltaTime) || RegenStatus(deltaTime);
        if (hasLock)
        {
            OnUpdateProperties(CombatAttrType.HeathStatus);
        }

        var bExp = UpdateExp(deltaTime);  
        // Gives the atk/def/regen easing its own CombatStatus event, separate from the HeathStatus
        // event above.
        var bAtkDefReg = OnUpdateAtkDefReg(deltaTime);
        if (bAtkDefReg)
        {
            OnUpdateProperties(CombatAttrType.CombatStatus);
        }
        // base.Update is the first operand so it runs every frame; the status notification is sent
        // whenever anything changed or the player is dead.
        if (base.Update(deltaTime) || hasLock || bExp || !alive || bAtkDefReg)
        {
            Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.Status);
            return true;
        }

        return false;
    }
    #endregion

    #region 行动力、生命 回复

    /// <summary>
    /// 回复，行动力生命攻防恢复
    /// </summary>
    /// <param name="deltaTime"></param>
    /// <returns></returns>
    protected bool RegenStatus(float deltaTime)
    {
        // Per-frame regeneration outside the rebirth refill; returns true whenever hp or sta was
        // below its maximum, even if stopRegenStatus blocked the hp gain.
        bool bStatusUpdate = false;

        if (alive && !m_bRegenForDeath)
        {
            if (m_hp < properties.hpMax)
            {
                if (!stopRegenStatus)
                {
                    if (bAwayFromFighting)
                    {
                        // Away from fighting, hp refills at 20% of hpMax per second, so an empty
                        // bar fills in five seconds.
                        m_hp += hpMax * 0.2f * deltaTime;
                    }
                    else if (regenRatio > 0)
                    {
                        // In combat the rate is log base 2.5 of regenRatio squared, times 11/20,
                        // per second; for example regenRatio 2.5 gives log(6.25) = 2 and 1.1 hp
                        // per second.
                        m_hp += Mathf.Log(Mathf.Pow(regenRatio, 2), 2.5f) * 11f / 20 * deltaTime;
                    }
                }
                // Clamps any overshoot from the gain above back to hpMax.
                m_hp = m_hp > properties.hpMax ? properties.hpMax : m_hp;
                bStatusUpdate = true;
            }
            if (m_sta < properties.staMax)
            {
                // Stamina refills linearly at staRegenRatio per second, whether or not the player
                // is in combat.
                m_sta += staRegenRatio * deltaTime;
                m_sta = m_sta > properties.staMax ? properties.staMax : m_sta;
                bStatusUpdate = true;
            }
        }
        return bStatusUpdate;
    }


    /// 死亡后重生的回复时间
    private int m_RegenForDeathTime = 20;

    /// 每死亡一次，重生回复时间增加的秒数
    protected int m_RegenForDeathTimeExternd = 10;

    /// 重生回复进程
    protected float m_RegenForDeathTimer;

    /// 是否进行死亡重生回复
    private bool m_bRegenForDeath;

    /// 死亡后(重生后)的回复
    protected bool RegenForDeath(float deltaTime)
    {
        // After Reborn zeroes hp, sta, atk and def, each is raised by its maximum times deltaTime
        // / m_RegenForDeathTime. Starting from zero, all reach their maximum in
        // m_RegenForDeathTime seconds; for example 30 seconds with hpMax 300 gives 10 hp per
        // second.
        if (m_bRegenForDeath && alive)
        {
            m_RegenForDeathTimer += deltaTime;
            var ratio = 1f / m_RegenForDeathTime * deltaTime;
            var height = properties.hpMax * ratio;
            m_hp += height;
            m_hp = m_hp > properties.hpMax ? properties.hpMax : m_hp;
            height = properties.staMax * ratio;
            m_sta += height;
            m_sta = m_sta > properties.staMax ? properties.staMax : m_sta;
            height = properties.atk * ratio;
            m_atk += height;
            m_atk = m_atk > properties.atk ? properties.atk : m_atk;
            height = properties.def * ratio;
            m_Def += height;
            m_Def = m_Def > properties.def ? properties.def : m_Def;
            // The finishing frame still returns true, so the last refill step is reported before
            // normal regeneration takes over next frame.
            if (m_RegenForDeathTimer >= m_RegenForDeathTime)
            {
                FinishDeathRegen();
            }

            return true;
        }

        return false;
    }

    protected void FinishDeathRegen()
    {
        m_bRegenForDeath = false;
    }

    /// 死亡次数
    protected int m_deathTimes;

    /// 开启死亡重生
    public override void Reborn()
    {
        // Zeroes the current values so the refill in RegenForDeath starts from empty, and sets the
        // flag that keeps RegenStatus and the atk/def easing idle until it ends.
        base.Reborn();
        m_hp = 0;
        m_sta = 0;
        m_atk = 0;
        m_Def = 0;
        m_RegenForDeathTimer = 0;
        m_bRegenForDeath = true;

        player.OnReborn();
    }

    /// 重置重生回复时间
    public override void Die(TCCombat target, bool callListener = true)
    {
        // The alive guard makes repeated Die calls on a dead player count once and leave the
        // timers alone.
        if (alive)
        {
            m_deathTimes++;
            // Restarts the countdown that Dying uses to decide when rebirth happens.
            m_RebornTimer = 0;
            // Each death lengthens the next refill by 10 seconds from the starting 20, capped at
            // 120: the first death gives 30 and the tenth reaches the cap.
            m_RegenForDeathTime += m_RegenForDeathTimeExternd;
            m_RegenForDeathTime = m_RegenForDeathTime > 120 ? 120 : m_RegenForDeathTime;

            base.Die(target, callListener);
            player.OnDie(target);
            //去除增益buff
            Singleton<TCBuffQueue>.Instance.ClearPlayerBuff(true, false);
        }
    }
    #endregion

    #region 重生

    /// 重生计时器
    protected float m_RebornTimer;

    /// 需要重生的时间
    protected float RebornTime = 3;

    /// 死亡
    protected bool Dying(float deltaTime)
    {
        bool bRevive = true;

        // Sta, atk and def fall by their maximum times deltaTime / RebornTime, so a full bar
        // empties in RebornTime seconds.
        var ratio = 1f / RebornTime * deltaTime;

        if (m_sta > 0)
        {
            var height = properties.staMax * ratio;
            m_sta -= height;
            m_sta = m_sta < 0 ? 0 : m_sta;
        }
        else
        {
            m_sta = 0;
        }

        if (m_atk > 0)
        {
            var height = properties.atk * ratio;
            m_atk -= height;
            m_atk = m_atk < 0 ? 0 : m_atk;
        }
        else
        {
            m_atk = 0;
        }

        if (m_Def > 0)
        {
            var height = properties.def * ratio;
            m_Def -= height;
            m_Def = m_Def < 0 ? 0 : m_Def;
        }
        else
        {
            m_Def = 0;
        }

        // The timer is compared before it is advanced. With deltaTime 1 and RebornTime 3, calls
        // see 0, 1 and 2 and return false, and the fourth call sees 3 and returns true.
        if (m_RebornTimer >= RebornTime)
        {
            bRevive = true;

            m_Def = 0;
            m_atk = 0;
            m_sta = 0;
            m_hp = 0f;
        }
        else
        {
            bRevive = false;
        }

        m_RebornTimer += deltaTime;

        return bRevive;
    }

    #endregion

    #region Task 触发
    /// <summary>
    /// 触发任务
    /// </summary>
    /// <param name="task">任务</param>
    /// <returns>是否触发任务成功</returns>
    public bool TriggerTask(TCTask task)
    {

        // Needs enough stamina for the task and strictly positive stamina, so a task costing 0
        // still fails at 0 sta.
        if (sta >= task.spendSta && sta > 0)
        {
            m_sta -= task.spendSta;
            if (m_sta < 0)
            {
                m_sta = 0;
            }
            // Money and experience are credited later by pickup callbacks, not at this point.
            task.ThrowMoneyExp();
            Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.Status);
            return true;
        }
        else
        {
            // On failure the UI plays the stamina warning and, when the task has a cell, that cell
            // plays its invalid-click sound.
            Singleton<UIManager>.Instance.GetUI<UIMain>().playerStatus.StaEffect.Play(2, 2);

            if (task.cell != null)
            {
                task.cell.clickAudioSource.InvalidClick();
            }
        }

        return false;
    }
    #endregion

    #region ThrowMoney

    public void ThrowGold(int value, TCCell cell)
    {
        // The cell's transform position is run through TransformVector and passed on as the throw
        // origin, with the cell's width and height as the area size.
        var pos = cell.transform.TransformVector(cell.transform.position);

        ThrowGold(value, pos, new Vector2(cell.width, cell.height));
    }

    public void ThrowGold(int value, Vector2 pos, Vector2 size)
    {
        // The target is computed once per run from the UI gold label's rect and shifted down by
        // half its height, then reused for every later throw.
        if (m_MoneyPosition == Vector3.zero)
        {
            var rect = Singleton<UIManager>.Instance.GetUI<UIMain>().playerInfo.Gold.rectTransform;
            m_MoneyPosition = rect.transform.TransformVector(rect.transform.position);
            m_MoneyPosition.y -= rect.sizeDelta.y * .5f;
        }
        var color = new Color(255 / 255f, 215 / 255f, 0 / 255f);
        ThrowNumber(TCThrowImage.ThrowImageType.Gold, value, pos, size, m_MoneyPosition, color, OnPickupMoney);
    }

    public void ThrowExp(int value, TCCell cell)
    {
        var pos = cell.transform.TransformVector(cell.transform.position);

        ThrowExp(value, pos, new Vector2(cell.width, cell.height));
    }

    /// 创建显示获得经验值的动画
    public void ThrowExp(int value, Vector2 pos, Vector2 size)
    {
        if (m_ExpPosition == Vector3.zero)
        {
            var rect = Singleton<UIManager>.Instance.GetUI<UIMain>().playerInfo.Level.rectTransform;
            m_ExpPosition = rect.transform.TransformVector(rect.transform.position);
            m_ExpPosition.y -= rect.sizeDelta.y * .5f;
        }

        // Experience images use their own fixed colour and fly to the level label instead of the
        // gold label.
        var color = new Color(235 / 255f, 142 / 255f, 85 / 255f);

        ThrowNumber(TCThrowImage.ThrowImageType.Exp, value, pos, size, m_ExpPosition, color, OnPickupExp);
    }

    /// 抛出数字
    private void ThrowNumber(TCThrowImage.ThrowImageType type, int value, Vector2 pos, Vector2 size, Vector3 targetPos, Color col, TCThrowImage.OnFinishDelegate onFinish)
    {
        // Throws one image per chunk from SplitValue, each with the same target, colour and
        // callback. OnPickupMoney and OnPickupExp cast the object they receive to int and credit
        // it.
        foreach (var val in SplitValue(value))
        {
            UIThrowImageMng.instance.ThrowImage(type, pos, size, targetPos, val, col, onFinish, false);
        }
    }

    /// <summary>
    /// Breaks a value into 100s, then one 50, then 10s, then any remainder; 275 gives 100, 100, 50,
    /// 10, 10, 5. A value of 0 gives an empty array, so nothing is thrown.
    /// </summary>
    public static int[] SplitValue(int value)
    {
        var arr = new List<int>();
        var m200 = value / 100;
        value = value % 100;
        var m50 = value / 50;
        value = value % 50;
        var m10 = value / 10;
        value = value % 10;

        for (int i = 0; i < m200; i++)
        {
            arr.Add(100);
        }
        for (int i = 0; i < m50; i++)
        {
            arr.Add(50);
        }
        for (int i = 0; i < m10; i++)
        {
            arr.Add(10);
        }
        if (value != 0)
        {
            arr.Add(value);
        }

        return arr.ToArray();
    }

    /// <summary>
    /// m_TotalGold only ever grows and records gold earned, while m_gold is the spendable balance
    /// that Pay lowers.
    /// </summary>
    public void OnPickupMoney(object param)
    {
        m_TotalGold += (int)param;
        m_gold += (int)param;

        Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.LevelAndGold);
    }

    /// <summary>
    /// Adds to the pending experience through AddExp; the experience bar then rises gradually in
    /// UpdateExp.
    /// </summary>
    public void OnPickupExp(object param)
    {
        AddExp((int)param);

        Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.LevelAndGold);
    }

    #endregion

    #region 购物

    /// <summary>
    /// 触发 TCStore
    /// </summary>
    /// <param name="store">购物</param>
    /// <returns>是否购买成功</returns>
    public bool TriggerStore(TCStore store)
    {
        // A store already at its maximum level is refused silently, without the low-gold warning.
        if (store.properties.maxLevel <= store.properties.level) return false;
        if (store.properties.spendGold > gold)
        {
            //金钱不够
            Singleton<UIManager>.Instance.GetUI<UIMain>().playerInfo.GoldEffect.Play(2, 2);
            TCPlayerAudioSource.instatnce.WarningGold();
            return false;
        }
        // Payment is taken only after Buy succeeds; the gold check above ensures Pay can cover it,
        // so its result is not checked.
        if (store.Buy())
        {
            Pay(store.properties.spendGold);
            Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.LevelAndGold);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 付钱
    /// </summary>
    /// <param name="money"> 付的钱</param>
    /// <returns>是否付钱成功</returns>
    public bool Pay(int money)
    {
        // Paying exactly the balance is allowed and leaves 0; on failure nothing changes.
        if (gold >= money)
        {
            m_gold -= money;
            return true;
        }

        return false;
    }

    #endregion

    #region 抽奖
    public bool TriggerLottery(TCLottery lottery)
    {
        if (lottery.spendGold > gold)
        {
            //金钱不够
            Singleton<UIManager>.Instance.GetUI<UIMain>().playerInfo.GoldEffect.Play(2, 2);
            TCPlayerAudioSource.instatnce.WarningGold();
            return false;
        }

        // The roll starts before payment, but the gold check above already ensures Pay succeeds.
        lottery.BeginRoll();
        Pay(lottery.spendGold);
        Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.LevelAndGold);
        return true;
    }
    #endregion

    #region 装备属性
    /// <summary>
    /// 装备道具增加
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="item"></param>
    public void ItemUpdate(TCItemQueue.ItemPosition pos, TCItemInstance item, TCItemQueue.ItemOperation ope)
    {
        // The old properties are snapshotted before the slot changes, so SetStatus receives both
        // the new and previous totals.
        TCCombatProperty oldProperties = new TCCombatProperty();
        oldProperties = properties;

        switch (pos)
        {
            // Jewelry adds to or subtracts from hpMax, so several pieces stack; removing one
            // subtracts the value of the item passed in.
            case TCItemQueue.ItemPosition.Jewelry:
                //如何操作
                if (ope == TCItemQueue.ItemOperation.Remove)
                    m_EquipProperties.hpMax -= item.value;
                else
                    m_EquipProperties.hpMax += item.value;
                break;

            // Armor sets def outright and removal zeroes it, so only one armor value counts at a
            // time.
            case TCItemQueue.ItemPosition.Armor:
                if (ope == TCItemQueue.ItemOperation.Remove)
                    m_EquipProperties.def = 0;
                else
                    m_EquipProperties.def = item.value;
                break;

            // Shoes set regen outright but add to or subtract from hpMax, so the item's value
            // counts for both stats.
            case TCItemQueue.ItemPosition.Shoe:
                if (ope == TCItemQueue.ItemOperation.Remove)
                {
                    m_EquipProperties.regen = 0;
                    m_EquipProperties.hpMax -= item.value;
                }
                else
                {
                    m_EquipProperties.regen = item.value;
                    m_EquipProperties.hpMax += item.value;
                }
                break;

            case TCItemQueue.ItemPosition.Weapon:
                if (ope == TCItemQueue.ItemOperation.Remove)
                    m_EquipProperties.atk = 0;
                else
                    m_EquipProperties.atk = item.value;
                break;

            // Other slots change nothing and return before the status update and listener
            // notification.
            default:
                return;
        }

        SetStatus(properties, oldProperties);
        OnUpdateProperties(CombatAttrType.Attr);
    }
    #endregion
    #region Buff Update
    public override void OnUpdateBuffProperties()
    {
        base.OnUpdateBuffProperties();

        OnUpdateProperties(CombatAttrType.Buff);
    }
    #endregion
    #region properties update

    /// <summary>
    /// Every property notification from this class also refreshes the player's attribute and status
    /// UI through TCPlayerManager.
    /// </summary>
    protected override void OnUpdateProperties(CombatAttrType type)
    {
        base.OnUpdateProperties(type);
        Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.Attribute);
        Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.Status);
    }

    /// 更新战斗状态的属性，例如装备天赋更新时，应当使用缓动方式更新状态
    protected bool OnUpdateAtkDefReg(float deltaTime)
    {
        // Eases atk, def and regen toward their final properties after gear, talent or buff
        // changes; it is idle while dead or during the rebirth refill.
        if (alive && !m_bRegenForDeath)
        {
            bool hasChanged = false;
            if (m_atk != properties.atk)
            {
                // Lerp moves 2 × deltaTime of the remaining gap each frame; at deltaTime 0.1 atk
                // goes from 0 to 20 and then 36 toward 100.
                m_atk = Mathf.Lerp(m_atk, properties.atk, deltaTime * 2);
                // Snaps once less than 0.5 below the target. When the current value is above the
                // target the difference is negative, so decreases are applied in a single step.
                if (properties.atk - m_atk < 0.5f)
                {
                    m_atk = properties.atk;
                }
                hasChanged = true;
            }

            if (m_Def != properties.def)
            {
                m_Def = Mathf.Lerp(m_Def, properties.def, deltaTime * 2);
                if (properties.def - m_Def < 0.5f)
                {
                    m_Def = properties.def;
                }
                hasChanged = true;
            }

            if (m_Regen != properties.regen)
            {
                m_Regen = Mathf.Lerp(m_Regen, properties.regen, deltaTime * 2);
                if (properties.regen - m_Regen < 0.5f)
                {
                    m_Regen = properties.regen;
                }
                hasChanged = true;
            }

            return hasChanged;
        }

        return false;
    }

    #region 升级相关
    /// 增加经验，获取经验，升级
    public void AddExp(int exp)
    {
        // The lifetime total grows even at maximum level; only pending experience for the bar
        // stops being queued there.
        m_TotalExp += exp;
        //不是最大等级
        if (level < TCRoleAttrConfig.TCRoleAttrData.maxLevel)
        {
            m_TargetExp += exp;
        }
    }

    /// <summary>
    /// Moves pending experience into the bar at m_AddExpSpeed × expMax per second, half the current
    /// level's requirement by default. With expMax 200 and deltaTime 0.1, 10 moves per frame,
    /// capped at what is pending.
    /// </summary>
    private bool UpdateExp(float detalTime)
    {
        if (m_TargetExp != 0)
        {
            var needExpToUpdate = detalTime * m_AddExpSpeed * expMax;
            if (needExpToUpdate > m_TargetExp)
            {
                needExpToUpdate = m_TargetExp;
            }
            m_TargetExp -= needExpToUpdate;
            m_exp += needExpToUpdate;
            // The level-up needs the bar to exceed expMax strictly; LevelUp then sets the bar to
            // 0.
            if (m_exp > expMax)
        {
                LevelUp();
            }

            return true;
        }

        return false;
    }

    /// 等级提升
    private void LevelUp()
    {
        // Reads the next level's growth row; no row means the top level has been reached, and
        // pending experience is dropped so UpdateExp stops.
        TCRoleAttrConfig.TCRoleAttrData cfg = player.growInfo.GetRoleGrowInfoByLevel(level + 1);
        if (cfg == null)
        {
            Debug.LogError("已达到最大等级");
            m_TargetExp = 0;
        }
        else
        {
            m_level++;
            SetBaseProperties(cfg);
            m_exp = 0f;
            // Each level grants five unassigned attribute points.
            m_attributePoint.AddTotalPoint(5);
            // The living player gets 30% of the new hpMax and staMax on top of current values; the
            // true argument is passed through to SetHp and SetSta.
            if (alive)
            {
                //升级奖励
                SetHp(hp + hpMax * 0.3f, true);
                SetSta(sta + staMax * 0.3f, true);
            }
            player.LevelUp();
            Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(player, TCPlayerManager.UpdateInfo.LevelAndGold);
        }

        // Fired in both branches, so listeners see a LevelUp event even when no level was gained.
        FireAllAttrListeners(CombatAttrType.LevelUp);
    }

    /// 开始下一回合
    protected override void NextRound()
    {
        // Player buffs are advanced after the base round logic has run.
        base.NextRound();

        Singleton<TCBuffQueue>.Instance.RunPlayerBuff();
    }
    #endregion
    #endregion
    #region 装备词条
    /// 更新装备的词条效果
    public void OnUpdateEquipment(TCEquipmentConfig equipmentConfig)
    {
        // A null config removes the current effect. Otherwise the previous effect is invalidated
        // only when its config is a different object, and a new effect is created and applied in
        // every case.
        if (equipmentConfig == null)
        {
            if (m_EquipmentEffect != null)
            {
                m_EquipmentEffect.Invalid();
                m_EquipmentEffect = null;
            }
        }
        else
        {
            if (m_EquipmentEffect != null && !ReferenceEquals(equipmentConfig, m_EquipmentEffect.config))
            {
                m_EquipmentEffect.Invalid();
            }
            m_EquipmentEffect = Singleton<TCItemManager>.Instance.CreateEquipmentEffect(equipmentConfig, this);
            if (m_EquipmentEffect != null)
            {
                m_EquipmentEffect.Operate();
            }
        }
    }
    #endregion
    #region 属性点
    /// <summary>
    /// 属性点
    /// </summary>
    public class AttributePointStruct
    {
        /// <summary>
        /// Holds the player's attribute points: an unassigned pool plus the points placed in
        /// attack, defend and regen.
        /// </summary>
        public enum AttributePointType
        {
            Attack, Deffend, Regen
        }

        /// <summary>
        /// Counts resets that advance the price; Reset only increases it when addTime is true.
        /// </summary>
        protected int m_ResetTime = 0;

        /// <summary>
        /// Counts every reset, whether or not it advanced the price.
        /// </summary>
        public int resetAttrCount = 0;

        /// <summary>
        /// Price of the next paid reset. It starts at 50, and after the first, second and later
        /// resets becomes 50, 100 and 200, so paid resets cost 50, 50, 100, then 200 each.
        /// </summary>
        public int resetMoney = 50;

        ///剩余属性点
        private int m_leftPoint = 0;

        /// 攻击力点数
        private int m_atkPoint = 0;

        /// 防御力点数
        private int m_defPoint = 0;

        /// 回复力点数
        private int m_regenPoint = 0;

        public int leftPoint
        {
            get
            {
                return m_leftPoint;
            }
        }

        public int atkPoint
        {
            get
            {
                return m_atkPoint;
            }
        }

        public int defPoint
        {
            get
            {
                return m_defPoint;
            }
        }

        public int regenPoint
        {
            get
            {
                return m_regenPoint;
            }
        }

        /// 总共拥有的点数
        public int totalPoint
        {
            // SetPoint and Reset only move points between the pool and the three stats, so this
            // total changes only through AddTotalPoint.
            get
            {
                return atkPoint + defPoint + regenPoint + leftPoint;
            }
        }

        public void AddTotalPoint(int point)
        {
            m_leftPoint += point;
            Singleton<TCPlayerManager>.Instance.OnPlayerInfoUpdate(Singleton<TCPlayerManager>.Instance.player, TCPlayerManager.UpdateInfo.Attribute);
        }

        /// 设置点数 false : leftPoint > point
        public bool SetPoint(AttributePointType type, int point)
        {
            // Refuses more points than are unassigned and changes nothing in that case.
            if (point > leftPoint)
            {
                return false;
            }

            switch (type)
            {
                case AttributePointType.Attack:
                    m_atkPoint += point;
                    break;

                case AttributePointType.Deffend:
                    m_defPoint += point;
                    break;

                case AttributePointType.Regen:
                    m_regenPoint += point;
                    break;
                default:
                    break;
            }

            m_leftPoint -= point;

            return true;
        }

        /// 重置
        public void Reset(bool addTime)
        {
            // Returns every assigned point to the pool, so totalPoint is unchanged.
            resetAttrCount++;

            //重置属性值
            m_leftPoint += m_atkPoint;
            m_atkPoint = 0;
            m_leftPoint += m_defPoint;
            m_defPoint = 0;
            m_leftPoint += m_regenPoint;
            m_regenPoint = 0;

            //重置金钱
            if (addTime)
            {
                ++m_ResetTime;
                switch (m_ResetTime)
                {
                    case 1:
                        resetMoney = 50;
                        break;
                    case 2:
                        resetMoney = 100;
                        break;
                    default:
                        resetMoney = 200;
                        break;
                }
            }
        }
    }
    #endregion
}
