/*
 * A flippable grid tile that is itself the Image it draws on; m_Bg is this same component. SetData
 * gives it a front sprite for its row and column, a back sprite and a grid position. Roll plays
 * the turn-back animation; Update swaps the sprite once the rotation reaches 90 degrees, plays
 * turn-front, and flips status when back at 0. SetStatus flips instantly without animating.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[RequireComponent (typeof(Animation))]
public class UIGameRollTheCell : Image
{
	public enum Status
	{
		Front,
		Back
	}
	
	private Image m_Bg;
	protected Status m_Status = Status.Front;
	protected Animation m_Anim;
	protected bool m_isRolling = false;
	protected bool m_isSwitch = false;

	private Sprite m_Front;
	private Sprite m_Back;

	private int m_row;
	private int m_col;

	public Status status
	{
		get{return m_Status;}
	}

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

	public void SetData(int row,int col)
	{
		m_row = row;
		m_col = col;

		m_Front = Singleton<TCIconManager>.Instance.CreateRollTheCellSprite(row,col);
		m_Bg.sprite = m_Front;

		m_Status = Status.Front;

		float w = m_Bg.rectTransform.rect.width;
		float h = m_Bg.rectTransform.rect.height * -1;
		// Columns shift one cell right plus half a cell, rows go down: with 100×100 cells, row 1
		// col 2 sits at (350, −100).
		Vector2 pos = new Vector2((col+1) * w+w*0.5f,row * h);

		m_Bg.rectTransform.anchoredPosition = pos;
		m_Back = Singleton<TCIconManager>.Instance.CreateRollTheCellBgSprite();
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		m_Bg = gameObject.GetComponent<UIGameRollTheCell>();
		m_Anim = gameObject.GetComponent<Animation>();
	}

	public void SetActive(bool b)
	{
		if(b)
		{
			m_Bg.color = new Color(0.9f,0f,0f,1f);
		}
		else
		{
			m_Bg.color = Color.white;
		}
	}

	public void SetStatus()
	{
		if(m_Status == Status.Front)
		{
			m_Status = Status.Back;
			m_Bg.sprite = m_Back;
		}
		else
		{
			m_Status = Status.Front;
			m_Bg.sprite = m_Front;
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
					if(m_Status == Status.Front)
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
				// eulerAngles.y lies in [0, 360), so this holds only when the rotation is exactly
				// 0 again.
				if(m_Bg.transform.rotation.eulerAngles.y <= 0f) 
				{
					if(m_Status == Status.Front)
					{
						m_Status = Status.Back;
					}
					else
					{
						m_Status = Status.Front;
					}
					m_isRolling = false;
				}
			}
		}
	}

	public void Roll()
	{
		// A roll already in progress ignores further calls.
		if(!m_isRolling)
		{
			m_isRolling = true;
			m_isSwitch = false;
			m_Anim.Play("RollTheCellTurnBack");
		}	
	}
}
