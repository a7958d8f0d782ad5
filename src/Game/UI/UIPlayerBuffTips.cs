/*
 * Fills a buff tooltip from the TCBuffInstance in param1 and shows it at a fixed position.
 * beforeOpen clears the old contents, then ParsePlayerBuffTips sets icon, name, remaining-round
 * text and description, and the next Update fits the window height to the description once. If the
 * buff or param2 is missing it logs an error but still returns true, so the window opens empty and
 * no resize is scheduled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.UI;

namespace Game.UI
{
	public class UIPlayerBuffTips : UIWindow
	{
		// UI
		private Image		m_Icon		= null;
		private Text 		m_Name		= null;
		private Text 		m_Value		= null;
		private Text 		m_Desc 		= null;
		// data
		private TCBuffInstance m_Buff 	= null;
		/// <summary>
		/// Assigned from a Vector2, so z is 0; used as the anchored position on every open.
		/// </summary>
		private Vector3 	m_Pos 		= new Vector2 (-150, 444);
		/// <summary>
		/// True means no resize is pending; only a successfully parsed buff sets it false.
		/// </summary>
		private bool 		m_isSetSize = true;

		protected override void afterCreate()
		{
			m_Icon				= GetChildComponent<Image>("Icon");
			m_Name				= GetChildComponent<Text>("Name");
			m_Value				= GetChildComponent<Text>("Value");
			m_Desc 				= GetChildComponent<Text>("Desc");
		}

		protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
		{
			Clear();

			m_Buff = param1 as TCBuffInstance;

			if (m_Buff == null || param2 == null)
			{
				m_isSetSize = true;
				Debug.LogError ("buff为空");
				return true;
			}
			m_isSetSize = false;

			ParsePlayerBuffTips ();
			return true;
		}

		protected override void beforeClose()
		{
			Clear ();
			base.beforeClose();
		}

		// 调整tip大小
		private void Update()
		{
			if(!m_isSetSize && m_Buff != null)
			{
				// Desc's anchored y minus its height is its lower edge; for y −120 and height 200
				// the window becomes |−320| + 50 = 370 high.
				float height = m_Desc.rectTransform.anchoredPosition.y - m_Desc.rectTransform.rect.height;
				rectTransform.sizeDelta =new Vector2(rectTransform.sizeDelta.x,Mathf.Abs(height)+50);
				m_isSetSize = true;
			}
		
		}

		// 解析buff tips
		protected void ParsePlayerBuffTips()
		{
			rectTransform.anchoredPosition = m_Pos;
			// icon
			Sprite iconImg = Singleton<TCIconManager>.Instance.CreateBuffIconSprite(m_Buff.config.icon);
			m_Icon.sprite = iconImg;
			// name
			string _name = m_Buff.config.name;
			m_Name.text = _name;
			// value
			if (m_Buff.leftRound > 0)
			{
				m_Value.text = Singleton<TCTextManager>.Instance.GetText(20004) + m_Buff.leftRound.ToString();
			}
			else
			{
				m_Value.text = Singleton<TCTextManager>.Instance.GetText(20005);
			}
			// desc
			m_Desc.text = m_Buff.buffScript.ParseDescripe();
		}

		// 清空
		protected void Clear()
		{
			m_Icon.sprite = null;
			m_Name.text = string.Empty;
			m_Value.text = string.Empty;
			m_Desc.text = string.Empty;
			m_Buff = null;
		}
	}
}
