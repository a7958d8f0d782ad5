/*
 * Loads per-level role growth rows from a CSV file into a dictionary keyed by level. The first two
 * lines are skipped. Each later row gives level, exp to the next level, hp, sta, atk and def, in
 * that order. The highest level seen is kept in a static field.
 */
using System.Collections.Generic;

public class TCRoleAttrConfig{

    public TCRoleAttrConfig(){
        var reader = new CsvReader("Config/Role/Role_Attrib.csv", true);
        if (reader.IsCanRead()) {
            //第一行是表头
            reader.ReadLine();
            //第二行是字段类型说明，忽略
            reader.ReadLine();
            //第3行以后才是数据
            while (reader.IsCanRead()) {
                TCRoleAttrData growInfo = new TCRoleAttrData();
                growInfo.level = reader.ReadInt();
                growInfo.nextLvExp = reader.ReadInt();
                growInfo.hp = reader.ReadInt();
                growInfo.sta = reader.ReadInt();
                growInfo.atk = reader.ReadInt();
                growInfo.def = reader.ReadInt();
                // maxLevel is static and only ever raised, so it holds the highest level seen
                // across all loads.
                if(growInfo.level > TCRoleAttrData.maxLevel) {
                    TCRoleAttrData.maxLevel = growInfo.level;
                }
                // Dictionary.Add throws when two rows share a level.
                m_GrowInfos.Add(growInfo.level, growInfo);

                reader.ReadLine();
            }
        }
    }

    /// <summary>
    /// Returns null for a level missing from the table.
    /// </summary>
    public TCRoleAttrData GetRoleGrowInfoByLevel(int level) {
        if (m_GrowInfos.ContainsKey(level)) {
            return m_GrowInfos[level];
        }

        return null;
    }

    public class TCRoleAttrData {
        public int level;
        public int nextLvExp; 
        public int hp;
        public int sta;
        public int atk;
        public int def;

        public static int maxLevel;
    }
    Dictionary<int, TCRoleAttrData> m_GrowInfos = new Dictionary<int, TCRoleAttrData>();
}
