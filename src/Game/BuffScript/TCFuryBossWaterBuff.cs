/*
 * Raises the holder's maximum hp by a percentage that tracks how many minions are alive. Up to six
 * minions are spawned onto six fixed level cells, and the buff level is the live count, with each
 * minion worth 20% of max hp. Initialize sets the first level after spawning. Each minion's Die
 * notification lowers the level through SetBuffLevel, which feeds the attribute fields inherited
 * from TCAttrBuff and calls TriggerBuff. When the buff becomes invalid, the remaining minions are
 * forced to die.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.BuffScript
{
    public class TCFuryBossWaterBuff : TCAttrBuff, TCCombat.ICombatAction
    {
        /// <summary>
        /// Live-minion count as applied to the bonus, kept in 0..6; starts at 0.
        /// </summary>
        protected int m_Level;
        private List<TCMonster> m_MonsterList = new List<TCMonster>();
        private List<int> m_MonsterIdList = new List<int>();
        private List<TCCell> m_CellList = new List<TCCell>();
        public TCFuryBossWaterBuff(TCBuffInstance buff) : base(buff)
        { }

        public override string ParseDescripe()
        {
            // The description shows the current bonus; level 4 renders "80%".
            int paramValue = m_Level * 20;
            return ParseDescripe(new string[] { paramValue + "%" });
        }
        public List<TCMonster> monsterList
        {
            get
            {
                return m_MonsterList;
            }
        }
        private void SetBuffLevel(int level)
        {
            // Only a level in 0..6 that differs from the current one changes isPercentHpMax and
            // m_ValueHpMax (level 5 sets 100). TriggerBuff runs either way, so the inherited
            // attribute logic is refreshed even when the level is unchanged, as with 0 minions at
            // start.
            if (m_Level != level && level >= 0 && level <= 6)
            {
                isPercentHpMax = true;
                m_Level = level;
                m_ValueHpMax = m_Level * 20;
            }
            TriggerBuff();
        }
        public override void Initialize()
        {
            base.Initialize();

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

            m_MonsterIdList.Add(103137);
            m_MonsterIdList.Add(103138);
            m_MonsterIdList.Add(103139);
            m_MonsterIdList.Add(103140);
            m_MonsterIdList.Add(103141);
            m_MonsterIdList.Add(103142);
            // The i-th config id is placed into the i-th cell; failed creations are skipped and
            // simply lower the starting level.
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

            // Must follow the spawn loop, because the level is the number of minions actually
            // created.
            SetBuffLevel(m_MonsterList.Count);

        }
        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.UnderAttack)
            {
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
                actor.UnregisterActionListener(this);
                m_MonsterList.Remove((actor as TCCombatMonster).monster);
                // Re-derives the level from the shrunk list: going from 6 to 5 live minions lowers
                // the bonus from 120% to 100%.
                SetBuffLevel(m_MonsterList.Count);
            }
        }
        protected override void _onInvalid()
        {
            base._onInvalid();
            // Listeners come off before ForceDie so that a Die notification cannot edit the list
            // being enumerated or change the level during teardown.
            foreach (TCMonster monster in m_MonsterList)
            {
                if (monster != null)
                {
                    monster.combat.UnregisterActionListener(this);
                    monster.combat.ForceDie(true);
                }
            }
            m_MonsterList.Clear();
        }
    }
}
