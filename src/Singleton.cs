/// <summary>
/// Lazily creates one shared T per closed type on first access through GetInstance or Instance,
/// which use the same logic. For value types, default(T) is non-null and is stored instead of
/// calling new T(). Reference types get new T().
/// </summary>
public class Singleton<T> where T : new()
{
    protected static T mInstance; // the one and only instance of the app


    public static T GetInstance()
    {
        if (mInstance == null)
        {
            if (default(T) != null)
            {
                mInstance = default(T);
            }
            else
            {
                mInstance = new T();
            }
        }

        return mInstance;
    }

    public static T Instance
    {
        get
        {
            if (mInstance == null)
            {
                if (default(T) != null)
                {
                    mInstance = default(T);
                }
                else
                {
                    mInstance = new T();
                }
            }

           return mInstance;
        }
    }

    
}
