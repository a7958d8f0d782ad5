/*
 * Script step that spawns one or more item instances for an actor. The parameter is
 * "itemId|count|autoPick", e.g. "7|3|1" gives item 7, three copies, with auto pick on. Where each
 * copy goes depends on the actor's type: a store, a lottery award area, or the actor's cell.
 */
using UnityEngine;

namespace Game.Script
{
    public class TCScriptCreateItem : TCScript
    {
        public new const string name = "CreateItem";//没有创建des用来显示到编辑器中        
        
        protected int m_ItemId;
        protected int m_Count;
        protected bool m_bAutoPick;

        public TCScriptCreateItem()
        {
            m_Name = TCScriptCreateItem.name;
        }

        #region 解析函数

        /// <summary>
        /// Returns 0 when the first field is not an integer, the same value _onExcute treats as "no
        /// item".
        /// </summary>
        public static int ParseItemId(string param)
        {
            int id = 0;
            string[] tmp = param.Split('|');
            if (!int.TryParse(tmp[0], out id))
            {
                id = 0;
            }
            return id;
        }

        /// <summary>
        /// Count defaults to 1 when the second field is absent or not an integer.
        /// </summary>
        public static int ParseItemCount(string param)
        {
            int count = 1;
            string[] tmp = param.Split('|');
            if (tmp.Length > 1)
            {
                if (!int.TryParse(tmp[1], out count))
                {
                    count = 1;
                }
            }
            return count;
        }

        #endregion

        protected override bool _ParseParams(string param)
        {
            string[] tmp = param.Split('|');
            // A non-numeric id fails parsing, so Excute logs the parameter and skips execution.
            if (!int.TryParse(tmp[0], out m_ItemId))
            {
                m_ItemId = 0;
                return false;
            }
            if (tmp.Length > 1)
            {
                if (!int.TryParse(tmp[1], out m_Count))
                {
                    m_Count = 1;
                }
            }
            else
            {
                m_Count = 1;
            }
            m_bAutoPick = false;
            int value;
            // Auto pick is on only when the third field parses to exactly 1; "2", "true" or a
            // missing field leave it off.
            if (tmp.Length > 2 && int.TryParse(tmp[2], out value) && value == 1)
            {
                m_bAutoPick = true;
            }
            return true;
        }

        protected override bool _onExcute(TCActor actor)
        {
            // An id of 0 fails the step and creates nothing.
            if (m_ItemId == 0) return false;

            // A count of 0 or less runs no iterations, yet the step still returns true.
            for (var i = 0; i< m_Count; i++)
            {
                TCItemInstance itemInstance = TCItemManager.Instance.CreateItemInstance(m_ItemId);
                // A copy that the item manager fails to create is skipped without failing the
                // step.
                if (itemInstance != null)
                {
					if(actor is TCStore)
					{
						// Store actors always pass true in the position where other actors pass
						// the parsed auto-pick flag.
						TCItemQueue.Instance.AddItemInstanceToMap(itemInstance, actor.cell, true);
					}
                    else if (actor is TCLottery)
                    {
                        TCCellLottery cell = actor.cell as TCCellLottery;
                        TCCellLotteryDetail reward = cell.GetTriggerDetail(cell.triggerAwardIndex);

                        // Same award-rectangle placement as in the gold step, here with false in
                        // the final argument.
                        Vector3 pos = reward.transform.TransformVector(reward.transform.position);
                        pos.x -= reward.width * 0.5f;
                        pos.y += reward.height * 0.5f;

                        TCItemQueue.Instance.AddItemInstanceToMap(itemInstance, (Vector2)pos, new Vector2(reward.width, reward.height),false); 
                    }
					else
					{
						TCItemQueue.Instance.AddItemInstanceToMap(itemInstance, actor.cell, m_bAutoPick);
					}
                }
            }
            return true;
        }
    }
}
