/*
 * Draws a stretched, rotated image between two cells and fades it in or out. CreateRaser
 * instantiates the prefab under the current room, adds this component and calls SetCell. SetCell
 * works out both cell centres and then sets the line's position to their midpoint, its width to
 * their distance less a fixed offset, and its z rotation to their angle. Closing fades the line
 * out and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TCMagicCircleLine : MonoBehaviour {

    protected Image m_Bg;

    public Image from = null;
    public Image target = null;
   

    private float m_Dist;
    private float m_Angles;




    /// <summary>
    /// 创建一条线
    /// </summary>
    /// <param name="from"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public static TCMagicCircleLine CreateRaser(TCCell from, TCCell target)
    {
        GameObject obj = Resources.Load<GameObject>("Prefab/Effect/MagicCircleLine");
        obj = Instantiate(obj) as GameObject;
        obj.name = "MagciCircleLine";
        obj.transform.SetParent(Singleton<TCChapterManager>.Instance.curChapter.curLevel.curRoom.transform, false);
        //设置大小 角度等 
        TCMagicCircleLine line = obj.AddComponent<TCMagicCircleLine>();
        // SetCell uses m_Bg, which Awake fills; Unity runs Awake during AddComponent when the
        // object is active.
        line.SetCell(from, target);
        return line;
    }

    /// <summary>
    /// 设置 两个格子的像  
    /// </summary>
    /// <param name="from"></param>
    /// <param name="target"></param>
    private void SetCell(TCCell from, TCCell target)
    {
        // Stores the cells' background images; the geometry below is taken from the cells' own
        // rect transforms.
        this.from = from.backgournd;
        this.target = target.backgournd;
        //设置大小
        //设置 位置
        //设置 角度
        Vector2 fPos = from.rectTransform.anchoredPosition;
        // Converts each anchored position to the cell centre, treating the position as the
        // top-left corner.
        fPos.x += from.rectTransform.sizeDelta.x * 0.5f;
        fPos.y -= from.rectTransform.sizeDelta.y * 0.5f; 
        Vector2 tPos = target.rectTransform.anchoredPosition;
        tPos.x += target.rectTransform.sizeDelta.x * 0.5f;
        tPos.y -= target.rectTransform.sizeDelta.y * 0.5f;
        // Example: centres at (0,0) and (300,-400) are 500 apart, giving a width of 500 - 194 =
        // 306.
        m_Dist = Mathf.Abs(Vector2.Distance(tPos, fPos))-194;  //194 为特效图片 的左下角 在/缺失部分  赞时写死
        // Vector2.Angle is unsigned (0 to 180), so the sign is set below from which cell is
        // higher; the example gives 53.13, negated to -53.13 because the target is lower.
        m_Angles = Vector2.Angle(tPos - fPos, new Vector2(1, 0));
        // 判断 角度
        if (fPos.y > tPos.y)
        {
            m_Angles *= -1;

        }
        // Midpoint of the two centres, which is (150,-200) in the example.
        m_Bg.rectTransform.anchoredPosition = new Vector2(
            fPos.x + (tPos.x - fPos.x) * 0.5f,
            fPos.y + (tPos.y - fPos.y) * 0.5f);
        m_Bg.rectTransform.sizeDelta = new Vector2(m_Dist, m_Bg.rectTransform.sizeDelta.y);
        // eulerAngles sets the rotation in world space, so the room's own rotation is replaced
        // rather than added to.
        m_Bg.rectTransform.eulerAngles = new Vector3(0, 0, m_Angles);
    }



    private void Awake()
    {
        m_Bg = gameObject.GetComponent<Image>();
        m_Bg.color = new Color(1, 1, 1, 0);
 
    }


    public void OpenMagicCircleLine()
    {
        // Cancels any running close fade, which would otherwise destroy the line partway through
        // opening.
        CancelInvoke();
        InvokeRepeating("OpenAnimation", 0, 0.01f);
    }

    public void CloseMagicCircleLine()
    {
        CancelInvoke();
        InvokeRepeating("CloseAnimation", 0, 0.01f);
    }


    private void OpenAnimation()
    {
        Color color = m_Bg.color;
        color.a += 0.02f;
        m_Bg.color = color;
        if (color.a >= 1.0f)
        {
            CancelInvoke("OpenAnimation");
        }
    }


    private void CloseAnimation()
    {
        Color color = m_Bg.color;
        color.a -= 0.02f;
        m_Bg.color = color;
        if (color.a <= 0)
        {
            CancelInvoke("CloseAnimation");
            // Closing destroys the object, so each line from CreateRaser goes through one
            // open-and-close cycle.
            Destroy(gameObject);
        }
    }

}
