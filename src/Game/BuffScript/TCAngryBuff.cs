/*
 * Raises the holding monster's attack as watched tasks gain progress. The constructor reads task
 * ids from the parameter. Initialize subscribes to each task it can find and snapshots that task's
 * progress. Each Click that changes a task's progress starts a recompute: it sums the progress
 * gained across the tasks still watched and adds one attack per ten points. Other task actions
 * only start or stop the monster cell's shaking. The attack last added is kept in m_Atk, so every
 * recompute or invalidation subtracts it first and buffProperties.atk does not pile up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.BuffScript
{
    //激怒
    //参数1:杀怪增加属性进度值关联的任务编号，多个任务用“|”分割
    //参数2:没有用
    //监听类型：当指定任务进度增长时，并且怪物锁定任务时，怪物进入摇晃状态
    //效果:被监听任务的进度每增长10点，怪物增加1点攻击力。
    public class TCAngryBuff : TCBuffScript, TCActor.IActorAction
    {
        /// <summary>
        /// Holds the progress captured at Initialize and the last value seen on Click; the gap
        /// between the two is this task's share of the attack bonus.
        /// </summary>
        class TaskData
        {
            public int taskId;
            public int startProgress;
            public int curProgress;
        }

        //需要监听的任务列表
        List<int> m_TaskIdList = new List<int>();
        //记录被监听的任务杀怪进度及变化
        Dictionary<int, TaskData> m_OldProgress = new Dictionary<int, TaskData>();
        TCMonster m_Monster;
        public int m_AllProgress;
        public int m_Atk;

        public TCAngryBuff(TCBuffInstance buff)
            : base(buff)
        {
            // Entries that are not integers are dropped without error, so "101|x|102" watches only
            // 101 and 102.
            string[] taskStr = config.param.Split(new char[] { '|' });
            foreach (var c in taskStr)
            {
                int taskId = 0;
                if(int.TryParse(c,out taskId))
                {
                    m_TaskIdList.Add(taskId);
                }
            }
        }

        public override void Initialize()
        {
            foreach(int taskConfigId in m_TaskIdList)
            {
                // An id with no matching task gets no listener and no TaskData, so it never adds
                // anything. A repeated id makes Dictionary.Add throw.
                TCTask task = Singleton<TCActorManager>.Instance.GetActorByConfigId(taskConfigId) as TCTask;
                if(task != null)
                {
                    task.RegisterActionListener(TCActor.ActionType.Click, this);
                    task.RegisterActionListener(TCActor.ActionType.PointEnter, this);
                    task.RegisterActionListener(TCActor.ActionType.PointExit, this);
                    task.RegisterActionListener(TCActor.ActionType.Finish, this);
                    task.RegisterActionListener(TCActor.ActionType.Unlock, this);

                    TaskData td = new TaskData();
                    td.taskId = taskConfigId;
                    td.startProgress = task.propress;
                    td.curProgress = task.propress;
                    m_OldProgress.Add(taskConfigId, td);
                }
            }
            // Assumes the holder is a TCCombatMonster.
            m_Monster = (actor as TCCombatMonster).monster ;
            // Runs after the snapshots exist, so the first recompute sees zero gain and adds no
            // attack.
            base.Initialize();
        }

        public void OnActorAction(TCActor cell, TCActor.ActionType type)
        {
            TCTask task = cell as TCTask;
            if (task == null)
                return;
            if (type == TCActor.ActionType.Click)
            {
                if (m_OldProgress.ContainsKey(task.config.id))
                {
                    TaskData td = m_OldProgress[task.config.id];
                    // Only a real change recomputes, and each recompute also replays the buff's
                    // effect and sound.
                    if(td.curProgress != task.propress)
                    {
                        td.curProgress = task.propress;
                        TriggerBuff();
                    }
                    // At 100 progress the task is dropped, and later recomputes sum only the
                    // remaining tasks, so its gain no longer counts.
                    if(task.propress >= 100)
                    {
                        task.UnregisterActionListener(this);
                        m_OldProgress.Remove(task.config.id);
                    }
                }
            }
            else
            {
                // Shaking is handled only while both the monster and the task have cells.
                if(m_Monster.cell != null && task.cell != null)
                {
                    if(type == TCActor.ActionType.PointEnter && m_Monster.status == TCActor.ActorStatus.Unlock)
                    {
                        m_Monster.monsterCell.Shake(true);
                    }
                    else if(type == TCActor.ActionType.Unlock && task.cell.pointInCell)
                    {
                        m_Monster.monsterCell.Shake(true);
                    }
                    else if((type == TCActor.ActionType.PointExit && m_Monster.status == TCActor.ActorStatus.Unlock) ||type == TCActor.ActionType.Finish)
                    {
                        m_Monster.monsterCell.StopShake();
                    }
                }
            }
        }

        protected override void _onOperateBuff()
        {
            Reset();
            foreach(TaskData td in m_OldProgress.Values)
            {
                // Example: one task going from 20 to 55 and another from 0 to 7 give 35 + 7 = 42,
                // so m_Atk becomes 4, because the cast truncates.
                m_AllProgress += td.curProgress - td.startProgress;
            }
            m_Atk = (int)(m_AllProgress / 10.0f);
            actor.buffProperties.atk += m_Atk;
        }

        public override string ParseDescripe()
        {
            return ParseDescripe(m_Atk.ToString());
        }

        void Reset()
        {
            // Subtracts the attack added by the previous recompute and clears the running sum so
            // it restarts from zero.
            actor.buffProperties.atk -= m_Atk;
            m_AllProgress = 0;
        }

        protected override void _onInvalid()
        {
            Reset();
        }

        protected override void _onDestroy()
        {
            foreach (int taskConfigId in m_TaskIdList)
            {
                // Unregisters from every listed id that still resolves, including tasks already
                // dropped at 100 progress.
                TCTask task = Singleton<TCActorManager>.Instance.GetActorByConfigId(taskConfigId) as TCTask;
                if (task != null)
                {
                    task.UnregisterActionListener(this);
                }
            }
            base._onDestroy();
        }
    }
}
