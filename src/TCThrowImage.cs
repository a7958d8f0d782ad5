/*
 * Animates one dropped reward (item, equipment, gold or experience) in screen UI. Play picks the
 * icon or number and random launch speeds; Show then starts Falling every 0.01 seconds, which
 * applies gravity and bounces the drop on a floor line. After the first landing the drop is
 * pickable: hovering in or out, or auto-pick, makes it fly to targetPos and call onFinish with
 * param. An untouched drop starts blinking and fading after m_DisappearTime and hides itself
 * through Close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.UI;

public class TCThrowImage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private OnFinishDelegate onFinish;
    public object param;
    public Color color;
    protected ThrowImageType m_Type;

    public enum ThrowImageType {
        Item = 0,
        Equip,
        Gold,
        Exp,
    }
    public delegate void OnFinishDelegate(object value);

    private Text m_Text;
	protected float m_Mess;
	private float bottomPos;
	public Vector2 targetPos;
	private float m_speedY;
	private float m_speedX;
	private float m_Timer;
	private Image m_Bg;
    protected bool m_bAutoPicked;

    private TCPickupAudioSource m_AudioSource;

    /// <summary>
    /// Zero marks the cached floor as not yet computed; the value is shared by all instances.
    /// </summary>
    private static float m_MinBottomPos = 0f;
    private static float minBottomPos {
        get {
            if (m_MinBottomPos == 0f) {
                var lc = Singleton<TCChapterManager>.Instance.curChapter.levelContent;
                // The floor is the bottom edge of the current chapter's level content plus 18
                // units.
                m_MinBottomPos = lc.transform.position.y - lc.rectTransform.sizeDelta.y * 0.5f + 18f;
            }
            return m_MinBottomPos;
        }
    }

    public void Play(ThrowImageType type, Vector3 pos, Vector3 targetPos, object param, Color col, float fallingDistance, OnFinishDelegate onFinish, bool bAutoPicked) {
        enabled = true;
        gameObject.SetActive(true);
        this.onFinish = onFinish;
        this.param = param;
        this.targetPos = targetPos;
        color = col;
        m_bAutoPicked = bAutoPicked;
        m_Type = type;
        if (m_Type == ThrowImageType.Gold || m_Type == ThrowImageType.Exp) {
            // For Gold and Exp, param must be a boxed int; any other value makes this cast throw.
            int value = (int)param;
            m_Text.text = value.ToString();
            this.targetPos.y -= 8;
        } else {
            var itemInstance = param as TCItemInstance;
            // Item ids 2001 and 2002 get award icons 1 and 2; every other item, or a null param,
            // gets icon 3.
            if (itemInstance != null && itemInstance.config.id == 2001 ) {
                m_Bg.sprite = Singleton<TCIconManager>.Instance.CreateAwardIconSprite(1);
            }
            else if (itemInstance != null && itemInstance.config.id == 2002) {
                m_Bg.sprite = Singleton<TCIconManager>.Instance.CreateAwardIconSprite(2);
            }
            else {
                m_Bg.sprite = Singleton<TCIconManager>.Instance.CreateAwardIconSprite(3);
            }
        }

        // Random.Range with floats can return its upper bound, so the int cast gives 5, 6 or 7,
        // and 8 only on an exact hit. xSpeed becomes 20 to 100 and ySpeed 500 to 600, both in
        // steps of 10.
        float dropMess = (int)UnityEngine.Random.Range(5f, 8f);
        float xSpeed = (int)UnityEngine.Random.Range(2f, 10f) * 10;
        float ySpeed = (int)UnityEngine.Random.Range(50f, 60f) * 10;

        // A drop in the right-most fifth of the screen always heads left; elsewhere the direction
        // is a coin toss.
        if (Camera.main.WorldToScreenPoint(pos).x > Screen.width * 0.8f) {
            xSpeed = -xSpeed;
        }
        else if (UnityEngine.Random.Range(0, 2) > 0) {
            xSpeed = -xSpeed;
        }

        Show(pos, dropMess, xSpeed, ySpeed, fallingDistance);
    }

    public bool autoPick {
        get {
            return m_bAutoPicked;
        }
    }

    private void Awake()
    {
        // Text is added to this object, so m_Text.rectTransform is the drop's own transform, and
        // moving it also moves the child background. The text ignores raycasts, which leaves m_Bg
        // as the pointer target.
        m_Text = gameObject.AddComponent<Text>();
        m_Text.raycastTarget = false;
        m_Text.rectTransform.sizeDelta = new Vector2(100, 60);
        m_Text.rectTransform.pivot = new Vector2(0.5f, 0.0f);
        m_Text.font = Font.CreateDynamicFontFromOSFont("Arial", 30);
        m_Text.fontSize = 35;
        m_Text.alignment = TextAnchor.MiddleCenter;

        var go = new GameObject();
		m_Bg = go.AddComponent<Image>();
        m_Bg.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        m_Bg.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        m_Bg.rectTransform.anchoredPosition = Vector2.zero;
        go.transform.SetParent(transform, false);
        m_Bg.color = new Color(0, 0, 0, 0);

        if (m_AudioSource == null) {
            m_AudioSource = new TCPickupAudioSource(gameObject);
        }
    }

    public float accelerationY = -980f;
    /// <summary>
    /// Field default only; Show uses its own fallDistance parameter instead.
    /// </summary>
    public float fallDistance = 200f;
    public void Show(Vector3 pos, float mess, float xSpeed, float ySpeed, float fallDistance)
    {
        if (m_Type == ThrowImageType.Item || m_Type == ThrowImageType.Equip) {
            m_Bg.color = Color.white;
            m_Text.text = string.Empty;
            m_Bg.rectTransform.sizeDelta = new Vector2(60, 60);
            m_Text.enabled = false;
            m_Bg.enabled = true;
        }
        else {
            m_Text.color = color;
            m_Bg.color = new Color(0, 0, 0, 0);
            m_Bg.rectTransform.sizeDelta = new Vector2(100, 60);
            m_Text.enabled = true;
            // m_Bg stays enabled but transparent for numbers, so it still catches the pointer once
            // raycasts are turned on at landing.
            m_Bg.enabled = true;
        }

        transform.position = pos;
		m_Mess = mess;
		// The floor line is the current y minus the fall distance, raised to minBottomPos if
		// lower; for y 300 and fallDistance 200 it is 100.
		bottomPos = m_Text.rectTransform.anchoredPosition.y - fallDistance;
        if (bottomPos < minBottomPos) {
            bottomPos = minBottomPos;
        }

        if (ySpeed < 0) {
            bIsFalling = true;
        } else {
            bIsFalling = false;
        }

        m_speedX = xSpeed;
        m_speedY = ySpeed;

        // m_Timer is both the repeat interval and the physics time step.
        m_Timer = 0.01f;

        // Raycasts stay off until the first landing, so the drop can't be picked mid-air.
        m_Bg.raycastTarget = false;
        InvokeRepeating("Falling", 0, m_Timer);
    }

    bool bIsFalling = true;
    bool m_isCanPicked = false;
    protected float m_DisappearTime = 2f;

    private void EndFalling() {
        CancelInvoke("Falling");
        // Auto-pick reuses OnPointerEnter. That call clears m_isCanPicked, so the Disappear check
        // below is then skipped.
        if (m_bAutoPicked && m_isCanPicked) {
            OnPointerEnter(null);
        }
        if (m_isCanPicked) {
            InvokeRepeating("Disappear", m_DisappearTime, 0.1f);
        }
    }

    /// <summary>
    /// Each 0.1 second tick toggles visibility to blink and lowers alpha by 0.03. From full alpha
    /// it closes after 34 ticks, about 3.4 seconds after the 2 second delay.
    /// </summary>
    private void Disappear()
    {
        if (m_Type == ThrowImageType.Gold || m_Type == ThrowImageType.Exp) {
            m_Text.enabled = !m_Text.enabled;
            var col = m_Text.color;
            col.a -= 0.03f;
            m_Text.color = col;
            if (col.a <= 0) {
                Close();
            }
        }
        else {
            m_Bg.enabled = !m_Bg.enabled;
            var col = m_Bg.color;
            col.a -= 0.03f;
            m_Bg.color = col;
            if (col.a <= 0) {
                Close();
            }
        }
    }

    /// <summary>
    /// Hides the drop without calling onFinish.
    /// </summary>
    public void Close() {
        CancelInvoke();
        enabled = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Calls onFinish immediately without moving or hiding the drop.
    /// </summary>
    public void PickupNow() {
        if (onFinish != null) {
            onFinish(this.param);
        }
    }

    void FlyToTargetPosition() {
        if (Vector2.Distance(targetPos, m_Text.rectTransform.anchoredPosition) <= 5f) {
            targetPos = m_Text.rectTransform.anchoredPosition;
            if (onFinish != null) {
                onFinish(this.param);
            }
            CancelInvoke();
            enabled = false;
            gameObject.SetActive(false);
        }
        else {
            // Each tick covers 5% of the remaining distance (m_Timer * 5 = 0.05); from 200 units
            // away, the first tick leaves 190. Within 5 units it snaps, reports and hides.
            Vector2 pos = Vector2.Lerp(m_Text.rectTransform.anchoredPosition, targetPos, m_Timer * 5f);
            m_Text.rectTransform.anchoredPosition = pos;
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // Only a landed drop reacts. Cancelling invokes stops any fade, and restoring the colours
        // undoes fade already applied.
        if (m_isCanPicked) {
            CancelInvoke();
            m_isCanPicked = false;
            m_Text.color = color;
            if (m_Type == ThrowImageType.Equip || m_Type == ThrowImageType.Item) {
                m_Bg.color = Color.white;
                // Item and equipment pickups also spawn a pick image 10 units above the drop
                // through UIThrowImageMng.
                Game.UI.UIThrowImageMng.instance.ThrowPickItemImage(this.param as TCItemInstance, new Vector2(transform.position.x, transform.position.y + 10));
            }
            EndFalling();
            InvokeRepeating("FlyToTargetPosition", 0, m_Timer);
            m_AudioSource.Pickup(m_Type);
        }
    }

    /// <summary>
    /// Leaving the drop also collects it, the same as entering but without the pick image or sound.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData) {
        if (m_isCanPicked) {
            CancelInvoke();
            m_isCanPicked = false;
            m_Text.color = color;
            if (m_Type == ThrowImageType.Equip || m_Type == ThrowImageType.Item) {
                m_Bg.color = Color.white;
            }
            EndFalling();
            InvokeRepeating("FlyToTargetPosition", 0, m_Timer);
        }
    }

    void Falling() {
        // Velocity is updated before the step, and the step adds a gravity term scaled by m_Mess.
        // Example: ySpeed 550 and m_Mess 6 give vy 540.2 and addY = 5.402 - 0.294 = 5.108.
        m_speedY += m_Timer * accelerationY;
        float addX = 0;
        if (m_speedX != 0) {
            addX = m_speedX * m_Timer;
        }
        else {
            // Horizontal speed at zero ends the bounce sequence on this tick.
            EndFalling();
        }
        float addY = m_speedY * m_Timer + 0.5f * accelerationY * m_Timer * m_Timer * m_Mess;
        if (bIsFalling)
        {
            // Landing reverses and scales vertical speed by -0.6 and scales horizontal speed by
            // 0.6: -400 and 60 become 240 and 36. From xSpeed 20, the 15th landing brings it to
            // 0.0094, which is zeroed.
            if (m_Text.rectTransform.anchoredPosition.y + addY <= bottomPos) {
                bIsFalling = false;
                m_speedY *= -0.6f;
                m_speedX *= 0.6f;
                if (Mathf.Abs(m_speedX) <= 0.01f) {
                    m_speedX = 0f;
                }
                var pos = new Vector2(m_Text.rectTransform.anchoredPosition.x + addX, bottomPos);
                m_Text.rectTransform.anchoredPosition = pos;
                m_isCanPicked = true;
                m_Bg.raycastTarget = true;
            }
            else {
                var pos = m_Text.rectTransform.anchoredPosition;
                pos.y += addY;
                pos.x += addX;
                m_Text.rectTransform.anchoredPosition = pos;
            }
        } else if (m_speedY <= 0f) {
            bIsFalling = true;
        } else {
            var pos = m_Text.rectTransform.anchoredPosition;
            pos.y += addY;
            pos.x += addX;
            m_Text.rectTransform.anchoredPosition = pos;
        }
    }
}
