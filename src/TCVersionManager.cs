using UnityEngine;
using System.IO;
using System.Text;

public class TCVersionManager : Singleton<TCVersionManager>
{
    protected string m_Version;
    public string version
    {
        get
        {
            // The asset is loaded again on every read, and an empty asset yields null.
            TextAsset version = Resources.Load<TextAsset>("Version");
            if (version != null)
            {
                Stream stream = new MemoryStream(version.bytes);
                StreamReader sr = new StreamReader(stream, Encoding.UTF8);
                m_Version = sr.ReadLine();
            }
            else
            {
                m_Version = "0.1.0.0";
            }
            return m_Version;
        }
    }
}
