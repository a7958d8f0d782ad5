/*
 * Runs a 5x5 ball puzzle on a UIGame window. Initialize places four buttons at (1,1), (1,3), (3,1)
 * and (3,3) and balls at the other 21 cells. It colours the balls for the chosen colour count,
 * hands every button the shared ball matrix, then scrambles the board with 20 random moves. Clicks
 * are queued with their mouse button. Update, called repeatedly by the owner, plays one queued
 * move at a time while keeping the other buttons' ball lists refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TCGameTransport
{
    /// <summary>
    /// One queued click: the button that was clicked and which mouse button was used, which is
    /// later passed to Transport.
    /// </summary>
    public class Message
    {
        public UIGameTransportButton message;
        public PointerEventData.InputButton type;
    }

    protected int m_ColorCount;
    protected Game.UI.UIGame m_GameWnd;

    private Message m_CurMessage;
    // 二维数组存储
    private UIGameTransportBall[,] m_BallMatirx = new UIGameTransportBall[5, 5];
    // 按钮集合
    private List<UIGameTransportButton> m_ButtonList = new List<UIGameTransportButton>();
    // 信息队列
    private Queue<Message> m_MessageList = new Queue<Message>();

    public TCGameTransport(Game.UI.UIGame wnd, int colorCount) {
        m_GameWnd = wnd;
        m_ColorCount = colorCount;
        Initialize();
    }

    private void Initialize() {
        for (int i = 0; i < 5; ++i) {
            for (int j = 0; j < 5; ++j) {
                // The four button cells are (1,1), (1,3), (3,1) and (3,3); continue skips ball
                // creation there.
                if (i == 1) {
                    if (j == 1 || j == 3) {
                        var btn = CreateButton(i, j);
                        btn.transform.SetParent(m_GameWnd.gameContent.transform, false);
                        m_ButtonList.Add(btn);
                        continue;
                    }
                }

                if (i == 3) {
                    if (j == 1 || j == 3) {
                        var btn = CreateButton(i, j);
                        btn.transform.SetParent(m_GameWnd.gameContent.transform, false);
                        m_ButtonList.Add(btn);
                        continue;
                    }
                }

                var ball = CreateBall(i, j);
                ball.SetIcon((int)UIGameTransportBall.IconType.Gray);
                ball.transform.SetParent(m_GameWnd.gameContent.transform, false);
                m_BallMatirx[i, j] = ball;
            }
        }

        // Colours are set before the buttons are initialised with the matrix, so the buttons start
        // from the coloured layout.
        InitialzeBallStatus();

        foreach (var button in m_ButtonList) {
            button.Initialize(m_BallMatirx, this);
        }

        // Each of the 20 scramble steps picks a random button and a random mouse button with even
        // odds. It passes false as the second argument, where queued clicks pass true. After every
        // step all other buttons refresh their ball lists, because they share the same matrix.
        for (int i = 0; i < 20; ++i) {
            int index = UnityEngine.Random.Range(0, m_ButtonList.Count);
            var button = m_ButtonList[index];
            if (UnityEngine.Random.Range(0, 2) > 0) {
                button.Transport(PointerEventData.InputButton.Left, false);
            }
            else {
                button.Transport(PointerEventData.InputButton.Right, false);
            }

            foreach (var btn in m_ButtonList) {
                if (button != btn) {
                    btn.UpdateBallList();
                }
            }
        }
    }

    /// <summary>
    /// While a move is in progress, the other buttons refresh on each call. When the move ends, the
    /// slot is cleared and the next queued click, if any, starts in the same call.
    /// </summary>
    public void Update() {
        if (m_CurMessage != null) {
            if (!m_CurMessage.message.isTransporting) {
                m_CurMessage = null;
            }
            else {
                foreach (var button in m_ButtonList) {
                    if (m_CurMessage.message != button) {
                        button.UpdateBallList();
                    }
                }
            }
        }

        if (m_CurMessage == null) {
            if (m_MessageList.Count > 0) {
                m_CurMessage = m_MessageList.Dequeue();
                m_CurMessage.message.Transport(m_CurMessage.type, true);
            }
            else {
                return;
            }
        }
    }

    public void OnClick(UIGameTransportButton btn, PointerEventData eventData) {
        // At most three clicks can wait; later ones are dropped.
        if (m_MessageList.Count <= 2) {
            Message message = new Message();
            message.message = btn;
            message.type = eventData.button;
            m_MessageList.Enqueue(message);
        }
    }

    private UIGameTransportBall CreateBall(int row, int col) {
        GameObject go = Resources.Load<GameObject>("Prefab/UI/Game/UITransport");
        go = GameObject.Instantiate(go);
        go.name = row.ToString() + "-" + col.ToString();
        var ball = go.GetComponent<UIGameTransportBall>();
        ball.SetData(row, col, false);
        return ball;
    }

    /// <summary>
    /// Buttons are plain GameObjects with the component added at runtime rather than prefabs, and
    /// they get transport sprite 0 from TCIconManager.
    /// </summary>
    private UIGameTransportButton CreateButton(int row, int col) {
        GameObject go = new GameObject();
        go.name = "Button" + row + "_" + col;
        var button = go.AddComponent<UIGameTransportButton>();
        button.SetData(row, col);
        button.sprite = Singleton<TCIconManager>.Instance.CreateTransportSprite(0);
        return button;
    }

    /// <summary>
    /// Balls start Gray from Initialize, and only the ranges below are recoloured; colour counts
    /// other than 3 and 5 leave just the purple cross.
    /// </summary>
    private void InitialzeBallStatus() {
        // With 3 colours, rows 0 and 1 become Green; the null check skips the buttons at (1,1) and
        // (1,3).
        if (m_ColorCount == 3) {
            for (int i = 0; i < 2; ++i) {
                for (int j = 0; j < 5; ++j) {
                    if (m_BallMatirx[i, j] != null) {
                        m_BallMatirx[i, j].SetIcon((int)UIGameTransportBall.IconType.Green);
                    }
                }
            }
        }

        // With 5 colours, rows 0-1 columns 3-4 turn Green, leaving rows 0-1 columns 0-1 Gray. Rows
        // 3-4 split into OrangeLeft for columns 0-2 and OrangeRight for columns 3-4.
        if (m_ColorCount == 5) {
            for (int i = 0; i < 2; ++i) {
                for (int j = 3; j < 5; ++j) {
                    if (m_BallMatirx[i, j] != null) {
                        m_BallMatirx[i, j].SetIcon((int)UIGameTransportBall.IconType.Green);
                    }
                }
            }

            for (int i = 3; i < 5; ++i) {
                for (int j = 0; j < 5; ++j) {
                    if (m_BallMatirx[i, j] != null) {
                        if (j < 3) {
                            m_BallMatirx[i, j].SetIcon((int)UIGameTransportBall.IconType.OrangeLeft);
                        }
                        else {
                            m_BallMatirx[i, j].SetIcon((int)UIGameTransportBall.IconType.OrangeRight);
                        }
                    }
                }
            }
        }

        // Row 2 and column 2 are painted Purple last, overriding earlier colours; for example,
        // (3,2) is first OrangeLeft, then Purple. No null check is needed because no button lies
        // on row or column 2.
        for (int i = 0; i < 5; ++i) {
            m_BallMatirx[2, i].SetIcon((int)UIGameTransportBall.IconType.Purple);
            m_BallMatirx[i, 2].SetIcon((int)UIGameTransportBall.IconType.Purple);
        }        
    }
}
