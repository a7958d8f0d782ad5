using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Full-screen layer for the frame effects of buffs and items that hit the player. It lets
    /// clicks through, so it can stay open over the level.
    /// </summary>
    public class UIPlayerDamageWnd : UIWindow
    {
        private TCDamageEffect m_DamageEffect;

        protected override void afterCreate()
        {
            raycastTarget = false;
            m_DamageEffect = GetChildComponent<TCDamageEffect>("DamageEffect");
            m_DamageEffect.GetComponent<Image>().raycastTarget = false;
        }

        /// <summary>
        /// Plays player effect id; loopTimes 0 loops until another effect replaces it, 4 plays four
        /// passes and hides.
        /// </summary>
        public void PlayDamageEffect(int id, int loopTimes)
        {
            if (!isShow)
            {
                Open();
            }
            m_DamageEffect.Play(id, true, loopTimes);
        }
    }
}
