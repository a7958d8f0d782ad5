/*
 * Runs a truth-or-lie encounter on a monster. On first construction, a shared table of dialogue
 * ids with a true/false flag is loaded from a CSV. Initialize then picks one entry at random,
 * zeroes the monster's exp and gold, and listens for its death, hits and health changes. When hit,
 * the monster speaks its chosen line. The player answers with an item through UseItem: a matching
 * item restores exp and gold and adds a Credit buff, while any other item adds Uncredited. If the
 * monster dies without a matching answer, an icon flies from its cell to a target monster and
 * feeds that monster's SoulPower buff through AddSoul.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.BuffScript;
using System.IO;

/****************** 商机buff脚本 ******************
 * A：所有怪物
 * B：
 * I：选择目标单位
 * 
 * A----38-------------------
 * B----
 * B----
 */

namespace Game.BuffScript
{
    /// <summary>
    /// Buff钩子
    /// </summary>
    public class TCGoodOrEvilBuff : TCBuffScript, TCCombat.ICombatAction, TCCombat.ICombatAttrUpdate
    {
        /// <summary>
        /// One CSV row: the line to speak and whether it counts as true.
        /// </summary>
        private class DialogueData
        {
            public int dialogueId;
            public bool right;
        }
        protected int m_TargetId;
        protected TCMonster m_TargetMonster;
        protected TCSoulPowerBuff m_TargetMonsterBuff;
        protected bool m_AlreadyTalk = false;
        /// <summary>
        /// Set by UseItem when the answer matches; it decides whether a death feeds the target
        /// monster.
        /// </summary>
        protected bool m_IsUserItem = false;

