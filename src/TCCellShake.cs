/*
 * Jitters the attached Image around its resting anchoredPosition for 0.2 s once isshakeCamera is
 * set true. When the time runs out it restores that position, clears the flag and resets the
 * timers.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TCCellShake : MonoBehaviour {

    private float shakeTime;
    private float fps ;//帧数;
    private float frameTime;
    private float shakeDelta;
    protected bool m_IsshakeCamera = false;
    Vector2 m_SourcePosition;
    public Image m_Image;

    public bool isshakeCamera
    {
        get { return m_IsshakeCamera; }
        set
        {
            // Only a false-to-true change records the resting position, so setting true during a
            // shake keeps the original spot.
            if (value == true && m_IsshakeCamera == false)
            {
                // new shake, record the original position before shake
                m_SourcePosition = m_Image.rectTransform.anchoredPosition;
            }
            m_IsshakeCamera = value;
        }
    }
	// Use this for initialization
	void Start () {
        // The jitter interval is 1/fps ≈ 0.0167 s. frameTime starts at 0.03, above that, so the
        // first shaking frame moves at once.
        shakeTime = 0.2f;//震动时间
        fps = 60;//帧数;
        frameTime = 0.03f;
        shakeDelta = 2.5f;
        m_Image = GetComponent<Image>();
        m_IsshakeCamera = false;
        
    }
	
	// Update is called once per frame
	void Update () {
        if (isshakeCamera)
        {
            if (shakeTime > 0)
            {
                shakeTime -= Time.deltaTime;
                // Time is up: snap back and reset the timers for the next shake.
                if (shakeTime <= 0)
                {
                    m_Image.rectTransform.anchoredPosition = m_SourcePosition;
                    isshakeCamera = false;
                    shakeTime = 0.2f;//震动时间
                    fps = 60;//帧数;
                    frameTime = 0.03f;
                }
                else
                {
                    frameTime += Time.deltaTime;
                    if (frameTime > 1.0 / fps)
                    {
                        frameTime = 0;
                        // Each axis gets a random offset in [-2.5, 2.5] around the recorded
                        // position, not around the last jittered one.
                        m_Image.rectTransform.anchoredPosition = new Vector2(shakeDelta * (-1 + 2 * Random.value), shakeDelta * (-1 + 2 * Random.value)) + m_SourcePosition;
                    }
                }
            }
        }
    }
}
