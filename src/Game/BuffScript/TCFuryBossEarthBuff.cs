/*
 * Turns a boss, found by the config id in the buff's param, into a damage sponge shielded by up to
 * six minions. The minions are spawned onto six fixed level cells. While any of them live, the
 * boss keeps only a tenth of incoming damage and the rest is split evenly among the survivors.
 * Each minion's Die notification comes back through OnCombatAction and drops it from the live
 * list, so the split narrows as minions fall. When the buff becomes invalid, the damage hook is
 * removed and the remaining minions are forced to die.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.BuffScript
{
    public class TCFuryBossEarthBuff : TCBuffScript, TCCombat.ICombatAction
    {
        /// <summary>
        /// Config id of the boss, parsed from the buff's param; int.Parse throws if the param is
        /// not an integer.
        /// </summary>
        private int m_TargetId;
        private TCMonster m_TargetMonster;
        /// <summary>
        /// Minions still alive: filled in Initialize, shrunk by Die notifications, and read by the
        /// damage hook to decide the split.
        /// </summary>
        private List<TCMonster> m_MonsterList = new List<TCMonster>();
        private List<int> m_MonsterIdList = new List<int>();
        /// <summary>
        /// Cells paired by index with m_MonsterIdList, so the i-th config id is placed into the
        /// i-th cell.
        /// </summary>
        private List<TCCell> m_CellList = new List<TCCell>();
        public TCFuryBossEarthBuff(TCBuffInstance buff)
            : base(buff)
        {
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

            // If no actor has that config id, or it is not a TCMonster, the damage hook is never
            // attached and the minions spawn without shielding anyone.
            m_TargetMonster = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_TargetId) as TCMonster;

            if (m_TargetMonster != null)
            {
                m_TargetMonster.combat.damageFixed += new TCCombat.DamageFixedDelegate(DamageFixedDelegate);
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

            m_MonsterIdList.Add(103143);
            m_MonsterIdList.Add(103144);
            m_MonsterIdList.Add(103145);
            m_MonsterIdList.Add(103146);
            m_MonsterIdList.Add(103147);
            m_MonsterIdList.Add(103148);
            // A failed creation skips that slot but keeps the index pairing, so the next id still
            // goes to its own cell.
            for (int i = 0; i < m_MonsterIdList.Count; ++i)
            {
                int configId = m_MonsterIdList[i];
                TCMonster monster = Singleton<TCActorManager>.Instance.CreateActor(configId, TCCell.CellType.Monster) as TCMonster;
                if (monster != null)
                {
                    m_CellList[i].AttachActor(monster);
                    monster.Initialize(true, true);
                    m_MonsterList.Add(monster);
                    // Listening for Die lets OnCombatAction prune the live list that the damage
                    // split depends on.
                    monster.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
                }
            }
       }
        protected override void _onInvalid()
        {
            base._onInvalid();

            if (m_TargetMonster != null)
            {
                m_TargetMonster.combat.damageFixed -= new TCCombat.DamageFixedDelegate(DamageFixedDelegate);
            }
            // Listeners are removed before ForceDie so that a Die notification it raises cannot
            // reach OnCombatAction and edit the list being enumerated.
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
        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.Die)
            {
                actor.UnregisterActionListener(this);
                m_MonsterList.Remove((actor as TCCombatMonster).monster);
            }
        }
        /// <summary>
        /// Boss damage hook. With minions alive, the damage passed out is 10% of value and the
        /// other 90% is divided equally: value 100 with 3 minions gives the boss 10 and each minion
        /// 30 pure damage. With no minions, the boss takes value unchanged.
        /// </summary>
        public void DamageFixedDelegate(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
        {
            if (m_MonsterList.Count > 0)
            {
                float tempValue = value;
                damage = tempValue * 0.1f;

                float share = (tempValue - damage) / m_MonsterList.Count;
                // Iterates a copy because Hurt may kill a minion, and its Die notification removes
                // it from m_MonsterList during the loop.
                foreach (TCMonster monster in new List<TCMonster>(m_MonsterList))
                {
                    monster.monsterCell.UnderAttack();
                    monster.combat.Hurt(share, TCCommon.AttackType.Pure);
                }
            }
            else
            {
                damage = value;
            }
        }
    }
}
