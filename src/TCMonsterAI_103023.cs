/*
 * Makes a monster turn attacks on the player aside onto another monster carrying buff 1423 while
 * the player lacks that buff. It drops item 1118 once at half HP and, on death, pulls every 1118
 * from the player's bag back into its cell. A buff listener on the player keeps m_bPlayerHasBuff
 * current for the attack check.
 */
#define ENABLE_LOG
using System.Collections.Generic;
using UnityEngine;
using Game.UI;
using Game.BuffScript;

public class TCMonsterAI_103023 : TCMonsterAI
    , TCCombat.ICombatAttrUpdate
{
    private TCMonster m_TargetMonster;
    /// <summary>
    /// Updated by OnAttrUpdate whenever the player's buffs change.
    /// </summary>
    private bool m_bPlayerHasBuff;
    /// <summary>
    /// Keeps the half-HP drop to a single time.
    /// </summary>
    private bool m_CreateItem;

    public TCMonsterAI_103023(TCMonster monster, string param)
        : base(monster, param)
    {
        m_bPlayerHasBuff = false;
        m_CreateItem = false;
    }

    public override void Initialize()
    {
        Singleton<TCPlayerManager>.Instance.player.combat.RegisterAttrListener(TCCombat.CombatAttrType.Buff, this);
        monster.combat.checkCanAttack += checkCanAttack;
    }

    public override void OnMonsterDie()
    {
        // If 1118 is in the bag, its icon flies from the bag slot to this monster's cell and the
        // whole stack is removed.
        TCItemInstance item = Singleton<TCItemQueue>.Instance.GetItemInstanceByItemId(1118, TCItemQueue.ItemPosition.Bag);

        if(item != null)
        {
            UIMain main = Singleton<Game.UI.UIManager>.Instance.GetUI<UIMain>();
            UIImageItem icon = main.GetImageItemByItem(item);
            Vector2 pos = icon.transform.TransformDirection(icon.transform.position);
            TCMonsterEatOther.Create(pos
                , monster.cell.rectTransform
                , icon.Item.sprite
                , new Vector2(icon.width, icon.height)
                , TCMonsterEatOther.ScaleModel.MaxToMin
                , 0.03f);
            Singleton<TCItemQueue>.Instance.RemoveItemInstance(item, item.count, TCItemQueue.ItemPosition.Bag);
        }

        Singleton<TCPlayerManager>.Instance.player.combat.UnregisterAttrListener(this);
    }

    /// <summary>
    /// Applies only to still-allowed attacks on the player with triggerByPlayer set: the first
    /// other unlocked monster found with buff 1423, in dictionary order, is attacked instead and
    /// the attack on the player is cancelled; with no such monster the attack goes ahead.
    /// </summary>
    private void checkCanAttack(TCCombat target
        , bool triggerByPlayer
        , ref bool bResult)
    {
        if (target == Singleton<TCPlayerManager>.Instance.player.combat)
        {
            if (triggerByPlayer == true)
            {
                if (bResult == true
                    && target == Singleton<TCPlayerManager>.Instance.player.combat
                    && m_bPlayerHasBuff == false)
                {
                    Dictionary<int, TCActor> dict = Singleton<TCActorManager>.Instance.unlockActorList;
                    m_TargetMonster = null;

                    foreach (TCActor item in dict.Values)
                    {
                        TCMonster otherMonster = item as TCMonster;

                        if (otherMonster != null
                            && otherMonster != this.monster
                            && Singleton<TCBuffQueue>.Instance.GetMonsterBuff(otherMonster.combat, 1423) != null)
                        {
                            m_TargetMonster = otherMonster;
                            break;
                        }
                    }

                    if (m_TargetMonster != null)
                    {
                        m_TargetMonster.monsterCell.UnderAttack();
                        monster.Attack(m_TargetMonster.combat);
                        bResult = false;
                    }
                }
            }
        }
    }

    public void OnAttrUpdate(TCCombat.CombatAttrType type, TCCombat combat)
    {
        if (type == TCCombat.CombatAttrType.Buff)
        {
            if (Singleton<TCBuffQueue>.Instance.GetPlayerBuff(1423) != null)
            {
                m_bPlayerHasBuff = true;
            }
            else
            {
                m_bPlayerHasBuff = false;
            }
        }
    }

    /// <summary>
    /// At or below half of max HP, this drops item 1118 on the monster's cell and removes buff 1423
    /// from this monster.
    /// </summary>
    protected override void _onExcute()
    {
        if(m_CreateItem == false
            && monster.hp <= monster.combat.hpMax * 0.5f)
        {
            m_CreateItem = true;

            TCItemInstance item = Singleton<TCItemManager>.Instance.CreateItemInstance(1118);
            Singleton<TCItemQueue>.Instance.AddItemInstanceToMap(item, monster.cell, true);
            Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, 1423, true);
        }
    }
}
