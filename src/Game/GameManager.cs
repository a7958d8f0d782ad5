/*
 * Starts the game and drives its global per-frame work from one persistent scene object. Awake
 * prepares the quality level, version, play timer and settings, then opens the logo window, which
 * calls back into _initialize. That step sets up the manager singletons, reads the system config,
 * keeps key objects alive across scene loads and hands three callbacks to the loading window,
 * which opens the title window when loading ends. Afterwards FixedUpdate advances the player and
 * LateUpdate drains the buff and item queues.
 */
using System;
using System.Collections;
using UnityEngine;
using Game.UI;

// 游戏部分的各个入口!!!!
namespace Game
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Measures play time from beginTime and turns second counts and stored binary dates into
        /// display text.
        /// </summary>
        public class GameTimer
        {
            public DateTime beginTime;
            public DateTime now { get { return DateTime.Now; } }
            /// <summary>
            /// Whole seconds elapsed since beginTime, truncated toward zero.
            /// </summary>
            public long durationTime { get { return (long)(now.Subtract(beginTime).TotalSeconds); } }

            /// <summary>
            /// Under 60 seconds gives the fixed text; otherwise whole hours then leftover minutes,
            /// dropping any zero part. For 3725 that is 1 hour and 2 minutes, for 3600 only the
            /// hour part, and for 90000 it is 25 hours, because TotalHours is not wrapped at a day.
            /// </summary>
            public string parseDurationTime(long sp)
            {
                if (sp < 60)
                {
                    return "小于1分钟";
                }
                TimeSpan tp = new TimeSpan(0, 0, (int)sp);
                string str = string.Empty;
                if ((int)tp.TotalHours != 0)
                {
                    str = str + (int)tp.TotalHours + "小时";
                }
                if (tp.Minutes != 0)
                {
                    str = str + tp.Minutes + "分钟";
                }
                return str;
            }

            /// <summary>
            /// Expects a value produced by DateTime.ToBinary and formats it to the minute.
            /// </summary>
            public string parseTime(long data)
            {
                return DateTime.FromBinary(data).ToString("yyyy-MM-dd HH:mm");
            }
        }

         
        protected GameTimer m_GameTimer;
        public GameTimer gameTimer
        {
            get { return m_GameTimer; }
        }

        protected string m_Version;
        public string version
        {
            get { return m_Version; }
        }

        /// <summary>
        /// Looks the object up by tag on every access instead of caching it, so each use searches
        /// the scene.
        /// </summary>
        public static GameManager Instance
        {
            get { return GameObject.FindGameObjectWithTag(Tags.gameManager).GetComponent<GameManager>(); }
        }


        private void Awake()
        {
            // 用于特效的平滑算法.
            QualitySettings.SetQualityLevel(5);
            // 初始化版本信息!!!
            m_Version = TCVersionManager.GetInstance().version;

            // 计时器用于后面的存取档使用.
            m_GameTimer = new GameTimer();
            // The timer starts here, before the logo and loading screens, so those count toward
            // the duration.
            m_GameTimer.beginTime = DateTime.Now;
            // Windows play their open sound at the effect volume, so the settings are loaded
            // before the first window opens.
            TCSettingManager.GetInstance().initialze();

            // The rest of start-up waits until the logo window invokes _initialize.
            UIManager.OpenLogo(_initialize);
        }

        /// <summary>
        /// 逻辑开始前的初始化。
        /// </summary>
        private void _initialize()
        {
            // Managers come first because the later steps use UIManager.
            _initialzeManage();
            _loadSystemConfig();
            _setDonDestroyOnLoad();
            // OnBegin, LoadResource and LoadResourceFinish are handed to the loading window, which
            // finishes by opening the title.
            UIManager.OpenLoading(OnBegin, LoadResource, LoadResourceFinish);
        }

        /// <summary>
        /// 初始化各个管理类。
        /// 这里面的管理类都按生命周期进行切割。 游戏内的管理类只能在游戏内 。
        /// 切换游戏模块时 相应的管理类也会被重置。
        /// </summary>
        private void _initialzeManage()
        {
            // The calls that drop their return value only force the singleton to be created; the
            // first GetInstance of TCActorDialogueManager, for example, builds it and its
            // constructor reads both dialogue CSV files.
            Log.GetInstance().Initialize(LogType.Log, true, true);           
            TCTextManager tm = TCTextManager.GetInstance();
            UIManager um = UIManager.GetInstance();
            TCTipsManager.GetInstance().Initialze();
            TCCursorManager tcm = TCCursorManager.GetInstance();
            TCPlayerManager.GetInstance().Initialize();
            TCSaveLoadManager.GetInstance().Initialze();
            TCItemManager itm = TCItemManager.GetInstance();
            TCActorManager tam = TCActorManager.GetInstance();
            TCUnlockConditionManager.GetInstance().Initialize();
            TCScriptManager.GetInstance().Initialize();
            // 这一行用于强制绑定消息句柄。
            TCActorDialogueScript.GetInstance();
            TCActorDialogueManager.GetInstance().Initialize();
            TCEffectManager.GetInstance();
            TCBuffQueue.GetInstance().Initialize();
            Cursor.lockState = CursorLockMode.Confined;
        }

        /// <summary>
        /// 加载全局的基础配置，比如按键 分辨率之类的
        /// </summary>
        private void _loadSystemConfig()
        {
            // The reader stays in the public sysConfig field for other code.
            sysConfig = new IniReader("Config/config.ini");
            if (sysConfig.CanRead())
            {
               
            }

        }

        /// <summary>
        /// 设置部分东西在切换场景时候不会被销毁。
        /// </summary>
        private void _setDonDestroyOnLoad()
        {
            // Keeps this object, the UI root and the main camera when a new scene loads, so the
            // singletons and windows survive module switches.
            DontDestroyOnLoad(this.gameObject);
            DontDestroyOnLoad(UIManager.Instance.UIRootObj);
            DontDestroyOnLoad(Camera.main);
        }

        /// <summary>
        ///  一个简单的dontDestroy函数。
        /// </summary>
        /// <param name="obj"></param>
        public void DontDestroy(GameObject obj)
        {
            if (obj != null) DontDestroyOnLoad(obj);
        }

        private void FixedUpdate()
        {
            TCPlayerManager pm = TCPlayerManager.Instance;
            if (pm.player != null)
            {
                // Inside FixedUpdate Unity reports the fixed time step as Time.deltaTime, so the
                // player advances by fixed steps.
                pm.player.Update(Time.deltaTime);
            }
        }

        /// <summary>
        /// 加载每一个模块的全局资源的那一段代码。 每次切换全局模块时 认为还会有其他的资源会切换调整。
        /// </summary>
        private IEnumerator LoadResource()
        {
            // The steps are yielded in this order, so each one starts only after the previous one
            // has finished.
            yield return TCCursorManager.GetInstance().Initalize();
            yield return TCActorManager.GetInstance().Initialize();
            yield return TCEffectManager.GetInstance().Initialze();
            yield return TCClickEffectManager.GetInstance().Initialze();
            yield return UIManager.Instance.LoadAllWnd();
        }

        /// <summary>
        /// 加载每一个模块的全局资源的那一段代码, 彼时UI上也显示回到主菜单了。
        /// </summary>
        private void LoadResourceFinish()
        {
            UIManager.Instance.OpenUI<UITitle>(null, null, null);
        }

        /// <summary>
        /// 加载时显示加载full UI.
        /// </summary>
        private IEnumerator OnBegin()
        {
            yield return 0;
        }

        /// <summary>
        /// 退出游戏。
        /// </summary>
        public void QuitGame()
        {
            Application.Quit();
        }

        public IniReader sysConfig;


        private void LateUpdate() {
            // Runs after every Update of the frame: buffs first, then items.
            TCBuffQueue.GetInstance().Update();
            TCItemQueue.GetInstance().Update();
        }
    }
}
