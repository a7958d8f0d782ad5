/*
 * A flippable grid tile that is also its own button. Its controlled list starts with itself and
 * gains tiles through AddCell, which sorts them into row and column lists. Hover tints every
 * controlled tile, a click goes to game.OnClickEx, and OnBeginRoll rolls this tile at once, then
 * every 0.2 s rolls the next tiles outward along its row and column until none of its tiles rolls.
 * status is read from the shown sprite rather than stored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent (typeof(Animation))]
public class UIGameRollTheCellEx : Image, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	public enum Status
	{
		Front,
		Back
	}
	
	private Image m_Bg;
	public TCGameRollTheCell game;
	
	protected Animation m_Anim;
	protected bool m_isRolling = false;
	protected bool m_isSwitch = false;
	
	private Sprite m_Front;
	private Sprite m_Back;
	
	private int m_row;
	private int m_col;

	List<UIGameRollTheCellEx> m_ControlleCellList = new List<UIGameRollTheCellEx>();
	List<UIGameRollTheCellEx> m_RowCellList  = new List<UIGameRollTheCellEx>();
	List<UIGameRollTheCellEx> m_ColCellList = new List<UIGameRollTheCellEx>();
	protected int m_RollingIndex;
	
	public Status status
	{
		get{
			// Back only while the back sprite is shown; during a flip this changes at the
			// 90-degree point.
			if(m_Bg.sprite == m_Back)
			{
				return Status.Back;
			}
				return Status.Front;
		}	
	}
	
	public bool isRolling
	{
		get{
			if(m_isRolling)
			{
				return true;
			}
			foreach (UIGameRollTheCellEx cell in m_ControlleCellList)
			{
				if(cell.m_isRolling)
				{
					return true;
				}
			}
			return false;
		}
	}
	
	public int row
	{
		get{return m_row;}
	}

	public int col
	{
		get{return m_col;}
	}
	
	public void SetData(int row,int col,Vector2 size)
	{
		m_row = row;
		m_col = col;
		
		m_Front = Singleton<TCIconManager>.Instance.CreateRollTheCellSprite(row,col);
		m_Bg.sprite = m_Front;
		m_Bg.rectTransform.sizeDelta = size;
		
		float w = m_Bg.rectTransform.rect.width;
		float h = m_Bg.rectTransform.rect.height * -1;
		// With 80-wide cells, column 2 sits at x = 2×80+40 = 200.
		Vector2 pos = new Vector2(col * w+w*0.5f,row * h);
		
		m_Bg.rectTransform.anchoredPosition = pos;
		m_Back = Singleton<TCIconManager>.Instance.CreateRollTheCellBgSprite();
	}
	
	public void AddCell(UIGameRollTheCellEx cell)
	{
		m_ControlleCellList.Add(cell);
		// A tile on the same row goes to the row list; any other goes to the column list.
		if(cell.row == row)
		{
			m_RowCellList.Add(cell);
		}
		else
		{
			m_ColCellList.Add(cell);
		}
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		m_Bg = gameObject.GetComponent<UIGameRollTheCellEx>();
		m_Anim = gameObject.GetComponent<Animation>();
		// The tile is in its own list, so hover, isRolling and SetRollCell include it.
		m_ControlleCellList.Add(this);
	}
	
	public void SetActive(bool b)
	{
		if(b)
		{
			m_Bg.color = new Color(0.5f,0.5f,0.5f,1f);
		}
		else
		{
			m_Bg.color = Color.white;
		}
	}
	
	void Update ()
	{
		if(m_isRolling)
		{
			if(!m_isSwitch)
			{
				if(m_Bg.transform.rotation.eulerAngles.y>=90f)
				{
					if(m_Bg.sprite == m_Front)
					{
						m_Bg.sprite = m_Back;
					}
					else
					{
						m_Bg.sprite =  m_Front;
					}
					m_isSwitch = true;
					m_Anim.Play("RollTheCellTurnFront");
				}
			}
			if(m_isSwitch)
			{
				if(m_Bg.transform.rotation.eulerAngles.y <= 0f) 
				{
					m_isRolling = false;
				}
			}
		}
	}

	public void OnBeginRoll()
	{
		if(!isRolling)
		{
			m_RollingIndex = 0;
			Roll();
			InvokeRepeating("RollCall",0.2f,0.2f);
		}
	}

	void RollCall()
	{
		m_RollingIndex ++;

		// If each line list holds the other tiles in order without this one, col−k is the k-th
		// neighbour left and col+k−1 the k-th right: for col 2 in a five-wide row, tick 1 rolls
		// indices 1 and 2 (columns 1 and 3), tick 2 indices 0 and 3 (columns 0 and 4).
		int rowLeftIndex = col - m_RollingIndex;
		int rowRightIndex = col + m_RollingIndex - 1;
		if(rowLeftIndex >=0)
		{
			m_RowCellList[rowLeftIndex].Roll();
		}
		if( rowRightIndex < m_RowCellList.Count)
		{
			m_RowCellList[rowRightIndex].Roll();
		}

		int colLeftIndex = row - m_RollingIndex;
		int colRightIndex = row + m_RollingIndex - 1;
		if(colLeftIndex >=0)
		{
			m_ColCellList[colLeftIndex].Roll();
		}
		if( colRightIndex < m_ColCellList.Count)
		{
			m_ColCellList[colRightIndex].Roll();
		}

		// Stops repeating once neither this tile nor any controlled tile is rolling.
		if(!isRolling)
		{
			CancelInvoke("RollCall");
		}
	}

	public void Roll()
	{
		// Restarts the turn-back animation even mid-roll and plays the roll sound each time.
		m_isRolling = true;
		m_isSwitch = false;
		m_Anim.Play("RollTheCellTurnBack");
		game.gameWnd.PlayRollSound();	
	}
	
	public void OnPointerClick(PointerEventData eventData)
	{
		game.OnClickEx(this);
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		foreach (UIGameRollTheCellEx cell in m_ControlleCellList)
		{
			cell.SetActive(false);
		}
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		foreach (UIGameRollTheCellEx cell in m_ControlleCellList)
		{
			cell.SetActive(true);
		}
	}
	
	public void SetRollCell()
	{
		foreach (UIGameRollTheCellEx cell in m_ControlleCellList)
		{
			cell.SetRoll();
		}
	}

	public void SetRoll()
	{
		// Flips the sprite at once, without animation.
		if (m_Bg.sprite == m_Front)
		{
			m_Bg.sprite = m_Back;
		}
		else
		{
			m_Bg.sprite = m_Front;
		}
	}
}
