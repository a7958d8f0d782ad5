/*
 * A lazily created global object that loads through a new LoadAsset on each call and blocks until
 * the result arrives. The result is returned either as an object or cast to T.
 */
using UnityEngine;

public class ResLoad
{

    public ResLoad()
    {
    }
    #region 全局
    private static ResLoad instance = null;
    public static ResLoad Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ResLoad();
            }
            return instance;
        }
    }
    public object StarLoad(string path)
    {
        object res = null;
        LoadAsset load = new LoadAsset(path);
        res = load.StarLoad();
        return res;
    }

    public T StarLoad<T>(string path)
    {
        LoadAsset load = new LoadAsset(path);
        object res = load.StarLoad();
        // The loaded result is a string, so casting to any T other than string or object throws
        // InvalidCastException.
        return (T)res;
    }

    #endregion

}
