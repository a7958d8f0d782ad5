using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// HUD status bar: the child "Fill" is filled to value / valueMax and the child "Text" shows
    /// msg. The fill can move to a new value gradually; a raise (a new attribute value) is drawn in
    /// raiseColor until the next SetValue.
    /// </summary>
    public class UIPropressBar : MonoBehaviour
    {
        public Color raiseColor = Color.green;

        private Image m_Fill;
        private Text m_Text;
        private Color m_FillColor;
        private float m_Value;
        private float m_TargetValue;
        private float m_ValueMax = 1.0f;
        private float m_Speed;

        public Text text
        {
            get { return m_Text; }
        }

        public string msg
        {
            set { m_Text.text = value; }
        }

        private void Awake()
        {
            m_Fill = transform.FindChild("Fill").GetComponent<Image>();
            m_Fill.type = Image.Type.Filled;
            m_Fill.fillMethod = Image.FillMethod.Horizontal;
            m_FillColor = m_Fill.color;
            m_Text = transform.FindChild("Text").GetComponent<Text>();
        }

        public void SetValue(float value, float valueMax, bool animate, float speed)
        {
            m_Fill.color = m_FillColor;
            SetTarget(value, valueMax, animate, speed);
        }

        public void SetValueRaise(float value, float valueMax, float speed)
        {
            m_Fill.color = raiseColor;
            SetTarget(value, valueMax, true, speed);
        }

        private void SetTarget(float value, float valueMax, bool animate, float speed)
        {
            m_TargetValue = value;
            m_ValueMax = valueMax;
            m_Speed = speed;
            if (!animate)
            {
                m_Value = value;
            }
            UpdateFill();
        }

        private void Update()
        {
            if (m_Value != m_TargetValue)
            {
                // Each frame closes speed * deltaTime of the gap, and snaps once within 1% of max.
                m_Value = Mathf.Lerp(m_Value, m_TargetValue, Time.deltaTime * m_Speed);
                if (Mathf.Abs(m_TargetValue - m_Value) <= m_ValueMax * 0.01f)
                {
                    m_Value = m_TargetValue;
                }
                UpdateFill();
            }
        }

        private void UpdateFill()
        {
            m_Fill.fillAmount = m_ValueMax > 0 ? m_Value / m_ValueMax : 0;
        }
    }
}
