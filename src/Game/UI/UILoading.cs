/*
 * Drives a full-screen loading window that fades in, runs caller-supplied load coroutines, can
 * show per-level story art and text, and then fades out. beforeOpen stores the three delegates
 * passed to open. afterOpen starts the immediate loader at once, while FixedUpdate steps the
 * Opening animation until it ends in OpenFinish, which runs the main loader through
 * BeginLoadLevel. When loading ends, non-story screens close on their own, and story screens wait
 * for a click once status is Finish. BeginClose then lets FixedUpdate step Closing, which calls
 * the finish delegate while the screen is fully black and then closes the window.
 */
using Game.UI;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class UILoading : UIWindow
    {
        /// <summary>
        /// One row of the story table: the level id, the text shown on opening and on closing, and
        /// the sprites picked for that id from the level_N lists. openSpEx is set only for id 1,
        /// and BeginNextStorySprite swaps it in.
        /// </summary>
        private class StoryData
        {
            public int id;
            public string openText;
            public string closeText;
            public Sprite openSp;
            public Sprite openSpEx;
            public Sprite closeSp;
        }

        /// <summary>
        /// Optional coroutine started in afterOpen, running alongside the opening fade; status
        /// moves from BeginLoad to Loading only after it finishes.
        /// </summary>
        public delegate IEnumerator LoadImmediateDelegate();
        protected LoadImmediateDelegate m_LoadImmediate = null;

        /// <summary>
        /// Main loading coroutine, run by BeginLoadLevel once the opening animation has ended;
        /// status becomes Finish after it completes.
        /// </summary>
        public delegate IEnumerator LoadDelegate();
        protected LoadDelegate m_LoadingFunc = null;

        /// <summary>
        /// Called from Closing when the black cover is fully opaque, or at once for the None type,
        /// before the window fades away.
        /// </summary>
        public delegate void FinishDelegate();
        protected FinishDelegate m_LoadFinish = null;

        public enum LoadingAnimationType
        {
            None,
            Story,
            Logo
        }

        /// <summary>
        /// Phase of the fade sequence. Opening walks Background, then optionally LevelName, then
        /// Content. Closing reuses the values in the other order, starting at Content (cover fades
        /// in) and ending at Background (window fades out).
        /// </summary>
        private enum AnimationStatus
        {
            Background,
            LevelName,
            Content
        }

        /// <summary>
        /// True from beforeOpen until the opening animation ends; while set, FixedUpdate runs
        /// Opening instead of Closing.
        /// </summary>
        private bool m_isOpen = false;

        private Image m_Black = null;
        private Text m_Tips = null;
        private Image m_Logo = null;
        private Image m_Background = null;
        private Image m_Story = null;
        private Text m_Text = null;
        private Text m_ClickText = null;
        private Text m_LevelName = null;

        /// <summary>
        /// Alpha that the window's own color starts from when fading in. It is the current alpha if
        /// the window is reopened mid-close, so the fade continues instead of jumping back to
        /// clear.
        /// </summary>
        private float m_BackgroundBeginColor = 0.0f;

        /// <summary>
        /// Timers and direction flags for the two blinking texts; each timer grows by 0.01 per
        /// invoke and restarts at each turn. m_TipsAnimationReverse pairs with
        /// m_TipsAnimationTimer, and m_ClickTipsAnimationReverse pairs with
        /// m_ClickTipsAnimationTimer.
        /// </summary>
        private float m_ClickTipsAnimationTimer = 0.0f;
        protected bool m_TipsAnimationReverse = false;

        private float m_TipsAnimationTimer = 0.0f;
        protected bool m_ClickTipsAnimationReverse = false;

        /// <summary>
        /// Used by BeginNextStorySprite for the story image fade out and back in.
        /// </summary>
        private float m_LogoAnimationTimer = 0.0f;

        /// <summary>
        /// Elapsed time of the current phase in Opening or Closing, reset to 0 at each phase change
        /// so every Lerp starts from its beginning.
        /// </summary>
        private float m_Timer = 0;
        private AnimationStatus m_AnimationStatus;
        /// <summary>
        /// In the LevelName phase, false while the name fades in and true while it fades out.
        /// </summary>
        private bool m_LevelNameAnimationRevser = false;

        /// <summary>
        /// Set by the caller before opening. It decides which elements afterOpen shows and what the
        /// Content phase reveals; only Story waits for a click before closing.
        /// </summary>
        [HideInInspector]
        public LoadingAnimationType loadingAnimationType = LoadingAnimationType.None;

        /// <summary>
        /// Enabling fetches a new tip text each time. Reading reports the tips object's active
        /// state, which BeginContentAnimation checks before starting the tips pulse.
        /// </summary>
        [HideInInspector]
        public bool showTips
        {
            get { return m_Tips.gameObject.activeSelf; }
            set
            {
                if (value)
                    m_Tips.text = TCTipsManager.GetInstance().GetTips();
                m_Tips.gameObject.SetActive(value);
            }
        }

        public enum Status
        {
            BeginLoad,      //准备加载
            Loading,        //开始加载
            Finish,          //完成
            Closing,       //关闭中
            Close
        }
        /// <summary>
        /// Moves through BeginLoad, Loading, Finish, Closing and Close over one showing. beforeOpen
        /// resets it to BeginLoad, and afterOpen or BeginLoadLevelImme moves it to Loading.
        /// </summary>
        protected Status m_Status = Status.BeginLoad;
        public Status status { get { return m_Status; } }

        public enum StoryType
        {
            None,
            OpenLevel,
            ResumeLevel,
            EnterNextLevel,
            FinishLevel
        }

        /// <summary>
        /// With Story animation, picks the opening or closing text and sprite in SetStory;
        /// OpenLevel and ResumeLevel also add the level-name phase. Any value but None shows the
        /// click prompt after loading.
        /// </summary>
        public StoryType storyType = StoryType.None;

        /// <summary>
        /// Filled once in afterCreate from the story table and keyed by level id, so HasStory,
        /// SetStory and BeginNextStorySprite act only on ids that had a row.
        /// </summary>
        private Dictionary<int, StoryData> m_StoryTextDict = new Dictionary<int, StoryData>();

        /// <summary>
        /// True while the shared instance is shown; reading it fetches the instance from UIManager
        /// if it is not cached yet.
        /// </summary>
        static public bool loading
        {
            get { return instance.isShow; }
        }
        /// <summary>
        /// Cached on first use of instance; the lookup is retried whenever the cache is null.
        /// </summary>
        static UILoading m_Instance = null;
        public static UILoading instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = UIManager.Instance.GetUI<UILoading>();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Sprites for the story table, read by position in afterCreate. level_1 needs at least
        /// three entries (open, extra open, close) and the others at least two (open, close);
        /// otherwise afterCreate throws when that id has a row.
        /// </summary>
        public List<Sprite> level_1 = new List<Sprite>();
        public List<Sprite> level_2 = new List<Sprite>();
        public List<Sprite> level_3 = new List<Sprite>();
        public List<Sprite> level_4 = new List<Sprite>();
        public List<Sprite> level_5 = new List<Sprite>();
        public List<Sprite> level_6 = new List<Sprite>();
        public List<Sprite> level_7 = new List<Sprite>();
        public List<Sprite> level_8 = new List<Sprite>();

        /// <summary>
        /// A click anywhere on the window goes to OnClose, which ignores it unless a story load has
        /// finished.
        /// </summary>
        protected override void regWndFunction()
        {
            _registerEvent(UIEventProcess.UIEvent.Click, gameObject, OnClose);
        }

        /// <summary>
        /// Finds the child elements by name, makes the texts, the logo and the window color
        /// transparent, then builds the story table.
        /// </summary>
        protected override void afterCreate()
        {
            m_Black = GetChildComponent<Image>("black");
            m_Tips = GetChildComponent<Text>("Tips");
            m_Tips.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            m_Logo = GetChildComponent<Image>("Logo");
            m_Logo.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            m_LevelName = GetChildComponent<Text>("LevelName");

            // The window's own color; fading its alpha is the background fade in Opening and the
            // fade out in Closing.
            color = new Color(0.0f, 0.0f, 0.0f, 0.0f);

            m_Background = GetChildComponent<Image>("background");
            m_Story = GetChildComponent<Image>("Story");
            m_Text = GetChildComponent<Text>("Text");

            m_ClickText = GetChildComponent<Text>("ClickTips");
            m_ClickText.text = TCTextManager.Instance.GetText(22009);
            m_ClickText.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            
            char[] split = new char[2];
            split[0] = '\r';
            split[1] = '\t';

            // Two ReadLine calls come before the first row and one after each row; every row is
            // read as id (default -1), opening text, closing text.
            CsvReader csv = new CsvReader("Config/Story", true);
            if (csv.IsCanRead())
            {
                csv.ReadLine();
                csv.ReadLine();
                while (csv.IsCanRead())
                {
                    StoryData data = new StoryData();

                    data.id = csv.ReadInt(-1);
                    data.openText = csv.ReadString(split);
                    data.closeText = csv.ReadString(split);

                    // Only ids 1 to 8 get sprites; any other id, including a -1 default, is stored
                    // with null sprites. Example: id 3 takes level_3[0] as openSp and level_3[1]
                    // as closeSp.
                    switch (data.id)
                    {
                        case 1:
                            data.openSp = level_1[0];
                            data.openSpEx = level_1[1];
                            data.closeSp = level_1[2];
                            break;
                        case 2:
                            data.openSp = level_2[0];
                            data.closeSp = level_2[1];
                            break;
                        case 3:
                            data.openSp = level_3[0];
                            data.closeSp = level_3[1];
                            break;
                        case 4:
                            data.openSp = level_4[0];
                            data.closeSp = level_4[1];
                            break;
                        case 5:
                            data.openSp = level_5[0];
                            data.closeSp = level_5[1];
                            break;
                        case 6:
                            data.openSp = level_6[0];
                            data.closeSp = level_6[1];
                            break;
                        case 7:
                            data.openSp = level_7[0];
                            data.closeSp = level_7[1];
                            break;
                        case 8:
                            data.openSp = level_8[0];
                            data.closeSp = level_8[1];
                            break;
                        default:
                            break;
                    }

                    // Dictionary.Add throws on a duplicate key, so each id may appear only once in
                    // the table.
                    m_StoryTextDict.Add(data.id, data);
                    csv.ReadLine();
                }
            }
        }

        /// <summary>
        /// True only for level ids that had a row in the story table.
        /// </summary>
        public bool HasStory(int levelId)
        {
            return m_StoryTextDict.ContainsKey(levelId);
        }

        /// <summary>
        /// Resets the phase to Background and stores the three optional delegates by type; a
        /// parameter of any other type becomes null through the as cast. Status is set back to
        /// BeginLoad.
        /// </summary>
        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            m_Timer = 0;

            // Example: if a close had faded the window to alpha 0.4, the new fade in starts at 0.4
            // and still ends at 1.
            if (m_Status == Status.Closing)
                m_BackgroundBeginColor = color.a;
            else
                m_BackgroundBeginColor = 0;

            m_AnimationStatus = AnimationStatus.Background;

            m_isOpen = true;
            m_LoadImmediate = param1 as LoadImmediateDelegate;
            m_LoadingFunc = param2 as LoadDelegate;
            m_LoadFinish = param3 as FinishDelegate;

            m_Status = Status.BeginLoad;

            return true;
        }

        /// <summary>
        /// Starts loading and resets every element to transparent so that Opening can fade them in.
        /// </summary>
        protected override void afterOpen()
        {
            // Zero size offset and zero position, so the window sits exactly on its anchors.
            rectTransform.sizeDelta = new Vector2(0, 0);
            rectTransform.anchoredPosition = new Vector2(0, 0);
            // With an immediate loader, status stays BeginLoad until that coroutine ends. Without
            // one, status is Loading at once, which BeginLoadLevel later requires.
            if (m_LoadImmediate != null)
                StartCoroutine(BeginLoadLevelImme());
            else
                m_Status = Status.Loading;

            // Images get white with zero alpha, so they show their sprites unchanged once made
            // opaque; texts use transparent black.
            Color color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            m_Black.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            m_Logo.color = color;
            m_Background.color = color;
            m_Story.color = color;
            m_Text.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            m_Text.text = string.Empty;
            m_ClickText.gameObject.SetActive(false);

            // Only the Story type shows the background, the story image and the text. The level
            // name stays hidden until Opening reaches its LevelName phase; SetLevelName fills in
            // its text now.
            if (loadingAnimationType == LoadingAnimationType.Story)
            {
                m_Text.gameObject.SetActive(true);
                m_Background.gameObject.SetActive(true);
                m_Story.gameObject.SetActive(true);
                m_Logo.gameObject.SetActive(false);
                m_LevelName.gameObject.SetActive(false);
                SetLevelName();
            }
            else if (loadingAnimationType == LoadingAnimationType.Logo)
            {
                m_Text.gameObject.SetActive(false);
                m_Logo.gameObject.SetActive(true);
                m_Background.gameObject.SetActive(false);
                m_Story.gameObject.SetActive(false);
                m_LevelName.gameObject.SetActive(false);
            }
            else
            {
                m_Text.gameObject.SetActive(false);
                m_Logo.gameObject.SetActive(false);
                m_Background.gameObject.SetActive(false);
                m_Story.gameObject.SetActive(false);
                m_LevelName.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Marking status Close stops FixedUpdate from running Closing once the window is shut.
        /// </summary>
        protected override void beforeClose()
        {
            m_Status = Status.Close;
            base.beforeClose();
        }

        /// <summary>
        /// Clicks start closing only after loading has finished on a story screen; other screens
        /// close themselves from BeginLoadLevel.
        /// </summary>
        private void OnClose(GameObject go, UnityEngine.EventSystems.BaseEventData evenData)
        {
            if (m_Status == Status.Finish && loadingAnimationType == LoadingAnimationType.Story)
            {
                BeginClose();
            }
        }

        /// <summary>
        /// Waits for the immediate loader, then marks status Loading.
        /// </summary>
        public IEnumerator BeginLoadLevelImme()
        {
            if (m_LoadImmediate != null)
                yield return m_LoadImmediate();

            m_Status = Status.Loading;
        }

        /// <summary>
        /// Runs the main loader only when status is Loading; otherwise it ends at once without
        /// loading or changing status. After loading, non-story screens start closing right away,
        /// while story screens show the click prompt and wait for OnClose.
        /// </summary>
        public IEnumerator BeginLoadLevel()
        {
            if (m_Status == Status.Loading)
            {
                if (m_LoadingFunc != null)
                    yield return m_LoadingFunc();

                m_Status = Status.Finish;

                if (loadingAnimationType != LoadingAnimationType.Story)
                {
                    BeginClose();
                    yield break;
                }
                if(storyType == StoryType.EnterNextLevel
                    || storyType == StoryType.OpenLevel
                    || storyType == StoryType.ResumeLevel
                    || storyType == StoryType.FinishLevel)
                {
                    m_ClickText.gameObject.SetActive(true);
                    // Fades the prompt in every 0.01 s; when it is opaque,
                    // ClickTipsAnimation_FadeIn hands over to the looping pulse.
                    InvokeRepeating("ClickTipsAnimation_FadeIn", 0.0f, 0.01f);
                }
            }
        }

        private void TipsAnimation_FadeIn()
        {
            m_TipsAnimationTimer += 0.01f;
            float t = m_TipsAnimationTimer * 1.2f;
            float color = Mathf.Lerp(0.0f, 1.0f, t);
            m_Tips.color = new Color(1.0f, 1.0f, 1.0f, color);
            if (color == 1.0f)
            {
                m_TipsAnimationTimer = 0.0f;
                m_TipsAnimationReverse = true;
                InvokeRepeating("TipsAnimation", 0.0f, 0.01f);
                CancelInvoke("TipsAnimation_FadeIn");
            }
        }

        /// <summary>
        /// Pulses the tips alpha between 1 and 0.5. Called every 0.01 s and adding 0.01 each time,
        /// t reaches 1 after about 100 calls, so each half of the pulse takes about a second. Lerp
        /// clamps t, so the end value is reached exactly and the test then flips direction.
        /// </summary>
        private void TipsAnimation()
        {
            m_TipsAnimationTimer += 0.01f;
            float t = m_TipsAnimationTimer;
            if (m_TipsAnimationReverse)
            {
                float color = Mathf.Lerp(1.0f, 0.5f, t);
                m_Tips.color = new Color(1.0f, 1.0f, 1.0f, color);
                if (color <= 0.5f)
                {
                    m_TipsAnimationTimer = 0.0f;
                    m_TipsAnimationReverse = false;
                }
            }
            else
            {
                float color = Mathf.Lerp(0.5f, 1.0f, t);
                m_Tips.color = new Color(1.0f, 1.0f, 1.0f, color);
                if (color >= 1.0f)
                {
                    m_TipsAnimationTimer = 0.0f;
                    m_TipsAnimationReverse = true;
                }
            }
        }

        /// <summary>
        /// Fades the click prompt from clear to opaque. With t = timer × 1.2, alpha is exactly 1
        /// once the timer passes about 0.84, roughly 84 calls. It then starts ClickTipsAnimation
        /// heading down and cancels itself.
        /// </summary>
        private void ClickTipsAnimation_FadeIn()
        {
            m_ClickTipsAnimationTimer += 0.01f;
            float t = m_ClickTipsAnimationTimer * 1.2f;
            float color = Mathf.Lerp(0.0f, 1.0f, t);
            m_ClickText.color = new Color(1.0f, 1.0f, 1.0f, color);
            if (color == 1.0f)
            {
                m_ClickTipsAnimationTimer = 0.0f;
                m_ClickTipsAnimationReverse = true;
                InvokeRepeating("ClickTipsAnimation", 0.0f, 0.01f);
                CancelInvoke("ClickTipsAnimation_FadeIn");
            }
        }

        /// <summary>
        /// Same pulse as TipsAnimation, for the click prompt: alpha swings between 1 and 0.5, about
        /// a second each way, until BeginClose cancels it.
        /// </summary>
        private void ClickTipsAnimation()
        {
            m_ClickTipsAnimationTimer += 0.01f;
            float t = m_ClickTipsAnimationTimer;
            if (m_ClickTipsAnimationReverse)
            {
                float color = Mathf.Lerp(1.0f, 0.5f, t);
                m_ClickText.color = new Color(1.0f, 1.0f, 1.0f, color);
                if (color <= 0.5f)
                {
                    m_ClickTipsAnimationTimer = 0.0f;
                    m_ClickTipsAnimationReverse = false;
                }
            }
            else
            {
                float color = Mathf.Lerp(0.5f, 1.0f, t);
                m_ClickText.color = new Color(1.0f, 1.0f, 1.0f, color);
                if (color >= 1.0f)
                {
                    m_ClickTipsAnimationTimer = 0.0f;
                    m_ClickTipsAnimationReverse = true;
                }
            }
        }

        /// <summary>
        /// False while the story image fades out; true once the sprite has been swapped and the
        /// image fades back in.
        /// </summary>
        private bool m_bSwitchSprite = false;
        /// <summary>
        /// Invoked every 0.01 s after a 5 s delay, only for level id 1 on open or resume. It fades
        /// the story image out with t = timer × 1.2 (about 0.84 s), swaps in the level's extra
        /// opening sprite and fades it back in. It then stops itself and starts loading through
        /// OpenFinish.
        /// </summary>
        private void BeginNextStorySprite()
        {            
            m_LogoAnimationTimer += 0.01f;
            float t = m_LogoAnimationTimer * 1.2f;
            if (!m_bSwitchSprite)
            {
                float color = Mathf.Lerp(1.0f, 0.0f, t);
                m_Story.color = new Color(1.0f, 1.0f, 1.0f, color);
                if (color == 0.0f)
                {
                    m_LogoAnimationTimer = 0.0f;
                    m_bSwitchSprite = true;
                    // The sprite is swapped only if the current level has a row; otherwise the old
                    // sprite fades back in.
                    TCLevel curLevel = TCChapterManager.Instance.curChapter.curLevel;
                    if(curLevel != null)
                    {
                        if(m_StoryTextDict.ContainsKey(curLevel.id))
                        {
                            m_Story.sprite = m_StoryTextDict[curLevel.id].openSpEx;                            
                        }
                    }
                }
            }
            else
            {
                float color = Mathf.Lerp(0.0f, 1.0f, t);
                m_Story.color = new Color(1.0f, 1.0f, 1.0f, color);
                if (color == 1.0f)
                {
                    CancelInvoke("BeginNextStorySprite");
                    OpenFinish();
                }
            }
        }

        /// <summary>
        /// Ends the opening animation so FixedUpdate stops calling Opening, then starts the main
        /// load.
        /// </summary>
        private void OpenFinish()
        {
            m_isOpen = false;
            StartCoroutine(BeginLoadLevel());
        }

        /// <summary>
        /// Switches to closing. FixedUpdate now runs Closing, because m_isOpen is already false
        /// whenever this is reached. The parameterless CancelInvoke stops every pending invoke on
        /// this component, including both prompt pulses.
        /// </summary>
        private void BeginClose()
        {            
            m_Status = Status.Closing;
            m_Timer = 0;
            CancelInvoke();
            CancelInvoke("TipsAnimation");
            CancelInvoke("ClickTipsAnimation");
            UIManager.Instance.CloseUI<UIStatisticsWnd>();
        }

        /// <summary>
        /// Fills the text and image from the current level's row. OpenLevel and ResumeLevel use the
        /// opening pair; FinishLevel and EnterNextLevel use the closing pair. For None, or a level
        /// without a row, the text stays empty from afterOpen and the sprite is left as it was.
        /// </summary>
        private void SetStory()
        {
            TCLevel curLevel = TCChapterManager.Instance.curChapter.curLevel;
            if (curLevel != null)
            {
                if (m_StoryTextDict.ContainsKey(curLevel.id))
                {
                    StoryData data = m_StoryTextDict[curLevel.id];
                    switch (storyType)
                    {
                        case StoryType.OpenLevel:
                            m_Text.text = data.openText;
                            m_Story.sprite = data.openSp;
                            break;
                        case StoryType.ResumeLevel:
                            m_Text.text = data.openText;
                            m_Story.sprite = data.openSp;
                            break;
                        case StoryType.FinishLevel:
                            m_Text.text = data.closeText;
                            m_Story.sprite = data.closeSp;
                            break;
                        case StoryType.EnterNextLevel:
                            m_Text.text = data.closeText;
                            m_Story.sprite = data.closeSp;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs only for OpenLevel and ResumeLevel. Level ids 1 to 8 map to text ids 22000 to
        /// 22007, so id 3 shows text 22002; other ids leave the previous text in place.
        /// </summary>
        private void SetLevelName()
        {
            if(storyType == StoryType.OpenLevel || storyType == StoryType.ResumeLevel)
            {
                TCLevel curLevel = TCChapterManager.Instance.curChapter.curLevel;
                if (curLevel != null)
                {
                    switch (curLevel.id)
                    {
                        case 1:
                            m_LevelName.text = TCTextManager.Instance.GetText(22000);
                            break;
                        case 2:
                            m_LevelName.text = TCTextManager.Instance.GetText(22001);
                            break;
                        case 3:
                            m_LevelName.text = TCTextManager.Instance.GetText(22002);
                            break;
                        case 4:
                            m_LevelName.text = TCTextManager.Instance.GetText(22003);
                            break;
                        case 5:
                            m_LevelName.text = TCTextManager.Instance.GetText(22004);
                            break;
                        case 6:
                            m_LevelName.text = TCTextManager.Instance.GetText(22005);
                            break;
                        case 7:
                            m_LevelName.text = TCTextManager.Instance.GetText(22006);
                            break;
                        case 8:
                            m_LevelName.text = TCTextManager.Instance.GetText(22007);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Starts the Content phase. The black cover takes the window's current color, which is
        /// opaque black here, so Opening can fade the cover out and reveal the logo or story
        /// beneath. The tips pulse starts only if tips are shown. For the None type there is
        /// nothing to reveal, so loading starts at once.
        /// </summary>
        private void BeginContentAnimation()
        {
            m_AnimationStatus = AnimationStatus.Content;
            m_Timer = 0;
            m_Black.color = color;
            if (showTips)
            {
                m_TipsAnimationTimer = 0.0f;
                m_TipsAnimationReverse = true;
                InvokeRepeating("TipsAnimation", 0.0f, 0.01f);
            }
            if (loadingAnimationType == Game.UI.UILoading.LoadingAnimationType.Logo)
            {
                m_Logo.color = Color.white;
            }
            else if (loadingAnimationType == LoadingAnimationType.Story)
            {
                m_Timer = 0;
                SetStory();
                m_Story.color = Color.white;
                m_Text.color = Color.black;
                m_Background.color = Color.white;
            }
            else
            {
                OpenFinish();
            }
        }

        /// <summary>
        /// Steps the opening by one fixed update. The window fades in at 0.8 per second (1.25 s
        /// from clear), the level name fades in at 0.6 (about 1.7 s) and out at 0.4 (2.5 s), and
        /// the cover fades out at 0.8. The equality tests hold because Mathf.Lerp clamps t to 0..1
        /// and so returns its end value exactly.
        /// </summary>
        private void Opening()
        {
            if(m_AnimationStatus == AnimationStatus.Background)
            {
                m_Timer += Time.fixedDeltaTime;
                float t = m_Timer * 0.8f;
                float color = Mathf.Lerp(m_BackgroundBeginColor, 1, t);
                this.color = new Color(0.0f, 0.0f, 0.0f, color);
                if (color == 1.0f)
                {
                    // Only story screens that open or resume a level insert the level-name phase;
                    // the return skips BeginContentAnimation until that phase ends.
                    if (loadingAnimationType == LoadingAnimationType.Story)
                    {
                        if(storyType == StoryType.OpenLevel || storyType == StoryType.ResumeLevel)
                        {
                            m_AnimationStatus = AnimationStatus.LevelName;
                            m_LevelName.gameObject.SetActive(true);
                            m_LevelName.color = new Color(1f, 1f, 1f, 0.0f);
                            m_LevelNameAnimationRevser = false;
                            m_Timer = 0.0f;
                            return;
                        }
                    }

                    BeginContentAnimation();
                }
            }
            else if(m_AnimationStatus == AnimationStatus.LevelName)
            {
                if(!m_LevelNameAnimationRevser)
                {
                    m_Timer += Time.fixedDeltaTime;
                    float t = m_Timer * 0.6f;
                    float color = Mathf.Lerp(0.0f, 1.0f, t);
                    m_LevelName.color = new Color(1f, 1f, 1f, color);
                    if(color >= 1.0f)
                    {
                        m_LevelNameAnimationRevser = true;
                        m_Timer = 0.0f;
                    }
                }
                else
                {
                    m_Timer += Time.fixedDeltaTime;
                    float t = m_Timer * 0.4f;
                    float color = Mathf.Lerp(1.0f, 0.0f, t);
                    m_LevelName.color = new Color(1f, 1f, 1f, color);
                    if (color <= 0.0f)
                    {
                        BeginContentAnimation();
                        m_Timer = 0.0f;
                    }
                }
            }
            else if(m_AnimationStatus == AnimationStatus.Content)
            {
                m_Timer += Time.fixedDeltaTime;
                float t = m_Timer * 0.8f;
                float color = Mathf.Lerp(1.0f, 0.0f, t);
                m_Black.color = new Color(0.0f, 0.0f, 0.0f, color);
                // Opening ends here: m_isOpen goes false, so FixedUpdate stops calling Opening.
                // Level 1 on open or resume first plays the delayed sprite swap, which calls
                // OpenFinish itself; every other case starts loading now.
                if (color == 0.0f)
                {
                    m_isOpen = false;
                    if (loadingAnimationType == LoadingAnimationType.Story)
                    {
                        TCLevel curLevel = TCChapterManager.Instance.curChapter.curLevel;
                        if (curLevel != null && curLevel.id == 1)
                        {
                            if (storyType == StoryType.OpenLevel || storyType == StoryType.ResumeLevel)
                            {
                                m_bSwitchSprite = false;
                                InvokeRepeating("BeginNextStorySprite", 5f, 0.01f);
                                return;
                            }
                        }

                        OpenFinish();
                    }
                    else
                    {
                        OpenFinish();
                    }
                }
            }
        }

        /// <summary>
        /// Steps the close, which reuses the phases in reverse. Content first fades the black cover
        /// in at 0.6 per second (about 1.7 s), hides the content elements and calls the finish
        /// delegate while the screen is black. Background then fades the window and cover out
        /// together at 0.8 per second and closes the window.
        /// </summary>
        private void Closing()
        {
            if(m_AnimationStatus == AnimationStatus.Background)
            {
                m_Timer += Time.fixedDeltaTime;
                // The inner Lerp only clamps m_Timer × 0.8 to 0..1; for example, after 0.5 s the
                // value is 0.4 and the alpha is 0.6.
                float value = Mathf.Lerp(0, 1, m_Timer * 0.8f);
                float color = Mathf.Lerp(1.0f, 0.0f, value);
                this.color = new Color(0.0f, 0.0f, 0.0f, color);
                m_Black.color = this.color;
                if (this.color.a == 0.0f)
                {
                    m_AnimationStatus = AnimationStatus.Content;
                    m_Timer = 0;
                    Close();
                }
            }
            else if(m_AnimationStatus == AnimationStatus.Content)
            {
                // For None there is nothing to cover, so the finish delegate runs at once and the
                // next step starts the fade out.
                if (loadingAnimationType == LoadingAnimationType.Story || loadingAnimationType == LoadingAnimationType.Logo)
                {
                    m_Timer += Time.fixedDeltaTime;
                    float t2 = Mathf.Lerp(0, 1, m_Timer * 0.6f);
                    float color = Mathf.Lerp(0.0f, 1.0f, t2);
                    m_Black.color = new Color(0.0f, 0.0f, 0.0f, color);
                    if (color == 1.0f)
                    {
                        Color colorEx = Color.white;
                        colorEx.a = 0.0f;
                        m_Tips.color = colorEx;
                        m_ClickText.color = colorEx;
                        if (loadingAnimationType == LoadingAnimationType.Logo)
                            m_Logo.color = colorEx;
                        else
                        {
                            m_Background.color = colorEx;
                            m_Story.color = colorEx;
                            m_Text.gameObject.SetActive(false);
                        }
                        // Resetting the timer and switching to Background before the callback
                        // means the fade out begins on the next fixed update.
                        m_Timer = 0;
                        m_AnimationStatus = AnimationStatus.Background;
                        if (m_LoadFinish != null)
                        {
                            m_LoadFinish();
                        }
                    }
                }
                else
                {
                    m_Timer = 0;
                    m_AnimationStatus = AnimationStatus.Background;
                    if (m_LoadFinish != null)
                    {
                        m_LoadFinish();
                    }
                }
            }
        }


        /// <summary>
        /// Animations advance by Time.fixedDeltaTime, so fade lengths follow the fixed step: with a
        /// 0.02 s step, the 1.25 s window fade takes about 63 calls. Nothing runs when the window
        /// is neither opening nor Closing, for example while the main loader runs.
        /// </summary>
        private void FixedUpdate()
        {
            if (m_isOpen)
            {
                Opening();
            }
            else if (m_Status == Status.Closing)
                Closing();
        }
    }
}   
