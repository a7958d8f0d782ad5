/*
 * Loads the item, item-effect and equipment tables from CSV resources into dictionaries keyed by
 * id. It then creates item instances and the effect objects that go with them. The constructor
 * loads effects before items, because each item row resolves its effect through
 * GetItemEffectConfig while it is read. Instances get serial ids from a counter. Effect,
 * target-picker and equipment-effect objects are found by class name through reflection, and
 * failures are logged and returned as null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TCItemManager : Singleton<TCItemManager>
{
    /// <summary>
    /// Next serial id for item instances, starting at 0.
    /// </summary>
    private uint m_ItemOidCounter;
    private Dictionary<int, TCItemConfig> m_ItemConfigDict = new Dictionary<int, TCItemConfig>();
    private Dictionary<int, TCItemEffectConfig> m_ItemEffectConfigDict = new Dictionary<int, TCItemEffectConfig>();
	private Dictionary<int, TCEquipmentConfig> m_EquipmentConfigDict = new Dictionary<int, TCEquipmentConfig>();

    public TCItemManager()
    {
        Initialze();
    }

    private void Initialze()
    {
        m_ItemOidCounter = 0;
        // Order matters: LoadItemConfig looks up effect configs, so loading items first would
        // leave every effectConfig null.
        LoadItemEffectConfig();
        LoadItemConfig();
        LoadEquipmentConfig();
        // The item queue is set up only after all three tables are in place.
        Singleton<TCItemQueue>.GetInstance().Initialze();
    }

    private void LoadItemConfig()
    {
        CsvReader reader = new CsvReader("Config/Item/ItemConfig", true);
        if (reader.IsCanRead())
        {
            // The first two lines are headers and are skipped. Each row is then read column by
            // column, so the reads below must follow the CSV column order exactly.
            reader.ReadLine();
            reader.ReadLine();
            while (reader.IsCanRead())
            {
                TCItemConfig config = new TCItemConfig();
                config.id = reader.ReadInt(-1);
                config.name = reader.ReadString(null);
                config.type = (TCItemCommon.ItemType)reader.ReadInt(0);
                config.canDrop = reader.ReadInt(1) == 1 ? true : false;
                config.stackMax = reader.ReadInt(1);
                config.unique = reader.ReadInt(0) == 1 ? true : false;
                // Equipment rows still have an expend column; it is read and discarded to keep
                // later columns aligned, and equipment is never marked expend.
                if (config.IsEquip)
                {
                    reader.ReadInt(0);
                    config.expend = false;
                }
                else
                {
                    config.expend = reader.ReadInt(1) == 1 ? true : false;
                }

                config.value = reader.ReadInt(0);
                config.range = reader.ReadInt(0);
                config.lvLimit = reader.ReadInt(0);
                config.quality = (TCItemCommon.EquipQuality)reader.ReadInt(0);
				config.equipmentId = reader.ReadInt(-1);
                // The effect column holds id:param. For example, 3:10 gives effect 3 with param
                // 10, and a bare 3 gives an empty param. A non-numeric id becomes 0, which
                // resolves to the effect with id 0, or to null when there is none.
                string[] effect = reader.ReadString(null).Split(':');
                int effectId = 0;
                if(!int.TryParse(effect[0],out effectId))
                {
                    effectId = 0;
                }
                config.effectConfig = GetItemEffectConfig(effectId);
                if (effect.Length > 1)
                {
                    config.effectParam = effect[1];
                }
                else
                {
                    config.effectParam = string.Empty;
                }
                config.icon = reader.ReadInt(-1);
                config.desc = reader.ReadString(null);
                // Add throws on a duplicate id, so each id must appear only once in the table.
                m_ItemConfigDict.Add(config.id, config);
                // Moves to the next row before the loop checks for more data.
                reader.ReadLine();
            }
        }
    }

    private void LoadItemEffectConfig()
    {
        CsvReader reader = new CsvReader("Config/Item/ItemEffect", true);
        if (reader.IsCanRead())
        {
            reader.ReadLine();
            reader.ReadLine();
            while (reader.IsCanRead())
            {
                TCItemEffectConfig config = new TCItemEffectConfig();
                config.id = reader.ReadInt(-1);
                config.name = reader.ReadString(null);
                config.effectId = reader.ReadInt(-1);
                // Any non-zero value turns looping on, whereas the other flags here need exactly
                // 1.
                config.effectLoop = reader.ReadInt(0) == 0 ? false : true;
                config.isHurt = reader.ReadInt(1) == 1 ? true : false;
                config.sound = reader.ReadInt(0);
                config.targetType = (TCItemEffectConfig.TargetType)reader.ReadInt(0);
                config.pickScript = reader.ReadString(null);
                config.operateInBag = reader.ReadInt(0) == 1 ? true : false;
                m_ItemEffectConfigDict.Add(config.id, config);
                reader.ReadLine();
            }
        }
    }

    private void LoadEquipmentConfig()
    {
        CsvReader reader = new CsvReader("Config/Item/Equipment", true);
        if (reader.IsCanRead())
        {
            reader.ReadLine();
            reader.ReadLine();
            while (reader.IsCanRead())
            {
                TCEquipmentConfig config = new TCEquipmentConfig();
                config.id = reader.ReadInt(-1);
                config.name = reader.ReadString(null);
                config.weaponId = reader.ReadInt(-1);
                config.armorId = reader.ReadInt(-1);
                config.jewelryId = reader.ReadInt(-1);
                config.shoesId = reader.ReadInt(-1);
                config.desc = reader.ReadString(null);
                m_EquipmentConfigDict.Add(config.id, config);
                reader.ReadLine();
            }
        }
    }

    public TCItemConfig GetItemConfig(int id)
    {
        if (m_ItemConfigDict.ContainsKey(id))
        {
            return m_ItemConfigDict[id];
        }
        return null;
    }

    public TCItemEffectConfig GetItemEffectConfig(int id)
    {
        if (m_ItemEffectConfigDict.ContainsKey(id))
        {
            return m_ItemEffectConfigDict[id];
        }
        return null;
    }

	public TCEquipmentConfig GetEquipmentConfig(int id)
	{
		if (m_EquipmentConfigDict.ContainsKey(id))
		{
			return m_EquipmentConfigDict[id];
		}
		return null;
	}

    private uint CreateItemOid()
    {
        // Post-increment, so the first instance gets 0; the uint counter wraps to 0 after its
        // maximum.
        return m_ItemOidCounter++;
    }

    public TCItemInstance CreateItemInstance(int id)
    {
        TCItemConfig config = GetItemConfig(id);
        if (config != null)
        {
            // A unique item is refused, returning null, while an instance with the same item id
            // exists anywhere in the queue.
            if (config.unique)
            {
                TCItemInstance unique = Singleton<TCItemQueue>.Instance.GetItemInstanceByItemId(id, TCItemQueue.ItemPosition.All);
                if (unique != null)
                {
                    return null;
                }
            }
            return new TCItemInstance(CreateItemOid(), config);
        }
        return null;
    }

    public TCItemEffect CreateItemEffect(TCItemInstance item)
    {
        if (item.config.effectConfig == null)
        {
            return null;
        }
        try
        {
            // The class is found by name, e.g. effect id 5 maps to TCItemEffect_5, and is built
            // with the item as its constructor argument. If no such type exists, GetType returns
            // null and CreateInstance throws, which the catch turns into a logged error and null.
            string typename = "TCItemEffect_" + item.config.effectConfig.id;
            Type type = Type.GetType(typename);
            return Activator.CreateInstance(type, item) as TCItemEffect;
        }
        catch
        {
            Debug.LogError("创建物品效果：" + item.config.effectConfig.id + "错误");
            return null;
        }
    }

    public TCItemEffectTargetPk CreateItemEffectTargetPk(TCItemEffect itemEffect)
    {
        if(itemEffect != null && itemEffect.config.pickScript != string.Empty)
        {
            try
            {
                // pickScript has the form Suffix:param. The suffix is appended to
                // TCItemEffectTargetPk with no separator, and the optional param is passed as a
                // string, empty when absent.
                string[] param = itemEffect.config.pickScript.Split(':');
                string typename = "TCItemEffectTargetPk" + param[0];
                string strParam = string.Empty;
                if (param.Length > 1)
                {
                    strParam = param[1];
                }
                Type type = Type.GetType(typename);
                return Activator.CreateInstance(type, itemEffect, strParam) as TCItemEffectTargetPk;
            }
            catch
            {
                Debug.LogError("创建物品效果picker " + itemEffect.config.pickScript + "错误");
                return null;
            }
        }
        return null;
    }

	public TCEquipmentEffect CreateEquipmentEffect(TCEquipmentConfig config, TCCombat combat)
	{
		if (combat == null || config == null)
		{
			return null;
		}
        try
        {
            // Same reflection pattern, keyed by equipment config id, e.g. 2 gives
            // TCEquipmentEffect_2, built with the config and combat.
            string typename = "TCEquipmentEffect_" + config.id;
            Type type = Type.GetType(typename);
            return Activator.CreateInstance(type, config, combat) as TCEquipmentEffect;
        }
        catch
        {
            Debug.LogError("创建套装效果：" + config.id + "错误");
            return null;
        }
    }
}
