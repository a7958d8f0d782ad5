/*
 * When this monster dies, it reacts by checking three cases in order, and only the first one that
 * matches runs. If item 1055 is in the bag, the item's icon flies from its bag slot into this
 * monster's cell and one unit is destroyed. Otherwise, if this monster has buff 1200, it only
 * talks. Failing both, buff 1200 is stripped from every unlocked monster that has it, and the item
 * icon flies from each of them into the cell cached at Initialize. An Unlock action routes to
 * ResetStatus.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.UI;

public class TCEnvyLairdAI_2 : TCMonsterAI, TCActor.IActorAction
{
    protected TCEnvyLairdAI_2.Status m_Status;
    protected TCCell m_SelfCell;

    public TCEnvyLairdAI_2(TCMonster monster, string param)
        : base(monster, param)
    {
    }

    public override void Initialize()
    {
        // Cached so the loop in OnMonsterDie can aim its animations at this monster's cell through
        // m_SelfCell.
        this.m_SelfCell = this.monster.cell;
    }

    public override void OnMonsterDie()
    {
        // If a bag instance of item 1055 is found, both buff checks below are skipped.
        TCItemInstance itemInstanceByItemId = Singleton<TCItemQueue>.Instance.GetItemInstanceByItemId(1055, TCItemQueue.ItemPosition.Bag);

        if (itemInstanceByItemId != null)
        {
            UIMain ui = Singleton<UIManager>.Instance.GetUI<UIMain>();
            UIImageItem imageItemByItem = ui.GetImageItemByItem(itemInstanceByItemId);
            Vector2 position = (Vector2)imageItemByItem.transform.TransformDirection(imageItemByItem.transform.position);
            // The icon shrinks (MaxToMin) from the bag slot into this monster's cell, using the
            // slot's own sprite and size, with no finish callback.
            TCMonsterEatOther.Create(position, this.monster.cell.rectTransform, imageItemByItem.Item.sprite, new Vector2(imageItemByItem.width, imageItemByItem.height), TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f, null, null);
            // Exactly one unit is consumed from the bag.
            Singleton<TCItemQueue>.Instance.DestroyItem(itemInstanceByItemId, 1, TCItemQueue.ItemPosition.Bag);
            this.monster.OnTalk(3006, false, 8f);
        }
        else
        {
            // This branch is reached only with no such item. When this monster itself carries buff
            // 1200, it just talks and no other monster is touched.
            if (Singleton<TCBuffQueue>.Instance.GetMonsterBuff(this.monster, 1200) != null)
            {
                this.monster.OnTalk(3007, false, 8f);
            }
            else
            {
                Dictionary<int, TCActor> dictionary = Singleton<TCActorManager>.Instance.unlockActorList;

                // Each buffed monster gets its own removal, talk and animation, so two buffed
                // monsters give two of each. Actors that are not monsters fail the cast below and
                // are skipped.
                foreach (int index in dictionary.Keys)
                {
                    TCMonster monster = dictionary[index] as TCMonster;

                    if (monster != null)
                    {
                        TCBuffInstance monsterBuff = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1200);

                        if (monsterBuff != null)
                        {
                            Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, monsterBuff, true);
                            this.monster.OnTalk(3008, false, 8f);
                            TCItemConfig config = Singleton<TCItemManager>.Instance.GetItemConfig(1055);
                            Sprite itemIconSprite = Singleton<TCIconManager>.Instance.CreateItemSprite(config.type, config.icon);
                            Vector2 sourcePosition = (Vector2)monster.cell.transform.TransformDirection(monster.cell.transform.position);
                            // The source point moves by half the cell size right and down. For
                            // example, a 100x80 cell shifts it by +50 in x and -40 in y.
                            sourcePosition.x += monster.cell.width * 0.5f;
                            sourcePosition.y -= monster.cell.height * 0.5f;
                            TCMonsterEatOther.Create(sourcePosition, this.m_SelfCell.rectTransform, itemIconSprite, new Vector2(monster.cell.width, monster.cell.height), TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f, null, null);
                        }
                    }
                }
            }
        }
    }

    public void OnActorAction(TCActor cell, TCActor.ActionType type)
    {
        // Only Unlock actions reset status, and every other action type is ignored.
        if (type == TCActor.ActionType.Unlock)
        {
            this.ResetStatus();
        }
    }

    protected override void _onExcute()
    {
    }

    private void ResetStatus()
    {
    }

    protected enum Status
    {
        status0,
        status1,
        status2,
        status3,
    }
}
