/// <summary>
/// Store actor. When the config is a TCStoreConfig, its script id, gold cost and max level are
/// copied into properties; otherwise those fields stay zero. A click reaches player.TriggerStore
/// only when the base click check passes. Buy runs the store script when scriptId is above zero,
/// and each success raises level by one. When level equals maxLevel, the store finishes and
/// destroys itself; with maxLevel 3, that is the third successful buy. Sell accepts only equipment
/// and throws gold by quality: Normal 50, Rare 60, Epic 70, Legend 80, and any other quality 10.
/// </summary>
public class TCStore : TCActor {
    protected TCStoreProperties m_Properties;
    protected TCStoreConfig m_StoreConfig;

    public TCStore(TCActorConfig config) : base(config) {
        m_Properties = new TCStoreProperties();
        m_StoreConfig = config as TCStoreConfig;
        if(m_StoreConfig != null) {
            m_Properties.scriptId = m_StoreConfig.scriptId;
            m_Properties.spendGold = m_StoreConfig.gold;
            m_Properties.maxLevel = m_StoreConfig.maxLevel;
        }
    }

    public TCStoreProperties properties {
        get{
            return m_Properties;
        }
    }

    protected override bool ClickedByPlayer(TCPlayer player) {
        if(player != null && base.ClickedByPlayer(player)) {
            return player.TriggerStore(this);
        }
        return false;
    }

    public TCStoreConfig config { get{ return m_StoreConfig; } }

    public bool Buy() {
        bool result = false;
        if(m_Properties.scriptId > 0) {
            result = TCScriptManager.Instance.ExcuteScript(this, m_Properties.scriptId);
            if(result) {
                m_Properties.level++;
                if(m_Properties.level == m_Properties.maxLevel) {
                    Finish();
                    DestorySelf();
                }
            }
        }

        return result;
    }

    public bool Sell(TCItemInstance item) {
        if(item != null && item.config.IsEquip) {
            switch(item.config.quality) {
            case TCItemCommon.EquipQuality.Normal:
                TCPlayerManager.Instance.player.combat.ThrowGold(50, cell);
                break;
            case TCItemCommon.EquipQuality.Rare:
                TCPlayerManager.Instance.player.combat.ThrowGold(60, cell);
                break;
            case TCItemCommon.EquipQuality.Epic:
                TCPlayerManager.Instance.player.combat.ThrowGold(70, cell);
                break;
            case TCItemCommon.EquipQuality.Legend:
                TCPlayerManager.Instance.player.combat.ThrowGold(80, cell);
                break;
            default:
                TCPlayerManager.Instance.player.combat.ThrowGold(10, cell);
                break;
            }
            return true;
        }
        return false;
    }
}
