/*
 * Runs a square flip-the-tile puzzle on a UIGame window. The constructor builds an m_Size by
 * m_Size grid of prefab cells, links each cell to the others in its row and column, and marks
 * three random picks with SetRollCell. Clicks are queued, and UpdateEx, called repeatedly by the
 * owner, starts one roll at a time and reports completion to the window once. Clear destroys the
 * cell objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Game.UI;

public class TCGameRollTheCell
{
    #region 翻色方块功能
    private bool m_isComplete;
    // 格子大小
    protected Vector2 m_CellSize;
    // 行列数
    protected int m_Size;
    // m_GameWnd
    protected UIGame m_GameWnd;
    // 矩阵
    protected UIGameRollTheCellEx[,] m_CellExList;
    // 翻色中的方块
    private UIGameRollTheCellEx m_CurMessageEx;
    // 信息队列
    private Queue<UIGameRollTheCellEx> m_MessagesEx = new Queue<UIGameRollTheCellEx>();
    #endregion

    private Queue<UIGameRollTheCellButton> m_Messages = new Queue<UIGameRollTheCellButton>();

    public TCGameRollTheCell(UIGame wnd, int size) {
        m_CellSize = new Vector2(150, 150);
        m_Size = size;
        m_GameWnd = wnd;
        InitialzeEx();
    }

    public UIGame gameWnd {
        get {
            return m_GameWnd;
        }
    }

    #region 翻色方块功能

    /// <summary>
    /// Enqueues only while at most three are pending, so up to four clicks can wait; extra clicks
    /// are dropped rather than queued.
    /// </summary>
    public void OnClickEx(UIGameRollTheCellEx btn)
    {
        if (m_MessagesEx.Count <= 3)
        {
            m_MessagesEx.Enqueue(btn);
        }
    }

    /// <summary>
    /// Same four-entry cap as OnClickEx, applied to the separate m_Messages queue of
    /// UIGameRollTheCellButton.
    /// </summary>
    public void OnClick(UIGameRollTheCellButton btn)
    {
        if (m_Messages.Count <= 3) {
            m_Messages.Enqueue(btn);
        }
    }

    private void InitialzeEx() {
        m_CellExList = new UIGameRollTheCellEx[m_Size, m_Size];
        for (int i = 0; i < m_Size; ++i) {
            for (int j = 0; j < m_Size; ++j) {
                var ballEx = CreateCellEx(i, j);
                ballEx.transform.SetParent(m_GameWnd.gameContent.transform, false);
                ballEx.SetData(i, j, m_CellSize);
                ballEx.game = this;
                m_CellExList[i, j] = ballEx;
            }
        }

        // This second pass runs after all cells exist, because a cell's row and column partners
        // must already be in the matrix. Each cell receives every other cell of its row and
        // column, skipping itself; with m_Size 3 that is 2 + 2 = 4 linked cells.
        for (int i = 0; i < m_Size; ++i)
        {
            for (int j = 0; j < m_Size; ++j)
            {
                var ballEx = m_CellExList[i, j];
                for (int n = 0; n < m_Size; ++n) {
                    if (m_CellExList[i, n] != ballEx) {
                        ballEx.AddCell(m_CellExList[i, n]);
                    }
                }

                for (int n = 0; n < m_Size; ++n) {
                    if (m_CellExList[n, j] != ballEx) {
                        ballEx.AddCell(m_CellExList[n, j]);
                    }
                }
            }
        }

        // Row and column are drawn independently each time, so the same cell can be picked more
        // than once.
        for (int i = 0; i < 3; ++i)
        {
            int row = UnityEngine.Random.Range(0, m_Size);
            int col = UnityEngine.Random.Range(0, m_Size);
            m_CellExList[row, col].SetRollCell();
        }
    }

    private UIGameRollTheCellEx CreateCellEx(int row, int col)
    {
        GameObject go = Resources.Load<GameObject>("Prefab/UI/Game/UIRollTheCellEx");
        go = GameObject.Instantiate(go);
        // Names the object "row-col", for example "2-1".
        go.name = row.ToString() + "-" + col.ToString();
        return go.GetComponent<UIGameRollTheCellEx>();
    }

    public void UpdateEx()
    {
        // Once completion is latched, further calls do nothing, so OnFinish fires only once.
        if (!m_isComplete)
        {
            // A finished roll is released first, so the next queued click can start in the same
            // call.
            if (m_CurMessageEx != null && !m_CurMessageEx.isRolling)
            {
                m_CurMessageEx = null;
            }

            if (m_CurMessageEx == null)
            {
                if (m_MessagesEx.Count > 0)
                {
                    m_CurMessageEx = m_MessagesEx.Dequeue();
                    m_CurMessageEx.OnBeginRoll();
                }
            }

            if (CheckIsComplete())
            {
                m_isComplete = true;
                m_GameWnd.OnFinish();
            }
        }
    }

    /// <summary>
    /// Complete means no cell is still in the Back status and none is mid-roll, checked over every
    /// element of the 2D array.
    /// </summary>
    public bool CheckIsComplete()
    {
        foreach (UIGameRollTheCellEx cellEx in m_CellExList)
        {
            if (cellEx.status == UIGameRollTheCellEx.Status.Back || cellEx.isRolling)
            {
                return false;
            }
        }
        return true;
    }

    public void Clear()
    {
        foreach (UIGameRollTheCellEx cellEx in m_CellExList)
        {
            GameObject.Destroy(cellEx.gameObject);
        }
    }
    #endregion
}
