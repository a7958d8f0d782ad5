/*
 * Turns rows of the ScriptConfig CSV into per-id lists of TCScript calls and runs them on an actor
 * using weighted random choice. The manager reads the file once, when it is constructed. Each row
 * becomes a ScriptData whose entries are parsed by AddScripte. AddScripte resolves script names
 * through GetScript, which creates instances by reflection and caches them by name, so every entry
 * naming the same script shares one object. At run time ExcuteScript(actor, id) looks up the row,
 * and ScriptData decides which of its entries fire.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.UI;
using Game.Script;


public class TCScriptManager : Singleton<TCScriptManager>
{
    #region class ScriptData
    /// <summary>
    /// Holds every script entry of one config row together with the cumulative weight ranges that
    /// ExcuteScript rolls against. scriptManager must be set before AddScripte is called, since
    /// name lookup goes through it.
    /// </summary>
    public class ScriptData
    {
        /// <summary>
        /// One parsed entry. A weight of 0 means the entry always runs. A non-zero selfWeight means
        /// it gets an independent roll. Otherwise [weightMin, weightMax) is this entry's slice of
        /// the shared pool, whose size is totalWeight.
        /// </summary>
        public class ScriptStruct
        {
            public int weightMin;
            public int weightMax;
            public int weight;
            public int selfWeight;
            public string param;
            public TCScript script;
        }
        public TCScriptManager scriptManager;
        public int id;
        public int totalWeight;
        private List<ScriptStruct> m_Scripts = new List<ScriptStruct>();

        public List<ScriptStruct> scripts
        {
            get { return m_Scripts; }
        }
        #region public interface

        /// <summary>
        /// Parses one entry of the form name:param:weight or name:param:weight|selfWeight, where
        /// param and weight are optional, and appends it. Returns false for an empty name, an
        /// unknown script, a weight field that is not an integer, or a row that mixes pool weights
        /// with self-weighted entries.
        /// </summary>
        public bool AddScripte(string str)
        {
            ScriptStruct st = new ScriptStruct();
            string[] temp = str.Split(TCScriptManager.splitScript);
            string scriptNmae = temp[0];
            if (scriptNmae == string.Empty)
            {
                return false;
            }
            st.script = scriptManager.GetScript(scriptNmae);
            if (st.script == null)
            {
                return false;
            }

            // Only the second ':' field becomes param, so a param cannot itself contain ':', and
            // any fields after the third are ignored.
            string temStr = string.Empty;
            if (temp.Length > 1)
            {
                temStr = temp[1];
            }
            st.param = temStr;

            string strWeight = string.Empty;
            if (temp.Length > 2)
            {
                strWeight = temp[2];
            }
            // With no weight field, both weight and selfWeight stay 0, which makes the entry run
            // on every execution.
            if (strWeight != string.Empty)
            {
                string[] weightData = strWeight.Split(TCScriptManager.splitParam);
                if (int.TryParse(weightData[0], out st.weight) == false)
                {
                    return false;
                }
                if (weightData.Length > 1 && int.TryParse(weightData[1], out st.selfWeight) == false)
                {
                    return false;
                }
            }

            m_Scripts.Add(st);


            // Ranges are rebuilt from scratch over the whole list after each add. Example: entries
            // of weight 2 and 3 get [0,2) and [2,5), and totalWeight becomes 5. Self-weighted
            // entries take no slice.
            totalWeight = 0;
            bool hasSelf = false;
            foreach (ScriptStruct temSt in m_Scripts)
            {
                if (temSt.selfWeight != 0)
                {
                    hasSelf = true;
                }
                else
                {
                    temSt.weightMin = totalWeight;
                    totalWeight += temSt.weight;
                    temSt.weightMax = totalWeight;
                }

                // A row may hold shared-pool weights or self-weighted entries but not both. Once a
                // self-weighted entry has been seen, any non-zero pool total fails the row,
                // whichever kind comes first. Weight-0 entries add nothing and are allowed with
                // either kind.
                if (hasSelf && totalWeight != 0)
                {
                    return false;
                }
            }
            return true;
        }

        public void Destory()
        {
            m_Scripts.Clear();
        }

        /// <summary>
        /// Runs the row once for actor and always returns true. One number in [0, totalWeight)
        /// picks at most one pool entry, the first whose range holds it. With ranges [0,2) and
        /// [2,5), a roll of 3 runs only the second. Overwriting rand in the self-weighted branch
        /// does not disturb that pick, because AddScripte refuses rows that contain both kinds.
        /// </summary>
        public bool ExcuteScript(TCActor actor)
        {
            int rand = 0;
            if (totalWeight != 0)
            {
                rand = UnityEngine.Random.Range(0, totalWeight);
            }
            bool hasExcute = false;
            foreach (ScriptStruct temSt in m_Scripts)
            {
                // This check comes first, so an entry with weight 0 runs every time, even if it
                // has a selfWeight.
                if (temSt.weight == 0)
                {
                    temSt.script.Excute(actor,id,temSt.param);
                    continue;
                }
                // Self-weighted entries roll on their own. Weight 1 with selfWeight 4 draws from
                // 0..3 and runs only on 0, a one-in-four chance. Every such entry rolls, so
                // several may fire.
                if (temSt.selfWeight != 0)
                {
                    rand = UnityEngine.Random.Range(0, temSt.selfWeight);
                    if (rand < temSt.weight)
                    {
                        temSt.script.Excute(actor, id, temSt.param);
                    }
                }
                else if (hasExcute == false && temSt.weightMin <= rand && rand < temSt.weightMax)
                {
                    temSt.script.Excute(actor, id, temSt.param);
                    hasExcute = true;
                }
            }
            return true;
        }

        #endregion
    }
    #endregion

    #region public static
    /// <summary>
    /// splitScript separates name, param and weight within an entry; splitParam separates weight
    /// from selfWeight inside the weight field.
    /// </summary>
    public const char splitParam = '|';
    public const char splitScript = ':';
    #endregion


    private bool m_bLoaded = false;
    private Dictionary<string, TCScript> m_ScriptDict = new Dictionary<string, TCScript>();

    /// <summary>
    /// Loaded rows keyed by their id column; rows that failed to parse or repeated an id are
    /// absent.
    /// </summary>
    Dictionary<int, ScriptData> m_ScriptConfigDict = new Dictionary<int, ScriptData>();




    #region constructors
    public TCScriptManager()
    {
         _initialize();
    }
    #endregion

    #region public interface
    public void Initialize()
    {
    }
    #region 初始化
    /// <summary>
    /// m_bLoaded keeps a second call from reading the file again.
    /// </summary>
    private void _initialize()
    {
        if (!m_bLoaded)
        {
            this.m_bLoaded = true;
            LoadConfig();
        }
    }
    #endregion
    /// <summary>
    /// Each data row holds an id, then a comment column that is read and discarded, then any number
    /// of script entries ending at the first empty or missing cell. A row with any bad entry is
    /// dropped whole and logged; it is never partly stored.
    /// </summary>
    private void LoadConfig()
    {
        CsvReader reader = new CsvReader("Config/ScriptConfig", true);
        if (reader.IsCanRead())
        {
            //第一行信息无效,略过
            reader.ReadLine();

            while (reader.IsCanRead())
            {
                ScriptData data = new ScriptData();
                data.scriptManager = this;
                //----读取d[0]为定义名
                int id = reader.ReadInt(-1);
                //注释
                reader.ReadString();
                data.id = id;
                // A repeated id is logged, and the earlier row is kept.
                if (this.m_ScriptConfigDict.ContainsKey(data.id))
                {
                    Debug.LogError("脚本"+data.id+"已经存在");
                    continue;
                }
                string  scriptStr= reader.ReadString();
                while (scriptStr != null && scriptStr != string.Empty)
                {
                    if (!data.AddScripte(scriptStr))
                    {
                        data.Destory();
                        data = null;
                        break;
                    }
                    scriptStr = reader.ReadString();
                }
                if (data != null)
                {
                    this.m_ScriptConfigDict.Add(data.id, data);
                }
                else
                {
                    Debug.LogError("读取脚本："+id+"失败");
                }
                reader.ReadLine();
            }
        }
    }

    public ScriptData GetScriptData(int id)
    {
        if (m_ScriptConfigDict.ContainsKey(id))
        {
            return m_ScriptConfigDict[id];
        }
        return null;
    }

    public bool ExcuteScript(TCActor actor,int scriptId)
    {
        if (m_ScriptConfigDict.ContainsKey(scriptId))
        {
            ScriptData data = m_ScriptConfigDict[scriptId];
            return data.ExcuteScript(actor);
        }
        return false;
    }

    #region 创建脚本
    /// <summary>
    /// Returns the cached instance for name or creates one. Only successful creations are cached,
    /// so an unknown name logs an error and retries reflection on every call, and AddScripte then
    /// rejects its entry.
    /// </summary>
    public TCScript GetScript(string name)
    {
        if (this.m_ScriptDict.ContainsKey(name))
        {
            return this.m_ScriptDict[name];
        }
        TCScript newUI = this.CreateScript(name);
        if (newUI != null)
        {
            this.m_ScriptDict.Add(name, newUI);
        }
        return newUI;
    }
    #endregion

    #endregion

    #region private interface

    /// <summary>
    /// Builds the full type name by prefixing, so the name "Foo" looks up Game.Script.TCScriptFoo.
    /// Type.GetType with a name that carries no assembly searches only the calling assembly and
    /// mscorlib. Activator needs a public parameterless constructor, and a type that is not a
    /// TCScript yields null through the as cast.
    /// </summary>
    private TCScript CreateScript(string name)
    {
        string prefix = "Game.Script.TCScript";
        string typeName = prefix + name;
        Type type = Type.GetType(typeName);
        if (type != null)
        {
            TCScript ss = Activator.CreateInstance(type) as TCScript;
            return ss;
        }
        Debug.LogError("找不到脚本"+typeName);
        return null;
    }

    #endregion
}
