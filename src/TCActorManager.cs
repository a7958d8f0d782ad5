/*
 * Loads actor definitions of several kinds from CSV tables into one id-keyed config dictionary,
 * then builds live actors from those configs and tracks them. Initialize is a coroutine that runs
 * the loaders in sequence, pausing between them, and it must finish before CreateActor or any
 * Get*Config call can find a config. CreateActor picks a builder by cell type, attaches a
 * dialogue, subscribes the manager to the actor's Unlock and Finish actions and stores the actor
 * under its config id. Those callbacks maintain the unlocked-actor dictionary; a finished actor is
 * only queued and is removed later, on the next read of unlockActorList or the next unlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The manager acts as the action listener for each actor it registers, which is how OnActorAction
/// learns of unlocks and finishes.
/// </summary>
public class TCActorManager : Singleton<TCActorManager>, TCActor.IActorAction
{
    public enum CellType
    {
        Monster,
        Task,
        Store,
    }

    /// <summary>
    /// Filled by monsterPrefab on its first successful load.
    /// </summary>
    protected GameObject m_MonsterPrefab;  

    /// <summary>
    /// Every config kind except lottery details goes into this one dictionary, so an id must be
    /// unique across the monster, store, task, easter egg, lottery, pillar and gate tables; a
    /// repeated id makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<int, TCActorConfig> m_ActorConfigDict = new Dictionary<int, TCActorConfig>();

    /// <summary>
    /// Live actors keyed by config id, so at most one stored actor exists per config id; phantasms
    /// are never stored here.
    /// </summary>
    private Dictionary<int, TCActor> m_ActorList = new Dictionary<int, TCActor>();
    public TCActor[] actorList
    {
        // Copies the values into a new array, so callers can loop over the result while actors are
        // created or destroyed.
        get { return m_ActorList.Values.ToArray();  }
    }
    /// <summary>
    /// Actors that reported Unlock, keyed by config id; it can still hold finished actors until
    /// RemoveTempUnlockActionList runs.
    /// </summary>
    private Dictionary<int, TCActor> m_UnlockActorList = new Dictionary<int, TCActor>();
    public Dictionary<int,TCActor> unlockActorList
    {
        get 
        {
            // Flushing the queue first means the caller never sees an actor that has already
            // reported Finish.
            RemoveTempUnlockActionList();
            // Returns the live dictionary rather than a copy, so changes made by a caller alter
            // the manager's state.
            return m_UnlockActorList;    
        }
    }    

    /// <summary>
    /// Finished actors waiting to be taken out of m_UnlockActorList; OnActorAction fills it and
    /// RemoveTempUnlockActionList empties it.
    /// </summary>
    private List<TCActor> m_TempUnlockActorList = new List<TCActor>();    

    /// <summary>
    /// Kept apart from m_ActorConfigDict, so lottery detail ids may coincide with actor ids.
    /// </summary>
    private Dictionary<int,TCLotteryDetailConfig> m_LotteryDetailConfigList = new Dictionary<int,TCLotteryDetailConfig>();
     
    public GameObject monsterPrefab
    {
        get
        {
            // Resources.Load gives null when the asset is absent, so a failed load is tried again
            // on the next access instead of being cached.
            if (m_MonsterPrefab == null)
            {
                m_MonsterPrefab = Resources.Load<GameObject>("Prefab/Cell/Monster");
            }
            return m_MonsterPrefab;
        }
    }

    /// <summary>
    /// Each yield return 0 lets Unity resume the coroutine on a later frame, spreading the seven
    /// table loads over several frames. A repeated id throws from Add and stops the coroutine, so
    /// the tables after it are not loaded.
    /// </summary>
    public IEnumerator Initialize()
    {        
        LoadMonsterConfig();
        yield return 0;

        LoadStoreConfig();
        yield return 0;

        LoadTaskConfig();
        yield return 0;

        LoadEasterEggConfig();
        yield return 0;

        LoadLotteryConfig();
        yield return 0;

        LoadPillarConfig();
        yield return 0;

        LoadGateConfig();        
    }
    
    private void LoadMonsterConfig ()
    {
        CsvReader reader = new CsvReader("Config/Actor/Monster.csv", true);
        if (reader.IsCanRead())
        {
            // The two ReadLine calls step past the two leading rows so the loop starts on data;
            // the ReadLine at the end of each pass moves on to the next row.
            reader.ReadLine();

            reader.ReadLine();

            while (reader.IsCanRead())
            {
                TCMonsterConfig monsterCnfg = new TCMonsterConfig();
                monsterCnfg.id = reader.ReadInt(-1);
                monsterCnfg.name = reader.ReadString();
                monsterCnfg.icon = reader.ReadInt(0);
                monsterCnfg.sound = reader.ReadInt(0);
                monsterCnfg.desc = reader.ReadString();
                monsterCnfg.monsterType = (TCMonsterConfig.MonsterType)reader.ReadInt(3);
                monsterCnfg.level = reader.ReadInt(-1);
                monsterCnfg.hp = reader.ReadInt(-1);
                monsterCnfg.atk = reader.ReadInt(-1);
                monsterCnfg.def = reader.ReadInt(-1);
                monsterCnfg.regen = reader.ReadInt(-1);
                monsterCnfg.exp = reader.ReadInt(-1);
                monsterCnfg.gold = reader.ReadInt(-1);
                monsterCnfg.aiScript = reader.ReadString();
                monsterCnfg.initBuffId = reader.ReadString();
                monsterCnfg.dialogue = reader.ReadString();
                // Any nonzero number sets unlockBySkill, while showAward needs exactly 1, so a
                // cell holding 2 gives true for the first and false for the second.
                monsterCnfg.unlockBySkill = reader.ReadInt(0) == 0 ? false : true;
                monsterCnfg.unknownCondition = reader.ReadString();
                monsterCnfg.unlockCondition = reader.ReadString();
                monsterCnfg.showAward = reader.ReadInt(1) == 1 ? true : false;
                monsterCnfg.award = reader.ReadString();

                // The error is only logged; the Add below still runs and throws on the repeated
                // key, which ends the load.
                if (m_ActorConfigDict.ContainsKey(monsterCnfg.id))
                {
                    Debug.LogError(monsterCnfg.id + "已存在");
                }
                m_ActorConfigDict.Add(monsterCnfg.id, monsterCnfg);

                reader.ReadLine();
            }
        }
    }

    private void LoadStoreConfig()
    {
        CsvReader reader = new CsvReader("Config/Actor/Store.csv", true);
        if (reader.IsCanRead())
        {
            reader.ReadLine();

            reader.ReadLine();

            while (reader.IsCanRead())
            {
                // Rows flagged by IsDescription are skipped, but the ReadLine below still runs, so
                // the loop keeps advancing.
                if (!reader.IsDescription())
                {
                    TCStoreConfig storeConfig = new TCStoreConfig();
                    storeConfig.id = reader.ReadInt(-1);
                    storeConfig.name = reader.ReadString();
                    storeConfig.icon = reader.ReadInt(-1);
                    storeConfig.sound = reader.ReadInt(-1);
                    storeConfig.desc = reader.ReadString();
                    storeConfig.scriptId = reader.ReadInt(-1);
                    storeConfig.gold = reader.ReadInt(-1);
                    storeConfig.maxLevel = reader.ReadInt(-1);
                    storeConfig.unlockBySkill = reader.ReadInt(0) == 0 ? false : true;
                    storeConfig.unknownCondition = reader.ReadString();
                    storeConfig.unlockCondition = reader.ReadString();
                    storeConfig.showAward = reader.ReadInt(1) == 1 ? true : false;
                    storeConfig.award = reader.ReadString();
                    storeConfig.dialogue = reader.ReadString();

                    if (m_ActorConfigDict.ContainsKey(storeConfig.id))
                    {
                        Debug.LogError(storeConfig.id + "已存在");
                    }
                    m_ActorConfigDict.Add(storeConfig.id, storeConfig);
                }
                reader.ReadLine();
            }
        }
    }

    private void LoadTaskConfig()
    {
        CsvReader reader = new CsvReader("Config/Actor/Task.csv", true);
        if (reader.IsCanRead())
        {
            reader.ReadLine();

            reader.ReadLine();

            while (reader.IsCanRead())
            {
                if (!reader.IsDescription())
                {
                    TCTaskConfig taskConfig = new TCTaskConfig();
                    taskConfig.id = reader.ReadInt(-1);
                    taskConfig.name = reader.ReadString();
                    taskConfig.icon = reader.ReadInt(-1);
                    taskConfig.sound = reader.ReadInt(-1);
                    taskConfig.desc = reader.ReadString();
                    taskConfig.sta = reader.ReadInt(-1);
                    taskConfig.progress = reader.ReadInt(-1);
                    taskConfig.goldMin = reader.ReadInt(-1);
                    taskConfig.goldMax = reader.ReadInt(-1);
                    taskConfig.expMin = reader.ReadInt(-1);
                    taskConfig.expMax = reader.ReadInt(-1);
                    taskConfig.unlockBySkill = reader.ReadInt(0) == 0 ? false : true;
                    taskConfig.unknownCondition = reader.ReadString();
                    taskConfig.unlockCondition = reader.ReadString();
                    taskConfig.areaId = reader.ReadInt(-1);
                    taskConfig.showAward = reader.ReadInt(1) == 1 ? true : false;
                    taskConfig.award = reader.ReadString();
                    taskConfig.dialogue = reader.ReadString();

                    if (m_ActorConfigDict.ContainsKey(taskConfig.id))
                    {
                        Debug.LogError(taskConfig.id + "已存在");
                    }
                    m_ActorConfigDict.Add(taskConfig.id, taskConfig);
                }
                reader.ReadLine();
            }
        }
    }

    private void LoadEasterEggConfig()
    {
        CsvReader reader = new CsvReader("Config/Actor/EasterEgg.csv", true);
        if (reader.IsCanRead())
        {
            reader.ReadLine();

            reader.ReadLine();

            while (reader.IsCanRead())
            {
                if (!reader.IsDescription())
                {
                    TCEasterEggConfig eggConfig = new TCEasterEggConfig();
                    eggConfig.id = reader.ReadInt(-1);
                    eggConfig.name = reader.ReadString();
                    eggConfig.icon = reader.ReadInt(0);
                    eggConfig.replaceIcon = reader.ReadInt(0);
                    eggConfig.sound = reader.ReadInt(0);
                    eggConfig.desc = reader.ReadString();
                    eggConfig.unknownCondition = reader.ReadString();
                    eggConfig.unlockBySkill = reader.ReadInt(0) == 0 ? false : true;
                    eggConfig.unlockCondition = reader.ReadString();
                    // manualInvalid and mulTrigger need exactly 1, whereas unlockBySkill accepts
                    // any nonzero value.
                    eggConfig.manualInvalid = reader.ReadInt(0) == 1 ? true : false;
                    eggConfig.showAward = reader.ReadInt(1) == 1 ? true : false;
                    eggConfig.award = reader.ReadString();
                    eggConfig.mulTrigger = reader.ReadInt(0) == 1 ? true : false;
                    eggConfig.dialogue = reader.ReadString();
                    eggConfig.awardCondition = reader.ReadString();

                    if (m_ActorConfigDict.ContainsKey(eggConfig.id))
                    {
                        Debug.LogError(eggConfig.id + "已存在");
                    }
                    m_ActorConfigDict.Add(eggConfig.id, eggConfig);
                }
                reader.ReadLine();
            }
        }
    }

    private void LoadLotteryConfig()
    {
        CsvReader reader = new CsvReader("Config/Actor/Lottery.csv", true);
        if (reader.IsCanRead())
        {
            reader.ReadLine();

            reader.ReadLine();

            while (reader.IsCanRead())
            {
                TCLotteryConfig lotteryConfig = new TCLotteryConfig();
                lotteryConfig.id = reader.ReadInt(-1);
                lotteryConfig.name = reader.ReadString();
                lotteryConfig.icon = reader.ReadInt(-1);
                lotteryConfig.sound = reader.ReadInt(-1);
                lotteryConfig.desc = reader.ReadString();
                // In this table, unlockBySkill is true only for exactly 1, so a cell holding 2
                // reads as false here but as true in the other tables.
                lotteryConfig.unlockBySkill = reader.ReadInt(1) == 1 ? true : false;
                lotteryConfig.unknownCondition = reader.ReadString();
                lotteryConfig.unlockCondition = reader.ReadString();
                lotteryConfig.showAward = reader.ReadInt(1) == 1 ? true : false;
                lotteryConfig.award = reader.ReadString();
                lotteryConfig.dialogue = reader.ReadString();
                lotteryConfig.invalidCondition = reader.ReadString();

                // The remaining columns of the row are passed to ParseScript one at a time while
                // the reader reports more data; any column it turns into null is left out of
                // detailList.
                while (reader.IsCanRead())
                {
                    TCLotteryConfig.LotteryDetailData data = lotteryConfig.ParseScript(reader.ReadString());
                    if (data != null)
                    {
                        lotteryConfig.detailList.Add(data);
                    }                    
                }

                // There is no duplicate check here, so a repeated id throws from Add without a
                // logged message.
                m_ActorConfigDict.Add(lotteryConfig.id, lotteryConfig);
                reader.ReadLine();
            }
        }

        reader = new CsvReader("Config/Actor/LotteryDetail.csv", true);
        if (reader.IsCanRead())
        {
            reader.ReadLine();

            reader.ReadLine();

            while (reader.IsCanRead())
            {
                TCLotteryDetailConfig lotteryDetailConfig = new TCLotteryDetailConfig();
                lotteryDetailConfig.id = reader.ReadInt(-1);
                lotteryDetailConfig.spendGold = reader.ReadInt(-1);
                // Each detail row is read as exactly eight script columns after the id and gold;
                // null results are dropped, so scriptList can hold fewer than eight entries.
                for (int i = 0; i < 8; i++)
                {
                    TCLotteryDetailConfig.ScriptData data = lotteryDetailConfig.ParseScript(reader.ReadString());
                    if (data != null)
                    {
                        lotteryDetailConfig.scriptList.Add(data);
                    }
                }
                m_LotteryDetailConfigList.Add(lotteryDetailConfig.id, lotteryDetailConfig);
                reader.ReadLine();
            }
        }
    }

    private void LoadPillarConfig()
    {
        CsvReader reader = new CsvReader("Config/Actor/Pillar.csv", true);
        if (reader.IsCanRead())
        {
            reader.ReadLine();

            reader.ReadLine();

            while (reader.IsCanRead())
            {
                TCPillarConfig pillarConfig = new TCPillarConfig();
                pillarConfig.id = reader.ReadInt(-1);
                pillarConfig.name = reader.ReadString();
                pillarConfig.icon = reader.ReadInt(0);
                pillarConfig.activeSelectIcon = reader.ReadInt(0);
                pillarConfig.activeUnselectIcon = reader.ReadInt(0);
                pillarConfig.sound = reader.ReadInt(0);
                pillarConfig.desc = reader.ReadString();
                pillarConfig.unknownCondition = reader.ReadString();
                pillarConfig.unlockBySkill = reader.ReadInt(0) == 0 ? false : true;
                pillarConfig.unlockCondition = reader.ReadString();
                pillarConfig.showAward = reader.ReadInt(1) == 1 ? true : false;
                pillarConfig.award = reader.ReadString();
                pillarConfig.dialogue = reader.ReadString();
                pillarConfig.activeCondition = reader.ReadString();
                pillarConfig.processScript = reader.ReadString();

                if (m_ActorConfigDict.ContainsKey(pillarConfig.id))
                {
                    Debug.LogError(pillarConfig.id + "已存在");
                }
                m_ActorConfigDict.Add(pillarConfig.id, pillarConfig);

                reader.ReadLine();
            }
        }
    }

    private void LoadGateConfig()
    {
        CsvReader reader = new CsvReader("Config/Actor/Gate.csv", true);
        if (reader.IsCanRead())
        {
            reader.ReadLine();

            reader.ReadLine();

            while (reader.IsCanRead())
            {
                TCGateConfig gateConfig = new TCGateConfig();
                gateConfig.id = reader.ReadInt(-1);
                gateConfig.name = reader.ReadString();
                gateConfig.icon = reader.ReadInt(0);
                gateConfig.sound = reader.ReadInt(0);
                gateConfig.desc = reader.ReadString();
                gateConfig.unknownCondition = reader.ReadString();
                gateConfig.unlockBySkill = reader.ReadInt(0) == 0 ? false : true;
                gateConfig.unlockCondition = reader.ReadString();
                gateConfig.roomId = reader.ReadInt(-1);

                if (m_ActorConfigDict.ContainsKey(gateConfig.id))
                {
                    Debug.LogError(gateConfig.id + "已存在");
                }
                m_ActorConfigDict.Add(gateConfig.id, gateConfig);

                reader.ReadLine();
            }
        }
    }

    public TCActorConfig GetActorConfig(int id)
    {                
        // An unknown id gives null instead of an exception.
        if (m_ActorConfigDict.ContainsKey(id))
        {
            return m_ActorConfigDict[id];
        }
        return null;
    }

    public TCMonsterConfig GetMonsterConfig(int id)
    {
        TCActorConfig config = GetActorConfig(id);
        if (config != null)
        {
            // The as cast gives null when the id belongs to another kind. For example, a store id
            // passed here returns null, and the typed getters below behave the same way.
            return config as TCMonsterConfig;
        }
        return null;
    }

    public TCTaskConfig GetTaskConfig(int id)
    {
        TCActorConfig config = GetActorConfig(id);
        if (config != null)
        {
            return config as TCTaskConfig;
        }
        return null;
    }

    public TCStoreConfig GetStoreConfig(int id)
    {
        TCActorConfig config = GetActorConfig(id);
        if (config != null)
        {
            return config as TCStoreConfig;
        }
        return null;
    }

    public TCEasterEggConfig GetEasterEggConfig(int id)
    {
        TCActorConfig config = GetActorConfig(id);
        if (config != null)
        {
            return config as TCEasterEggConfig;
        }
        return null;
    }

    public TCLotteryConfig GetLotteryConfig(int id)
    {
        TCActorConfig config = GetActorConfig(id);
        if (config != null)
        {
            return config as TCLotteryConfig;
        }
        return null;
    }    

    public TCPillarConfig GetPillarConfig(int id)
    {
        TCActorConfig config = GetActorConfig(id);
        if (config != null)
        {
            return config as TCPillarConfig;
        }
        return null;
    }

    public TCGateConfig GetGateConfig(int id)
    {
        TCActorConfig config = GetActorConfig(id);
        if (config != null)
        {
            return config as TCGateConfig;
        }
        return null;
    }
    
    public TCLotteryDetailConfig GetLotteryDetailConfig(int id)
    {
        // Searches only the lottery detail table, so an actor id is not found here unless a detail
        // row uses the same number.
        if (m_LotteryDetailConfigList.ContainsKey(id))
        {
            return m_LotteryDetailConfigList[id];
        }
        return null;
    }
       

    public void DestroyActor(TCActor actor)
    {
        if (actor != null)
        {
            // Unsubscribing means the destroyed actor can no longer change the unlock lists; any
            // entry it already made in m_UnlockActorList stays in place.
            actor.UnregisterActionListener(this);
            actor.Destory();
            // A phantasm is not in m_ActorList; removing its id would drop the monster it copies.
            if (!actor.phantasm)
            {
                m_ActorList.Remove(actor.config.id);
            }
        }
    }

    public IEnumerator DestroyAllActor()
    {
        // The enumerator stays live across each yield, so no actor may be created or destroyed
        // until this finishes, or the dictionary throws on the next step. Unlike DestroyActor,
        // this loop does not unregister listeners.
        foreach (TCActor actor in m_ActorList.Values)
        {
            actor.Destory();
            yield return 0;
        }
        // Clearing only after the loop is what keeps the enumeration above valid.
        m_ActorList.Clear();
        m_UnlockActorList.Clear();
        // Empties the pending-finish queue; because m_UnlockActorList is already cleared, its
        // removals have no effect.
        RemoveTempUnlockActionList();
    }

    private TCMonster CreateMonsterById(int id, bool bIsPha = false)
    {
        TCMonsterConfig mConfig = GetMonsterConfig(id);
        if (mConfig != null)
        {
            TCMonster monster = new TCMonster(mConfig);
            monster.phantasm = bIsPha;
            // A phantasm never receives an AI controller, and neither does a monster whose AI
            // script is empty.
            if (mConfig.aiScript != null && mConfig.aiScript != string.Empty && !bIsPha)
            {
                TCMonsterAI aiController = CreateMonsterAI(monster, mConfig.aiScript);
                if (aiController != null)
                {
                    monster.CreateAIController(aiController, false);
                }
            }
            return monster;
        }
        return null;
    }

     public TCMonsterAI CreateMonsterAI(TCMonster monster, string atScript)
    {
        // The script takes the form "TypeName:param"; for example, "FooAI:3" builds FooAI with
        // param "3". Without a colon, param stays empty, and any text after a second colon is
        // ignored. A name Type.GetType cannot resolve gives null, and Activator.CreateInstance
        // then throws.
        Type type = Type.GetType(atScript.Split(':')[0]);
        string param = string.Empty;
        string[] args = atScript.Split(':');
        if (args.Length > 1)
        {
            param = args[1];
        }        
        // The type needs a constructor taking (TCMonster, string); the as cast gives null if the
        // type is not a TCMonsterAI, and CreateMonsterById then skips the controller.
        TCMonsterAI aiCreator = Activator.CreateInstance(type, new object[] { monster, param }) as TCMonsterAI;
        return aiCreator;
    }

    private TCTask CreateTaskById(int id)
    {
        TCTaskConfig taskCnfg = GetTaskConfig(id);
        if (taskCnfg != null)
        {
            return new TCTask(taskCnfg);
        }
        return null;
    }

    private TCEasterEgg CreateEasterEggById(int id)
    {
        TCEasterEggConfig eggCnfg = GetEasterEggConfig(id);
        if (eggCnfg != null)
        {
            return new TCEasterEgg(eggCnfg);
        }
        return null;
    }

    private TCStore CreateStoreById(int id)
    {
        TCStoreConfig storeCnfg = GetStoreConfig(id);
        if (storeCnfg != null)
        {
            return new TCStore(storeCnfg);
        }
        return null;
    }

    private TCEmpty CreateEmptyById(int id)
    {
        // There is no table lookup, so any id yields an empty actor whose config carries only that
        // id.
        return new TCEmpty(new TCEmptyConfig() { id = id });
    }

    private TCLottery CreateLottery(int id)
    {
        TCLotteryConfig lotteryCnfg = GetLotteryConfig(id);
        if (lotteryCnfg != null)
        {
            return new TCLottery(lotteryCnfg);
        }
        return null;
    }

    private TCPillar CreatePillarById(int id)
    {
        TCPillarConfig pillarCnfg = GetPillarConfig(id);
        if (pillarCnfg != null)
        {
            return new TCPillar(pillarCnfg);
        }
        return null;
    }

    private TCGate CreateGateById(int id)
    {
        TCGateConfig gateCnfg = GetGateConfig(id);
        if (gateCnfg != null)
        {
            return new TCGate(gateCnfg);
        }
        return null;
    }

    /// <summary>
    /// Switches on TCCell.CellType, not on the nested CellType enum above; a type with no case
    /// leaves actor null, and the error is logged below.
    /// </summary>
    public TCActor CreateActor(int id, TCCell.CellType type = TCCell.CellType.Monster)
    {
        TCActor actor = null;
        // The check uses the id argument while storage uses actor.config.id; these match because
        // each config is filed under its own id and the empty config is given this id.
        if (m_ActorList.ContainsKey(id))
        {
            Debug.LogError("创建" + id + "失败，该对象已经存在");
            return null;
        }
        switch (type)
        { 
            case TCCell.CellType.Monster:
                actor = CreateMonsterById(id);
                break;
            case TCCell.CellType.Store:
                actor = CreateStoreById(id);
                break;
            case TCCell.CellType.Task: 
                actor = CreateTaskById(id);
                break;
            case TCCell.CellType.EasterEgg:
                actor = CreateEasterEggById(id);
                break;
            case TCCell.CellType.Empty:
                actor = CreateEmptyById(id);                
                break;            
            case TCCell.CellType.Lottery:
                actor = CreateLottery(id);
                break;
            case TCCell.CellType.Pillar:
                actor = CreatePillarById(id);
                break;            
            case TCCell.CellType.Gate:
                actor = CreateGateById(id);
                break;
            default:
                break;
        }
        // Empty actors get no dialogue; any other actor keeps none when CreateDialogue returns
        // null.
        if(actor != null && type != TCCell.CellType.Empty)
        {
            TCActorDialogue dialogue = Singleton<TCActorDialogueManager>.Instance.CreateDialogue(actor);
            if (dialogue != null)
            {
                actor.SetDialogue(dialogue);
            }
        }
        if (actor == null)
        {
            Debug.LogError("创建对象：" + id + "出错！");
        }
        else
        {
            // Registering for both actions is what feeds OnActorAction and therefore the unlock
            // lists.
            actor.RegisterActionListener(TCActor.ActionType.Unlock, this);
            actor.RegisterActionListener(TCActor.ActionType.Finish, this);
            // This Add cannot collide, because of the ContainsKey check at the top.
            m_ActorList.Add(actor.config.id, actor);
        }
        return actor;
    }

    /// <summary>
    /// Builds through Instance, which is this manager. The phantasm replaces the cell's current
    /// actor, which stays in m_ActorList. The phantasm itself is not stored and is subscribed only
    /// to Unlock, so a Finish from it never queues a removal.
    /// </summary>
    public TCMonster CreatePhantasm(TCMonster actor, TCCell cell)
    {
        TCMonster monster = TCActorManager.Instance.CreateMonsterById(actor.config.id, true);
        cell.DetachActor();
        cell.AttachActor(monster);
        monster.Initialize(true,true);
        monster.RegisterActionListener(TCActor.ActionType.Unlock, this);
        return monster;
    }

    public TCActor GetActorByConfigId(int actorId)
    {
        // A linear scan over the stored actors that skips phantasms.
        foreach (TCActor actor in m_ActorList.Values)
        {
            if(actor != null && actor.config.id == actorId && !actor.phantasm)
            {
                return actor;
            }
        }
        return null;
    }

    public bool ActorIsExists(TCActor actor)
    {
        // ContainsValue walks every stored actor, so its cost grows with the count; a phantasm
        // gives false because it is never stored.
        if (actor != null && m_ActorList.ContainsValue(actor))
        {
            return true;
        }
        return false;
    }

    public bool ActorIsExists(int actorId)
    {
        // True only when a non-phantasm actor with this config id is stored.
        return ActorIsExists(GetActorByConfigId(actorId));
    }

    public void OnActorAction(TCActor actor, TCActor.ActionType type)
    {
        if(type == TCActor.ActionType.Unlock)
        {
            // Flushing first matters when an actor finishes and then unlocks again. For example,
            // actor 5 is queued, this removal runs, and then 5 is re-added and stays, instead of
            // being dropped by a later flush.
            RemoveTempUnlockActionList();
            // If an entry with this id already exists, that first actor is kept and the new one is
            // not stored.
            if (!m_UnlockActorList.ContainsKey(actor.config.id))
            {
                m_UnlockActorList.Add(actor.config.id, actor);
            }
        }
        else if (type == TCActor.ActionType.Finish)
        {
            // Removal is deferred: the actor remains in m_UnlockActorList until the next read of
            // unlockActorList, the next Unlock event or DestroyAllActor.
            if (!m_TempUnlockActorList.Contains(actor))
            {
                m_TempUnlockActorList.Add(actor);
            }
        }
    }

    private void RemoveTempUnlockActionList()
    {
        foreach (TCActor actor in m_TempUnlockActorList)
        {
            // Removes by config id, so whichever actor currently holds that id is dropped;
            // Dictionary.Remove ignores a key that is missing.
            m_UnlockActorList.Remove(actor.config.id);
        }
        // Clearing the queue ensures each queued actor is removed only once.
        m_TempUnlockActorList.Clear();
    }
}
