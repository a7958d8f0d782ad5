/*
 * Base for item effects. Each effect keeps its item, the item's effect config, and a target picker
 * made by TCItemManager. Operate runs the subclass's doOperate. On success it plays the configured
 * visual effect on the enemy target or the player, plays success audio, and marks the player as
 * fighting when the effect hurts; on failure it plays failure audio only. Destroy is a virtual
 * hook for subclasses that hold registrations.
 */
using UnityEngine;

public abstract class TCItemEffect
{
    private TCItemEffectTargetPk m_TargetPicker;
    private TCItemEffectConfig m_config;
    public TCItemEffect(TCItemInstance item) {
        m_Item = item;
        m_config = item.config.effectConfig;
        // The item and config are assigned before the picker is created from this.
        m_TargetPicker = Singleton<TCItemManager>.Instance.CreateItemEffectTargetPk(this);
    }

    public virtual void Destroy() { }

    public TCItemEffectTargetPk targetPicker {
        get {
            return m_TargetPicker;
        }
    }

    public TCItemEffectConfig config {
        get {
            return m_config;
        }
    }

    public string effectParam {
        get {
            if (item != null) {
                return item.config.effectParam;
            }
            // Returns an empty string when there is no item.
            return string.Empty;
        }
    }

    #region 物品属性
    private TCItemInstance m_Item;
    public TCItemInstance item {
        get {
            return m_Item;
        }
    }
    #endregion

    #region 物品功能

    protected abstract bool doOperate();

    public bool Operate() {
        if (doOperate())
        {
            // An effectId of zero or less means no visual effect; audio and the isHurt flag are
            // still handled.
            if (config.effectId > 0)
            {
                if (config.targetType == TCItemEffectConfig.TargetType.Enemy) {
                    m_TargetPicker.target.PlayDamageEffect(config.effectId, config.effectLoop);
                }
                else {
                    Singleton<TCPlayerManager>.Instance.player.PlayDamageEffect(config.effectId, config.effectLoop);
                }
            }

            PlayAudio(true);
            if (config.isHurt) {
                Singleton<TCPlayerManager>.Instance.player.combat.bAwayFromFighting = false;
            }
            return true;
        }
        else
        {
            PlayAudio(false);
            return false;
        }
    }

    private void PlayAudio(bool bUseItemSucc) {
        // 是否施放目标为敌人
        if (config.targetType == TCItemEffectConfig.TargetType.Enemy) {
            // For enemy targets, sound plays only when both the target and its cell are set;
            // otherwise nothing is played.
            if (m_TargetPicker.target != null && m_TargetPicker.target.cell != null) {
                if (bUseItemSucc) {
                    TCEffectAudioSource.ActorUseItem(m_TargetPicker.target, item);
                }
                else {
                    TCEffectAudioSource.ActorUseItemFailed(m_TargetPicker.target);
                }
            }
        }
        else {
            if (bUseItemSucc) {
                TCEffectAudioSource.PlayerUseItem(item);
            }
            else {
                TCEffectAudioSource.PlayerUseItemFailed();
            }
        }
    }
    #endregion
}

public class TCItemEffectConfig
{
    public enum TargetType {
        Self = 0,   // 自己
        Enemy = 1,  // 敌人
    };

    public int id;                      // id
    public string name;                 //  名字
    public int effectId;                //  特效id
    public bool effectLoop;             // 特效是否循环
    public int sound;                   // 声音
    public TargetType targetType;       // 作用目标
    public string pickScript;           // 目标判定脚本
    public bool operateInBag;           // 是否允许背包中使用
    public bool isHurt;                 // 是否存在伤害
}
