/*
 * Spawns up to six minions onto six fixed level cells and ties them to a boss found by the config
 * id in the buff's param. Whenever the boss's UnderAttack notification names the player's combat
 * as its target, every live minion attacks the player too. Minions report their deaths through
 * OnCombatAction, which drops them from the live list so they stop joining in. When the buff
 * becomes invalid, the remaining minions are forced to die and the listener is removed from the
 * boss.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.BuffScript
{
    public class TCFuryBossFireBuff : TCBuffScript, TCCombat.ICombatAction
    {
        private int m_TargetId;
        private TCMonster m_TargetMonster;
        private List<TCMonster> m_MonsterList = new List<TCMonster>();
        private List<int> m_MonsterIdList = new List<int>();
        private List<TCCell> m_CellList = new List<TCCell>();
        public TCFuryBossFireBuff(TCBuffInstance buff)
            : base(buff)
        {
            // The param must be an integer config id; int.Parse throws otherwise.
            m_TargetId = int.Parse(buff.config.param);
        }
        public List<TCMonster> monsterList
        {
            get
            {
                return m_MonsterList;
            }
        }
        public override void Initialize()
        {
            base.Initialize();

            // If the target is missing or is not a monster, the UnderAttack listener is never
            // registered, so minions spawn but never join the boss's fights.
            m_TargetMonster = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_TargetId) as TCMonster;
            if (m_TargetMonster != null)
            {
                m_TargetMonster.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
            }

            TCCell tempCell = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(103094);
            m_CellList.Add(tempCell);
            tempCell = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(103101);
            m_CellList.Add(tempCell);
            tempCell = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(103106);
            m_CellList.Add(tempCell);
            tempCell = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(103109);
            m_CellList.Add(tempCell);
            tempCell = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(103113);
            m_CellList.Add(tempCell);
            tempCell = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(103098);
            m_CellList.Add(tempCell);

            m_MonsterIdList.Add(103131);
            m_MonsterIdList.Add(103132);
            m_MonsterIdList.Add(103133);
            m_MonsterIdList.Add(103134);
            m_MonsterIdList.Add(103135);
            m_MonsterIdList.Add(103136);
            // Index i pairs the i-th config id with the i-th cell; a failed creation leaves that
            // cell empty.
            for (int i = 0; i < m_MonsterIdList.Count; ++i)
            {
                int configId = m_MonsterIdList[i];
                TCMonster monster = Singleton<TCActorManager>.Instance.CreateActor(configId, TCCell.CellType.Monster) as TCMonster;
                if (monster != null)
                {
                    m_CellList[i].AttachActor(monster);
                    monster.Initialize(true, true);
                    m_MonsterList.Add(monster);
                    monster.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
                }
            }
        }
        protected override void _onInvalid()
        {
            base._onInvalid();

            // Each minion's listener is removed before ForceDie so that a resulting Die
            // notification cannot remove items from the list being enumerated.
            foreach (TCMonster monster in m_MonsterList)
            {
                if (monster != null)
                {
                    monster.combat.UnregisterActionListener(this);
                    monster.combat.ForceDie(true);
                }
            }
            m_MonsterList.Clear();

            if (m_TargetMonster != null)
            {
                m_TargetMonster.combat.UnregisterActionListener(this);
            }
        }
        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.UnderAttack)
            {
                // Only attacks whose target is the player's combat trigger the minions; any other
                // target is ignored.
                if (target == Singleton<TCPlayerManager>.Instance.player.combat)
                {
                    foreach (TCMonster monster in m_MonsterList)
                    {
                        monster.Attack(target);
                    }
                }
            }
            else if (action == TCCombat.CombatAction.Die)
            {
                // Unregistering the dead minion and removing it from the list keeps later boss
                // attacks from ordering it to attack.
                actor.UnregisterActionListener(this);
                m_MonsterList.Remove((actor as TCCombatMonster).monster);
            }
        }
    }
}
