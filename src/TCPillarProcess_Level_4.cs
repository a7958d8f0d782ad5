/*
 * Drives the level's pillar puzzle in two stages. In Stage_1 each click on a pillar adds or
 * removes that subclass's buff on its listed monsters. After the static SwitchStage call, each
 * Stage_2 click draws a line from the previously chosen pillar. Once three or more pillars are
 * chosen, clicking the first one again compares the traced path with the shape table read from
 * config. A match invokes that shape's static handler on the boss by reflection; a miss ends the
 * attempt. Either outcome resets every instance. Selection, lines, boss, shape table and the
 * instance registry are static, so all pillar instances share one puzzle.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Game.UI;
using Random=UnityEngine.Random;

public class TCPillarProcess_Level_4 : TCPillarProcess
{
    /// <summary>
    /// 图腾精灵id
    /// </summary>
    private static int m_MagicSpriteId = 0;
    /// <summary>
    /// Each holds a draw offset in 0..2: darkIndex = seek1 - 5 and lightIndex = seek2 - 8,
    /// refreshed every time the shape table is loaded.
    /// </summary>
    public static int darkIndex = 0; //动态索引
    public static int lightIndex = 0; //动态索引

    /// <summary>
    /// 刷怪神像（魔气核心）
    /// </summary>
    private static TCMonster m_Boss;

    /// <summary>
    /// Circle shown on this pillar's cell in Stage_2; CreateMagicCircle creates it on first use and
    /// reuses it after it is closed.
    /// </summary>
    protected TCMagicCircle m_MagicCircle;

    /// <summary>
    /// Starts as Stage_1, the enum's default value, and only SwitchToStage2 changes it.
    /// </summary>
    protected Stage m_Stage;

    /// <summary>
    /// Buff set by each subclass constructor and toggled on the listed monsters in Stage_1.
    /// </summary>
    protected int m_TargetBuffId;

    //连接雷柱的魔法线
    private static List<TCMagicCircleLine> m_RaserList = new List<TCMagicCircleLine>();

    //被选中的雷柱id
    protected static List<int> selectIdList = new List<int>();

    //所有实例列表
    protected static List<TCPillarProcess_Level_4> allProcess = new List<TCPillarProcess_Level_4>();

    protected List<int> m_TargetMonsterIdList = new List<int>();

    //当前选中的图腾数据
    protected static MotifData curSelecMotifData;

    /// <summary>
    /// Shape table shared by all instances. Null means it must be loaded, which happens on the next
    /// construction after OnDestroy clears it.
    /// </summary>
    protected static List<MotifData> m_MotifDataList;

    /// <summary>
    /// Loads the shape table only when it is absent, so the random element draw happens once per
    /// load, not once per pillar. Every new instance also clears the shared selection and joins
    /// allProcess, which the static helpers iterate.
    /// </summary>
    public TCPillarProcess_Level_4(TCPillar pillar)
        : base(pillar)
    {
        //读取图腾形式配置
        if (m_MotifDataList == null)
        {
            LoadPillarShapesConfig();
        }

        selectIdList.Clear();

        allProcess.Add(this);
    }

    /// <summary>
    /// Each record is read as id, name and handler name, then pillar positions until IsCanRead
    /// turns false. Non-positive positions, including the -1 default, are dropped. GetMethod finds
    /// public methods only, so the handler name must match one of the public static handlers below,
    /// or the handle is null.
    /// </summary>
    private void LoadPillarShapesConfig()
    {
        var classType = typeof (TCPillarProcess_Level_4);
        List<MotifData> tmpMotifDataList = new List<MotifData>();

        CsvReader reader = new CsvReader("Config/Actor/PillarShapes", true);
        if (reader.IsCanRead())
        {
            // Two ReadLine calls come before the first record; another ReadLine closes each record
            // at the bottom of the loop.
            reader.ReadLine();
            reader.ReadLine();
            while (reader.IsCanRead())
            {
                var motifData = new MotifData();
                motifData.id = reader.ReadInt(-1);
                motifData.name = reader.ReadString(null);
                var processFunName = reader.ReadString(null);
                motifData.motifProcessHandle = classType.GetMethod(processFunName);
                while (reader.IsCanRead())
                {
                    var pillarId = reader.ReadInt(-1);
                    if (pillarId > 0)
                    {
                        motifData.pillarIdList.Add(pillarId);
                    }
                }
                tmpMotifDataList.Add(motifData);
                reader.ReadLine();
            }
        }

        // Random.Range on ints excludes its upper bound, so seek1 is 5, 6 or 7 and seek2 is 8, 9
        // or 10.
        int seek1 = Random.Range(5, 8);
        int seek2 = Random.Range(8, 11);

        // From ids 5..7 only the record equal to seek1 survives, and from ids 8..10 only seek2;
        // every other id is kept. E.g. seek1 = 6 and seek2 = 9 keep 6 and 9 and drop 5, 7, 8 and
        // 10.
        m_MotifDataList = new List<MotifData>();
        foreach (var motifData in tmpMotifDataList)
        {
            if (motifData.id >= 5 && motifData.id <= 7)
            {
                if (motifData.id == seek1)
                {
                    m_MotifDataList.Add(motifData);
                }
            }
            else if (motifData.id >= 8 && motifData.id <= 10)
            {
                if (motifData.id == seek2)
                {
                    m_MotifDataList.Add(motifData);
                }
            }
            else
            {
                m_MotifDataList.Add(motifData);
            }
        }
        tmpMotifDataList.Clear();
        tmpMotifDataList = null;

        // 动态索引
        lightIndex = seek2 - 8;	
        darkIndex = seek1 - 5;	
        
        // 图腾精灵预设
        InitSpriteList(seek1, seek2);

    }

    /// <summary>
    /// 初始化精灵
    /// </summary>
    /// <param name="seek1"></param>
    /// <param name="seek2"></param>
    private static void InitSpriteList(int seek1, int seek2)
    {
        // A pair outside 5..7 by 8..10 matches no branch and leaves the previous sprite id
        // unchanged.
        if (seek1 == 5)
        {
            switch (seek2)
            {
                case 8: // 暗火
                    m_MagicSpriteId = 10127;
                    break;
                case 9: // 暗水
                    m_MagicSpriteId = 10120;
                    break;
                case 10: // 暗雷
                    m_MagicSpriteId = 10128;
                    break;
                default:
                    break;
            }
        }
        else if (seek1 == 6)
        {
            switch (seek2)
            {
                case 8: // 土火
                    m_MagicSpriteId = 10124;
                    break;
                case 9: // 土水
                    m_MagicSpriteId = 10125;
                    break;
                case 10: // 土雷
                    m_MagicSpriteId = 10126;
                    break;
                default:
                    break;
            }
        }
        else if (seek1 == 7)
        {
            switch (seek2)
            {
                case 8: // 风火
                    m_MagicSpriteId = 10123;
                    break;
                case 9: // 风水
                    m_MagicSpriteId = 10122;
                    break;
                case 10: // 风雷
                    m_MagicSpriteId = 10121;
                    break;
                default:
                    break;
            }
        }
    }

    public static int magicSpriteId
    {
        get
        {
            return m_MagicSpriteId;
        }
    }

    /// <summary>
    /// Turns a pillar's actor config id into a shape position 1..6. The current level's bVertical
    /// and bHorizontal flags mirror the mapping, so one shape table serves every layout. Any other
    /// id gives 0, which no shape contains because the loader drops non-positive positions. E.g.
    /// 103119 gives 3 with bVertical true and bHorizontal false, and 2 with both false. Ids 103118
    /// and 103121 depend only on bVertical.
    /// </summary>
    public int ActorIdToPillarId(int num)
    {
        bool bVertical = Singleton<TCChapterManager>.Instance.curChapter.curLevel.bVertical;
        bool bHorizontal = Singleton<TCChapterManager>.Instance.curChapter.curLevel.bHorizontal;
        int pillarId = 0;

        switch (num)
        {
            case 103118:
                if (bVertical)
                {
                    pillarId = 4;
                }
                else
                {
                    pillarId = 1;
                }
                break;
            case 103119:
                if (bVertical)
                {
                    if (bHorizontal)
                    {
                        pillarId = 5;
                    }
                    else
                    {
                        pillarId = 3;
                    }
                }
                else
                {
                    if (bHorizontal)
                    {
                        pillarId = 6;
                    }
                    else
                    {
                        pillarId = 2;
                    }
                }
                break;
            case 103120:
                if (bVertical)
                {
                    if (bHorizontal)
                    {
                        pillarId = 6;
                    }
                    else
                    {
                        pillarId = 2;
                    }
                }
                else
                {
                    if (bHorizontal)
                    {
                        pillarId = 5;
                    }
                    else
                    {
                        pillarId = 3;
                    }
                }
                break;
            case 103121:
                if (bVertical)
                {
                    pillarId = 1;
                }
                else
                {
                    pillarId = 4;
                }
                break;
            case 103122:
                if (bVertical)
                {
                    if (bHorizontal)
                    {
                        pillarId = 2;
                    }
                    else
                    {
                        pillarId = 6;
                    }
                }
                else
                {
                    if (bHorizontal)
                    {
                        pillarId = 3;
                    }
                    else
                    {
                        pillarId = 5;
                    }
                }
                break;
            case 103123:
                if (bVertical)
                {
                    if (bHorizontal)
                    {
                        pillarId = 3;
                    }
                    else
                    {
                        pillarId = 5;
                    }
                }
                else
                {
                    if (bHorizontal)
                    {
                        pillarId = 2;
                    }
                    else
                    {
                        pillarId = 6;
                    }
                }
                break;
            default:
                break;
        }


        return pillarId;

    }

    /// <summary>
    /// Clearing the static table and boss here affects every instance. The next constructor reloads
    /// the table and redraws the elements, and OnActivePillar looks the boss up again.
    /// </summary>
    public override void OnDestroy()
    {
        if (m_MotifDataList != null)
        {
            m_MotifDataList.Clear();
            m_MotifDataList = null;
        }
        allProcess.Remove(this);
        m_Boss = null;
        if (m_MagicCircle != null)
        {
            DestroyMagicCircle();
        }
        base.OnDestroy();
    }

    public override void OnSwitchStatus()
    {
    }
    public override void OnClick()
    {
        if (m_Stage == Stage.Stage_1)
        {
            ProcessStage1();
        }
        else
        {
            ProcessStage2();
        }

        if (pillar.pillarStatus == TCPillar.PillarStatus.ActiveSelect && pillar.cell != null)
        {
            pillar.cell.audioSource.Play(Singleton<TCAudioManager>.Instance.GetOtherAudio("magicCircleActive"));
        }
    }

    /// <summary>
    /// ActiveSelect gives each listed monster that exists a fresh instance of m_TargetBuffId, and
    /// ActiveUnselect removes that buff id from each. Any other status does nothing.
    /// </summary>
    protected void ProcessStage1()
    {
        if (pillarStatus == TCPillar.PillarStatus.ActiveSelect)
        {
            foreach (int monsterId in m_TargetMonsterIdList)
            {
                TCMonster monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(monsterId) as TCMonster;
                if (monster != null)
                {
                    TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(m_TargetBuffId);
                    Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monster, buff);
                }
            }
        }
        else if (pillarStatus == TCPillar.PillarStatus.ActiveUnselect)
        {
            foreach (int monsterId in m_TargetMonsterIdList)
            {
                TCMonster monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(monsterId) as TCMonster;
                if (monster != null)
                {
                    Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, m_TargetBuffId, true);

                }
            }
        }
    }

    /// <summary>
    /// A click on an unchosen pillar opens its circle and appends its id. A click on a chosen
    /// pillar ends the attempt. CheckMatch runs only when that pillar is the first of three or more
    /// chosen. A repeat click on any other chosen pillar, or on the first with fewer than three
    /// chosen, leaves curSelecMotifData null, so the attempt fails. Both outcomes lock every pillar
    /// until the flash callback resets the puzzle.
    /// </summary>
    protected void ProcessStage2()
    {
        // The line runs from the last chosen pillar to this one, so a closing click also draws the
        // edge back to the start.
        CreateRaser();

        if (selectIdList.Contains(pillar.config.id))
        {
            if (selectIdList.Count > 2 && selectIdList[0] == pillar.config.id)
            {
                curSelecMotifData = CheckMatch();
            }

            ActiveAllMagicCircle(true);

            if (curSelecMotifData != null)
            {
                LockAllPillar();

                // The picture sprite follows the matched handler's method name; any name not
                // listed keeps Dark.
                TCMagicCirclePicture.SpriteType spriteType = TCMagicCirclePicture.SpriteType.Dark;

                if (curSelecMotifData.motifProcessHandle.Name == "Wind")
                {
                    spriteType = TCMagicCirclePicture.SpriteType.Wind;
                }
                else if (curSelecMotifData.motifProcessHandle.Name == "Fire")
                {
                    spriteType = TCMagicCirclePicture.SpriteType.Fire;
                }
                else if (curSelecMotifData.motifProcessHandle.Name == "Water")
                {
                    spriteType = TCMagicCirclePicture.SpriteType.Water;
                }
                else if (curSelecMotifData.motifProcessHandle.Name == "Earth")
                {
                    spriteType = TCMagicCirclePicture.SpriteType.Earth;
                }
                else if (curSelecMotifData.motifProcessHandle.Name == "Invincible")
                {
                    spriteType = TCMagicCirclePicture.SpriteType.Light;
                }
                else if (curSelecMotifData.motifProcessHandle.Name == "Unblocking")
                {
                    spriteType = TCMagicCirclePicture.SpriteType.Dark;
                }

                // The picture goes at the boss actor's cell position, shifted right by half the
                // cell width and down by half its height. Nothing is shown if that actor is
                // absent.
                int actorId = 103117;
                TCMonster monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(actorId) as TCMonster;
                if(monster != null)
                {
                    Vector2 pos = monster.cell.rectTransform.localPosition;
                    pos.x += monster.cell.width * 0.5f;
                    pos.y -= monster.cell.height * 0.5f;
                    var picture = TCMagicCirclePicture.Create("MagicCirclePicture",spriteType,pos);

                }

                pillar.cell.audioSource.Play(Singleton<TCAudioManager>.Instance.GetOtherAudio("magicCircleFinish"));

                // ProcessMotif runs only when the flash calls back, so the pillars stay locked
                // until then.
                pillar.cellPillar.FlashAnimation(1.0f, ProcessMotif);
            }
            else
            {
                LockAllPillar();

                pillar.cell.audioSource.Play(Singleton<TCAudioManager>.Instance.GetOtherAudio("magicCircleFail"));

                pillar.cellPillar.FlashAnimation(1.0f, ProcessError);
            }
        }
        else
        {
            CreateMagicCircle();

            selectIdList.Add(pillar.config.id);
        }
    }

    /// <summary>
    /// Does nothing on the first pick. Otherwise the last selected id must resolve to an actor,
    /// because its cell is used directly.
    /// </summary>
    private void CreateRaser()
    {
        if (selectIdList.Count > 0)
        {
            TCActor actor = Singleton<TCActorManager>.Instance.GetActorByConfigId(selectIdList[selectIdList.Count - 1]);
            TCMagicCircleLine raser = TCMagicCircleLine.CreateRaser(actor.cell, pillar.cell);
            m_RaserList.Add(raser);
            raser.OpenMagicCircleLine();
        }
    }
    private static void ClearRaser()
    {
        foreach (TCMagicCircleLine raser in m_RaserList)
        {
            raser.CloseMagicCircleLine();
        }
        m_RaserList.Clear();
    }
    /// <summary>
    /// The circle opens in its inactive look; ActiveAllMagicCircle switches every circle to active
    /// when the attempt ends.
    /// </summary>
    private void CreateMagicCircle()
    {
        if (m_MagicCircle == null)
        {
            m_MagicCircle = TCMagicCircle.Create("MagicCircle");
            m_MagicCircle.AttackToCell(pillar.cell);

        }
        m_MagicCircle.ActiveMagicCircle(false);
        m_MagicCircle.OpenMagicCircle();
    }
    private void HideMagicCircle()
    {
        if (m_MagicCircle != null)
        {
            m_MagicCircle.CloseMagicCircle();
        }
    }
    private static void ActiveAllMagicCircle(bool b)
    {
        foreach (var process in allProcess)
        {
            if (process.m_MagicCircle != null)
            {
                process.m_MagicCircle.ActiveMagicCircle(b);
            }
        }
    }
    private void DestroyMagicCircle()
    {
        if (m_MagicCircle != null)
        {
            GameObject.Destroy(m_MagicCircle.gameObject);
        }
    }
    /// <summary>
    /// Returns the puzzle to a fresh Stage_2 attempt. Every instance hides its circle and unselects
    /// its pillar, the shared selection and match are cleared, all lines close and all pillars
    /// unlock.
    /// </summary>
    public static void ResetMagicCircle()
    {
        foreach (var process in allProcess)
        {
            process.ResetStage2();
        }
        ClearRaser();
        UnlockAllPillar();
    }

    /// <summary>
    /// Selected actor ids become positions. A shape matches when it has the same count, contains
    /// the first position, and equals the selection read from that position either forwards,
    /// wrapping round, or backwards. E.g. for shape [1,2,3] and selection [2,1,3], rotating gives
    /// [2,3,1], a miss. Dropping 2, reversing [3,1] to [1,3] and putting 2 back gives [2,1,3], a
    /// match. The first matching shape in table order wins, and no match gives null.
    /// </summary>
    private MotifData CheckMatch()
    {
        MotifData motifData = null;

        List<int> curSelectPillarIdList = new List<int>();
        foreach (int actorId in selectIdList)
        {
            curSelectPillarIdList.Add(ActorIdToPillarId(actorId));
        }

        foreach (var data in m_MotifDataList)
        {
            if (data.pillarIdList.Count == curSelectPillarIdList.Count
                && data.pillarIdList.Contains(curSelectPillarIdList[0]))
            {
                int index = data.pillarIdList.IndexOf(curSelectPillarIdList[0]);
                var targetList = new List<int>();

                for (int i = index; i < data.pillarIdList.Count; ++i)
                {
                    targetList.Add(data.pillarIdList[i]);
                }
                for (int i = 0; i < index; ++i)
                {
                    targetList.Add(data.pillarIdList[i]);
                }

                bool bMatch = true;
                for (int i = 0; i < targetList.Count; ++i)
                {
                    if (targetList[i] != curSelectPillarIdList[i])
                    {
                        bMatch = false;
                        break;
                    }
                }
                if (!bMatch)
                {
                    // Reversing the rotated list without its head walks the same cycle the other
                    // way from the same start.
                    targetList.Remove(curSelectPillarIdList[0]);
                    targetList.Reverse();
                    targetList.Insert(0, curSelectPillarIdList[0]);
                    bMatch = true;
                    for (int i = 0; i < targetList.Count; ++i)
                    {
                        if (targetList[i] != curSelectPillarIdList[i])
                        {
                            bMatch = false;
                            break;
                        }
                    }
                }

                if (bMatch)
                {
                    motifData = data;
                    break;
                }
            }
        }

        return motifData;
    }

    /// <summary>
    /// Handlers are invoked with a null target and no arguments, so each must stay public, static
    /// and parameterless.
    /// </summary>
    private void ProcessMotif()
    {
        if (curSelecMotifData.motifProcessHandle != null)
        {
            curSelecMotifData.motifProcessHandle.Invoke(null, new object[] { });
        }

        ResetMagicCircle();
    }

    private void ProcessError()
    {
        ResetMagicCircle();
    }

    private static void LockAllPillar()
    {
        foreach (var process in allProcess)
        {
            process.pillar.lockPillar = true;
        }
    }
    private static void UnlockAllPillar()
    {
        foreach (var process in allProcess)
        {
            process.pillar.lockPillar = false;
        }
    }

    /// <summary>
    /// Activates every pillar and moves each instance to Stage_2. SwitchToStage2 resets only when
    /// an instance is still in Stage_1, so a second call does not reset again.
    /// </summary>
    public static void SwitchStage()
    {
        foreach (var process in allProcess)
        {
            process.pillar.ActivePillar();
            process.SwitchToStage2();
        }
    }
    protected void SwitchToStage2()
    {
        if (m_Stage == Stage.Stage_1)
        {
            ResetStage2();
            m_Stage = Stage.Stage_2;
        }
    }
    protected void ResetStage2()
    {
        HideMagicCircle();
        selectIdList.Clear();
        curSelecMotifData = null;
        pillar.OnUnselect();
    }

    /// <summary>
    /// Caches the boss once for all instances. The handlers below dereference m_Boss, so a pillar
    /// must be activated before any shape completes.
    /// </summary>
    public override void OnActivePillar()
    {
        if (m_Boss == null)
        {
            int bossId = 103117;
            m_Boss = Singleton<TCActorManager>.Instance.GetActorByConfigId(bossId) as TCMonster;
        }
    }

    /// <summary>
    /// Each element handler acts only on an unlocked boss. If the fury status is the one tied to
    /// the element (Wind Status_4, Fire Status_1, Water Status_2, Earth Status_3), it adds buff
    /// 1430. Otherwise it adds the element's own buff, except in Status_0 or Status_5.
    /// </summary>
    public static void Wind()
    {
        if (m_Boss.status == TCActor.ActorStatus.Unlock)
        {
            var fuary = m_Boss.GetAI<TCFuryAI>();
            if (fuary.status == TCFuryAI.Status.Status_4)
            {
                fuary.AddMonsterBuff(1430);
            }
            else if (fuary.status != TCFuryAI.Status.Status_0
                && fuary.status != TCFuryAI.Status.Status_5)
            {
                fuary.AddMonsterBuff(1448);
            }
        }
    }
    public static void Fire()
    {
        if (m_Boss.status == TCActor.ActorStatus.Unlock)
        {
            var fuary = m_Boss.GetAI<TCFuryAI>();
            if (fuary.status == TCFuryAI.Status.Status_1)
            {
                fuary.AddMonsterBuff(1430);
            }
            else if (fuary.status != TCFuryAI.Status.Status_0
                && fuary.status != TCFuryAI.Status.Status_5)
            {
                fuary.AddMonsterBuff(1445);
            }
        }
    }
    public static void Water()
    {
        if (m_Boss.status == TCActor.ActorStatus.Unlock)
        {
            var fuary = m_Boss.GetAI<TCFuryAI>();
            if (fuary.status == TCFuryAI.Status.Status_2)
            {
                fuary.AddMonsterBuff(1430);
            }
            else if (fuary.status != TCFuryAI.Status.Status_0 
                && fuary.status != TCFuryAI.Status.Status_5)
            {
                fuary.AddMonsterBuff(1446);
            }
        }
    }
    public static void Earth()
    {
        if (m_Boss.status == TCActor.ActorStatus.Unlock)
        {
            var fuary = m_Boss.GetAI<TCFuryAI>();
            if (fuary.status == TCFuryAI.Status.Status_3)
            {
                fuary.AddMonsterBuff(1430);
            }
            else if (fuary.status != TCFuryAI.Status.Status_0 
                && fuary.status != TCFuryAI.Status.Status_5)
            {
                fuary.AddMonsterBuff(1447);
            }
        }
    }
    /// <summary>
    /// These two ignore the fury status: Invincible breaks invincibility on an unlocked boss, and
    /// Unblocking unlocks a locked one.
    /// </summary>
    public static void Invincible()
    {
        if (m_Boss.status == TCActor.ActorStatus.Unlock)
        {
            var fuary = m_Boss.GetAI<TCFuryAI>();
            fuary.BreakInvincible();
        }
    }
    public static void Unblocking()
    {
        if (m_Boss.status == TCActor.ActorStatus.Lock)
        {
            m_Boss.UnlockActor();
        }
    }

    protected enum Stage
    {
        /// <summary>
        /// 负责激活图腾光柱
        /// </summary>
        Stage_1,
        /// <summary>
        /// 图腾匹配
        /// </summary>
        Stage_2
    }

    /// <summary>
    /// One shape record; pillarIdList holds positions in tracing order, and CheckMatch treats it as
    /// a cycle.
    /// </summary>
    protected class MotifData
    {
        public int id;
        public string name;
        public MethodInfo motifProcessHandle;
        public List<int> pillarIdList = new List<int>();
    }

}
