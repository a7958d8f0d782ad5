using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Death screen: Die opens it and it closes itself once the player is alive again. Clicks go
    /// through it, so the board still answers a dead player with its invalid-click sound.
    /// </summary>
    public class UIPlayerDieWnd : UIWindow
    {
        static UIPlayerDieWnd m_Instance;

        public static UIPlayerDieWnd instatnce
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = UIManager.Instance.GetUI<UIPlayerDieWnd>();
                }
                return m_Instance;
            }
        }

        protected override void afterCreate()
        {
            raycastTarget = false;
            m_Instance = this;
        }

        public void Die()
        {
            Open();
        }

        private void Update()
        {
            if (Singleton<TCPlayerManager>.Instance.player.alive)
            {
                Close();
            }
        }
    }
}
