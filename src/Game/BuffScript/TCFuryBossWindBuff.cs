/*
 * Boosts the holder's regeneration by 30% per live minion. Up to six minions are placed on six
 * fixed level cells, and their count becomes the buff level. Each Die notification recomputes the
 * level through SetBuffLevel, which writes the regen fields inherited from TCAttrBuff and calls
 * TriggerBuff. On invalidation, the remaining minions are forced to die before the base class runs
 * its own invalidation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.BuffScript
{
    public class TCFuryBossWindBuff : TCAttrBuff, TCCombat.ICombatAction
    {
        /// <summary>
        /// Live-minion count last applied, bounded to 0..6; starts at 0.
        /// </summary>
        protected int m_Level;
        private List<TCMonster> m_MonsterList = new List<TCMonster>();
        private List<int> m_MonsterIdList = new List<int>();
        private List<TCCell> m_CellList = new List<TCCell>();
        public TCFuryBossWindBuff(TCBuffInstance buff) : base(buff)
        { }
        public List<TCMonster> monsterList
        {
            get
            {
                return m_MonsterList;
            }
        }
        public override string ParseDescripe()
        {
            // The description shows the current regen bonus; level 2 renders "60%".
            int paramValue = m_Level * 30;
            return ParseDescripe(new string[] { paramValue + "%" });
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

            m_MonsterIdList.Add(103125);
            m_MonsterIdList.Add(103126);
            m_MonsterIdList.Add(103127);
            m_MonsterIdList.Add(103128);
            m_MonsterIdList.Add(103129);
            m_MonsterIdList.Add(103130);
            // Config ids and cells pair by index; a failed creation leaves its cell empty and is
            // not counted.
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

            // Runs after spawning so the level equals the number of minions actually created.
            SetBuffLevel(m_MonsterList.Count);
        }
        private void SetBuffLevel(int level)
        {
            // A level outside 0..6, or one equal to the current level, leaves the fields
            // untouched; 6 live minions sets m_ValueReg to 180. TriggerBuff is called in every
            // case.
            if (m_Level != level && level >= 0 && level <= 6)
            {
                isPercentReg = true;
                m_Level = level;
                m_ValueReg = m_Level * 30;
            }
            TriggerBuff();
        }
        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.Die)
            {
                actor.UnregisterActionListener(this);
                m_MonsterList.Remove((actor as TCCombatMonster).monster);
                // Each death lowers the regen bonus by 30 points: going from 3 to 2 minions drops
                // it from 90 to 60.
                SetBuffLevel(m_MonsterList.Count);
            }
        }
        protected override void _onInvalid()
        {
            // Unregistering before ForceDie stops the Die handler from editing the list during the
            // loop and from re-running SetBuffLevel.
            foreach (TCMonster monster in m_MonsterList)
            {
                if (monster != null)
                {
                    monster.combat.UnregisterActionListener(this);
                    monster.combat.ForceDie(true);
                }
            }
            m_MonsterList.Clear();

            // Base invalidation is called last, after the minion list has been emptied.
            base._onInvalid();
        }
        protected override void _onDestroy()
        {
            base._onDestroy();
        }
    }
}
