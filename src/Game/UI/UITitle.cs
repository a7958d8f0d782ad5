/*
 * Runs the title screen: it plays the title music, draws the level-progress circle, and routes
 * button clicks to new-game, continue, settings and quit flows. For starting a game, the save
 * manager's saveData decides the path. An empty save creates a role and chapter and then loads
 * level 1; otherwise the stored save is loaded and the chapter map opens. Both paths run through
 * UIManager.OpenLoading's callbacks, and the title window closes itself at the end. The window
 * also listens for save updates and handles Escape through a single quit confirmation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.UI
{
    public class UITitle : UIWindow, TCSaveLoadManager.ISaveDataUpdate
    {
        private RectTransform m_objStartGame;
        private RectTransform m_About;
        private RectTransform m_BtnAchievement;
        private RectTransform m_BtnSetting;
        private RectTransform m_BtnQuitGame;
        private GameObject m_objLogo;
        private Text m_Version;
        private UITitleCircle m_Circel;

        protected override void regWndFunction()
        {
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnStartGame", OnStartGame);
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnAbout", OnAbout);
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnLoadGame", OnLoadGame);
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnSetting", OnSetting);
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnAchievement", OnAchievement);
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnQuitGame", OnQuit);

            // Registers this window with the save manager so that OnSaveDataUpdate runs when the
            // save data changes.
            TCSaveLoadManager.Instance.RegisterListener(this);
        }

        protected override void afterCreate()
        {
            m_objStartGame = GetChildComponent<RectTransform>("BtnStartGame");
            m_About = GetChildComponent<RectTransform>("BtnAbout");
            m_BtnAchievement = GetChildComponent<RectTransform>("BtnAchievement");
            m_BtnSetting = GetChildComponent<RectTransform>("BtnSetting");
            m_BtnQuitGame = GetChildComponent<RectTransform>("BtnQuitGame");
            m_objLogo = GetChild("Logo");
            m_Version = GetChildComponent<Text>("Version");
            // The circle component is looked up under the "Image" child rather than the window
            // root.
            m_Circel = GetChildComponent<UITitleCircle>("circel", transform.FindChild("Image").gameObject);
            m_Version.text = "Ver：" + GameManager.Instance.version;
        }

        /// <summary>
        /// True while a quit confirmation is open; it stops Escape or the quit button from stacking
        /// several dialogs. It is cleared on open and when the dialog answers.
        /// </summary>
        protected bool m_bWaitForConfirm;
        private UISettingWnd m_SettingWnd;
        private TCStoryAnimation m_Story;
        /// <summary>
        /// Fetched lazily from UIManager on first use and cached; Update reads it every time Escape
        /// is released.
        /// </summary>
        public UISettingWnd settingWnd
        {
            get
            {
                if (m_SettingWnd == null)
                {
                    m_SettingWnd = UIManager.Instance.GetUI<UISettingWnd>();
                }
                return m_SettingWnd;
            }
        }

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            m_bWaitForConfirm = false;
            // 加载音乐
            TCBmgAudioSource.instatnce.Play(TCBmgAudioSource.BgmType.Title);
     

            // Restores the buttons, since the load-game and settings paths hide them.
            ShowOrHideButton(true);
            // Index of the highest reached level; it stays 0 for an empty save, so the first
            // circle slot is still lit.
            int nLevel = 0;

            if (!TCSaveLoadManager.Instance.saveData.isEmpty)
            {
                nLevel = TCSaveLoadManager.Instance.saveData.levelId - 1;
            }
            // Lights slots 0..nLevel and dims the rest across all 8 slots. Because SetSelect(true)
            // also repaints the current-level images, the last lit slot wins. Example: levelId 3
            // gives nLevel 2, so slots 0–2 are lit and slot 2 is shown as current.
            for (int i = 0; i < 8; i++)
            {
                if (i <= nLevel)
                {
                    m_Circel.SetSelect(i, true);
                }
                else
                {
                    m_Circel.SetSelect(i, false);
                }
            }
            return true;
        }

        protected override void beforeClose()
        {

        }

        /// <summary>
        /// 数据被设置
        /// </summary>
        public void OnSaveDataUpdate()
        {
            // Only acts while the start button is visible. In that case it stays visible when the
            // save has data and is hidden when the save is empty.
            if (m_objStartGame.gameObject.activeSelf)
            {
                if (!TCSaveLoadManager.Instance.saveData.isEmpty)
                {
                    m_objStartGame.gameObject.SetActive(true);
                }
                else
                {
                    m_objStartGame.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 按下了开始游戏
        /// </summary>
        void OnStartGame(GameObject go, BaseEventData evenData)
        {
            StartGame();
        }

        private void StartGame()
        {
            // An empty save means no game exists yet, so the new-role callbacks are used.
            // Otherwise the callbacks that load the existing save are used.
            if (TCSaveLoadManager.Instance.saveData.isEmpty)
            {

                // OnBegNewRole creates and saves the role and chapter, OnBeginLoadMap only yields
                // a frame, and OnEndNewRole opens the map and loads level 1.
                UIManager.OpenLoading(OnBegNewRole, OnBeginLoadMap, OnEndNewRole, UILoading.LoadingAnimationType.None, false, UILoading.StoryType.None);
            }
            else
            {
                // 打开地图
                UIManager.OpenLoading(OnBeginLoadMapImme, OnBeginLoadMap, OnEndLoadMap, UILoading.LoadingAnimationType.None, false, UILoading.StoryType.None);
            }
        }

        IEnumerator OnBeginLoadMapImme()
        {
            // 加载了存档
            TCSaveLoadManager.Instance.LoadInfo();
            yield return 0;
        }

        IEnumerator OnBeginLoadMap()
        {
            yield return null;
        }

        /// <summary>
        /// Opens the chapter map first, because the level cell is taken from that open map. It then
        /// starts level 1 directly and closes the title.
        /// </summary>
        void OnEndNewRole()
        {
            UIManager.Instance.OpenUI<UIChapterMap>(TCChapterManager.Instance.curChapter);
            TCLevel level = TCChapterManager.Instance.curChapter.GetLevelById(1);
            UILevelCell cell = UIManager.Instance.GetUI<UIChapterMap>().GetUILevelCell(level);
            cell.LoadLevel();
            Close();
        }

        void OnEndLoadMap()
        {
            UIManager.Instance.OpenUI<UIChapterMap>(TCChapterManager.Instance.curChapter);
            Close();
        }

        void OnAbout(GameObject go, BaseEventData evenData)
        {

        }

        IEnumerator OnBegNewRole()
        {
            TCPlayerManager.Instance.CreateRole();
            TCChapterManager.Instance.CreateNewChapter();
            // Saves right after creation, so the save is no longer empty when the map opens.
            TCSaveLoadManager.Instance.Save();
            yield return 0;
        }

        void OnLoadGame(GameObject go, BaseEventData evenData)
        {
            ShowOrHideButton(false);
        }

        void OnSetting(GameObject go, BaseEventData evenData)
        {
            // Passes no end callback; the settings window itself is opened from OnOpenSetting.
            UIManager.OpenLoading(OnOpenSettingImme, OnOpenSetting, null, UILoading.LoadingAnimationType.None, false, UILoading.StoryType.None);

        }
        IEnumerator OnOpenSettingImme()
        {
            yield return 0;
        }

        IEnumerator OnOpenSetting()
        {
            ShowOrHideButton(false);
            UIManager.Instance.OpenUI<UISettingWnd>();
            yield return 0;
        }

        IEnumerator OnBeginShowStoryImme()
        {
            yield return 0;
        }

        /// <summary>
        /// Builds the story object from its prefab and keeps it inactive until OnFinishShowStory
        /// calls Begin. Its finish delegate is StartGame, so the game starts with the save-based
        /// choice above once the story ends.
        /// </summary>
        IEnumerator OnBeginShowStory()
        {
            GameObject obj = Resources.Load<GameObject>("Prefab/Effect/StoryManager");
            obj = Instantiate(obj);
            obj.name = "StoryManager";
            m_Story = obj.GetComponent<TCStoryAnimation>();
            m_Story.finishDelagete = StartGame;
            obj.SetActive(false);
            yield return 0;
        }

        void OnFinishShowStory()
        {
            m_Story.Begin();
            // The title closes as the story begins; StartGame runs later through the story's
            // finish delegate.
            Close();
        }

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Escape only asks to quit when neither the loading window nor the settings window
                // is showing, so closing those windows with Escape does not also trigger a quit.
                if (!UIManager.Instance.uiLoading.isShow&&!settingWnd.isShow)
                {
                    OnQuit(null, null);
                }
            }
        }


        void OnAchievement(GameObject go, BaseEventData evenData)
        {

        }

        void OnQuit(GameObject go, BaseEventData evenData)
        {
            if (!m_bWaitForConfirm)
            {
                // Text id 20003 is the confirmation message; the answer arrives in OnConfirmQuit.
                UIManager.OpenConfirmWnd(UIConfirmWnd.UIConfirmType.OK_CANCEL,
                    TCTextManager.Instance.GetText(20003), OnConfirmQuit);
                m_bWaitForConfirm = true;
            }
        }

        void OnConfirmQuit(UIConfirmWnd.UIConfirmReturn returnCode)
        {
            if (returnCode == UIConfirmWnd.UIConfirmReturn.OK)
            {
                Debug.Log("退出游戏");
                GameManager.Instance.QuitGame();
            }
            // Reset on both OK and Cancel, so a later Escape can ask again.
            m_bWaitForConfirm = false;
        }

        /// <summary>
        /// Toggles the logo and all five title buttons together; true shows them and false hides
        /// them.
        /// </summary>
        public void ShowOrHideButton(bool b)
        {
            m_objLogo.SetActive(b);
            m_BtnAchievement.gameObject.SetActive(b);
            m_BtnSetting.gameObject.SetActive(b);
            m_BtnQuitGame.gameObject.SetActive(b);
            m_objStartGame.gameObject.SetActive(b);
            m_About.gameObject.SetActive(b);
        }
    }
}
