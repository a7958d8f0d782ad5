/*
 * Fetches text from a path with Unity's WWW and blocks until it arrives. The first step of LoadWWW
 * starts the request, the loop waits for isDone, and resuming the enumerator stores the text in
 * m_result before DeInit drops the request.
 */
using UnityEngine;
using System.Collections;
public class LoadAsset
{
    WWW m_www;

    object m_result;
    public object StarLoad()
    {
        while (m_result == null)
        {
            foreach (object step in LoadWWW())
            {
                while (!m_www.isDone) { }
            }
            if (m_result != null)
            {
                break;
            }
        }
        DeInit();
        return m_result;
    }

    public IEnumerable LoadWWW()
    {
        m_www = new WWW(m_sPath);
        yield return m_www;
        m_result = m_www.text;
    }

    private void DeInit()
    {
        if (m_www != null)
        {
        }
        m_www = null;
    }

    private string m_sPath = string.Empty;

    public LoadAsset(string path)
    {
        m_sPath = path;
    }
}
