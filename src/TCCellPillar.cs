/*
 * Drives the grid cell for a pillar actor. Its icon switches between a selected and an unselected
 * sprite, each loaded from the pillar's config on first use and cached. FlashAnimation blocks
 * clicks for a given time, then runs a callback and restores the icon that matches the pillar's
 * status. Unlike the monster cell, the gray overlay's fill equals progress directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class TCCellPillar : TCCell 
{
    protected Text m_PropressText;

    public delegate void AnimationBackCall();
    private class AnimationData
    {
        public float time;
        public AnimationBackCall function;
    }

    private Sprite m_ActiveSelectSprite;
    /// <summary>
    /// Both sprite properties are built on first access, so a pillar must be attached by then.
    /// </summary>
    private Sprite activeSelectSprite
    {
        get
        {
            if (m_ActiveSelectSprite == null)
            {
                m_ActiveSelectSprite = Singleton<TCIconManager>.Instance.CreateActorIconSprite(pillar.pillarConfig.activeSelectIcon);
            }

            return m_ActiveSelectSprite;
        }
    }
    private Sprite m_ActiveUnselectSprite;
    private Sprite activeUnselectSprite
    {
        get
        {
            if (m_ActiveUnselectSprite == null)
            {
                m_ActiveUnselectSprite = Singleton<TCIconManager>.Instance.CreateActorIconSprite(pillar.pillarConfig.activeUnselectIcon);
            }

            return m_ActiveUnselectSprite;
        }
    }

    private AnimationData m_AnimationData = null;

    public TCPillar pillar
    {
        get
        {
            if (actor != null)
                return actor as TCPillar;

            return null;
        }
    }
    
    public override float progress
    {
        get { return base.progress; }
        set
        {
            base.progress = value;
            // Fill tracks progress directly: 0 leaves the overlay empty and 1 fills it.
            m_IconGray.fillAmount = value;
        }
    }

    public override void Unlock()
    {
        progress = 0;
        base.Unlock();
    }

    protected override void Initialze()
    {
        m_Type = CellType.Pillar;
        base.Initialze();

        progress = 0;
    }

    public override void UpdateUI()
    {
        base.UpdateUI();
    }

    public void ActivePillar()
    {
    }

    /// <summary>
    /// Clicks are swallowed while a flash is pending, i.e. while m_AnimationData is set.
    /// </summary>
    public override bool OnClick()
    {
        if (m_AnimationData == null)
            return base.OnClick();

        return false;
    }

    public void Select()
    {
        m_Icon.sprite = activeSelectSprite;
    }

    public void Unselect()
    {
        SetIcon(activeUnselectSprite, 1);
    }

    /// <summary>
    /// Does nothing for an inactive pillar or while another flash runs; a dropped call's callback
    /// never runs. The tick repeats every 0.2 s and StopFlashAnimation ends everything after time
    /// seconds.
    /// </summary>
    public void FlashAnimation(float time, AnimationBackCall function)
    {
        if (pillar.pillarStatus == TCPillar.PillarStatus.NotActive)
        {
            return;
        }

        if (m_AnimationData != null)
        {
            return;
        }
        m_AnimationData = new AnimationData();
        m_AnimationData.time = time;
        m_AnimationData.function = function;
        InvokeRepeating("PlayFlashAnimation", 0, 0.2f);
        Invoke("StopFlashAnimation", time);
    }

    private void PlayFlashAnimation()
    {
    }

    private void StopFlashAnimation()
    {
        CancelInvoke("PlayFlashAnimation");

        // The callback runs before m_AnimationData is cleared, so clicks are still blocked inside
        // it. The icon is then reset from the pillar's current status; a NotActive pillar keeps
        // its icon.
        if (m_AnimationData != null && m_AnimationData.function != null)
        {
            m_AnimationData.function();
        }
        m_AnimationData = null;

        if (pillar.pillarStatus == TCPillar.PillarStatus.ActiveSelect)
        {
            Select();
        }
        else if (pillar.pillarStatus == TCPillar.PillarStatus.ActiveUnselect)
        {
            Unselect();
        }
    }
} 
