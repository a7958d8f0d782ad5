/*
 * Scripts one member of a six-monster group fighting around a boss, as the fight moves through
 * Act_1, Act_2 and Act_3. Initialize finds the boss and listens for its UnderAttack and FeignDeath
 * events. When the boss feigns death, this member enters Status_1 and starts watching its own
 * attacks and buff changes. Gaining any buff from 1231 to 1236 makes it the sceptre holder and
 * moves every living member to Act_2; after that, member deaths move the sceptre buff on. The AIs
 * share state by writing into each other's m_CurAct, m_Status and m_GetSceptre through GetAI.
 */
using System.Collections.Generic;
using UnityEngine;

public class TCEnvyLaird3_MonsterAI : TCMonsterAI, TCCombat.ICombatAction, TCCombat.ICombatAttrUpdate
{
    protected Status m_Status;
    protected Act m_CurAct;
    protected TCMonster m_Boss;
    /// <summary>
    /// Marks the member treated as holding a buff in the 1231 to 1236 range. The Act_3 and Die
    /// branches of OnCombatAction act only while it is set.
    /// </summary>
    protected bool m_GetSceptre = false;
    public bool slayer;
    private List<int> m_MonsterIdList = new List<int>();

    public TCEnvyLaird3_MonsterAI(TCMonster monster, string param) : base(monster, param)
    {

    }

    /// <summary>
    /// Must run before any callback. It fills the id list that GetOtherMonster reads and sets
    /// m_Boss, which every other method dereferences.
    /// </summary>
    public override void Initialize()
    {
        m_MonsterIdList.Add(102103);
        m_MonsterIdList.Add(102104);
        m_MonsterIdList.Add(102105);
        m_MonsterIdList.Add(102106);
        m_MonsterIdList.Add(102107);
        m_MonsterIdList.Add(102108);

        m_Status = Status.Status_0;
        m_CurAct = Act.Act_1;
        m_Boss = Singleton<TCActorManager>.Instance.GetActorByConfigId(102053) as TCMonster;
        m_Boss.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
        m_Boss.combat.RegisterActionListener(TCCombat.CombatAction.FeignDeath, this);
    }

