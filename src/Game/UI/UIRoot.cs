using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// On the root of the UI. It knows the design resolution the windows are laid out for, sets the
    /// screen resolution, and holds the overlay that fades the level while it switches rooms.
    /// </summary>
    public class UIRoot : MonoBehaviour
    {
        /// <summary>
        /// Larger resolutions come first: TCSettingManager treats a smaller value as a larger
        /// screen.
        /// </summary>
        public enum ResolutionType
        {
            None,
            Resolution_1920_1080,
            Resolution_1600_900,
            Resolution_1280_720,
        }

        private const float m_DesignWidth = 1920f;
        private Image m_LevelFrontgound;

        /// <summary>
        /// Screen pixels per UI unit: 1 at 1920 wide, 0.6667 at 1280.
        /// </summary>
        public float compressRotio
        {
            get { return Screen.width / m_DesignWidth; }
        }

        public Image levelFrontgound
        {
            get
            {
                if (m_LevelFrontgound == null)
                {
                    m_LevelFrontgound = transform.FindChild("LevelFrontground").GetComponent<Image>();
                }
                return m_LevelFrontgound;
            }
        }

        public void SetResolution(ResolutionType type, bool fullScreen)
        {
            switch (type)
            {
                case ResolutionType.Resolution_1920_1080:
                    Screen.SetResolution(1920, 1080, fullScreen);
                    break;
                case ResolutionType.Resolution_1600_900:
                    Screen.SetResolution(1600, 900, fullScreen);
                    break;
                case ResolutionType.Resolution_1280_720:
                    Screen.SetResolution(1280, 720, fullScreen);
                    break;
                default:
                    break;
            }
        }
    }
}
