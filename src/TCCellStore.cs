using UnityEngine;
using UnityEngine.UI;
using Game.UI;
using Game.Script;

/// <summary>
/// Cell for a store actor; hovering a store that sells an item shows the item and its price.
/// </summary>
public class TCCellStore : TCCell
{
    public TCStore store
    {
        get
        {
            return actor != null ? actor as TCStore : null;
        }
    }

    protected override void Initialze()
    {
        m_Type = CellType.Store;
        base.Initialze();
    }

    protected override void OnPointerEnter()
    {
        base.OnPointerEnter();
        if (UIImageItem.dragImageData != null)
        {
            // A dragged item dropped while over this cell is offered to the store.
            UIImageItem.dragImageData.store = this;
        }
        TCScriptManager.ScriptData scriptData = Singleton<TCScriptManager>.Instance.GetScriptData(store.properties.scriptId);
        if (scriptData != null && scriptData.scripts[0].script is TCScriptCreateItem)
        {
            TCItemConfig itemConfig = Singleton<TCItemManager>.Instance.GetItemConfig(TCScriptCreateItem.ParseItemId(scriptData.scripts[0].param));
            Singleton<UIManager>.Instance.GetUI<UIStoreItemTips>().Open(itemConfig, store.properties.spendGold.ToString(), m_Icon);
        }
    }

    protected override void OnPointerExit()
    {
        base.OnPointerExit();
        if (UIImageItem.dragImageData != null)
        {
            UIImageItem.dragImageData.store = null;
        }
        Singleton<UIManager>.Instance.GetUI<UIStoreItemTips>().Close();
    }

    public override void Invalid()
    {
        base.Invalid();
        // The store is gone, so the pointer never leaves it: its tip closes here.
        Singleton<UIManager>.Instance.GetUI<UIStoreItemTips>().Close();
    }
}
