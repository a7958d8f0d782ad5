/*
 * Script step that throws gold for the player's combat. The amount comes from the whole parameter,
 * and a lottery cell gets a throw area taken from its triggered award.
 */
using UnityEngine;

namespace Game.Script
{
    public class TCScriptCreateGold : TCScript
    {
        public new const string name = "CreateGold";
        protected int m_Vaule;
        public TCScriptCreateGold()
        {
            m_Name = TCScriptCreateGold.name;
        }

		#region 解析函数

		/// <summary>
		/// A parameter that is not an integer yields 1, e.g. "abc" gives 1, "5" gives 5 and "0"
		/// gives 0.
		/// </summary>
		public static int ParseValue(string param)
		{
			int value = 0;
			if(!int.TryParse(param, out value))
			{
				value = 1;
			}
			return value;
		}

		#endregion

        protected override bool _ParseParams(string param)
        {
            m_Vaule = ParseValue(param);
            return true;
        }

        protected override bool _onExcute(TCActor actor)
        {
            // Because bad input becomes 1, only an explicit "0" makes this step fail.
            if (m_Vaule == 0) return false;

            if (actor.cell.type == TCCell.CellType.Lottery)
            {
                TCCellLottery cell = actor.cell as TCCellLottery;
                TCCellLotteryDetail reward = cell.GetTriggerDetail(cell.triggerAwardIndex);

                // The throw rectangle starts from the award detail's transformed position, shifted
                // left by half its width and up by half its height; e.g. width 100 and height 40
                // move it by -50 in x and +20 in y.
                Vector3 pos = reward.transform.TransformVector(reward.transform.position);
                pos.x -= reward.width * 0.5f;
                pos.y += reward.height * 0.5f;

                TCPlayerManager.Instance.player.combat.ThrowGold(m_Vaule, (Vector2)pos, new Vector2(reward.width, reward.height));
            }
            else
            {
                TCPlayerManager.Instance.player.combat.ThrowGold(m_Vaule, actor.cell);
            }

            return true;
        }
    }
}
