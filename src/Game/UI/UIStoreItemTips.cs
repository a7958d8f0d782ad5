/*
 * Shows a store item tooltip beside an Image marker. beforeOpen takes the item config, a price
 * string and the marker, and returns false if any is missing; otherwise it places the window next
 * to the marker and fills icon, name, price and description. The first Update after a successful
 * open sets the height to the description's lower edge plus 50.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.UI;

namespace Game.UI
{
	public class UIStoreItemTips : UIWindow
	{
		// UI
		private Image	m_Icon	= null;
		private Text 	m_Name		= null;
		private Text 	m_Gold = null;
		private Text 	m_Desc 		= null;
		// data
		private TCItemConfig m_ItemConfig;
		private string 	m_GoldString;
		private Image	m_ItemTipsSign = null;
		private bool 	m_isSetSize = true;

		protected override void afterCreate()
		{
			m_Icon				= GetChildComponent<Image>("Icon");
			m_Name				= GetChildComponent<Text>("Name");
			m_Gold = GetChildComponent<Text>("Gold");
			m_Desc 				= GetChildComponent<Text>("Desc");
		}

		protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
		{
			Clear();

			m_ItemConfig = param1 as TCItemConfig;
			// A direct cast, so a non-string param2 throws instead of giving null.
			m_GoldString = (string)param2;
			m_ItemTipsSign = param3 as Image;
			if (m_ItemConfig == null || m_GoldString == null || m_ItemTipsSign == null)
			{
				m_isSetSize = true;
				return false;
			}
			m_isSetSize = false;
			SetPosition ();
			ParseItemTips ();
			return true;
		}

		// 设置位置
		private void SetPosition()
		{
			Vector2 point = Input.mousePosition;
			Vector2 size = new Vector2 (Singleton<TCChapterManager>.Instance.curChapter.levelContent.width, Singleton<TCChapterManager>.Instance.curChapter.levelContent.height);
			// Shifts mouse x by the width outside the level content so the half test below is made
			// inside the content.
			point.x -= Screen.width - size.x;
			Vector2 pos = new Vector2 ();

			// 判断在左右
			Vector2 nPos = m_ItemTipsSign.transform.position;
		      // The right half puts the tip 30 left of the marker, less half the window width;
		      // otherwise half a width to its right. E.g. screen 1280, content 960, mouse x 800:
		      // point.x is 480, not above 480, so the right side.
		      if (point.x > size.x * 0.5f)
			  {
				pos.x = nPos.x - 30f;
				pos.x -= width*0.5f;
			  }
			else
			{
				pos.x = nPos.x;
				pos.x += width*0.5f;
			}
			// 判断在上下
			if(point.y < Screen.height*0.7f)
			{
				rectTransform.pivot = new Vector2(0.5f,0f);
				pos.y = nPos.y - 30f;
			}else
			{
				rectTransform.pivot = new Vector2(0.5f,1f);
				pos.y = nPos.y;
			}
			rectTransform.anchoredPosition = pos;
		}

		// 调整tip大小
		private void Update()
		{
			if(!m_isSetSize)
			{
				float height = m_Desc.rectTransform.anchoredPosition.y - m_Desc.rectTransform.rect.height;
				rectTransform.sizeDelta =new Vector2(rectTransform.sizeDelta.x,Mathf.Abs(height)+50);
				m_isSetSize = true;
			}
		
		}

		// 解析itemTips
		protected void ParseItemTips()
		{
			 // img
			m_Icon.sprite = Singleton<TCIconManager>.Instance.CreateItemSprite(m_ItemConfig.type,m_ItemConfig.icon);
			// name
			m_Name.text = m_ItemConfig.name;
			// gold
			m_Gold.text = m_GoldString;
			// desc
			m_Desc.text = m_ItemConfig.desc;
		}

		// 清空
		protected void Clear()
		{
			m_Icon.sprite = null;
			m_Name.text = string.Empty;
			m_Gold.text = string.Empty;
			m_Desc.text = string.Empty;
		}
	}
}
