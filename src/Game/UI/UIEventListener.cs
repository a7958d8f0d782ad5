/*
 * Relays pointer events from the child it sits on to handlers that windows register per event
 * kind. Each event kind has one multicast delegate in a dictionary. The EventSystem calls the
 * pointer interface methods, and each one looks up its event and invokes the delegate with this
 * listener's gameObject. A click also plays the button sound, but only when a click handler is
 * registered.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Game.UI
{
    /// <summary>
    /// Put on a child by UIWindow._registerEvent; passes the child's pointer events to the handlers
    /// registered for them, and plays the button click sound on a registered click.
    /// </summary>
    public class UIEventListener : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Registration order is call order, because added handlers are combined into one delegate.
        /// </summary>
        private Dictionary<UIEventProcess.UIEvent, UIEventProcess.UIEventDelegate> m_Events = new Dictionary<UIEventProcess.UIEvent, UIEventProcess.UIEventDelegate>();
        private TCButtonAudioSource m_AudioSource;

        /// <summary>
        /// A second handler for the same event is called after the first.
        /// </summary>
        public void AddEvent(UIEventProcess.UIEvent ev, UIEventProcess.UIEventDelegate handler)
        {
            // Dictionary.Add throws on an existing key, so a repeated event is appended to its
            // delegate instead.
            if (m_Events.ContainsKey(ev))
            {
                m_Events[ev] += handler;
            }
            else
            {
                m_Events.Add(ev, handler);
            }
        }

        public void PlayClickSound()
        {
            // The sound source is made on the first sounded click, so listeners that are never
            // clicked never create one.
            if (m_AudioSource == null)
            {
                m_AudioSource = new TCButtonAudioSource(gameObject);
            }
            m_AudioSource.Play();
        }

        private void Fire(UIEventProcess.UIEvent ev, BaseEventData eventData)
        {
            UIEventProcess.UIEventDelegate handler;
            // Events with no registered handler are dropped silently.
            if (m_Events.TryGetValue(ev, out handler))
            {
                handler(gameObject, eventData);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The sound plays before the handler runs, so it starts even when the handler closes
            // the window. A child with only hover or drag handlers stays silent when clicked.
            if (m_Events.ContainsKey(UIEventProcess.UIEvent.Click))
            {
                PlayClickSound();
            }
            Fire(UIEventProcess.UIEvent.Click, eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Fire(UIEventProcess.UIEvent.PointerEnter, eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Fire(UIEventProcess.UIEvent.PointerExit, eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Fire(UIEventProcess.UIEvent.Down, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Fire(UIEventProcess.UIEvent.Up, eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Fire(UIEventProcess.UIEvent.BeginDrag, eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Fire(UIEventProcess.UIEvent.Drag, eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Fire(UIEventProcess.UIEvent.EndDrag, eventData);
        }
    }
}
