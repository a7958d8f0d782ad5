/*
 * Builds the settings screen: resolution buttons, full-screen and windowed buttons, and mute
 * toggles and volume sliders for background music and effects, all feeding
 * TCSettingManager.Instance. afterCreate looks up the child controls, hides resolutions above the
 * manager's maximum and marks the current choices. beforeOpen copies the stored volume state into
 * the controls each time the window opens. Every change goes straight to the manager, and
 * beforeClose calls SaveConfig. Leaving, by the back button or Escape, runs through
 * UIManager.OpenLoading, whose OnClose coroutine shows the title buttons again and closes the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Game.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Game.UI
{
    /// <summary>
    /// For each choice group, the button for the active option is made non-interactable, and the
    /// label image shows the matching sprite. The click handlers test interactable first, so
    /// clicking the current option changes nothing.
    /// </summary>
    public class UISettingWnd : UIWindow
    {
        private Image m_ResolutionText;
        private Image m_FullScreenText;
        private TCSettingManager m_Manager;
        private Button m_Btn_1080;
        private Button m_Btn_900;
        private Button m_Btn_720;
        private Button m_FullScreenOn;
        private Button m_FullScreenOff;
        /// <summary>
        /// Label sprites set in the inspector. They are swapped into m_ResolutionText and
        /// m_FullScreenText to show the active resolution and screen mode.
        /// </summary>
        public Sprite resolution_1080;
        public Sprite resolution_900;
        public Sprite resolution_720;
        public Sprite fullScreen_On;
        public Sprite fullScreen_Off;


        /// <summary>
        /// A checked toggle means the sound is audible, the inverse of the manager's bMute flag.
        /// </summary>
        private Toggle m_MuteBgm;
        private Slider m_BgmVolumn;

        private Toggle m_MuteEffect;
        private Slider m_EffectVolumn;

        #region reg
        protected override void regWndFunction()
        {
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnResolution_1080", OnResolution_1080);
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnResolution_900", OnResolution_900);
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnResolution_720", OnResolution_720);
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnFullScreen", OnFullScreen);
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnWindow", OnWindow);
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnWindow", OnWindow);
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnBack", OnBack);

            // The sliders and mute toggles get a click handler that does nothing. Their real input
            // arrives through the onValueChanged listeners added in afterCreate.
            _registerEvent(UIEventProcess.UIEvent.Click, m_EffectVolumn.gameObject, OnEmptyClick);
            _registerEvent(UIEventProcess.UIEvent.Click, m_BgmVolumn.gameObject, OnEmptyClick);
            _registerEvent(UIEventProcess.UIEvent.Click, m_MuteBgm.gameObject, OnEmptyClick);
            _registerEvent(UIEventProcess.UIEvent.Click, m_MuteEffect.gameObject, OnEmptyClick);


        }

        protected override void afterCreate()
        {
            m_MuteBgm = GetChildComponent<Toggle>("MuteBgm");
            m_BgmVolumn = GetChildComponent<Slider>("BgmVolumn");
            m_MuteBgm.onValueChanged.AddListener(OnBgmMuteChange);
            m_BgmVolumn.onValueChanged.AddListener(OnBgmVolumnChange);

            m_MuteEffect = GetChildComponent<Toggle>("MuteEffect");
            m_EffectVolumn = GetChildComponent<Slider>("EffectVolumn");
            m_MuteEffect.onValueChanged.AddListener(OnEffectMuteChange);
            m_EffectVolumn.onValueChanged.AddListener(OnEffectVolumnChange);

            m_ResolutionText = GetChildComponent<Image>("ResolutionText");
            m_FullScreenText = GetChildComponent<Image>("FunllScreenText");
            m_Btn_1080 = GetChildComponent<Button>("BtnResolution_1080");
            m_Btn_900 = GetChildComponent<Button>("BtnResolution_900");
            m_Btn_720 = GetChildComponent<Button>("BtnResolution_720");
            m_FullScreenOn = GetChildComponent<Button>("BtnFullScreen");
            m_FullScreenOff = GetChildComponent<Button>("BtnWindow");

            // Resolutions above the manager's maximum are hidden. With a 1600x900 maximum only the
            // 1080 button goes; with 1280x720 both the 1080 and 900 buttons go.
            if (TCSettingManager.Instance.maxResolution == UIRoot.ResolutionType.Resolution_1600_900)
            {
                m_Btn_1080.gameObject.SetActive(false);
            }
            if (TCSettingManager.Instance.maxResolution == UIRoot.ResolutionType.Resolution_1280_720)
            {
                m_Btn_1080.gameObject.SetActive(false);
                m_Btn_900.gameObject.SetActive(false);
            }



            m_Manager = TCSettingManager.Instance;

            // Any resolution value other than these three leaves the label sprite unchanged and
            // every visible button interactable.
            switch (m_Manager.settingData.resolution)
            {
                case UIRoot.ResolutionType.Resolution_1920_1080:
                    m_ResolutionText.sprite = resolution_1080;
                    m_Btn_1080.interactable = false;
                    break;
                case UIRoot.ResolutionType.Resolution_1600_900:
                    m_ResolutionText.sprite = resolution_900;
                    m_Btn_900.interactable =  false;
                    break;
                case UIRoot.ResolutionType.Resolution_1280_720:
                    m_ResolutionText.sprite = resolution_720;
                    m_Btn_720.interactable =  false;
                    break;
                default:
                    break;
            }

            if (m_Manager.settingData.isFullScreen)
            {
                m_FullScreenText.sprite = fullScreen_On;
                m_FullScreenOn.interactable = false;
            }
            else
            {
                m_FullScreenText.sprite = fullScreen_Off;
                m_FullScreenOff.interactable = false;
            }

        }
        #endregion

        #region Volumn

        private void OnBgmVolumnChange(float v)
        {
            TCSettingManager.Instance.SetBgmVolume(v);
        }
        private void OnBgmMuteChange(bool bMute)
        {
            // Inverts the toggle: checked (sound on) is passed to the manager as mute false.
            TCSettingManager.Instance.SetBgmMute(!bMute);
        }
        private void OnEffectVolumnChange(float v)
        {
            TCSettingManager.Instance.SetEffectVolume(v);
        }
        private void OnEffectMuteChange(bool bMute)
        {
            TCSettingManager.Instance.SetEffectMute(!bMute);
        }

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            // This runs on every open, so the controls always match the manager. Unity raises
            // onValueChanged when isOn or value is assigned, so the listeners may write the same
            // values back.
            m_MuteBgm.isOn = !TCSettingManager.Instance.bgmVolumn.bMute;
            m_BgmVolumn.value = TCSettingManager.Instance.bgmVolumn.value;


            m_MuteEffect.isOn = !TCSettingManager.Instance.effectVolumn.bMute;
            m_EffectVolumn.value = TCSettingManager.Instance.effectVolumn.value;

            return true;
        }

        protected override void beforeClose()
        {
            // Saving happens only here, so volume and display changes made in this window are
            // written out when it closes.
            TCSettingManager.Instance.SaveConfig();
        }

        #endregion

        void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Escape is ignored while the loading screen is showing, so a transition already
                // under way does not start a second one.
                if (UIManager.Instance.uiLoading.isShow == false)
                {
                    OnBack(null, null);
                }
            }
        }

        #region Resolution

        private void OnResolution_1080(GameObject go, BaseEventData evenData)
        {
            if (m_Btn_1080.interactable)
            {      
                // Passes the current full-screen flag so only the resolution changes. The three
                // resolution handlers then make exactly one button non-interactable, the one just
                // chosen.
                m_Manager.SetResolution(UIRoot.ResolutionType.Resolution_1920_1080,m_Manager.settingData.isFullScreen);
                m_ResolutionText.sprite = resolution_1080;
                m_Btn_1080.interactable = false;
                m_Btn_900.interactable =  true;
                m_Btn_720.interactable =  true;
            }
        }

        private void OnResolution_900(GameObject go, BaseEventData evenData)
        {
            if (m_Btn_900.interactable)
            {
                m_Manager.SetResolution(UIRoot.ResolutionType.Resolution_1600_900,m_Manager.settingData.isFullScreen);
                m_ResolutionText.sprite = resolution_900;
                m_Btn_1080.interactable = true;
                m_Btn_900.interactable = false;
                m_Btn_720.interactable = true;
            }
        }
        private void OnResolution_720(GameObject go, BaseEventData evenData)
        {
            if (m_Btn_720.interactable)
            {
                m_Manager.SetResolution(UIRoot.ResolutionType.Resolution_1280_720, m_Manager.settingData.isFullScreen);
                m_ResolutionText.sprite = resolution_720;
                m_Btn_1080.interactable = true;
                m_Btn_900.interactable = true;
                m_Btn_720.interactable = false;
            }
        }

        private void OnWindow(GameObject go, BaseEventData evenData)
        {
            if (m_FullScreenOff.interactable)
            {
                // Keeps the stored resolution and changes only the screen mode. OnFullScreen
                // mirrors this with true.
                m_Manager.SetResolution(m_Manager.settingData.resolution, false);
                m_FullScreenOff.interactable = false;
                m_FullScreenOn.interactable = true;
                m_FullScreenText.sprite = fullScreen_Off;
            }
        }

        private void OnFullScreen(GameObject go, BaseEventData evenData)
        {
            if (m_FullScreenOn.interactable)
            {
                m_Manager.SetResolution(m_Manager.settingData.resolution,true);
                m_FullScreenOn.interactable = false;
                m_FullScreenOff.interactable = true;
                m_FullScreenText.sprite = fullScreen_On;
            }
        }
        #endregion

        private void OnBack(GameObject go, BaseEventData evenData)
        {
            // OnCloseImme only yields one frame. The real teardown is OnClose, passed as the
            // second coroutine to the loading screen.
            UIManager.OpenLoading(OnCloseImme, OnClose,
                null, UILoading.LoadingAnimationType.None, false);
        }

        IEnumerator OnCloseImme()
        {
            yield return 0;
        }

        IEnumerator OnClose()
        {
            // The title window's buttons are shown again before this window closes.
            UIManager.Instance.GetUI<UITitle>().ShowOrHideButton(true);

            Close();
            yield return 0;
        }

        private void OnConfirmQuit(UIConfirmWnd.UIConfirmReturn returnCode)
        {
            if (returnCode == UIConfirmWnd.UIConfirmReturn.OK)
            {
            }
        }

        void OnEmptyClick(GameObject go, BaseEventData evenData)
        {
        }
    }
}
