using UnityEngine;

/// <summary>
/// Base of the scene-persistent MonoBehaviour singletons: the first instance to wake becomes the
/// singleton, and MonoSingletonUtility.ClearSingletons forgets it again.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    [SerializeField]
    protected bool mDontDestroy = true;

    private static T _singleton;

    public static bool IsSingletonInitialized
    {
        get { return _singleton != null; }
    }

    public static T Singleton
    {
        get { return GetSingleton(); }
    }

    /// <summary>
    /// Returns the singleton, finding one in the scene or creating its object when none has woken.
    /// </summary>
    public static T GetSingleton()
    {
        if (_singleton == null)
        {
            T found = FindObjectOfType<T>();
            if (found == null)
            {
                found = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            _singleton = found;
        }
        return _singleton;
    }

    public virtual void Awake()
    {
        if (_singleton == null)
        {
            _singleton = (T)this;
            MonoSingletonUtility.ClearCallback += Clear;
        }
    }

    private static void Clear()
    {
        MonoSingletonUtility.ClearCallback -= Clear;
        _singleton = null;
    }
}
