using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Game.UI
{
    /// <summary>
    /// Base of every window. UIManager builds it from its prefab and calls Initialize once; the
    /// window then shows and hides itself through Open and Close, which run the hooks that
    /// subclasses override.
    /// </summary>
    public class UIWindow : Image
    {
        protected UIManager.UIStructData m_Data;
        protected TCWindowAudioSource m_WindowAudio;
        private bool m_bModelWnd = false;
        private bool m_bProcessMsg = true;

        public bool isShow { get { return gameObject.activeSelf; } }
        public bool isModelWnd { get { return m_bModelWnd; } set { m_bModelWnd = value; } }
        public bool processMsg { get { return m_bProcessMsg; } set { m_bProcessMsg = value; } }
        public float width { get { return rectTransform.rect.width; } }
        public float height { get { return rectTransform.rect.height; } }

        /// <summary>
        /// afterCreate looks up the children before regWndFunction registers events on them.
        /// </summary>
        public void Initialize(UIManager.UIStructData data)
        {
            m_Data = data;
            m_WindowAudio = new TCWindowAudioSource(gameObject, data.sound);
            afterCreate();
            regWndFunction();
            _initialize();
        }

        /// <summary>
        /// beforeOpen may refuse the open by returning false. A modal window shows its parent
        /// first; the parent hides itself again once no modal window under it is showing.
        /// </summary>
        public void Open(object param1 = null, object param2 = null, object param3 = null)
        {
            if (!beforeOpen(param1, param2, param3))
            {
                return;
            }
            if (m_bModelWnd)
            {
                UIManager.Instance.modelParent.Open();
            }
            SetShow(true);
            // The last sibling is drawn on top of the other windows of its level.
            transform.SetAsLastSibling();
            m_WindowAudio.Play();
            afterOpen();
        }

        public void Close()
        {
            beforeClose();
            SetShow(false);
        }

        public void SetShow(bool show)
        {
            gameObject.SetActive(show);
        }

        public IEnumerator PreLoad()
        {
            SetShow(true);
            yield return 0;
        }

        public void PreUnload()
        {
            SetShow(false);
        }

        #region hooks
        protected virtual void afterCreate()
        {
        }

        protected virtual void regWndFunction()
        {
        }

        protected virtual bool _initialize()
        {
            return true;
        }

        protected virtual bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            return true;
        }

        protected virtual void afterOpen()
        {
        }

        protected virtual void beforeClose()
        {
        }
        #endregion

        #region children
        /// <summary>
        /// Breadth first under parent (the window when null), inactive children included, so a
        /// direct child wins over a deeper one of the same name.
        /// </summary>
        protected GameObject GetChild(string name, GameObject parent = null)
        {
            Queue<Transform> queue = new Queue<Transform>();
            queue.Enqueue(parent == null ? transform : parent.transform);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                for (int i = 0; i < t.childCount; ++i)
                {
                    Transform child = t.GetChild(i);
                    if (child.name == name)
                    {
                        return child.gameObject;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        protected T GetChildComponent<T>(string name, GameObject parent = null) where T : Component
        {
            GameObject obj = GetChild(name, parent);
            if (obj == null)
            {
                Debug.LogError(gameObject.name + "没有找到" + name);
                return null;
            }
            return obj.GetComponent<T>();
        }

        /// <summary>
        /// Makes the named child a window of its own, with its row in the window table, and opens
        /// it.
        /// </summary>
        protected T GetChildUIWindow<T>(string name, GameObject parent) where T : UIWindow
        {
            return UIManager.Instance.GetComponentToGameObject<T>(GetChild(name, parent), this);
        }

        protected void _registerEvent(UIEventProcess.UIEvent ev, GameObject target, UIEventProcess.UIEventDelegate handler)
        {
            UIEventListener listener = target.GetComponent<UIEventListener>();
            if (listener == null)
            {
                listener = target.AddComponent<UIEventListener>();
            }
            listener.AddEvent(ev, handler);
        }

        protected void _registerEvent(UIEventProcess.UIEvent ev, string childName, UIEventProcess.UIEventDelegate handler, GameObject parent = null)
        {
            _registerEvent(ev, GetChild(childName, parent), handler);
        }
        #endregion
    }
}
