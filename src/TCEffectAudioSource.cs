/*
 * Static router that picks clips for buff and item events and sends them to the right source.
 * Those sources are the player's buff or item singleton, a monster cell's buff source, or a cell's
 * item source. Null buffs, items, actors or cells are ignored before any clip is chosen.
 */
using UnityEngine;

public class TCEffectAudioSource
{

    /// Buff触发音效
    public static void PlayerTriggerBuff(TCBuffInstance buff)
    {
        if (buff != null)
        {
            // Play(AudioClip) on this source ignores a null clip.
            TCPlayerBuffAudioSource.instatnce.audioSource.Play(GetBuffAudioClip(buff));
        }
    }
    /// Buff触发音效
    public static void MonsterTriggerBuff(TCMonster  monster, TCBuffInstance buff)
    {
        if (monster != null && monster.cell != null && buff != null)
        {
            // This goes through the monster cell's throttled source, so only one monster sounds
            // per burst.
            monster.monsterCell.buffAudioSource.TriggerBuff(GetBuffAudioClip(buff));
        }
    }

    /// 生物触发Buff音效
    private static AudioClip GetBuffAudioClip(TCBuffInstance buff)
    {
        TCAudioManager.BuffAudio audio = Singleton<TCAudioManager>.Instance.GetBuffAudio();
        // A positive sound ID selects a configured clip. Otherwise, debuffs use the debuff clip
        // and every other buff type uses the generic buff clip.
        if (buff.config.sound > 0)
        {
            return audio.others(buff.config.sound);
        }
        else
        {
            if (buff.config.type == TCBuffCommon.BuffType.Debuff)
            {
                return audio.debuff;
            }
            return audio.buff;
        }
    }


    /// cell触发道具音效
    public static void ActorUseItem(TCActor actor, TCItemInstance item)
    {
        if (actor != null && actor.cell != null && item != null)
        {
            // The cell's item source is throttled, so only one cell plays per burst.
            actor.cell.itemAudioSource.UseItem(GetItemAudioClip(item));
        }
    }

    /// cell触发道具失败音效
    public static void ActorUseItemFailed(TCActor actor)
    {
        if (actor != null && actor.cell != null)
        {
            actor.cell.itemAudioSource.UseItem(GetUseItemFailedAudioClip());
        }
    }


    /// 玩家触发道具音效
    public static void PlayerUseItem(TCItemInstance item)
    {
        if (item != null)
        {
            TCPlayerItemAudioSource.instatnce.audioSource.Play(GetItemAudioClip(item));
        }
    }

    /// 玩家触发道具失败音效
    public static void PlayerUseItemFailed()
    {
        TCPlayerItemAudioSource.instatnce.audioSource.Play(GetUseItemFailedAudioClip());
    }

    private static AudioClip GetUseItemFailedAudioClip()
    {
        TCAudioManager.ItemAudio audio = Singleton<TCAudioManager>.Instance.GetItemAudio();
        return audio.failed;
    }

    /// 道具音效
    private static AudioClip GetItemAudioClip(TCItemInstance item)
    {
        TCAudioManager.ItemAudio audio = Singleton<TCAudioManager>.Instance.GetItemAudio();
        // Any non-zero sound ID selects a configured clip. Otherwise, items that hurt use the hurt
        // clip and all others use the cure clip.
        if (item.itemEffect.config.sound != 0)
        {
            return audio.others(item.itemEffect.config.sound);
        }
        else
        {
            if (item.itemEffect.config.isHurt)
            {
                return audio.hurt;
            }
            return audio.cure;
        }
    }

}
