/*
 * Holds an equipment set's item id for each slot, and an effect bound to a TCCombat. Operate and
 * Invalid forward to the virtual hooks doOperate and doInvalid, which do nothing here, so
 * subclasses supply the actual apply and undo logic.
 */
using UnityEngine;

public class TCEquipmentConfig
{
    public int id;
    public string name;
    public int weaponId;
    public int armorId;
    public int jewelryId;
    public int shoesId;
    public string desc;
}

#region 装备属性
public class TCEquipmentEffect
{
    private TCEquipmentConfig m_Config;
    private TCCombat m_Combat;
    public TCEquipmentEffect(TCEquipmentConfig config, TCCombat combat) {
        m_Config = config;
        m_Combat = combat;
    }

    public TCEquipmentConfig config {
        get {
            return m_Config;
        }
    }

    public TCCombat combat {
        get {
            return m_Combat;
        }
    }

    public void Operate() {
        doOperate();
    }

    protected virtual void doOperate() { }

    public void Invalid() {
        doInvalid();
    }

    protected virtual void doInvalid() { }
}
#endregion
