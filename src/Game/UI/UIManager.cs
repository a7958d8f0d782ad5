/*
 * Singleton that builds and tracks UI windows from the rows of Config/UIManager.csv. The
 * constructor reads those rows into mUIData, then finds or instantiates the UIRoot, EventSystem
 * and UICamera objects and the model-window parent. GetUI returns a cached window from mUIList or
 * creates one: _createUI finds the row, _createUIByStructData instantiates the prefab and attaches
 * the component named by className, and the window is parented under a per-level canvas or under
 * the model parent. Only rows flagged manager are cached, so other windows are created again on
 * each GetUI or OpenUI call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Script;

namespace Game.UI
{
    public class UIManager : Singleton<UIManager>
    {
        /// <summary>
        /// One configuration row. The integer columns become true only when equal to 1, so any
        /// other number reads as false.
        /// </summary>
        public class UIStructData
        {
            public string wndName;
            public string className;
            public string prefabPath;
            public int level;
            public bool processMsg;
            public int sound;
            public bool manager;
            public bool modelWnd;
            public bool preLoad;
        }

        protected GameObject m_UIRootObj;
        protected UIRoot m_uiRoot;
        public GameObject UICamera;
        public GameObject UIEventSystem;
        protected UILoading m_Loading;
        private UIModelWndParent m_modelParent;


        public GameObject UIRootObj { get { return m_UIRootObj; } }
        /// <summary>
        /// Looks up the UIRoot component lazily and keeps it after the first non-null lookup.
        /// </summary>
        public UIRoot uiRoot
        {
            get
            {
                if (m_uiRoot == null)
                {
                    m_uiRoot = m_UIRootObj.GetComponent<UIRoot>();
                }
                return m_uiRoot;
            }
        }

        /// <summary>
        /// Kept in m_Loading after the first non-null GetUI, whether or not the row's manager flag
        /// also caches it in mUIList.
        /// </summary>
        public UILoading uiLoading
        {
            get
            {
                if (m_Loading == null)
                {
                    m_Loading = GetUI<UILoading>();
                }
                return m_Loading;
            }
        }

       public UIModelWndParent modelParent
       {
            get { return m_modelParent; }
        }
        
        /// <summary>
        /// Windows cached by window name; only rows with the manager flag are stored, and creating
        /// one again replaces the entry.
        /// </summary>
        private Dictionary<string, UIWindow> mUIList = new Dictionary<string, UIWindow>();
        /// <summary>
        /// Rows keyed by wndName; for duplicate names the first row read is kept.
        /// </summary>
        private Dictionary<string, UIStructData> mUIData = new Dictionary<string, UIStructData>();
        /// <summary>
        /// Level number to canvas object, created on demand by _getUILevel.
        /// </summary>
        private Dictionary<int, GameObject> m_LevelObjs = new Dictionary<int, GameObject>();
        public bool IsTest = false;

        public UIManager()
        {
            Initalize();
        }

        /// <summary>
        /// Returns null for a level whose canvas has not been made yet; unlike _getUILevel it never
        /// creates one.
        /// </summary>
        public Transform GetUILevel(int level)
        {
            if(m_LevelObjs.ContainsKey(level))
            {
                return m_LevelObjs[level].transform;
            }
            return null;
        }

        /// <summary>
        /// The config is read first because the model-parent fallback at the end creates that
        /// window through its CSV row.
        /// </summary>
        void Initalize()
        {
            _initConfig();
            GameObject uiroot = GameObject.Find("UIRoot");
            if (uiroot == null)
            {
                uiroot = Resources.Load<GameObject>("Prefab/UI/Base/UIRoot");
                m_UIRootObj = GameObject.Instantiate(uiroot) as GameObject;
                m_UIRootObj.name = uiroot.name;
            }
            else
            {
                m_UIRootObj = uiroot;
            }
            uiroot.SetActive(true);
            // init eventsystem
            GameObject obj = GameObject.Find("EventSystem");
            if (obj == null)
            {
                obj = Resources.Load<GameObject>("Prefab/UI/Base/EventSystem");
                UIEventSystem = GameObject.Instantiate(obj) as GameObject;
                UIEventSystem.name = obj.name;
            }
            else
            {
                UIEventSystem = obj;
            }
            // EventSystem and camera are reparented with worldPositionStays false, so each keeps
            // its local transform under the root.
            UIEventSystem.transform.SetParent(m_UIRootObj.transform, false);

            // init camera
            GameObject cameraobj = GameObject.Find("UICamera");
            if (cameraobj == null)
            {
                cameraobj = Resources.Load<GameObject>("Prefab/UI/Base/UICamera");
                UICamera = GameObject.Instantiate(cameraobj) as GameObject;
                UICamera.name = cameraobj.name;
            }
            else
            {
                UICamera = cameraobj;
            }
            UICamera.transform.SetParent(m_UIRootObj.transform, false);

            // The model parent is only created when none already exists under the root. Otherwise
            // the existing one under the root is used.
            if (m_modelParent == null && (m_modelParent = m_UIRootObj.transform.GetComponentInChildren<UIModelWndParent>()) == null)
            {
                // Creating it through GetUI depends on a UIModelWndParent row already being
                // present in mUIData.
                m_modelParent = GetUI<UIModelWndParent>();
            }
        }

        /// <summary>
        /// Coroutine with two passes. It first waits on PreLoad for each preLoad row, creating
        /// windows as needed. It then calls PreUnload on the same rows except UILoading, yielding
        /// one frame after each. The second pass starts only after every PreLoad has finished.
        /// </summary>
        public IEnumerator LoadAllWnd()
        {
            foreach (UIStructData wnd in mUIData.Values)
            {
                if (!wnd.preLoad) continue;
                yield return GetUI(wnd.wndName).PreLoad();
            }
            foreach (UIStructData wnd in mUIData.Values)
            {
                if (!wnd.preLoad || wnd.wndName == "UILoading") continue;
                GetUI(wnd.wndName).PreUnload();
                yield return 0;
            }
        }
        /// <summary>
        /// Always creates a new window and skips the cache lookup, though a manager row still
        /// overwrites the cached entry.
        /// </summary>
        public UIWindow CreateUI(string uiName)
        {
            return _createUI(uiName);
        }

        /// <summary>
        /// The type's short name is the row key, and the component is attached to selfObj instead
        /// of a prefab instance. With a parent given, _createUI returns right after creation, so
        /// the window is neither placed under a level nor cached; it is then opened.
        /// </summary>
        public T GetComponentToGameObject<T>(GameObject selfObj, UIWindow parent = null) where T : UIWindow
        {
            string str = typeof(T).Name;
            T newObj = _createUI(str, parent, selfObj) as T;
            if (newObj != null)
            {
                newObj.Open();
            }
            return newObj;
        }

        public UIWindow GetUI(string uiName)
        {
            if (mUIList.ContainsKey(uiName))
            {
                return mUIList[uiName];
            }
            return _createUI(uiName);
        }

        /// <summary>
        /// The row key is the class's short name, so the CSV wndName must equal typeof(T).Name for
        /// this lookup to succeed.
        /// </summary>
        public T GetUI<T>() where T : UIWindow
        {
            UIWindow win = GetUI(typeof(T).Name.ToString());
            if (win != null)
            {
                return win as T;
            }
            return null;
        }

        public T OpenUI<T>(object param1 = null, object param2 = null, object param3 = null) where T : UIWindow
        {
            UIWindow win = OpenUI(typeof(T).Name, param1, param2, param3);
            if (win != null)
            {
                return win as T;
            }
            return null;
        }

        /// <summary>
        /// An uncached window is searched for among the root's children, which by default finds
        /// only active objects; it is closed only if it is currently shown.
        /// </summary>
        public void CloseUI<T>() where T : UIWindow
        {
            UIWindow win  = mUIList.ContainsKey(typeof(T).Name) ? mUIList[typeof(T).Name] : m_UIRootObj.GetComponentInChildren<T>();
            if (win != null && win.isShow)
            {
                win.Close();
            }
        }

        /// <summary>
        /// Returns null when neither the cache nor creation produces a window; otherwise it
        /// forwards the three parameters to Open.
        /// </summary>
        public UIWindow OpenUI(string uiName, object param1 = null, object param2 = null, object param3 = null)
        {
            UIWindow win = GetUI(uiName);
            if(win == null)
            {
                win = _createUI(uiName);
                if(win == null)
                {
                    return null;
                }
            }
            win.Open(param1, param2, param3);
            return win;
        }

        /// <summary>
        /// The first ReadLine skips the header row. Each row is then read as nine fields in a fixed
        /// column order: name, class, prefab path, level, processMsg, sound, manager, modelWnd,
        /// preLoad. A missing or unreadable file leaves mUIData empty, so every later window lookup
        /// logs a not-found error.
        /// </summary>
        private void _initConfig()
        {
            CsvReader reader = new CsvReader("Config/UIManager.csv");
            if (!reader.IsCanRead())
            {
                return;
            }
            reader.ReadLine();
            while (reader.IsCanRead())
            {
                string wndName = reader.ReadString();
                string className = reader.ReadString();
                string prefabPath = reader.ReadString();
                UIStructData data = new UIStructData();
                data.wndName = wndName;
                data.className = className;
                data.prefabPath = prefabPath;
                data.level = reader.ReadInt();
                data.processMsg = reader.ReadInt() == 1 ? true : false;
                data.sound = reader.ReadInt();
                data.manager = reader.ReadInt() == 1 ? true : false;
                data.modelWnd = reader.ReadInt() == 1 ? true : false;
                data.preLoad = reader.ReadInt() == 1 ? true : false;
                if (!mUIData.ContainsKey(wndName))
                {
                    mUIData.Add(wndName, data);
                }
                // Moves past the rest of the current line so the next row starts at its first
                // column.
                reader.ReadLine();
            }
        }

        /// <summary>
        /// Window creation has three outcomes. Parented windows return right after creation. Model
        /// windows go under the shared model parent. All others go under the canvas for their
        /// level. Rows flagged manager are cached in the last two cases.
        /// </summary>
        private UIWindow _createUI(string uiName, UIWindow parent = null, GameObject selfObject = null)
        {
            UIStructData data = _getStructData(uiName);
            if (data != null)
            {
                UIWindow newObj = _createUIByStructData(data, selfObject);
                if (parent != null)
                {
                    return newObj;
                }
                if (newObj != null)
                {
                    newObj.isModelWnd = data.modelWnd;
                    // When the level canvas cannot be obtained, the error is logged and null is
                    // returned.
                    if (data.modelWnd == false)
                    {
                        if (_setUILeve(data.level, newObj))
                        {
                            if (data.manager)
                            {
                                mUIList[uiName] = newObj;
                            }
                            return newObj;
                        }
                        else
                        {
                            Debug.LogError("设置UI level 失败");
                            return null;
                        }
                    }
                    else
                    {
                        // The shared model parent is opened each time a model window is created,
                        // and the window is placed under it with its local layout kept.
                        m_modelParent.Open();
                        newObj.gameObject.transform.SetParent(m_modelParent.gameObject.transform,false);
                        if (data.manager)
                        {
                            mUIList[uiName] = newObj;
                        }
                        return newObj;
                    }
                }
            }
            else
            {
                Debug.LogError("没有找到" + uiName + "窗口");
            }
            return null;
        }

        private UIStructData _getStructData(string name)
        {
            if (mUIData.ContainsKey(name))
            {
                return mUIData[name];
            }
            return null;
        }

        /// <summary>
        /// Looked up by the window's runtime type name; types without a row report false.
        /// </summary>
        public bool IsManagerUI(UIWindow wnd)
        {
            UIStructData data = _getStructData(wnd.GetType().Name);
            if (data != null)
            {
                return data.manager;
            }
            return false;
        }

        /// <summary>
        /// Prefixes this class's namespace, so a className of "X" is looked up as "Game.UI.X".
        /// Type.GetType without an assembly name searches only the calling assembly and mscorlib.
        /// </summary>
        System.Type _getTypeByString(string name)
        {
            string sName = (name);
            if (GetType().Namespace != null)
            {
                sName = GetType().Namespace + "." + sName;
            }
            return System.Type.GetType(sName);
        }

        /// <summary>
        /// With a target object, that object is used as-is, and no prefab is loaded or
        /// instantiated. A new instance keeps the prefab's position and rotation and is renamed to
        /// wndName. The named component is reused if present or added otherwise, then given
        /// processMsg, initialized with the row and hidden, so created windows start hidden until
        /// opened.
        /// </summary>
        private UIWindow _createUIByStructData(UIStructData data, GameObject targetObject)
        {
            GameObject prefabObject = targetObject;
            if (targetObject == null)
            {
                prefabObject = Resources.Load(data.prefabPath) as GameObject;
            }
            if (prefabObject != null)
            {
                System.Type scriptType = _getTypeByString(data.className);
                if (scriptType != null)
                {
                    GameObject createObj = targetObject;
                    if (createObj == null)
                    {
                        createObj = GameObject.Instantiate(prefabObject, prefabObject.transform.position, prefabObject.transform.rotation) as GameObject;
                        createObj.name = data.wndName;
                    }
                    UIWindow script = createObj.GetComponent(scriptType) as UIWindow;
                    if (script == null)
                    {
                        script = createObj.AddComponent(scriptType) as UIWindow;
                        if (script == null)
                        {
                            Debug.LogError(data.wndName + "没有组件" + data.className);
                        }
                    }
                    if (script != null)
                    {
                        script.processMsg = data.processMsg;
                        script.Initialize(data);
                        script.SetShow(false);
                        return script;
                    }
                    return null;                   
                }
                else
                {
                    Debug.LogError( data.wndName + "没有组件" + data.className);
                }
            }
            else
            {
                Debug.Log("找不到Prefab" + data.wndName);
            }
            return null;            
        }

        /// <summary>
        /// Creates one Canvas prefab instance per level number and places it among the root's
        /// children by sorted level.
        /// </summary>
        private GameObject _getUILevel(int level)
        {
            if (m_LevelObjs.ContainsKey(level))
            {
                return m_LevelObjs[level];
            }
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/UI/Base/Canvas")) as GameObject;
            obj.name = level.ToString();
            // Parented with world position kept; the anchor, offset, size and scale resets below
            // then make it fill the root regardless of where it was placed.
            obj.transform.SetParent(m_UIRootObj.transform, true);
            RectTransform rectTran = obj.GetComponent<RectTransform>();
            rectTran.anchorMin = new Vector2(0, 0);
            rectTran.anchorMax = new Vector2(1, 1);
            rectTran.anchoredPosition = new Vector2(0, 0);
            rectTran.sizeDelta = new Vector2(0, 0);
            rectTran.localScale = new Vector3(1, 1, 1);
            m_LevelObjs.Add(level, obj);
            if (m_LevelObjs.Count == 0)
            {
                Debug.LogError("first : level = " + level);
                obj.transform.SetSiblingIndex(0);
            }
            else
            {
                List<int> keyList = new List<int>(m_LevelObjs.Keys);
                keyList.Sort();
                int index = 0;
                foreach (int key in keyList)
                {
                    if (key == level)
                    {
                        break;
                    }
                    else
                    {
                        index++;
                    }
                }
                // Index counts existing levels below the new one. Adding level 2 when 1 and 3
                // exist gives index 1 and Count 3, so the sibling index is 2.
                obj.transform.SetSiblingIndex(m_LevelObjs.Count - index);
            }
            return obj;
        }

        /// <summary>
        /// The window is parented with worldPositionStays false, so its prefab local layout is kept
        /// under the level canvas.
        /// </summary>
        private bool _setUILeve(int level, UIWindow wnd)
        {
            GameObject obj = _getUILevel(level);
            if (obj != null)
            {
                wnd.gameObject.transform.SetParent(obj.transform, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only destroys the object; mUIList is not changed here, so a cached entry still points at
        /// the destroyed window.
        /// </summary>
        public static void DestoryUI(UIWindow wnd)
        {
            GameObject.Destroy(wnd.gameObject);
        }

        /// <summary>
        /// Type, text and callback reach the window's Open as param1 through param3.
        /// </summary>
        public static void OpenConfirmWnd(UIConfirmWnd.UIConfirmType type, string str, UIConfirmWnd.ConfirmDelegate function)
        {
            UIManager.Instance.OpenUI<UIConfirmWnd>(type, str, function);
        }

        /// <summary>
        /// The duration defaults to 3 and goes to Open as the second parameter.
        /// </summary>
        public static void OpenTips(string msg,float durationTIme = 3)
        {
            UIManager.Instance.OpenUI<UITips>(msg,durationTIme,null);
        }

        /// <summary>
        /// The returned bubble is added to allTalkBubbles only if it is not already there, so
        /// reopening a cached bubble does not duplicate it.
        /// </summary>
        public static UITalkBubble OpenTalkBubble(string msg,TCActor actor, float durationTime = 5)
        {
            UITalkBubble talkBubble = UIManager.Instance.OpenUI<UITalkBubble>(msg, actor, durationTime);
            if (!UITalkBubble.allTalkBubbles.Contains(talkBubble))
            {
                UITalkBubble.allTalkBubbles.Add(talkBubble);
            }
            return talkBubble;
        }

        /// <summary>
        /// Same as the text overload, with a sprite passed as the first Open parameter.
        /// </summary>
        public static UITalkBubble OpenTalkBubble(Sprite sp, TCActor actor, float durationTime = 5)
        {
            UITalkBubble talkBubble = UIManager.Instance.OpenUI<UITalkBubble>(sp, actor, durationTime);
            if (!UITalkBubble.allTalkBubbles.Contains(talkBubble))
            {
                UITalkBubble.allTalkBubbles.Add(talkBubble);
            }
            return talkBubble;
        }

        /// <summary>
        /// The flags are set before Open so they are in place when it runs. GetUI is used instead
        /// of OpenUI because this Open takes the three delegates directly.
        /// </summary>
        public static void OpenLoading(UILoading.LoadImmediateDelegate loadImmediate, UILoading.LoadDelegate loading, UILoading.FinishDelegate finish, UILoading.LoadingAnimationType loadingAnimationType = UILoading.LoadingAnimationType.None, bool showTips = false, UILoading.StoryType storyType = UILoading.StoryType.None)
        {
            UILoading loading_wnd = UIManager.Instance.GetUI<UILoading>();
            loading_wnd.showTips = showTips;
            loading_wnd.loadingAnimationType = loadingAnimationType;
            loading_wnd.storyType = storyType;
            loading_wnd.Open(loadImmediate, loading, finish);
        }

        /// <summary>
        /// The finish callback is the only parameter passed to Open.
        /// </summary>
        public static void OpenLogo(UIStudioLogo.LoadFinsih loadFinish)
        {
            UIManager.GetInstance().OpenUI<UIStudioLogo>(loadFinish);
        }

        /// <summary>
        /// The image is placed beside the model parent under its parent rather than inside it, with
        /// its local layout kept.
        /// </summary>
        public void AddThrowImage(Transform image)
        {
            image.SetParent(this.m_modelParent.transform.parent, false);
        }
        
    }
}
