/*
 * Shakes a transform by jittering its local position around a saved source position. Setting
 * isshakeCamera true saves the current local position, but only when no shake is running, and
 * starts a countdown of m_shakeTime. Until the countdown ends, Update moves the transform to a
 * random x and y offset within m_shakeDelta, at most about 60 times per second. At the end it
 * restores the source position and turns shaking off; setting the property false restores the
 * source at once.
 */
using UnityEngine;

public class TCShake : MonoBehaviour {

    private float m_shakeTimer = 0;
    private float m_shakeTime = 0.2f;
    private float m_fps = 60;
    private float m_frameTime = 0.03f;
    private float m_shakeDelta = 2.5f;
    protected bool m_IsshakeCamera = false;

    public bool isshakeCamera {
        get { return m_IsshakeCamera; }
        set
        {
            if (value)
            {
                // The source is saved only when a shake starts, so retriggering during a shake
                // does not capture a jittered position.
                if (m_IsshakeCamera == false)
                {
                    m_SourcePosition = m_RectTransform.localPosition;
                }
            }
            else
            {
                m_RectTransform.localPosition = m_SourcePosition;
            }
            // Every set restarts the countdown, so retriggering extends the shake to a full
            // m_shakeTime.
            m_shakeTimer = m_shakeTime;
            m_IsshakeCamera = value;
        } }

    public Transform m_RectTransform;
    private Vector3 m_SourcePosition = new Vector3();


    public void SetSourcePosition(Vector3 pos)
    {
        m_SourcePosition = pos;
    }

    public void SetShakeData(float shakeTime, float shakeDelta)
    {
        m_shakeTime = shakeTime;
        m_shakeDelta = shakeDelta;
    }


    void Awake()
    {

        m_RectTransform = GetComponent<Transform>();
        m_IsshakeCamera = false;
    }

    void Update()
    {
        if (isshakeCamera)
        {
            if (m_shakeTimer > 0)
            {
                m_shakeTimer -= Time.deltaTime;
                if (m_shakeTimer <= 0)
                {
                    m_RectTransform.localPosition = m_SourcePosition;
                    // The setter restores the source position and reloads the timer, so the next
                    // shake gets its full duration.
                    isshakeCamera = false;
                    m_shakeTimer = m_shakeTime;
                    m_fps = 60;
                    m_frameTime = 0.03f;
                }
                else
                {
                    m_frameTime += Time.deltaTime;
                    // Limits moves to about 60 per second (1/60 = 0.0167 s); the starting value
                    // 0.03 is already above this, so the first frame of a shake moves immediately.
                    if (m_frameTime > 1 / m_fps)
                    {
                        m_frameTime = 0;
                        // -1 + 2 * Random.value spans -1 to 1, so with a delta of 2.5 each axis
                        // moves up to 2.5 either way; z stays at the source value.
                        m_RectTransform.localPosition = new Vector3(m_shakeDelta * (-1 + 2 * Random.value), m_shakeDelta * (-1 + 2 * Random.value), 0) + m_SourcePosition;
                    }
                }
            }
        }
    }
}
