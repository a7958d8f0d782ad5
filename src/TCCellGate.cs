/*
 * Gate cell whose icon spins in Update at a speed set by the pointer and by clicks. The speed is
 * 15 degrees per second at rest, 30 while the pointer is over the cell, and 60 after a click the
 * base accepts. Pointer changes are ignored while the current level's content reports
 * switchRoomNow. Once that flag clears, the 60 speed falls back to 30 or 15, depending on
 * m_bMouseAbord.
 */
using UnityEngine;
using UnityEngine.UI;
 

public class TCCellGate : TCCell {
    private float m_RollingSpeed ; 
    private const float m_NormalSpeed = 15f;
    private const float m_PointEnterSpeed = 30f;
    private const float m_EnterRoomSpeed = 60f;
    
    public TCGate gate {
        get{
            return actor != null ? actor as TCGate : null;
        }
    }

    private void Update() {
        // Comparing against the constant works because m_RollingSpeed is only ever assigned one of
        // the three constants.
        if (m_EnterRoomSpeed == m_RollingSpeed && !Singleton<TCChapterManager>.Instance.curChapter.curLevel.levelContent.switchRoomNow)
        {
            if (m_bMouseAbord)
            {
                m_RollingSpeed = m_PointEnterSpeed;
            }
            else
            {
                m_RollingSpeed = m_NormalSpeed;
            }
        }
        // Scaling by Time.deltaTime keeps the turn rate per second the same at any frame rate.
        m_Icon.rectTransform.Rotate(Vector3.forward, m_RollingSpeed * Time.deltaTime);
    }

    public override void Unlock() {
        base.Unlock ();
    }
    
    protected override void Initialze() {
        m_RollingSpeed = m_NormalSpeed;
        m_Type = CellType.Gate;
        base.Initialze();
    }

    public override void UpdateUI() {
        base.UpdateUI();
    }

    public override bool OnClick()
    {
        bool result = base.OnClick();
        if (result)
        {
            m_RollingSpeed = m_EnterRoomSpeed;
        }
        return result;
    }

    protected override void OnPointerEnter()
    {
        if(!Singleton<TCChapterManager>.Instance.curChapter.curLevel.levelContent.switchRoomNow)
        {
            m_RollingSpeed = m_PointEnterSpeed;
        }
        base.OnPointerEnter();
    }

    protected override void OnPointerExit()
    {
        if(!Singleton<TCChapterManager>.Instance.curChapter.curLevel.levelContent.switchRoomNow)
        {
            m_RollingSpeed = m_NormalSpeed;
        }
        base.OnPointerExit();
    }
}
