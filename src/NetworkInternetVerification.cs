/// <summary>
/// The game's internet check: the reachability verifier's status as the login and registration
/// screens read it.
/// </summary>
public class NetworkInternetVerification
{
    /// <summary>
    /// These are the only three answers the login and registration screens get.
    /// </summary>
    public enum NET_STATES
    {
        VERIFICATION_WAIT,
        VERIFIED_ONLINE,
        VERIFIED_OFFLINE
    }

    private static NetworkInternetVerification _instance;

    /// <summary>
    /// Created on the first read and then reused; it holds no state of its own.
    /// </summary>
    public static NetworkInternetVerification instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NetworkInternetVerification();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Reads the verifier's status afresh on every call. NetVerified maps to online,
    /// PendingVerification to wait, and any other status counts as offline.
    /// </summary>
    public NET_STATES VerifyInternetAvailability()
    {
        switch (InternetReachabilityVerifier.Instance.status)
        {
            case InternetReachabilityVerifier.Status.NetVerified:
                return NET_STATES.VERIFIED_ONLINE;
            case InternetReachabilityVerifier.Status.PendingVerification:
                return NET_STATES.VERIFICATION_WAIT;
            default:
                return NET_STATES.VERIFIED_OFFLINE;
        }
    }
}
