/*
 * Shows an end-of-level statistics panel that fades in and then reveals its thirteen rows one at a
 * time. Each row pairs a caption, filled from TCTextManager by text ID, with a value from
 * TCStatisticsManager. beforeOpen stores the two callbacks, hides everything and starts
 * OpenAnimation on a repeating invoke. When the fade finishes, OpenAnimation fills in the values
 * and hands off to ShowMsgAnimation. That method reveals one row per tick and finally shows the
 * buttons, which call back into the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
namespace Game.UI
{
    public class UIStatisticsWnd : UIWindow
    {
        public delegate void CallBackDelegate();
        /// <summary>
        /// Called by the next-level button. If it is null, that button is never shown.
        /// </summary>
        private CallBackDelegate m_CallBackOk;
        /// <summary>
        /// Called by the back-to-chapter button. The window will not open without it.
        /// </summary>
        private CallBackDelegate m_CallBackReturn;

        private Text m_Time;
        private Text m_DeadCount;
        private Text m_ResetAttrCount;
        private Text m_Level;
        private Text m_Exp;
        private Text m_Gold;
        private Text m_SpendGold;
        private Text m_TotalCell;
        private Text m_OpenCell;
        private Text m_TotalMonster;
        private Text m_KillMonster;
        private Text m_EquipCount;
        private Text m_ItemCount;
        /// <summary>
        /// Value texts, in the same order as m_TextList. ShowMsgAnimation uses one index into both
        /// lists, so each value must sit at the same position as its caption.
        /// </summary>
        private List<Text> m_MsgList = new List<Text>();

        private Text m_TextTime;
        private Text m_TextDeadCount;
        private Text m_TextResetAttrCount;
        private Text m_TextLevel;
        private Text m_TextExp;
        private Text m_TextGold;
        private Text m_TextSpendGold;
        private Text m_TextTotalCell;
        private Text m_TextOpenCell;
        private Text m_TextTotalMonster;
        private Text m_TextKillMonster;
        private Text m_TextEquipCount;
        private Text m_TextItemCount;
        private List<Text> m_TextList = new List<Text>();

        private GameObject m_BtnNextLevel;
        private GameObject m_ReturnToChapter;

        private Image m_Background;

        /// <summary>
        /// True from beforeOpen until the fade-in completes.
        /// </summary>
        protected bool m_isOpening = false;
        /// <summary>
        /// Next row to reveal. Values 0 to 12 are rows, 13 triggers the buttons, and 14 stops the
        /// reveal.
        /// </summary>
        private int m_CurMsgIndex;

        private TCAudioSource m_AudioSource;
        private AudioClip m_ShowStatistics;

        #region reg
        protected override void regWndFunction()
        {
            _registerEvent(UIEventProcess.UIEvent.Click, m_BtnNextLevel, OnNextLevel);
            _registerEvent(UIEventProcess.UIEvent.Click, m_ReturnToChapter, OnBackToChapter);
        }

        protected override void afterCreate()
        {
            m_Background = GetChildComponent<Image>("Bg");

            // The buttons and all text fields are looked up under the "Bg" image rather than the
            // window root.
            m_BtnNextLevel = GetChild("BtnNextLevel", m_Background.gameObject);
            m_ReturnToChapter = GetChild("BtnBackToChapter", m_Background.gameObject);

            m_Time = GetChildComponent<Text>("Time", m_Background.gameObject);
            m_DeadCount = GetChildComponent<Text>("DeadCount", m_Background.gameObject);
            m_ResetAttrCount = GetChildComponent<Text>("ResetAttrCount", m_Background.gameObject);
            m_Level = GetChildComponent<Text>("Level", m_Background.gameObject);
            m_Exp = GetChildComponent<Text>("Exp", m_Background.gameObject);
            m_Gold = GetChildComponent<Text>("Gold", m_Background.gameObject);
            m_SpendGold = GetChildComponent<Text>("SpendGold", m_Background.gameObject);
            m_TotalCell = GetChildComponent<Text>("TotalCell", m_Background.gameObject);
            m_OpenCell = GetChildComponent<Text>("OpenCell", m_Background.gameObject);
            m_TotalMonster = GetChildComponent<Text>("TotalMonster", m_Background.gameObject);
            m_KillMonster = GetChildComponent<Text>("KillMonster", m_Background.gameObject);
            m_EquipCount = GetChildComponent<Text>("EequipCount", m_Background.gameObject);
            m_ItemCount = GetChildComponent<Text>("ItemCount", m_Background.gameObject);

            m_MsgList.Add(m_Time);
            m_MsgList.Add(m_DeadCount);
            m_MsgList.Add(m_ResetAttrCount);
            m_MsgList.Add(m_Level);
            m_MsgList.Add(m_Exp);
            m_MsgList.Add(m_Gold);
            m_MsgList.Add(m_SpendGold);
            m_MsgList.Add(m_TotalCell);
            m_MsgList.Add(m_OpenCell);
            m_MsgList.Add(m_TotalMonster);
            m_MsgList.Add(m_KillMonster);
            m_MsgList.Add(m_EquipCount);
            m_MsgList.Add(m_ItemCount);

            m_TextTime = GetChildComponent<Text>("Text_Time", m_Background.gameObject);
            m_TextDeadCount = GetChildComponent<Text>("Text_DeadCount", m_Background.gameObject);
            m_TextResetAttrCount = GetChildComponent<Text>("Text_ResetAttrCount", m_Background.gameObject);
            m_TextLevel = GetChildComponent<Text>("Text_Level", m_Background.gameObject);
            m_TextExp = GetChildComponent<Text>("Text_Exp", m_Background.gameObject);
            m_TextGold = GetChildComponent<Text>("Text_Gold", m_Background.gameObject);
            m_TextSpendGold = GetChildComponent<Text>("Text_SpendGold", m_Background.gameObject);
            m_TextTotalCell = GetChildComponent<Text>("Text_TotalCell", m_Background.gameObject);
            m_TextOpenCell = GetChildComponent<Text>("Text_OpenCell", m_Background.gameObject);
            m_TextTotalMonster = GetChildComponent<Text>("Text_TotalMonster", m_Background.gameObject);
            m_TextKillMonster = GetChildComponent<Text>("Text_KillMonster", m_Background.gameObject);
            m_TextEquipCount = GetChildComponent<Text>("Text_EequipCount", m_Background.gameObject);
            m_TextItemCount = GetChildComponent<Text>("Text_ItemCount", m_Background.gameObject);

            // Captions are set once at creation from fixed text IDs 10000 to 10012, one per row.
            m_TextTime.text = TCTextManager.Instance.GetText(10000);
            m_TextDeadCount.text = TCTextManager.Instance.GetText(10001);
            m_TextResetAttrCount.text = TCTextManager.Instance.GetText(10002);
            m_TextLevel.text = TCTextManager.Instance.GetText(10003);
            m_TextExp.text = TCTextManager.Instance.GetText(10004);
            m_TextGold.text = TCTextManager.Instance.GetText(10005);
            m_TextSpendGold.text = TCTextManager.Instance.GetText(10006);
            m_TextTotalCell.text = TCTextManager.Instance.GetText(10007);
            m_TextOpenCell.text = TCTextManager.Instance.GetText(10008);
            m_TextTotalMonster.text = TCTextManager.Instance.GetText(10009);
            m_TextKillMonster.text = TCTextManager.Instance.GetText(10010);
            m_TextEquipCount.text = TCTextManager.Instance.GetText(10011);
            m_TextItemCount.text = TCTextManager.Instance.GetText(10012);

            m_TextList.Add(m_TextTime);
            m_TextList.Add(m_TextDeadCount);
            m_TextList.Add(m_TextResetAttrCount);
            m_TextList.Add(m_TextLevel);
            m_TextList.Add(m_TextExp);
            m_TextList.Add(m_TextGold);
            m_TextList.Add(m_TextSpendGold);
            m_TextList.Add(m_TextTotalCell);
            m_TextList.Add(m_TextOpenCell);
            m_TextList.Add(m_TextTotalMonster);
            m_TextList.Add(m_TextKillMonster);
            m_TextList.Add(m_TextEquipCount);
            m_TextList.Add(m_TextItemCount);

            // An audio source on this window plays the showStatistics clip once per revealed row.
            m_AudioSource = new TCAudioSource(gameObject);
            m_ShowStatistics = TCAudioManager.Instance.GetPlayerAudio().showStatistics;
        }
        #endregion

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            // param1 is the next-level callback and param2 the back-to-chapter callback. A missing
            // return callback makes beforeOpen return false before any UI state is touched.
            m_CallBackOk = param1 as CallBackDelegate;
            m_CallBackReturn = param2 as CallBackDelegate;
            if (m_CallBackReturn == null)
            {
                return false;
            }
            // Every row, both buttons and the background image start hidden, so each open replays
            // the full reveal.
            m_Background.enabled = false;
            m_BtnNextLevel.gameObject.SetActive(false);
            m_ReturnToChapter.gameObject.SetActive(false);
            m_Time.gameObject.SetActive(false);
            m_DeadCount.gameObject.SetActive(false);
            m_ResetAttrCount.gameObject.SetActive(false);
            m_Level.gameObject.SetActive(false);
            m_Exp.gameObject.SetActive(false);
            m_Gold.gameObject.SetActive(false);
            m_SpendGold.gameObject.SetActive(false);
            m_TotalCell.gameObject.SetActive(false);
            m_OpenCell.gameObject.SetActive(false);
            m_TotalMonster.gameObject.SetActive(false);
            m_KillMonster.gameObject.SetActive(false);
            m_EquipCount.gameObject.SetActive(false);
            m_ItemCount.gameObject.SetActive(false);
            m_TextTime.gameObject.SetActive(false);
            m_TextDeadCount.gameObject.SetActive(false);
            m_TextResetAttrCount.gameObject.SetActive(false);
            m_TextLevel.gameObject.SetActive(false);
            m_TextExp.gameObject.SetActive(false);
            m_TextGold.gameObject.SetActive(false);
            m_TextSpendGold.gameObject.SetActive(false);
            m_TextTotalCell.gameObject.SetActive(false);
            m_TextOpenCell.gameObject.SetActive(false);
            m_TextTotalMonster.gameObject.SetActive(false);
            m_TextKillMonster.gameObject.SetActive(false);
            m_TextEquipCount.gameObject.SetActive(false);
            m_TextItemCount.gameObject.SetActive(false);

            // The fade starts from alpha 0 on this window's color and ticks every 0.1 s.
            // OpenAnimation stops the invoke once alpha reaches 0.8.
            InvokeRepeating("OpenAnimation", 0f, 0.1f);
            Color color = this.color;
            color.a = 0;
            this.color = color;
            m_isOpening = true;
            return true;
        }

        private void OpenAnimation()
        {
            Color color = this.color;
            // Alpha rises by 0.03 per tick. After 27 ticks it is about 0.81, which is clamped to
            // 0.8, so the fade takes about 2.6 s.
            color.a += 0.03f;
            if (color.a > 0.8f)
            {
                color.a = 0.8f;
            }
            this.color = color;
            // The clamp assigns exactly 0.8, so this equality test holds even though the repeated
            // additions build up rounding error.
            if (color.a == 0.8f)
            {
                CancelInvoke("OpenAnimation");
                // Values are filled in before the reveal starts, so rows appear with their final
                // text.
                ShowMsg();
                m_isOpening = false;
                m_CurMsgIndex = 0;
                // Rows are revealed at 0.5 s intervals starting immediately. The first tick also
                // shows the background.
                InvokeRepeating("ShowMsgAnimation", 0f, 0.5f);
            }
        }

        private void ShowMsgAnimation()
        {
            if (m_CurMsgIndex >= m_TextList.Count)
            {
                // Reached on the fourteenth tick, once all thirteen rows are shown. The return
                // button always appears; the next-level button appears only if a callback was
                // given.
                m_ReturnToChapter.gameObject.SetActive(true);
                if (m_CallBackOk == null)
                {
                    m_BtnNextLevel.SetActive(false);
                }
                else
                {
                    m_BtnNextLevel.SetActive(true);
                }
            }
            else
            {
                if (m_CurMsgIndex == 0)
                {
                    m_Background.enabled = true;
                }
                m_TextList[m_CurMsgIndex].gameObject.SetActive(true);
                m_MsgList[m_CurMsgIndex].gameObject.SetActive(true);
                m_AudioSource.Play(m_ShowStatistics);
            }
            m_CurMsgIndex++;
            // After row 12 the index is 13, but the return button is still hidden, so one more
            // tick runs to show the buttons. That tick raises the index to 14 and cancels the
            // invoke.
            if (m_CurMsgIndex >= m_TextList.Count && m_ReturnToChapter.gameObject.activeSelf)
            {
                CancelInvoke("ShowMsgAnimation");
            }

        }

        protected override void beforeClose()
        {
        }

        void ShowMsg()
        {
            // LevelFinish is called before data is read, so the values shown come after that call.
            TCStatisticsManager.Instance.LevelFinish();
            TCStatisticsManager.StatisticsData data = TCStatisticsManager.Instance.data;
            // With hours the time reads like "1 : 05 : 09". Without hours it reads "05 : 09", with
            // minutes and seconds padded to two digits.
            if (data.time.Hours > 0)
            {
                m_Time.text = data.time.Hours.ToString() + " : " + data.time.Minutes.ToString("00") + " : " + data.time.Seconds.ToString("00");
            }
            else
            {
                m_Time.text = data.time.Minutes.ToString("00") + " : " + data.time.Seconds.ToString("00");
            }
            m_DeadCount.text = data.deadCount.ToString();
            m_ResetAttrCount.text = data.resetAttrCount.ToString();
            m_Level.text = data.level.ToString();
            m_Exp.text = data.exp.ToString();
            m_Gold.text = data.gold.ToString();
            m_SpendGold.text = data.spendGold.ToString();
            m_TotalCell.text = data.totalCell.ToString();
            m_OpenCell.text = data.openCell.ToString();
            m_TotalMonster.text = data.totalMonster.ToString();
            m_KillMonster.text = data.killMonster.ToString();
            m_EquipCount.text = data.equipCount.ToString();
            m_ItemCount.text = data.itemCount.ToString();
        }

        private void OnNextLevel(GameObject go, BaseEventData evenData)
        {
            // Only reachable when the button is shown, which needs a non-null m_CallBackOk.
            m_CallBackOk();
        }

        private void OnBackToChapter(GameObject go, BaseEventData evenData)
        {
            m_CallBackReturn();
        }
    }
}
