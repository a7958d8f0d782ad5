/*
 * Edit-mode room placeholder: a translucent 800x600 Image, pivoted at the top-left, which holds
 * TCCellEditorEx children and records a room id.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[ExecuteInEditMode]
public class TCRoomEditor : MonoBehaviour {

    protected Image m_Bg;
    public int RoomId;

    public Vector2 size
    {
        // The getter reads the laid-out rect while the setter writes sizeDelta. The two agree only
        // when the anchors do not stretch.
        get { return new Vector2(m_Bg.rectTransform.rect.width, m_Bg.rectTransform.rect.height); }
        set { m_Bg.rectTransform.sizeDelta = value; }
    }

    public static TCRoomEditor CreateRoom(int id)
    {
        GameObject roomObj = new GameObject();
        roomObj.name = id.ToString();

        TCRoomEditor tcRoom = roomObj.AddComponent<TCRoomEditor>();
        tcRoom.RoomId = id;

        return tcRoom;
    }

    /// <summary>
    /// ExecuteInEditMode makes these defaults apply in the editor as well.
    /// </summary>
    void Awake()
    {
        m_Bg = GetComponent<Image>();
        m_Bg.rectTransform.sizeDelta = new Vector2(800, 600);
        m_Bg.color = new Color(1, 1, 1, 0.5f);
        m_Bg.rectTransform.pivot = new Vector2(0, 1);
    } 

    public void AddCell(TCCellEditorEx cell)
    {
        cell.transform.SetParent(this.transform, false);
    }

}