        /// <summary>
        /// Static, so the table is shared by every instance and loaded only by the first
        /// constructor.
        /// </summary>
        private static List<DialogueData> m_DialoguDataConfigList;
        private DialogueData m_DialoguData;
        protected TCCell m_MonsterCell;
        public TCGoodOrEvilBuff(TCBuffInstance buff)
            : base(buff)
        {
            // The list is null only before the first instance. It is created before loading, so
            // later instances skip the file even if it held no rows.
            if (m_DialoguDataConfigList == null)
            {
                m_DialoguDataConfigList = new List<DialogueData>();
                LoadDialogueConfig();
            }
            
            // Config id of the monster that receives souls; the param must parse as an integer.
            m_TargetId = int.Parse(buff.config.param);
        }
        protected TCSoulPowerBuff targetMonsterBuff
        {
            get
            {
                // Looked up on first use and cached. If the target carries no SoulPower buff, an
                // error is logged and null is returned, and the lookup is tried again on the next
                // access.
                if (m_TargetMonsterBuff == null)
                {
                    TCBuffInstance tcbuff = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(m_TargetMonster.combat, (int)TCCommon.BuffID.SoulPower);
                    if (tcbuff != null)
                    {
                        m_TargetMonsterBuff = tcbuff.buffScript as TCSoulPowerBuff;
                    }
                    else
                    {
                        Debug.LogError("怪物" + m_TargetId + "身上没有buff 4");
                    }
                }
                return m_TargetMonsterBuff;
            }
        }
        private void LoadDialogueConfig()
        {
            CsvReader reader = new CsvReader("Config/Actor/LieOrTruth", true);
            if (reader.IsCanRead())
            {
                // Advances past two lines before the data loop starts reading rows.
                reader.ReadLine();
                reader.ReadLine();
                while (reader.IsCanRead())
                {
                    DialogueData data = new DialogueData();
                    // A missing id defaults to -1, and the flag is true only when its column reads
                    // 1.
                    data.dialogueId = reader.ReadInt(-1);
                    data.right = reader.ReadInt(0) == 1 ? true : false;
                    m_DialoguDataConfigList.Add(data);
                    reader.ReadLine();
                }
            }
        }
        public void UseItem(TCItemInstance item)
        {
            // The correct answer is the row's flag, inverted while the holder carries a NoDeceiver
            // buff.
            bool isRight = m_DialoguData.right;
            if (Singleton<TCBuffQueue>.Instance.GetMonsterBuff((TCCombatMonster)actor, (int)TCCommon.BuffID.NoDeceiver) != null)
            {
                isRight = !isRight;
            }
            if (isRight)
            {
                // Item 902 matches a true statement and item 903 a false one; any other item
                // leaves m_IsUserItem unchanged, so the answer counts as wrong.
                if (item.config.id == 902)
                {
                    m_IsUserItem = true;
                }
            }
            else
            {
                if (item.config.id == 903)
                {
                    m_IsUserItem = true;
                }
            }

            TCMonster monster = ((TCCombatMonster)actor).monster;
            //移除怪物身上GoodOrEvil 等待buff
            Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, (int)TCCommon.BuffID.Waiting);
            if (m_IsUserItem)
            {
                ((TCCombatMonster)actor).ResetExp();
                ((TCCombatMonster)actor).ResetGold();
                //添加怪物身上 诚信buff
                TCBuffInstance tcbuff = Singleton<TCBuffManager>.Instance.CreateBuffInstance((int)TCCommon.BuffID.Credit);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monster, tcbuff);
            }
            else
            {
                //添加怪物身上 不诚信buff
                TCBuffInstance tcbuff = Singleton<TCBuffManager>.Instance.CreateBuffInstance((int)TCCommon.BuffID.Uncredited);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monster, tcbuff);
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            m_TargetMonster = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_TargetId) as TCMonster;

            if (m_TargetMonster == null)
            {
                Debug.LogError("找不到目标怪物：" + m_TargetId);
            }

            if (m_DialoguDataConfigList.Count != 0)
            {
                // Random.Range with int arguments excludes the upper bound, so every row can be
                // chosen; with an empty table m_DialoguData stays unset.
                int index = UnityEngine.Random.Range(0, m_DialoguDataConfigList.Count);
                m_DialoguData = m_DialoguDataConfigList[index];
            }
            
            actor.RegisterActionListener(TCCombat.CombatAction.Die, this);
            actor.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
            actor.RegisterAttrListener(TCCombat.CombatAttrType.HeathStatus, this);

            // The cell is saved here because the flight played on death in OnCombatAction needs a
            // start point.
            m_MonsterCell = (actor as TCCombatMonster).monster.cell;
            (actor as TCCombatMonster).SetExp(0);
            (actor as TCCombatMonster).SetGold(0);
        }
        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.Die)
            {
                if (!m_IsUserItem)
                {
                    // The start point is the dead monster's cell, shifted half its width right and
                    // half its height down.
                    Vector2 movePos = m_MonsterCell.transform.TransformDirection(m_MonsterCell.transform.position);
                    movePos.x += m_MonsterCell.width * 0.5f;
                    movePos.y -= m_MonsterCell.height * 0.5f;
                    Sprite sprite = Singleton<TCIconManager>.Instance.CreateActorIconSprite(10032);
                    // The flight ends at the target monster's cell and calls AddSoul on its
                    // SoulPower buff, so m_TargetMonster must have been found in Initialize.
                    TCMonsterEatOther.Create(movePos, m_TargetMonster.cell.rectTransform, sprite, new Vector2(100, 100), TCMonsterEatOther.ScaleModel.None, 0.03f, targetMonsterBuff.AddSoul);
                }
            }
            else if (action == TCCombat.CombatAction.UnderAttack)
            {
                // Reacts only to hits on this buff's own holder while it is still alive.
                if (actor.alive && actor == this.actor)
                {
                    TCMonster thisMonster = (this.actor as TCCombatMonster).monster;
                    // Skipping while the monster is already talking keeps repeated hits from
                    // restarting the line.
                    if (!thisMonster.IsTalking)
                    {
                        thisMonster.OnTalk(m_DialoguData.dialogueId, false, 8f);
                    }
                }
            }
        }
        public void OnAttrUpdate(TCCombat.CombatAttrType type, TCCombat combat)
        {
            if (type == TCCombat.CombatAttrType.HeathStatus)
            {
                if (m_AlreadyTalk)
                {
                    if (combat.hp == combat.hpMax)
                    {
                        m_AlreadyTalk = false;
                    }
                }
            }
        }
        protected override void _onOperateBuff()
        { }
        protected override void _onInvalid()
        { }
        protected override void _onDestroy()
        {
            // Drops both kinds of listener registered in Initialize.
            actor.UnregisterActionListener(this);
            actor.UnregisterAttrListener(this);
            base._onDestroy();
        }
    }
}
