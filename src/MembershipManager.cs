using System;
using DalviRelWrapper;
using Security;

/// <summary>
/// Answers whether the membership grants a feature. The flags come from the device's membership
/// (MMS) data alone. No data means no access.
/// </summary>
public static class MembershipManager
{
    /// <summary>
    /// Raised when the device reports new membership data; handlers are kept on the device service.
    /// </summary>
    public static event Action OnMMSUpdated
    {
        add { SecurityWrapperService.Instance.OnMMSUpdated += value; }
        remove { SecurityWrapperService.Instance.OnMMSUpdated -= value; }
    }

    public static bool GetAccess(STSWMMSFeatureFlagType flag)
    {
        return MMSFeatureFlagsForInspector.IsBitSet(GetFeatureFlags(), (int)flag);
    }

    private static byte[] GetFeatureFlags()
    {
        DalviRelSW.MMSData mmsData = SecurityWrapperService.Instance.MMSData;
        return mmsData != null ? mmsData.FeatureFlags : null;
    }
}
