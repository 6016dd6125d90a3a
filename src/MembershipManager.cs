using System;
using DalviRelWrapper;
using Security;

/// <summary>
/// Answers whether the membership grants a feature. The flags come from the device's membership
/// (MMS) data, or, when the debug panel's override is switched on, from the membership data edited in
/// that panel. No data means no access.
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
        // The override only exists while the debug panel is built (UIData's enableDebugPanel).
        DebugPanelData debugPanel = MonoSingleton<UIData>.IsSingletonInitialized ? MonoSingleton<UIData>.Singleton.DebugPanelData : null;
        if (debugPanel != null && debugPanel.OverrideMMSData && debugPanel.MMSDataStruct != null)
        {
            return debugPanel.MMSDataStruct.FeatureFlags;
        }

        DalviRelSW.MMSData mmsData = SecurityWrapperService.Instance.MMSData;
        return mmsData != null ? mmsData.FeatureFlags : null;
    }
}
