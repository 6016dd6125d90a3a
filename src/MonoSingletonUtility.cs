/// <summary>
/// Broadcasts one clear request to every subscribed callback; with no subscribers, ClearSingletons
/// does nothing.
/// </summary>
public static class MonoSingletonUtility
{
    public static event EventDelegate.Callback ClearCallback;

    public static void ClearSingletons()
    {
        if (ClearCallback != null)
        {
            ClearCallback();
        }
    }
}
