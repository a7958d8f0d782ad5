/*
 * A square cell on the lottery machine panel. On Awake it reuses or creates its child images:
 * border, item icon, spin button, gold icon and gold count. All of them, plus its own tiled
 * background, go into one list so their alpha can be changed together. The button image draws from
 * one set of sprites at a time (normal, highlight, pressed, disabled); the set is chosen by the
 * lottery status, and which sprite shows depends on gold, interactability and hover. Pointer hover
 * and press effects apply only while the parent cellLottery's status is Unlock, and clicks are
 * passed to cellLottery.ClickByButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

//<para>彩票机面板上Button方块</para>
/// <summary>
/// 彩票机面板上Button方块
/// </summary>
[RequireComponent(typeof(Image))]
public class TCCellLotteryButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Filled once in Initialze, in the order background, border, icon, button, gold icon, gold
    /// text; FadeOutAnimation and Reset set the alpha of every entry.
    /// </summary>
    protected List<Graphic> m_ChildList = new List<Graphic>();

    /// <summary>
    /// 边框表面
    /// </summary>
    protected Image m_Background;
    /// <summary>
    /// 边框信息
    /// </summary>
    protected Vector4 m_Border;
    /// <summary>
    /// 边框材质
    /// </summary>
    protected Image m_BorderBg;
    /// <summary>
    /// 物品图标
    /// </summary>
    protected Image m_Icon;
    /// <summary>
    /// 是否拥有足够的金额摇奖
    /// </summary>
    protected bool m_bEnoughGold = false;
    /// <summary>
    /// 按钮 可以开始 暂停 失效状态
    /// </summary>
    protected Image m_Button;
    /// <summary>
    /// 按钮时候可以被点击
    /// </summary>
    protected bool m_Interactable = false;
    /// <summary>
    /// 按钮当前的状态
    /// </summary>
    TCIconManager.LotteryButton m_CurButtonSprite;
    /// <summary>
    /// 怪物退出来了
    /// </summary>
    protected Sprite m_ButtonMonsterSprite;
    /// <summary>
    /// 是否鼠标在按钮上
    /// </summary>
    protected bool m_PointInButton = false;
    /// <summary>
    /// 金额数量的显示
    /// </summary>
    protected Text m_GoldText;
    /// <summary>
    /// 金额图标显示
    /// </summary>
    protected Image m_GoldIcon;
    /// <summary>
    /// 彩票机里面的图片
    /// </summary>
    protected Sprite m_IconSprite = null;
    /// <summary>
    /// 选中时候的边缘提示
    /// </summary>
    protected Sprite m_BorderSelectSprite;
    /// <summary>
    /// 边缘提示
    /// </summary>
    protected Sprite m_BorderSprite;
    /// <summary>
    /// 彩票机父物体
    /// </summary>
    public TCCellLottery cellLottery;

    /// <summary>
    /// 是否可以点击判定
    /// </summary>
    public bool interactable
    {
        get
        {
            return m_Interactable;
        }
        set
        {
            // The sprite is written on every set, even when the value is unchanged, so reassigning
            // the same value refreshes the image from the current sprite set: disable when false,
            // hightline when the pointer is over the button, normal otherwise.
            if (value == false)
            {
                m_Button.sprite = curButtonSprite.disable;
            }
            else
            {
                if (m_PointInButton)
                {
                    m_Button.sprite = curButtonSprite.hightline;
                }
                else
                {
                    m_Button.sprite = curButtonSprite.normal;
                }
            }
            m_Interactable = value;
        }
    }
    /// <summary>
    /// 属性 按钮状态
    /// </summary>
    protected TCIconManager.LotteryButton curButtonSprite
    {
        get
        {
            return m_CurButtonSprite;
        }
        set
        {
            // The new set has to be stored first, because the interactable setter on the next line
            // reads curButtonSprite to pick the sprite.
            m_CurButtonSprite = value;
            // Self-assignment re-runs the interactable setter so the button shows the matching
            // sprite from the new set; for example, switching to the stop set while hovering and
            // interactable shows the stop set's hightline sprite.
            interactable = interactable;
        }
    }
    /// <summary>
    /// 宽度
    /// </summary>
    public float width { get { return rectTransform.rect.width; } set { SetWidth(value); } }
    /// <summary>
    /// 高度
    /// </summary>
    public float height { get { return rectTransform.rect.height; } set { SetHeight(value); } }
    /// <summary>
    /// 坐标
    /// </summary>
    public Vector2 position { get { return rectTransform.anchoredPosition; } set { rectTransform.anchoredPosition = value; } }

    /// <summary>
    /// 设置宽度值
    /// </summary>
    private void SetWidth(float w)
    {
        // The current height is kept and only the width changes; sizeDelta equals the rect size
        // here because Initialze sets anchorMin equal to anchorMax. The border image is given the
        // same size so it keeps covering the cell.
        rectTransform.sizeDelta = new Vector2(w, height);
        m_BorderBg.rectTransform.sizeDelta = rectTransform.sizeDelta;
    }
    /// <summary>
    /// 设置高度值
    /// </summary>
    private void SetHeight(float h)
    {
        rectTransform.sizeDelta = new Vector2(width, h);
        m_BorderBg.rectTransform.sizeDelta = rectTransform.sizeDelta;
    }
    /// <summary>
    /// 背景图片的RectTransform
    /// </summary>
    public RectTransform rectTransform
    {
        get
        {
            // The background Image sits on this same GameObject, so this is the cell's own
            // RectTransform.
            return m_Background.rectTransform;
        }
    }

    /// <summary>
    /// 设置是否显示
    /// </summary>
    public void SetShow(bool b)
    {
        gameObject.SetActive(b);
    }

    //===============================================================================================
    //===============================================================================================
    /// <summary>
    /// 构造和释放
    /// </summary>

    /// <summary>
    /// 构造
    /// </summary>
    void Awake()
    {
        // Every child reference (m_Button, m_BorderBg, m_GoldText and the rest) is null until
        // Initialze runs, so the property setters and callbacks depend on Awake having run first.
        Initialze();
    }

    /// <summary>
    /// 释放
    /// </summary>
    void OnDestroy()
    {
        // The loop can check childCount because DestroyImmediate removes the child at once, moving
        // the next child to index 0; with a deferred Destroy the count would not drop and the loop
        // would not end.
        while (transform.childCount > 0)
        {
            Object.DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

    //===============================================================================================
    //===============================================================================================
    /// <summary>
    /// Interval Functions
    /// </summary>

    /// <summary>
    /// 初始化
    /// </summary>
    protected virtual void Initialze()
    {
        m_Border = TCCell.border;

        m_Background = GetComponent<Image>();
        if (m_Background == null)
        {
            m_Background = gameObject.AddComponent<Image>();
        }
        // Anchor and pivot both sit at the top-left corner, so position is the offset of the
        // cell's top-left corner from the parent's top-left, and negative y moves the cell down.
        m_Background.rectTransform.anchorMin = new Vector2(0, 1);
        m_Background.rectTransform.anchorMax = new Vector2(0, 1);
        m_Background.rectTransform.pivot = new Vector2(0, 1);
        m_Background.color = Color.white;
        m_Background.type = Image.Type.Tiled;
        m_Background.sprite = Singleton<TCIconManager>.Instance.CreateCellBackgroundSprite();
        m_ChildList.Add(m_Background);

        // Each child is first looked up by name so an existing hierarchy is reused and only
        // missing children are built. Settings such as the Sliced type and the size are applied
        // only to newly built children.
        if (transform.FindChild("BorderBg") == null)
        {
            GameObject go = new GameObject();
            go.name = "BorderBg";
            go.transform.SetParent(transform, false);
            m_BorderBg = go.AddComponent<Image>();
            m_BorderBg.type = Image.Type.Sliced;
            m_BorderBg.rectTransform.anchoredPosition = Vector2.zero;
            m_BorderBg.rectTransform.sizeDelta = rectTransform.sizeDelta;
        }
        else
        {
            m_BorderBg = transform.FindChild("BorderBg").GetComponent<Image>();
        }
        // If either border sprite is missing, both are fetched again from TCIconManager, so the
        // plain and selected sprites always come from the same pass.
        if (m_BorderSprite == null || m_BorderSelectSprite == null)
        {
            m_BorderSprite = Singleton<TCIconManager>.Instance.CreateCellBorderSprite();
            m_BorderSelectSprite = Singleton<TCIconManager>.Instance.CreateCellBorderSelectSprite();
        }
        m_BorderBg.sprite = m_BorderSprite;
        m_ChildList.Add(m_BorderBg);

        if (transform.FindChild("Icon") == null)
        {
            GameObject go = new GameObject();
            go.name = "Icon";
            go.transform.SetParent(transform, false);
            m_Icon = go.AddComponent<Image>();
            m_Icon.rectTransform.anchoredPosition = Vector2.zero;
            m_Icon.rectTransform.sizeDelta = rectTransform.sizeDelta;
        }
        else
        {
            m_Icon = transform.FindChild("Icon").GetComponent<Image>();
        }
        // The item icon starts hidden.
        m_Icon.gameObject.SetActive(false);
        m_ChildList.Add(m_Icon);

        //===============================================================================================
        //创建滚动按钮
        if (transform.FindChild("Button") == null)
        {
            GameObject go = new GameObject();
            go.name = "Button";
            go.transform.SetParent(transform, false);
            m_Button = go.AddComponent<Image>();
            m_Button.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            m_Button.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            m_Button.rectTransform.anchoredPosition = new Vector2(0, 0);
            // The button is centred in the cell with a fixed 80x80 size that does not follow
            // SetWidth or SetHeight.
            m_Button.rectTransform.sizeDelta = new Vector2(80, 80);
        }
        else
        {
            m_Button = transform.FindChild("Button").GetComponent<Image>();
        }
        m_ChildList.Add(m_Button);
        // The start sprite set and interactable true are applied here, but OnGoldChange(false) at
        // the end of Initialze turns interactable off again. The button therefore shows its
        // disabled sprite until OnGoldChange(true) is called.
        curButtonSprite = Singleton<TCIconManager>.Instance.CreateLotteryButtonStart();
        interactable = true;

        m_ButtonMonsterSprite = Singleton<TCIconManager>.Instance.CreateLotteryButtonMonster();

        //===============================================================================================
        //创建金币类型的图片
        if (transform.FindChild("GoldIcon") == null)
        {
            GameObject go = new GameObject();
            go.name = "GoldIcon";
            go.transform.SetParent(transform, false);
            m_GoldIcon = go.AddComponent<Image>();
            m_GoldIcon.rectTransform.anchorMin = new Vector2(0, 1);
            m_GoldIcon.rectTransform.anchorMax = new Vector2(0, 1);
            m_GoldIcon.rectTransform.pivot = new Vector2(0, 1);
            // The gold icon is 20x20, placed 10 right and 10 down from the cell's top-left; the
            // gold text at x=35 therefore starts 5 units to the right of the icon (10+20+5).
            m_GoldIcon.rectTransform.anchoredPosition = new Vector2(10, -10);
            m_GoldIcon.rectTransform.sizeDelta = new Vector2(20, 20);
        }
        else
        {
            m_GoldIcon = transform.FindChild("GoldIcon").GetComponent<Image>();
        }
        m_GoldIcon.sprite = Singleton<TCIconManager>.Instance.CreateCommonItem(COMMON_ITEM.ITEM_GOLD);
        m_ChildList.Add(m_GoldIcon);

        //===============================================================================================
        //创建金币个数
        if (transform.FindChild("GoldText") == null)
        {
            GameObject go = new GameObject();
            go.name = "GoldText";
            go.transform.SetParent(transform, false);
            m_GoldText = go.AddComponent<Text>();
            m_GoldText.rectTransform.anchorMin = new Vector2(0, 1);
            m_GoldText.rectTransform.anchorMax = new Vector2(0, 1);
            m_GoldText.rectTransform.pivot = new Vector2(0, 1);
            m_GoldText.rectTransform.anchoredPosition = new Vector2(35, -10);

            // The font is built from the OS Arial font, and the text reads 9999 until SetGoldText
            // writes a value. The ContentSizeFitter added below resizes the text rect to its
            // preferred size as the digits change.
            m_GoldText.font = Font.CreateDynamicFontFromOSFont("Arial", 30);
            m_GoldText.fontSize = 20;
            m_GoldText.alignment = TextAnchor.UpperLeft;
            m_GoldText.color = Color.red;
            m_GoldText.text = "9999";

            ContentSizeFitter fitter = m_GoldText.gameObject.AddComponent<ContentSizeFitter>();
            fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        else
        {
            m_GoldText = transform.FindChild("GoldText").GetComponent<Text>();
        }
        m_ChildList.Add(m_GoldText);
        // This has to run last because it colours m_GoldText and m_GoldIcon, which are only
        // assigned just above.
        OnGoldChange(false);
    }

    /// <summary>
    /// 设置金币面值
    /// </summary>
    public void SetGoldText(int gold)
    {
        // Only the number changes; colours and m_bEnoughGold are left to OnGoldChange.
        m_GoldText.text = gold.ToString();
    }

    //===============================================================================================
    //===============================================================================================
    /// <summary>
    /// Interval Callback
    /// </summary>

    /// <summary>
    /// 点击监听事件
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // The click is passed on to the parent lottery whatever the interactable flag holds.
        cellLottery.ClickByButton();
    }
    /// <summary>
    /// 当金币是否足够改变
    /// </summary>
    public void OnGoldChange(bool b)
    {
        // The flag is kept so that a later Ready status can restore interactability from it.
        // Without enough gold, the text and icon turn gray and the button is disabled.
        m_bEnoughGold = b;
        if (!b)
        {
            m_GoldText.color = Color.gray;
            m_GoldIcon.color = Color.gray;
            interactable = false;
        }
        else
        {
            m_GoldText.color = Color.red;
            m_GoldIcon.color = Color.white;
            interactable = true;
        }
    }
    //============================================================
    //游戏控制部分
    /// <summary>
    /// 当摇奖机状态发生改变
    /// </summary>
    public void OnUpdateLotteryStatus(TCCellLottery.LotteryStatus status)
    {
        // Only Ready and Rolling swap the sprite set. Ready switches to the start set and enables
        // the button only if there is enough gold; Rolling switches to the stop set and enables it
        // regardless of gold. The other listed statuses just disable it.
        switch (status)
        {
            case TCCellLottery.LotteryStatus.Ready:
                {
                    curButtonSprite = Singleton<TCIconManager>.Instance.CreateLotteryButtonStart();
                    interactable = m_bEnoughGold;
                }
                break;
            case TCCellLottery.LotteryStatus.BeginRoll://刚点击按钮
                {
                    interactable = false;
                }
                break;
            case TCCellLottery.LotteryStatus.Rolling:
                {
                    curButtonSprite = Singleton<TCIconManager>.Instance.CreateLotteryButtonStop();
                    interactable = true;
                }
                break;
            case TCCellLottery.LotteryStatus.Stoping:
                {
                    interactable = false;
                }
                break;
            case TCCellLottery.LotteryStatus.TriggerAward:
                {
                    interactable = false;
                }
                break;
            case TCCellLottery.LotteryStatus.NotReady:
                {
                    interactable = false;
                    // The order matters: interactable = false first sets the disable sprite, which
                    // is then replaced by the monster sprite. Any later interactable assignment
                    // puts a sprite from the current set back.
                    m_Button.sprite = m_ButtonMonsterSprite;
                }
                break;
            default:
                break;
        }
    }
    //============================================================
    //表象效果
    /// <summary>
    /// 鼠标进入
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        //高亮
        if (cellLottery.status == TCActor.ActorStatus.Unlock)
        {
            // The border switches to the selected sprite, and m_PointInButton is recorded even
            // when the button is not interactable, so enabling it later while hovering picks the
            // hightline sprite.
            m_BorderBg.sprite = m_BorderSelectSprite;
            m_PointInButton = true;
            if (interactable)
            {
                m_Button.sprite = curButtonSprite.hightline;
            }
        }
    }

    /// <summary>
    /// 鼠标退出
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        // If the status is not Unlock when the pointer leaves, nothing changes here and
        // m_PointInButton stays true.
        if (cellLottery.status == TCActor.ActorStatus.Unlock)
        {
            m_BorderBg.sprite = m_BorderSprite;
            m_PointInButton = false;
            if (interactable)
            {
                m_Button.sprite = curButtonSprite.normal;
            }
        }
    }
    /// <summary>
    /// 鼠标按下
    /// </summary>
    ///
    public void OnPointerDown(PointerEventData eventData)
    {
        if (cellLottery.status == TCActor.ActorStatus.Unlock)
        {
            // Pressing puts the plain border back and, if interactable, shows the pressed sprite;
            // m_PointInButton is set because a press implies the pointer is over the cell.
            m_BorderBg.sprite = m_BorderSprite;
            m_PointInButton = true;
            if (interactable)
            {
                m_Button.sprite = curButtonSprite.pressed;
            }
        }
    }
    /// <summary>
    /// 鼠标抬起
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        // On release the button shows hightline if the pointer is still recorded as inside,
        // otherwise normal. m_PointInButton is not cleared here; only OnPointerExit clears it.
        if (cellLottery.status == TCActor.ActorStatus.Unlock)
        {
            m_BorderBg.sprite = m_BorderSprite;
            if (interactable)
            {
                if (m_PointInButton)
                {
                    m_Button.sprite = curButtonSprite.hightline;
                }
                else
                {
                    m_Button.sprite = curButtonSprite.normal;
                }
            }
        }
    }
    //============================================================
    //动画部分
    /// <summary>
    /// 渐隐函数
    /// </summary>
    public void FadeOutAnimation(float alpha)
    {
        // The alpha is replaced outright rather than multiplied, so callers pass the absolute
        // alpha for each step. Entries are not null-checked here, unlike in Reset.
        foreach (var graphic in m_ChildList)
        {
            Color c = graphic.color;
            c.a = alpha;
            graphic.color = c;
        }
    }

    /// <summary>
    /// Unity also calls a MonoBehaviour method named Reset when the component is reset in the
    /// editor; there m_ChildList may be empty and the loop then does nothing. Otherwise it sets
    /// every remaining graphic back to full alpha after a fade.
    /// </summary>
    public void Reset()
    {
        foreach (var graphic in m_ChildList)
        {
            if (graphic != null)
            {
                Color c = graphic.color;
                c.a = 1;
                graphic.color = c;
            }
        }
    }
}
