// Stand-in for the launch monitor SDK's wrapper types (namespace DalviRelWrapper): membership data, shot and network structs, enums.
using System;

namespace DalviRelWrapper
{
    public class DalviRelSW
    {
        /// <summary>The membership (MMS) record that the device holds.</summary>
        public class MMSData
        {
            public int CustomerID;
            public byte DataFormatVersion;
            public byte DeviceStatusFlag;
            public string ESNVerificationCode = string.Empty;
            /// <summary>Flag i (an STSWMMSFeatureFlagType value) is set when (FeatureFlags[i / 8] &amp; (1 &lt;&lt; (i % 8))) != 0.</summary>
            public byte[] FeatureFlags = new byte[14];
            public DateTime FirstUseDate;
            public short GraceDays;
            public DateTime InitialRegistrationDate;
            public string MemberFirstName = string.Empty;
            public string MemberLastName = string.Empty;
            public string MemberPhone = string.Empty;
            public DateTime MembershipExpireDate;
            public DateTime MembershipPackDate;
            public string MembershipName = string.Empty;
            public byte MembershipType;
            public short NewSystemGraceDays;
            public bool NewUnit;
            public string QuickAccessCode = string.Empty;
            public bool Registered;
            public short TotalShotsTaken;
            public DateTime TotalShotsTakenLastUpdatedDate;
            public string UnitType = string.Empty;
        }
    }

    /// <summary>Membership features; the value is the flag's bit index in MMSData.FeatureFlags.</summary>
    public enum STSWMMSFeatureFlagType
    {
        Module_Practice = 0,
        Module_Challenges = 1,
        Module_GameImprovement = 3,
        Module_Profile = 4,
        Challenges_ClosestToPin = 7,
        Challenges_LongDrive = 8,
        Challenges_Targets = 9,
        Settings_CameraAngle_Dynamic = 16,
        Settings_CameraAngle_FirstPerson = 17,
        Settings_CameraAngle_DownRange = 18,
        Settings_CameraAngle_FollowTheBall = 19,
        Settings_CameraAngle_45Degree = 20,
        Settings_Tracers_AllShots = 21,
        Settings_Tracers_Last5 = 22,
        Settings_Tracers_SingleShot = 23,
        Settings_GroundConditions_Normal = 24,
        Settings_GroundConditions_Soft = 25,
        Settings_GroundConditions_Firm = 26,
        Settings_Environmental_Wind = 27,
        Settings_Environmental_Humidity = 28,
        Settings_Environmental_Altitude = 29,
        Settings_GolferOrientation = 30,
        Settings_SideSpinSideAxis = 31,
        Module_ClubCompare = 75,
        GameImprovement_SkillsAssessment = 77,
        Settings_SkillsAssessmentExportEnabled = 78,
    }

    public enum RIPEErrType
    {
        RIPE_ERR_SUCCESS = 0,
    }

    public enum RIPEEncryptionType
    {
        RIPE_ENC_NONE = 0,
        RIPE_ENC_WEP_OPEN = 1,
        RIPE_ENC_WEP = 2,
        RIPE_ENC_WPA = 3,
        RIPE_ENC_WPA2 = 4,
    }

    /// <summary>The Wi-Fi network that the box is told to join.</summary>
    public struct RIPENetworkConfigType
    {
        public RIPEEncryptionType encryptionType;
        public string SSID;
        public string password;
        public int nodeToConfig;
    }

    /// <summary>A box found while discovering.</summary>
    public struct RIPECommBoxDataParamsType
    {
        public string boxName;
    }

    /// <summary>Ball speed and launch direction (degrees) of a shot.</summary>
    public struct RIPESpeedParamsType
    {
        public float totalSpeed;
        public float launchAngle;
        public float horizontalAngle;
    }

    /// <summary>Ball spin (rpm) and spin axis (degrees) of a shot.</summary>
    public struct RIPESpinParamsType
    {
        public float totalSpin;
        public float backSpin;
        public float sideSpin;
        public float spinAxis;
    }

    /// <summary>Flight results of a shot as the device measured them (zero when it did not).</summary>
    public struct RIPEFlightParamsType
    {
        public float carry;
        public float maxHeight;
    }
}
