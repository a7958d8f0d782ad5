/*
 * Switches the hardware cursor according to what the pointer is over, whether an item is being
 * used and whether something is being dragged. Initalize builds one texture per CursorType,
 * yielding a frame after each, then sets the normal cursor and registers for changes to the Using
 * item slot. OnCell and OnNormal always record the cursor the pointer position calls for in
 * m_NextCursorType, but they apply it only while neither a drag nor an item use is active. Ending
 * a drag or removing the used item restores that recorded cursor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 光标管理类
/// </summary>
public class TCCursorManager : Singleton<TCCursorManager>,TCItemQueue.IItemUpdateInterface {
    public enum CursorType {
        Normal,
        KeyGold,
        KeySilver,
        KeyDisable,
        Attack,
        UseItem,
        UseSkill,
        DragItem,
        DragMap,
    }
    /// <summary>
    /// Set by OnDragItem and OnDrapMap and cleared only by OnEndDrap; while it is set, hover and
    /// item-slot updates do not change the visible cursor.
    /// </summary>
    private bool m_bIsDraging;
    private bool m_bIsUseItem;
    /// <summary>
    /// Cursor the last hover asked for, restored when a drag ends or the used item is removed.
    /// </summary>
    private CursorType m_NextCursorType;

    private Dictionary<CursorType, Texture2D> m_CursorSpDict = new Dictionary<CursorType, Texture2D>();

    public IEnumerator Initalize() {
        Cursor.lockState = CursorLockMode.None;
        m_CursorSpDict.Clear();
        // A type whose texture cannot be built is logged and left out, so SetCursor ignores
        // requests for it.
        foreach(CursorType type in System.Enum.GetValues(typeof(CursorType))) {
            Texture2D tex = TCIconManager.Instance.CreateCursorTexture(type);
            if(tex != null) {
                m_CursorSpDict.Add(type ,tex);
            }
            else {
                Debug.LogError("加载光标" + type + "出错");
            }
            yield return 0;
        }
        SetCursor(CursorType.Normal);
        TCItemQueue.Instance.RegisterListener(TCItemQueue.ItemPosition.Using, this);
    }

    /// <summary>
    /// While the loading screen is up, any non-Normal request recurses once with Normal, which
    /// passes the first test and is applied. The hotspot is the texture's top-left corner.
    /// </summary>
    private void SetCursor(CursorType type) {
        if(type != CursorType.Normal && Game.UI.UILoading.loading) {
            SetCursor(CursorType.Normal);
        }
        else if(m_CursorSpDict.ContainsKey(type)) {
            Cursor.SetCursor(m_CursorSpDict[type], Vector2.zero, CursorMode.Auto);
        }
    }

    /// <summary>
    /// Drag takes priority: during a drag, item-slot changes neither switch the cursor nor update
    /// m_bIsUseItem.
    /// </summary>
    public void ItemUpdate(TCItemQueue.ItemPosition pos, TCItemInstance item, TCItemQueue.ItemOperation ope) {
        if(m_bIsDraging){
            return;
        }
        if(ope == TCItemQueue.ItemOperation.Add) {
            // Normal-type items show UseItem; every other item type shows UseSkill.
            if(item.config.type == TCItemCommon.ItemType.Normal) {
                SetCursor(CursorType.UseItem);
            }
            else {
                SetCursor(CursorType.UseSkill);
            }
            m_bIsUseItem = true;
        }
        else if(ope == TCItemQueue.ItemOperation.Remove) {
            SetCursor(m_NextCursorType);
            m_bIsUseItem = false;
        }
    }

    public void OnRoleUpdate(TCPlayer player) {
        // The indexer adds or replaces the entry, so the Attack cursor is rebuilt through the icon
        // manager even if it failed at startup.
        m_CursorSpDict[CursorType.Attack] = TCIconManager.Instance.CreateCursorTexture(CursorType.Attack);
    }

    public void OnDragItem() {
        m_bIsDraging = true;
        SetCursor(CursorType.DragItem);
    }

    /// <summary>
    /// Chooses the cursor for a hovered cell. A locked cell with a key condition shows the silver
    /// or gold key if a matching key is held, or KeyDisable if not. A locked cell without a key
    /// condition stays Normal. An unlocked monster cell shows Attack while its monster is alive.
    /// </summary>
    public void OnCell(TCCell cell) {
        CursorType type = CursorType.Normal;
        if(cell.status == TCActor.ActorStatus.Lock) {
            if(cell.actor.unlockCondition != null) {
                TCActorUnlockConditionKey key = cell.actor.unlockCondition as TCActorUnlockConditionKey;
                if(key != null) {
                    if(key.keyType == TCActorUnlockConditionKey.KeyType.Sliver && TCItemQueue.Instance.GetSliveKey() != null) {
                        type = CursorType.KeySilver;
                    }
                    else if(key.keyType == TCActorUnlockConditionKey.KeyType.Golden && TCItemQueue.Instance.GetGoldKey() != null) {
                        type = CursorType.KeyGold;
                    }
                    else {
                        type = CursorType.KeyDisable;
                    }
                }
            }
        }
        else if(cell.status == TCActor.ActorStatus.Unlock) {
            TCCellMonster monsterCell = cell as TCCellMonster;
            if(monsterCell != null && monsterCell.monster.alive) {
                type = CursorType.Attack;
            }
        }
        // Recorded before the early return so the choice survives an active drag or item use.
        m_NextCursorType = type;
        if(m_bIsDraging || m_bIsUseItem) {
            return;
        }
        SetCursor(m_NextCursorType);
    }
    public void OnNormal() {
        if(!m_bIsDraging && !m_bIsUseItem) {
            SetCursor(CursorType.Normal);
        }
        // Updated even when the cursor is not changed, so a later restore returns to Normal.
        m_NextCursorType = CursorType.Normal;
    }

    public void OnDrapMap() {
        m_bIsDraging = true;
        SetCursor(CursorType.DragMap);
    }

    /// <summary>
    /// Restores the recorded hover cursor rather than the one shown before the drag began.
    /// </summary>
    public void OnEndDrap() {
        SetCursor(m_NextCursorType);
        m_bIsDraging = false;
    }
}