    public override void OnMonsterDie()
    {
        m_Boss.combat.UnregisterActionListener(this);
        if(!m_Boss.alive)
        {
            // The list is rebuilt from the manager, so this dying member is excluded, and an empty
            // list means it was the last companion alive.
            List<TCMonster> monsterList = GetOtherMonster();
            if (monsterList.Count == 0)
            {
                // Once the last companion is gone and the boss is not alive, items 1056 and 1057
                // are taken out of the bag. Each is played as its image flying into the boss's
                // cell before the whole stack is destroyed.
                TCItemInstance item = Singleton<TCItemQueue>.Instance.GetItemInstanceByItemId(1056, TCItemQueue.ItemPosition.Bag);
                if (item != null)
                {
                    Game.UI.UIMain uiMain = Singleton<Game.UI.UIManager>.Instance.GetUI<Game.UI.UIMain>();
                    Game.UI.UIImageItem imageItem = uiMain.GetImageItemByItem(item);
                    Vector2 endPos = imageItem.transform.TransformDirection(imageItem.transform.position);
                    TCMonsterEatOther.Create(endPos, m_Boss.cell.rectTransform, imageItem.Item.sprite, new Vector2(imageItem.width, imageItem.height), TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f, null, null);
                    Singleton<TCItemQueue>.Instance.DestroyItem(item, item.count, TCItemQueue.ItemPosition.Bag);
                }
                item = Singleton<TCItemQueue>.Instance.GetItemInstanceByItemId(1057, TCItemQueue.ItemPosition.Bag);
                if (item != null)
                {
                    Game.UI.UIMain uiMain = Singleton<Game.UI.UIManager>.Instance.GetUI<Game.UI.UIMain>();
                    Game.UI.UIImageItem imageItem = uiMain.GetImageItemByItem(item);
                    Vector2 endPos = imageItem.transform.TransformDirection(imageItem.transform.position);
                    TCMonsterEatOther.Create(endPos, m_Boss.cell.rectTransform, imageItem.Item.sprite, new Vector2(imageItem.width, imageItem.height), TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f, null, null);
                    Singleton<TCItemQueue>.Instance.DestroyItem(item, item.count, TCItemQueue.ItemPosition.Bag);
                }

                if(!m_Boss.alive)
                {
                    m_Boss.feignDeath = false;
                    m_Boss.combat.ForceDie(false, true);
                }
            }
            else if(slayer || m_GetSceptre)
            {
                // Only a death in Act_2 or Act_3 passes the sceptre on. Every survivor is first
                // stripped of the range buffs, set to Act_3 and cleared of the sceptre before one
                // is chosen.
                if(m_CurAct == Act.Act_2 || m_CurAct == Act.Act_3)
                {
                    foreach(TCMonster m in monsterList)
                    {
                        // 对其他的怪物做处理
                        ClearMonsterBuff(m);
                        m.GetAI<TCEnvyLaird3_MonsterAI>().m_CurAct = Act.Act_3;
                        m.GetAI<TCEnvyLaird3_MonsterAI>().m_GetSceptre = false;
                    }
                    // A random comparer reorders the survivors, so the one at index 0 that
                    // receives the buff is picked by chance.
                    monsterList.Sort((TCMonster a, TCMonster b) =>
                    {
                        return new System.Random().Next(-1, 1);
                    });
                    // The id is 1236 minus the new holder's companion count. With 4 survivors the
                    // holder has 3 companions, giving 1236 - 3 = 1233, the same value the Die
                    // handler's 1236 - monsterList.Count yields from the holder's side.
                    int monsterBuffId = 1236 - (monsterList.Count - 1);
                    TCBuffInstance buffInstance = Singleton<TCBuffManager>.Instance.CreateBuffInstance(monsterBuffId);
                    Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monsterList[0], buffInstance);
                    monsterList[0].GetAI<TCEnvyLaird3_MonsterAI>().m_GetSceptre = true;
                    monsterList[0].OnTalk(3009, true, 8f);
                }
            }
        }
    }

    /// <summary>
    /// Receives the boss's UnderAttack and FeignDeath events. Once registered, it also receives
    /// this member's own UnderAttack and the other members' Die events, and the branch taken
    /// depends on the current act and status.
    /// </summary>
    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        if(m_CurAct == Act.Act_1)
        {
            // 攻击当前玩家
            if(action == TCCombat.CombatAction.UnderAttack && target == Singleton<TCPlayerManager>.Instance.player.combat && m_Status == Status.Status_0)
            {
                // While the boss lacks buff 1224, this member joins in against the player. Once
                // the boss has that buff, only a slayer whose actor is still alive turns on the
                // boss.
                if(Singleton<TCBuffQueue>.Instance.GetMonsterBuff(m_Boss, 1224) == null)
                {
                    monster.Attack(target, false);
                }
                else
                {
                    if(slayer && actor.alive)
                    {
                        monster.Attack(m_Boss.combat, false);
                    }
                }
                
            }
            // 进行装死
            else if(action == TCCombat.CombatAction.FeignDeath && m_Status == Status.Status_0)
            {
                // Entering Status_1 is what arms OnAttrUpdate, which then waits for a sceptre buff
                // on this member.
                m_Status = Status.Status_1;
                this.monster.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
                this.monster.combat.RegisterAttrListener(TCCombat.CombatAttrType.Buff, this);
            }
            else if(action == TCCombat.CombatAction.UnderAttack && m_Status == Status.Status_1 && monster.combat == actor)
            {
                // In Status_1, this member's own attacks bring every other living member in
                // against the player.
                List<TCMonster> monsterList = GetOtherMonster();
                foreach(TCMonster m in monsterList)
                {
                    m.Attack(Singleton<TCPlayerManager>.Instance.player.combat, false);
                }
            }
        }
        // 进入act2当场开始攻击
        else if(m_CurAct == Act.Act_2)
        {
            if(action == TCCombat.CombatAction.UnderAttack && target == Singleton<TCPlayerManager>.Instance.player.combat && m_Status == Status.Status_2)
            {
                List<TCMonster> monsterList = GetOtherMonster();
                // A slayer holding the sceptre sends all the others against the actor. Otherwise
                // they attack the target, and any slayer that holds the sceptre is skipped.
                if (slayer && m_GetSceptre)
                {
                    foreach (TCMonster m in monsterList)
                    {
                        m.Attack(actor, false);
                    }
                }
                else
                {
                    foreach (TCMonster m in monsterList)
                    {
                        if(m.GetAI<TCEnvyLaird3_MonsterAI>().slayer && m.GetAI<TCEnvyLaird3_MonsterAI>().m_GetSceptre)
                        {
                            continue;
                        }
                        m.Attack(target, false);
                    }
                }
            }
        }
        // 进入act3大家同时攻击
        else if(m_CurAct == Act.Act_3 && target == Singleton<TCPlayerManager>.Instance.player.combat && action == TCCombat.CombatAction.UnderAttack && m_GetSceptre)
        {
            List<TCMonster> monsterList = GetOtherMonster();
            foreach (TCMonster m in monsterList)
            {
                if (m.combat != actor)
                {
                    m.Attack(actor, false);
                }
            }
        }
        
        // 负责技能转换
        if(action == TCCombat.CombatAction.Die && m_GetSceptre)
        {
            //转化技能为act3
            ClearMonsterBuff(this.monster);
            List<TCMonster> monsterList = GetOtherMonster();
            int monsterBuffId = 1236 - monsterList.Count;
            TCBuffInstance buffInstance = Singleton<TCBuffManager>.Instance.CreateBuffInstance(monsterBuffId);
            Singleton<TCBuffQueue>.Instance.AddMonsterBuff(this.monster, buffInstance);

            actor.UnregisterActionListener(this);
        }
    }

    /// <summary>
    /// Removes the whole 1231 to 1236 range, the same range OnAttrUpdate checks for the sceptre.
    /// </summary>
    private void ClearMonsterBuff(TCMonster m)
    {
        for(int i = 1231; i <= 1236; i++)
        {
            Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(m, i, true);
        }
    }

    public void OnAttrUpdate(TCCombat.CombatAttrType type, TCCombat combat)
    {
        // 记录状态
        if(type == TCCombat.CombatAttrType.Buff && m_Status == Status.Status_1 && m_CurAct == Act.Act_1 && !m_GetSceptre)
        {
            bool b = false;
            // The loop does not stop at the first hit, and any one buff in the range is enough.
            for(int i = 1231; i <= 1236; i++)
            {
                if (Singleton<TCBuffQueue>.Instance.GetMonsterBuff(this.monster, i) != null)
                {
                    b = true;
                }
            }
            if(b)
            {
                m_CurAct = Act.Act_2;
                m_Status = Status.Status_2;
                m_GetSceptre = true;
                // The other members are pushed into Act_2 and Status_2 directly, and this holder
                // listens for each of their deaths so it can update its own buff.
                List<TCMonster> monsterList = GetOtherMonster();
                foreach (TCMonster m in monsterList)
                {
                    m.GetAI<TCEnvyLaird3_MonsterAI>().m_CurAct = Act.Act_2;
                    m.GetAI<TCEnvyLaird3_MonsterAI>().m_Status = Status.Status_2;
                    m.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
                }
                if(slayer)
                {
                    this.monster.OnTalk(3010, true, 8f);
                    if(monsterList.Count > 0)
                    {
                        monsterList[0].OnTalk(3011, false, 8f);
                    }
                }
                else
                {
                    this.monster.OnTalk(3012, true, 8f);
                    if(monsterList.Count > 0)
                    {
                        monsterList[0].OnTalk(3013, false, 8f);
                    }
                }
            }
        }
    }

    protected override void _onExcute()
    {
    }

    private void ResetStatus()
    {

    }

    /// <summary>
    /// The list is rebuilt on every call from the id list. It keeps only members that exist, are
    /// alive and are not this one, and the boss's id is not in the list.
    /// </summary>
    private List<TCMonster> GetOtherMonster()
    {
        List<TCMonster> list = new List<TCMonster>();
        foreach(int id in m_MonsterIdList)
        {
            TCMonster monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(id) as TCMonster;
            if (monster != null && monster.alive && monster != this.monster)
            {
                list.Add(monster);
            }
        }
        return list;
    }

    protected enum Act
    {
        Act_1,
        Act_2,
        Act_3
    }

    protected enum Status
    {
        Status_0,
        Status_1,
        Status_2
    }
}
