/*
 * Flies a copy of a sprite from a start point toward a target RectTransform, scaling it on the
 * way, then destroys itself and calls an optional callback with a stored parameter. The cell
 * overload computes a start point, takes the sprite and size from the source cell's icon, and
 * passes everything to the vector overload. That overload instantiates the prefab, hands it to
 * UIManager.AddThrowImage, sets the scale mode and raises bPlayer. Update then re-reads the target
 * each frame, so a moving target is followed.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.UI;

[RequireComponent(typeof(Image))]
public class TCMonsterEatOther : MonoBehaviour {

    protected Image m_Bg;
    public Image bg
    {
        get { return m_Bg; }
    }

    
    /// <summary>
    /// Destination in world space, refreshed from m_targetPosObj every frame in Update.
    /// </summary>
    protected Vector2 m_TargetPos;
    protected float m_TargetScale;
    /// <summary>
    /// Smallest scale used by MaxToMin and MinToMax; the largest is 1.
    /// </summary>
    protected float m_MinScale = 0.35f;
    protected float m_CurScale = 1f;
    protected float m_Speed;
    public enum ScaleModel
    {
        MaxToMin = 0,
        MinToMax = 1,
        None = 2
    }

    protected ScaleModel m_ScaleModel;
    // 序列帧动画播放频率
    public float m_fSep = 0.1f;
    protected RectTransform m_targetPosObj;
    public delegate void OnFinishDelagate(object param);
    protected OnFinishDelagate m_onFinish;
    protected object m_param;

    private void Awake()
    {
        m_Bg = gameObject.GetComponent<Image>();
        m_Bg.raycastTarget = false;
    }

    /// <summary>
    /// 创建一个 怪物吞噬 特效
    /// </summary>
    /// <param name="from"></param>
    /// <param name="target"></param>
    /// <param name="animTime"></param>
    public static void Create(TCCell from, TCCell target,ScaleModel scaleModel = ScaleModel.MaxToMin,float animTime = 0.03f,OnFinishDelagate onFinish = null,object param = null)
    {
        // TransformDirection applies only the transform's rotation to its world position, so for
        // an unrotated cell this is its world position; the half-size offsets then move it to the
        // centre.
        Vector2 curPos = from.transform.TransformDirection(from.transform.position); 
        curPos.x += from.width*0.5f;
        curPos.y -= from.height * 0.5f;
        Vector2 targetPos = target.transform.TransformDirection(target.transform.position);
        targetPos.x += target.width * 0.5f;
        targetPos.y -= target.height * 0.5f;

        // The flight target is the target cell's RectTransform, which is followed live, while the
        // sprite and size are copied from the source cell's icon.
        Create(curPos, target.rectTransform, from.icon.sprite, from.icon.rectTransform.sizeDelta, scaleModel, animTime, onFinish, param);
    }

    public static void Create(Vector2 curPos, RectTransform targetPosObj, Sprite sp, Vector2 spSize, ScaleModel scaleModel = ScaleModel.MaxToMin, float animTime = 0.03f, OnFinishDelagate onFinish = null, object param = null)
    {
        GameObject obj = Resources.Load<GameObject>("Prefab/Effect/MonsterEatOther");
        obj = Instantiate(obj) as GameObject;
        obj.name = "MonsterEatOther";

        Singleton<UIManager>.Instance.AddThrowImage(obj.transform);
        TCMonsterEatOther pickImageScirpt = obj.GetComponent<TCMonsterEatOther>();
        pickImageScirpt.m_Speed = animTime;
        pickImageScirpt.bg.rectTransform.sizeDelta = spSize;
        pickImageScirpt.bg.sprite = sp;
        pickImageScirpt.transform.position = curPos;
        pickImageScirpt.m_targetPosObj = targetPosObj;
        pickImageScirpt.m_ScaleModel = scaleModel;
        // MaxToMin shrinks from 1 to 0.35, MinToMax grows from 0.35 to 1, and None keeps the scale
        // at 1.
        if (scaleModel == ScaleModel.MaxToMin)
        {
            pickImageScirpt.m_TargetScale = pickImageScirpt.m_MinScale;
            pickImageScirpt.m_CurScale = 1.0f;
        }
        else if (scaleModel == ScaleModel.MinToMax)
        {
            pickImageScirpt.m_TargetScale = 1.0f;
            pickImageScirpt.m_CurScale = pickImageScirpt.m_MinScale;
        }
        else
        {
            pickImageScirpt.m_TargetScale = 1.0f;
            pickImageScirpt.m_CurScale = 1.0f;
        }

        pickImageScirpt.bg.rectTransform.localScale = Vector2.one * pickImageScirpt.m_CurScale;

        pickImageScirpt.m_onFinish = onFinish;
        pickImageScirpt.m_param = param;
        Singleton<TCChapterManager>.Instance.curChapter.levelContent.AttackObjectToContent(pickImageScirpt.m_targetPosObj);
        // Update does nothing until this flag is set.
        pickImageScirpt.bPlayer = true;
    }

    private bool bPlayer = false;
    private float m_Timer = 0;

    void Update()
    {
        if (bPlayer)
        {
            // Once the target is destroyed, Unity's null check fails and the last known position
            // is kept.
            if (m_targetPosObj != null)
            {
                m_TargetPos = m_targetPosObj.transform.TransformDirection(m_targetPosObj.transform.position);
                m_TargetPos.x += m_targetPosObj.sizeDelta.x * 0.5f;
                m_TargetPos.y -= m_targetPosObj.sizeDelta.y * 0.5f;
            }

            // The flight ends when the image is within 3 world units of the target.
            if (Vector2.Distance(transform.position, m_TargetPos) > 3)
            {
                m_Timer += Time.deltaTime;
                // The Lerp factor grows with elapsed time. With animTime 0.03, each frame closes
                // 3% of the remaining gap after 1 s and 30% after 10 s. Lerp clamps the factor at
                // 1, so from about 33 s the image jumps straight to the target.
                float time = m_Timer * m_Speed;
                bg.rectTransform.position = Vector2.Lerp(bg.rectTransform.position, m_TargetPos, time);
                m_CurScale = Mathf.Lerp(m_CurScale, m_TargetScale,time);
                bg.rectTransform.localScale = m_CurScale * Vector2.one;
            }
            else
            {
                // Destroy takes effect at the end of the frame, so the callback below still runs
                // on this component.
                Destroy(gameObject);
                bPlayer = false;
                if (m_onFinish != null)
                {
                    m_onFinish.Invoke(m_param);
                }
            }
        }
    }
}
