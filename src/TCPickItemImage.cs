/*
 * Holds a base position and, every frame, places the object there plus a vertical offset of
 * m_PosY, so changing m_PosY moves it up or down without changing the base.
 */
using UnityEngine;

public class TCPickItemImage : MonoBehaviour {

    public float m_PosY = 0;
    protected Vector2 m_Pos;



    private void Awake()
    {
        SetPosition(Vector2.zero);

    }

    public void SetPosition(Vector2 pos)
    {
        m_Pos = pos;
        transform.position = pos;
    }

    void Update()
    {
        transform.position = new Vector2(m_Pos.x, m_Pos.y + m_PosY); ;
    }
}
