/*
 * Edit-mode helper that draws a gray square marker for a cell and keeps it on a 10-unit grid.
 * Awake gets or adds the Image, anchors it at the top-left with a 200x200 size, and finds or
 * creates two red child labels, "ActorId" and "Type". The cellType and actorId setters rename the
 * object to type_id and refresh those labels, so they need Awake to have run first. Update snaps
 * the local position whenever the transform reports a change, and Fixed snaps the size the same
 * way when called.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[ExecuteInEditMode]
public class TCCellEditorEx : MonoBehaviour
{
    public const float step = 5f;
    RectTransform m_Rect;
    [SerializeField]
    TCCell.CellType m_CellType;
    [SerializeField]
    protected int m_ActorId;

    Image m_Shower;
    Text m_TextActorId;
    Text m_TextType;

    public static bool fixedPosition = false;

    /// <summary>
    /// Looks up the RectTransform on first use and reuses it afterwards.
    /// </summary>
    RectTransform rectTransform
    {
        get
        {
            if(m_Rect == null)
            {
                m_Rect = GetComponent<RectTransform>();
            }
            return m_Rect;
        }
    }


    public TCCell.CellType cellType
    {
        get
        {
            return m_CellType;
        }
        set
        {
            m_CellType = value;
            // The name follows type_id, for example Lottery_12, and is rebuilt whenever either
            // part changes.
            gameObject.name = m_CellType.ToString () + "_" + m_ActorId;
            m_TextType.text = m_CellType.ToString ();
        }
    }

    public int actorId {
        set{
            m_ActorId = value;
            gameObject.name = m_CellType.ToString () + "_" + m_ActorId;
            m_TextActorId.text = m_ActorId.ToString ();
        }
        get
        {
            return m_ActorId;
        }
    }

    public float width
    {
        get
        {
            return rectTransform.rect.width;
        }
        set
        {
            // sizeDelta equals the rect size here because Awake puts both anchors on the same
            // point; the other dimension is read back unchanged.
            rectTransform.sizeDelta = new Vector2(value, height);
        }
    }

    public float height
    {
        get
        {
            return rectTransform.rect.height;
        }
        set
        {
            rectTransform.sizeDelta = new Vector2(width, value);
        }
    }

    public Vector2 position
    {
        get
        {
            return rectTransform.anchoredPosition;
        }
        set
        {
            rectTransform.anchoredPosition = value;
        }
    }

   

    void Awake()
    {
        m_Shower = GetComponent<Image>();
        if(m_Shower == null)
        {
            m_Shower = gameObject.AddComponent<Image>();
           
        }
        m_Shower.color = Color.gray;
        // Top-left anchors and pivot make anchoredPosition the marker's top-left corner within its
        // parent.
        m_Shower.rectTransform.anchorMin = new Vector2(0, 1);
        m_Shower.rectTransform.anchorMax = new Vector2(0, 1);
        m_Shower.rectTransform.pivot = new Vector2(0, 1);
        m_Shower.rectTransform.anchoredPosition = new Vector2(0, 0);
        m_Shower.rectTransform.sizeDelta = new Vector2(200, 200);

        // An existing ActorId child is reused, so a marker that already has its labels never gets
        // a second copy.
        if(transform.FindChild("ActorId") == null)
        {
            GameObject actorId = new GameObject();
            actorId.name = "ActorId";
            actorId.transform.SetParent(transform, false);
            m_TextActorId = actorId.AddComponent<Text>();
            m_TextActorId.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            m_TextActorId.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            // The id sits 10 above the center, and the type label sits 10 below it.
            m_TextActorId.rectTransform.anchoredPosition = new Vector2(0, 10);
            m_TextActorId.rectTransform.sizeDelta = new Vector2(100, 30);
            m_TextActorId.fontSize = 20;
            m_TextActorId.alignment = TextAnchor.MiddleCenter;
            m_TextActorId.color = Color.red;
        }
        else
        {
            m_TextActorId = transform.FindChild("ActorId").GetComponent<Text>();
        }
        // The font is set in both branches, so labels that were found also get it.
        m_TextActorId.font = Font.CreateDynamicFontFromOSFont("Arial", 30);
      
        if(transform.FindChild("Type") == null)
        {
            GameObject type = new GameObject();
            type.name = "Type";
            type.transform.SetParent(transform, false);
            m_TextType = type.AddComponent<Text>();
            m_TextType.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            m_TextType.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            m_TextType.rectTransform.anchoredPosition = new Vector2(0, -10);
            m_TextType.rectTransform.sizeDelta = new Vector2(100, 30);
            m_TextType.fontSize = 20;
            m_TextType.alignment = TextAnchor.MiddleCenter;
            m_TextType.color = Color.red;
        }
        else
        {
            m_TextType = transform.FindChild("Type").GetComponent<Text>();
        }
        m_TextType.font = Font.CreateDynamicFontFromOSFont("Arial", 30);
    }


    void Update()
    {
        if(transform.hasChanged)
        {
            Vector3 position = transform.localPosition;
            // Subtracting the remainder moves toward zero in steps of 10: x = 37.4 gives 37.4 % 10
            // = 7.4 and so 30, while x = -37.4 gives -30. The rounding and flooring only clear
            // float error, and z is forced to 0.
            position.x -= position.x % 10f;
            position.y -= position.y % 10f;
            position.x = Mathf.RoundToInt(position.x);
            position.y = Mathf.RoundToInt(position.y);
            transform.localPosition = new Vector3(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y), 0f);
        }
    }

    public void Fixed()
    {
        // The size is trimmed the same way, so 213.6 by 98 becomes 210 by 90.
        Vector2 size = rectTransform.sizeDelta;
        size.x -= size.x % 10f;
        size.y -= size.y % 10f;
        size.x = Mathf.RoundToInt(size.x);
        size.y = Mathf.RoundToInt(size.y);
        rectTransform.sizeDelta = size;
    }

    public string gridType {
        get {
            return m_CellType.ToString ();
        }
    }
}
