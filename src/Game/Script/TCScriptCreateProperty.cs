/*
 * Script step that grants the player a random bonus to one combat property. The parameter is
 * "type|max|min": the type is an integer cast to PropertyType, and the value is rolled between min
 * and max each time the step runs. A tip naming the property is shown, and the bonus is added as
 * extern properties.
 */
using UnityEngine;

namespace Game.Script
{
	public class TCScriptCreateProperty : TCScript
	{
	    public new const string name = "CreateProperty";

		protected TCCombatProperty.PropertyType m_Type;
        protected float m_ValueMin;
        protected float m_ValueMax;
		protected int m_Value;

		public TCScriptCreateProperty()
        {
			m_Name = TCScriptCreateProperty.name;
        }

		/// <summary>
		/// Holds the value from the most recent execution, or 0 before the first one.
		/// </summary>
		public int value{
			get{
				return m_Value;
			}
		}


		#region 解析函数

		/// <summary>
		/// Type defaults to Atk; the step fails only when the first field is not an integer.
		/// </summary>
		public static bool ParsePropertyType(string param,out TCCombatProperty.PropertyType type)
		{
            type = TCCombatProperty.PropertyType.Atk;
			string[] tmp = param.Split('|');
			int value = 0;
			if(!int.TryParse(tmp[0], out value))
			{
				return false;
			}
			try
			{
                type = (TCCombatProperty.PropertyType)value;
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Outputs max before min. "1" gives max = min = 0; "1|10" gives max 10 and min 8 (80% of
		/// max); "1|10|5" gives max 10 and min 5.
		/// </summary>
		public static bool ParsePropertyValue(string param,out float max,out float min)
		{
            min = 0f;
            max = 0f;
			string[] tmp = param.Split('|');
			if(tmp.Length > 1)
			{
                if (!float.TryParse(tmp[1], out max))
				{
					return false;
				}
				if(tmp.Length > 2)
				{
                    if (!float.TryParse(tmp[2], out min))
					{
						return false;
					}
				}else
				{
                    min = max * 0.8f;
				}
			}
			return true;
		}

		#endregion
	
        protected override bool _ParseParams(string param)
        {
			if(!ParsePropertyType(param, out m_Type))
			{
				return false;
			}
            if (!ParsePropertyValue(param, out m_ValueMax, out m_ValueMin))
			{
				return false;
			}
            return true;
        }

        protected override bool _onExcute(TCActor actor)
        {
            // The float overload of Random.Range is used, then truncated toward zero, so with min
            // 8 and max 10 the result is mostly 8 or 9 and is 10 only when the roll lands exactly
            // on max.
            m_Value = (int)Random.Range(m_ValueMin, m_ValueMax);
			TCCombatProperty newProper = new TCCombatProperty();
			switch(m_Type)
			{
			    case TCCombatProperty.PropertyType.Hp:
				newProper.hpMax = m_Value;
				break;
			    case TCCombatProperty.PropertyType.Sta:
				newProper.staMax = m_Value;
				break;
			    case TCCombatProperty.PropertyType.Atk:
				newProper.atk = m_Value;
				break;
			case TCCombatProperty.PropertyType.Def:
				newProper.def = m_Value;
				break;
			case TCCombatProperty.PropertyType.Reg:
				newProper.regen = m_Value;
				break;
			// Types other than the five listed leave the new property at its defaults, but the tip
			// and the add below still run.
			default:
				break;
			}
		    // The tip is opened before the property is added, and it uses the same m_Value.
		    Game.UI.UIManager.OpenTips("购买了" +  TCCombatProperty.GetProperTypeName(m_Type) + "：" + m_Value);
		    TCPlayerManager.Instance.player.combat.AddExternProperties(newProper);
            return true;
        }
	}
}
