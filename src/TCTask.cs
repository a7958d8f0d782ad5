/*
 * Task actor. Each accepted click on an unlocked task adds a fixed amount of progress, and at 100
 * the task finishes and destroys itself. A static list holds every task built from a TCTaskConfig.
 * Finishing a task removes it from the list and retries revealing the rest. A task is revealed
 * only while its area id is the lowest among listed tasks, so areas open in ascending order. The
 * gold and exp getters roll new random values on each read.
 */
using System.Collections.Generic;
using UnityEngine;

public class TCTask : TCActor {
    protected TCTaskConfig m_TaskConfig;
	private int m_spendSta;
	private TCPlayer m_player;
	private float times;

	private int m_goldMin;
	private int m_goldMax;

	private int m_expMin;
	private int m_expMax;

    private int m_ProgressByStep;
    protected int m_curPropress;

    /// <summary>
    /// Shared by all tasks. Tasks join in the constructor and leave in Finish.
    /// </summary>
    private static List<TCTask> m_allTask = new List<TCTask>();
    public static List<TCTask> allTask {
        get {
            return m_allTask;
        }
    }


	/////////////////////////public
    public TCTask(TCActorConfig config) : base(config) {
        m_TaskConfig = config as TCTaskConfig;
        if(m_TaskConfig != null) {
            m_spendSta 	= m_TaskConfig.sta;//任务消耗体力
            m_ProgressByStep = m_TaskConfig.progress;//每次点击增加的进度
            m_goldMin	= m_TaskConfig.goldMin;
            m_goldMax	= m_TaskConfig.goldMax;
            m_expMin 	= m_TaskConfig.expMin;
            m_expMax 	= m_TaskConfig.expMax;

            //加入任务列表，后面解锁其他需要
            m_allTask.Add(this);
        }
    }

	/// <summary>
	/// Stamina cost is zero for an is999Level player. m_player is set on the first accepted click.
	/// </summary>
	public int spendSta {
		get {
            if (m_player.is999Level) {
                return 0;
            }
			return m_spendSta;
		}
	}

	public int gold {
		get {
			// Integer Random.Range excludes its upper bound, so the +1 makes goldMax reachable.
			// Example: a range of 4–6 rolls 5; at progress 100 that becomes 2; with times 3 for an
			// is999Level player it becomes 6.
			int result = UnityEngine.Random.Range(m_goldMin, m_goldMax + 1);
            if (propress >= 100) {
                result = result / 2;
            }
            if(result == 0) {
                result = 1;
            }
            if (m_player.is999Level) {
                result = (int)(result * times);
            }
			return result;
		}

	}

	public int exp {
		get {
			int result = UnityEngine.Random.Range(m_expMin, m_expMax + 1);
            if (propress >= 100) {
                result = result / 2;
            }
            // A halved roll of 0 or 1 is raised to at least 1.
            if (result == 0) {
                result = 1;
            }
            if (m_player.is999Level) {
                result = (int)(result * times);
            }
			return result;
		}
	}

	public TCCellTask cellTask {
		get {
			if(cell != null) {
				return cell as TCCellTask;
			}

			return null;
		}
	}

    public TCTaskConfig config { get { return (TCTaskConfig)base.config; } }

    public int progressByStep {
        get {
            return m_ProgressByStep;
        }
    }

    public int propress {
        get {
            return m_curPropress;
        }
    }
	
    protected override bool ClickedByPlayer(TCPlayer player) {
        if(player != null && base.ClickedByPlayer(player)) {
            m_player = player;

            // 100 / progress is integer division before the cast. Example: progress 30 gives times
            // 3.0.
            times = (float)(100 / m_TaskConfig.progress);
			// 触发任务事件
            if(status == ActorStatus.Unlock && player.TriggerTask(this)) {
                // An is999Level player completes the task in one click. Progress is capped at 100
                // before Finish and DestorySelf run.
                m_curPropress += progressByStep;
				if (player.is999Level) {
					m_curPropress = 100;
				}
                if(m_curPropress >= 100) {
                    m_curPropress = 100;
                    if(status == ActorStatus.Unlock) {
                        Finish();
                        DestorySelf();
                    }
                }

                return true;
            }
        }

        return false;
    }

    public override void Finish() {
        // Removed first, so the loop and every CheckTaskArea call see only the remaining tasks. A
        // task is retried when it has no unknown condition or its condition is already met.
        m_allTask.Remove(this);
        foreach(TCTask task in m_allTask) {
            if(task.unknownkCondition == null || task.unknownkCondition != null && task.unknownkCondition.unlocked) {
                task.UnknownUnlock();
            }
        }

        base.Finish();
    }

    /// <summary>
    /// Reveals the task only when its area is the lowest among listed tasks; otherwise the status
    /// stays Unknow.
    /// </summary>
    public override bool UnknownUnlock() {
        if(CheckTaskArea()) {
            return base.UnknownUnlock();
        }

        return false;
    }

    /// <summary>
    /// Example: remaining areas {1, 2}. A task in area 2 finds minimum 1 and returns false, while a
    /// task in area 1 returns true.
    /// </summary>
    private bool CheckTaskArea() {
        int minAreaId = m_TaskConfig.areaId;
        foreach(TCTask task in m_allTask) {
            if(minAreaId > task.m_TaskConfig.areaId) {
                minAreaId = task.m_TaskConfig.areaId;
            }
        }
        if(minAreaId < m_TaskConfig.areaId) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The gold and exp getters each roll new random values here.
    /// </summary>
    public void ThrowMoneyExp() {
        if(cell != null) {
            cellTask.OnTriggerTask(gold, exp);
        }
    }
}
