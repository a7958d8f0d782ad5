/*
 * Window hosting a TCGameRollTheCell puzzle. beforeOpen builds a fresh game, Update ticks it every
 * frame, and a win arrives through OnFinish. A win fades in an image, then ShowPassMessage shows a
 * result text that fades in and keeps pulsing. A 300-second Invoke shows the other result text if
 * no win comes first. Quitting after a win, whether real or confirmed from the text prompt, places
 * a reward item and takes one item from the bag. All timing uses Invoke and InvokeRepeating, which
 * CancelInvoke in beforeClose stops.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.UI
{
    public class UIGame : UIWindow
    {
        /// <summary>
        /// Fetched lazily from UIManager on first use. afterCreate also assigns the field, so
        /// either path fills the cache.
        /// </summary>
        public static UIGame instance
        {
            get
            {
                if(m_Instance == null)
                {
                    m_Instance = Singleton<UIManager>.Instance.GetUI<UIGame>();
                }
                return m_Instance;
            }
        }
        private static UIGame m_Instance;
        // Private Variables
        private Image m_GameContent;
        public Image gameContent
        {
            get
            {
                return m_GameContent;
            }
        }

        private Image m_Image;
        private Text m_Text;


        private TCGameRollTheCell m_game;
        private TCGameTransport m_GameTransport;
        /// <summary>
        /// m_bFinsihAnimation blocks quitting while the win image fades in. m_bFinsih records a
        /// win, real or confirmed, and decides both the reward and which message is shown.
        /// </summary>
        protected bool m_bFinsihAnimation = false;
        protected bool m_bFinsih = false;

        private TCAudioSource m_AudioSource;
        private TCAudioManager.RollTheCellAudio m_AudioClip;
        //----------------------------------------------------------------

        private GameObject m_btnClose;

        // Regist
        protected override void regWndFunction()
        {
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnQuitGame", OnQuit);
            // m_Text's GameObject is dereferenced here, so afterCreate must already have run.
            // Clicking the result text triggers OnPass.
            _registerEvent(UIEventProcess.UIEvent.Click, m_Text.gameObject, OnPass);
        }

        protected override void afterCreate()
        {
            m_btnClose = GetChild("BtnQuitGame");

            m_GameContent = GetChildComponent<Image>("GameContend");
            m_Image = GetChildComponent<Image>("Image");
            m_Text = GetChildComponent<Text>("Text");

            m_AudioSource = new TCAudioSource(gameObject);
            m_AudioClip = Singleton<TCAudioManager>.Instance.GetRollTheCell();

            m_Instance = this;
        }

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            // Opening a window that is already shown is refused, so the running game is not
            // replaced.
            if(isShow)
            {
                return false;
            }
            m_bFinsihAnimation = false;
            m_Text.enabled = false;
            m_Text.color = new Color(1, 1, 1, 0);
            m_Image.color = new Color(1, 1, 1, 0);

            // A new game is created on each open; beforeClose clears the previous one.
            m_game = new TCGameRollTheCell(this,4);

            m_bFinsih = false;
            // If no win arrives within 300 seconds, this shows the non-win message. The
            // CancelInvoke in FinishAnimation removes it on a win.
            Invoke("ShowPassMessage", 300f);
            return true;
        }

        protected override void beforeClose()
        {
            // CancelInvoke with no name stops every pending Invoke and InvokeRepeating on this
            // component, including the timeout and the text pulse.
            CancelInvoke();
            m_game.Clear();

            {
                m_btnClose.GetComponent<UIEventListener>().PlayClickSound();
            }

            base.beforeClose();
        }

        void Update()
        {
            // Escape goes through OnQuit. It is therefore ignored during the win animation and
            // still grants the reward once finished.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnQuit(null, null);
            }
            if (m_game != null)
                m_game.UpdateEx();

            if (m_GameTransport != null)
                m_GameTransport.Update();
        }

        public void PlayRollSound()
        {
            m_AudioSource.Play(m_AudioClip.roll);
        }
        
        private void OnPass(GameObject go, BaseEventData evenData)
        {
            // Clicking the text offers the confirm prompt only before a win. Answering OK marks
            // the game finished and quits through OnQuit.
            if (!m_bFinsihAnimation && m_bFinsih==false)
            {
                UIManager.OpenConfirmWnd(UIConfirmWnd.UIConfirmType.OK_CANCEL, Singleton<TCTextManager>.Instance.GetText(20000), OnConfirmQuit);
            }
        }

        private void OnQuit(GameObject go, BaseEventData evenData)
        {
            // While the win image is fading, quit requests are dropped entirely rather than
            // deferred.
            if (!m_bFinsihAnimation)
            {
                if(m_bFinsih)
                {
                    // 获得过关道具
                    TCItemInstance item = Singleton<TCItemManager>.Instance.CreateItemInstance(1131);
                    // The reward lands on the map at this actor's cell when it has one, otherwise
                    // in the bag.
                    TCActor monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(103117); // 古兽拉尔
                    if (monster.cell != null)
                    {
                        // 道具出现在古兽所在地
                        Singleton<TCItemQueue>.Instance.AddItemInstanceToMap(item, monster.cell, true);
                    }
                    else
                    {
                        // 道具出现在背包
                        Singleton<TCItemQueue>.Instance.AddItemInstance(item, TCItemQueue.ItemPosition.Bag);
                    }

                    //扣除其他道具
                    TCItemInstance item1 = Singleton<TCItemQueue>.Instance.GetItemInstanceByItemId(1137, TCItemQueue.ItemPosition.Bag);
                    Singleton<TCItemQueue>.Instance.RemoveItemInstance(item1, 1, TCItemQueue.ItemPosition.Bag, true);
                }
                Close();
            }
        }

        private void OnConfirmQuit(UIConfirmWnd.UIConfirmReturn returnCode)
        {
            if (returnCode == UIConfirmWnd.UIConfirmReturn.OK)
            {
                m_bFinsih = true;
                OnQuit(null, null);
            }
        }

        public void OnFinish()
        {
            Sprite sprite = Singleton<TCIconManager>.Instance.CreateItemSprite(TCItemCommon.ItemType.Normal, TCPillarProcess_Level_4.magicSpriteId);
            m_Image.sprite = sprite;

            m_Image.color = new Color(1, 1, 1, 0);
            m_bFinsihAnimation = true;
            m_bFinsih = true;
            // Each call adds 0.005 alpha, so the image is opaque after 200 calls at the
            // 0.01-second interval.
            InvokeRepeating("FinishAnimation", 0, 0.01f);

        }

        private void FinishAnimation()
        {
            Color cc = m_Image.color;
            cc.a += 0.005f;
            m_Image.color = cc;

            if (cc.a >= 1.0f)
            {
                m_bFinsihAnimation = false;
                // This CancelInvoke also removes the 300-second timeout, so ShowPassMessage runs
                // once, with m_bFinsih true and therefore the win text.
                CancelInvoke();
                Invoke("ShowPassMessage", 0f);
               
            }
        }

        private void ShowPassMessage()
        {
            m_Text.enabled = true;
            if (m_bFinsih)
            {
                m_Text.text = Singleton<TCTextManager>.Instance.GetText(21000);
                m_AudioSource.Play(m_AudioClip.win);
            }
            else
            {
                m_Text.text = Singleton<TCTextManager>.Instance.GetText(21001);
                m_AudioSource.Play(m_AudioClip.pass);
            }
            // TextAnimation raises alpha by 0.001 per call, so the text needs 1000 calls from
            // transparent to opaque before the pulse starts.
            InvokeRepeating("TextAnimation", 0, 0.01f);
        }

        private void TextAnimation()
        {
            Color cc = m_Text.color;
            cc.a += 0.001f;
            m_Text.color = cc;

            if(cc.a >= 1.0f)
            {
                // With m_bReveser true, the cycle's first call takes the rising branch. That
                // branch sees alpha already at 1 and flips straight to fading down.
                m_bReveser = true;
                // TextAnimation stops here and the cycle takes over the pulse.
                CancelInvoke("TextAnimation");
                InvokeRepeating("TextAnimationCycle", 0, 0.01f);
            }
        }

        private bool m_bReveser = false;
        private void TextAnimationCycle()
        {
            Color cc = m_Text.color;
            if (m_bReveser)
            {
                cc.a += 0.001f;
                m_Text.color = cc;
                if (cc.a >= 1.0f)
                {
                    m_bReveser = false;
                }
            }
            else
            {
                // The pulse falls 0.005 per call down to 0.6 (80 calls), then rises 0.001 per call
                // back to 1 (400 calls). It repeats until CancelInvoke on close.
                cc.a -= 0.005f;
                m_Text.color = cc;
                if (cc.a <= 0.6f)
                {
                    m_bReveser = true;
                }
            }
        }
    }

}
