/*
 * Cell for an easter-egg actor whose progress value also sets the fill of the gray icon overlay.
 * Setup and unlock both reset it to zero, and finishing may swap in a replacement icon from the
 * actor's config.
 */
using UnityEngine;
using UnityEngine.UI;

public class TCCellEasterEgg : TCCell
{
    protected Text m_PropressText;

    public TCEasterEgg easterEgg
    {
        get
        {
            return actor != null ? actor as TCEasterEgg : null;
        }
    }
    
    public override float progress
    {
        set
        {
            base.progress = value;
            // Keeps the overlay in step with progress, so 0.5 fills half of the gray image.
            m_IconGray.fillAmount = value;
        }
        get
        {
            return base.progress;
        }
    }
    public override void Unlock()
    {
        progress = 0;
        base.Unlock();
    }

    protected override void Initialze()
    {
        m_Type = CellType.EasterEgg;
        base.Initialze();
        progress = 0;
    }

    public override void UpdateUI()
    {
        base.UpdateUI();
    }

     
    public override void Finish()
    {
        // A replaceIcon of 0, or one equal to the normal icon, keeps the current icon.
        if (easterEgg.easterEggConfig.replaceIcon != 0 && easterEgg.easterEggConfig.replaceIcon != easterEgg.easterEggConfig.icon)
        {
            Sprite replaceSprite = Singleton<TCIconManager>.Instance.CreateActorIconSprite(easterEgg.easterEggConfig.replaceIcon);
            SetIcon(replaceSprite, 1);
        }
        base.Finish ();
    }
}
