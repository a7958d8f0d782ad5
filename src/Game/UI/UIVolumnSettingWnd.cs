/*
 * Edits background-music and effect volume and mute. Each toggle and slider change goes straight
 * to TCSettingManager, and the stored config is saved whenever the window closes. The toggles mean
 * "sound on", so their value is inverted against the manager's mute flag in both directions.
 * Escape or the back button closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.UI
{
    public class UIVolumnSettingWnd : UIWindow
    {
        static UIVolumnSettingWnd m_Instance;

        private Toggle m_MuteBgm;
        private Slider m_BgmVolumn;
        private Toggle m_MuteEffect;
        private Slider m_EffectVolumn;
        private GameObject m_BtnClose;

        /// <summary>
        /// The first access fetches the window from UIManager and closes it at once, so a caller
        /// always starts from a closed window. afterCreate also stores the instance.
        /// </summary>
        public static UIVolumnSettingWnd instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = UIManager.Instance.GetUI<UIVolumnSettingWnd>();
                    m_Instance.Close();
                }
                return m_Instance;
            }
        }

        protected override void regWndFunction()
        {
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnBack", OnBack);
            // Clicks on the sliders and toggles go to a handler that does nothing; the actual
            // value changes come through the onValueChanged listeners added in afterCreate.
            _registerEvent(UIEventProcess.UIEvent.Click, m_EffectVolumn.gameObject, OnEmptyClick);
            _registerEvent(UIEventProcess.UIEvent.Click, m_BgmVolumn.gameObject, OnEmptyClick);
            _registerEvent(UIEventProcess.UIEvent.Click, m_MuteBgm.gameObject, OnEmptyClick);
            _registerEvent(UIEventProcess.UIEvent.Click, m_MuteEffect.gameObject, OnEmptyClick);
        }

        protected override void afterCreate()
        {
            m_BtnClose = GetChild("BtnBack");

            m_MuteBgm = GetChildComponent<Toggle>("MuteBgm");
            m_BgmVolumn = GetChildComponent<Slider>("BgmVolumn");
            m_MuteBgm.onValueChanged.AddListener(OnBgmMuteChange);
            m_BgmVolumn.onValueChanged.AddListener(OnBgmVolumnChange);
            m_MuteEffect = GetChildComponent<Toggle>("MuteEffect");
            m_EffectVolumn = GetChildComponent<Slider>("EffectVolumn");
            m_MuteEffect.onValueChanged.AddListener(OnEffectMuteChange);
            m_EffectVolumn.onValueChanged.AddListener(OnEffectVolumnChange);
            m_Instance = this;
        }

        void OnBgmVolumnChange(float v)
        {
            TCSettingManager.Instance.SetBgmVolume(v);
        }

        void OnBgmMuteChange(bool bMute)
        {
            // A checked toggle means sound on, so the mute flag is the inverse of the toggle
            // value.
            TCSettingManager.Instance.SetBgmMute(!bMute);
        }

        void OnEffectVolumnChange(float v)
        {
            TCSettingManager.Instance.SetEffectVolume(v);
        }

        void OnEffectMuteChange(bool bMute)
        {
            TCSettingManager.Instance.SetEffectMute(!bMute);
        }

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            // Loads the current settings into the controls. Setting isOn or value can fire the
            // listeners above, which only write the same values back to the manager.
            m_MuteBgm.isOn = !TCSettingManager.Instance.bgmVolumn.bMute;
            m_BgmVolumn.value = TCSettingManager.Instance.bgmVolumn.value;
            m_MuteEffect.isOn = !TCSettingManager.Instance.effectVolumn.bMute;
            m_EffectVolumn.value = TCSettingManager.Instance.effectVolumn.value;
            return true;
        }

        protected override void beforeClose()
        {
            // Every way of closing, including Escape and the back button, passes through here, so
            // changes are saved on each close.
            TCSettingManager.Instance.SaveConfig();
            base.beforeClose();
        }

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Plays the back button's click sound so Escape sounds like pressing that button.
                m_BtnClose.GetComponent<UIEventListener>().PlayClickSound();
                Close();
            }
        }

        void OnBack(GameObject go, BaseEventData evenData)
        {
            Close();
        }

        void OnEmptyClick(GameObject go, BaseEventData evenData)
        {

        }


    }
}
