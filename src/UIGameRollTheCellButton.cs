/*
 * A hoverable, clickable button that drives a list of UIGameRollTheCell tiles and can be linked to
 * a second button. Hover tints its tiles and the linked button's; a click goes to game.OnClick.
 * OnBeginRoll rolls the first tile at once and the rest one every 0.2 s, also starting the linked
 * button, and Update clears isRolling once none of its tiles rolls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIGameRollTheCellButton : Image,IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	public TCGameRollTheCell	game;
	protected bool 				m_isRolling = false;

	private int m_row;
	private int m_col;

	List<UIGameRollTheCell> m_ControlleCellList = new List<UIGameRollTheCell>();
	List<UIGameRollTheCell> m_ReadRollingList = new List<UIGameRollTheCell>();
	UIGameRollTheCellButton m_OtherButton;

	public bool isRolling
	{
		get{return m_isRolling;}
	}

	public int row
	{
		get{return m_row;}
	}

	public int col
	{
		get{return m_col;}
	}

	public int cellCount
	{
		get{return m_ControlleCellList.Count;}
	}

	public UIGameRollTheCellButton otherButton
	{
		get{return m_OtherButton;}
	}

	/// <summary>
	/// Removes the controlled tile at index; an index outside the list throws.
	/// </summary>
	public void RemoveButton(int index)
	{
		m_ControlleCellList.RemoveAt(index);
	}

	public void SetOtherButton(UIGameRollTheCellButton btn)
	{
		m_OtherButton = btn;
	}

	public void AddCell(UIGameRollTheCell cell)
	{
		m_ControlleCellList.Add(cell);
	}

	protected override void Awake ()
	{
		base.Awake ();
		m_isRolling = false;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		game.OnClick(this);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		foreach (UIGameRollTheCell cell in m_ControlleCellList)
		{
			cell.SetActive(false);
		}
		if(m_OtherButton!=null)
		{
			foreach (UIGameRollTheCell cell in m_OtherButton.m_ControlleCellList)
			{
				cell.SetActive(false);
			}
		}
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		foreach (UIGameRollTheCell cell in m_ControlleCellList)
		{
			cell.SetActive(true);
		}
		if(m_OtherButton!=null)
		{
			foreach (UIGameRollTheCell cell in m_OtherButton.m_ControlleCellList)
			{
				cell.SetActive(true);
			}
		}
	}

	public void OnBeginRoll()
	{
		if(!m_isRolling)
		{
			m_isRolling = true;
			foreach (UIGameRollTheCell cell in m_ControlleCellList)
			{
				m_ReadRollingList.Add(cell);
			}
			// Needs at least one tile; the first rolls now and the rest are queued for Roll.
			m_ReadRollingList[0].Roll();
			m_ReadRollingList.Remove(m_ReadRollingList[0]);
			// The linked button sets its own flag before calling back, so the mutual call stops
			// after one round.
			if(m_OtherButton != null && !m_OtherButton.isRolling)
			{
				m_OtherButton.OnBeginRoll();
			}
			InvokeRepeating("Roll",0.2f,0.2f);
		}
	}

	/// <summary>
	/// With five tiles the first rolls at once and the others at 0.2, 0.4, 0.6 and 0.8 s; the
	/// repeat is cancelled on the tick that empties the queue.
	/// </summary>
	void Roll()
	{
		if(m_ReadRollingList.Count > 0)
		{
			UIGameRollTheCell cell = m_ReadRollingList[0];
			cell.Roll();
			m_ReadRollingList.Remove(cell);
		}
		if(m_ReadRollingList.Count == 0)
		{
			CancelInvoke("Roll");
		}
	}

	void Update()
	{
		if(m_isRolling)
		{
			foreach (UIGameRollTheCell cell in m_ControlleCellList)
			{
				if(cell.isRolling)
				{
					return;
				}
			}
			m_isRolling = false;
		}
	}

	/// <summary>
	/// Flips the linked button's tiles this button lacks, then its own, so a tile shared by both
	/// flips once.
	/// </summary>
	public void SetRoll()
	{
		if(otherButton != null)
		{
			foreach (UIGameRollTheCell cell in otherButton.m_ControlleCellList)
			{
				if(!m_ControlleCellList.Contains(cell))
				{
					cell.SetStatus();
				}
			}
		}

		foreach (UIGameRollTheCell cell in m_ControlleCellList)
		{
			cell.SetStatus();
		}
	}
}
