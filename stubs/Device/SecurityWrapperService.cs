// Stand-in for the launch monitor behind the SDK's security wrapper: one box found while discovering, connects when asked, values from Device.cfg, test shots become shot reports.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DalviRelWrapper;
using UnityEngine;

namespace Security
{
    /// <summary>
    /// The device's values come from the key=value file Device.cfg in Application.persistentDataPath
    /// (read when the service starts): esn, firmware, battery (percent), charging (true/false),
    /// tilt and roll (degrees), name (of the box found while discovering, default "Box " + esn),
    /// member_first_name and member_last_name (the membership data's member, empty when absent) and
    /// autoconnect (true: connect by itself one second after starting). The licence check never
    /// passes and the membership data is unpaid: no feature flag is set.
    /// </summary>
    public class SecurityWrapperService : MonoBehaviour
    {
        private const string SettingsFile = "Device.cfg";
        private const string DefaultEsn = "SIM000000001";
        private static SecurityWrapperService _instance;

        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>();
        private readonly List<RIPECommBoxDataParamsType> _boxList = new List<RIPECommBoxDataParamsType>();
        private readonly List<string> _esnCache = new List<string>();
        private readonly byte[] _testFeatureFlags = new byte[14];
        private float _discoveryStartTime;

        public static SecurityWrapperService Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("SecurityWrapperService");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<SecurityWrapperService>();
                    _instance.StartDiscovering();
                }
                return _instance;
            }
        }

        public event Action OnConnected;
        public event Action OnMMSUpdated;
        public event Action<RIPESpeedParamsType, RIPESpinParamsType, RIPEFlightParamsType> OnShotReport;

        public bool IsDiscovering { get; private set; }
        public bool IsConnected { get; private set; }
        public bool IsLicenseChecking { get; private set; }
        /// <summary>The licence check of this stand-in never passes.</summary>
        public bool IsLicenseChecked { get { return false; } }
        public bool IsMMSReady { get; private set; }
        public DalviRelSW.MMSData MMSData { get; private set; }
        public bool IsBoxForcedInAPMode { get; private set; }
        public List<RIPECommBoxDataParamsType> BoxList { get { return _boxList; } }
        public int TotalShotsTaken { get; private set; }

        // Read only while connected; the device tells them once a connection stands.
        public string ESN { get { return IsConnected ? Setting("esn", DefaultEsn) : string.Empty; } }
        public string FWVersion { get { return IsConnected ? Setting("firmware", "1.0.0") : string.Empty; } }
        public int BoxBatteryPercent { get { return IsConnected ? (int)Number("battery", 100f) : 0; } }
        public bool BatteryIsCharging { get { return IsConnected && Flag("charging", false); } }
        public float BoxTilt { get { return IsConnected ? Number("tilt", 0f) : 0f; } }
        public float BoxRoll { get { return IsConnected ? Number("roll", 0f) : 0f; } }

        // What the game last told the device.
        public RIPENetworkConfigType LastNetworkConfig { get; private set; }
        public bool IsArmed { get; private set; }
        public bool IsLeftHanded { get; private set; }
        public bool AlignmentMode { get; private set; }
        public IList<string> EsnCache { get { return _esnCache.AsReadOnly(); } }

        private void StartDiscovering()
        {
            string path = Path.Combine(Application.persistentDataPath, SettingsFile);
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (line.TrimStart().StartsWith("#") || eq <= 0) continue;
                    _settings[line.Substring(0, eq).Trim().ToLowerInvariant()] = line.Substring(eq + 1).Trim();
                }
            }
            _boxList.Add(new RIPECommBoxDataParamsType { boxName = Setting("name", "Box " + Setting("esn", DefaultEsn)) });
            IsDiscovering = true;
            _discoveryStartTime = Time.time;
        }

        void Update()
        {
            if (IsDiscovering && Flag("autoconnect", false) && Time.time - _discoveryStartTime >= 1f)
            {
                Connect();
            }
        }

        public void ForceDirectConnect()
        {
            IsBoxForcedInAPMode = true;
            Connect();
        }

        public void ForceNetworkConnect()
        {
            IsBoxForcedInAPMode = false;
            Connect();
        }

        public void ConnectToDevice(string boxName)
        {
            Connect();
        }

        /// <summary>
        /// The box joins the given network and is reached through it. When Device.cfg names its network
        /// (network=SSID:password), the box can join that one only: with other data it is lost until found again.
        /// </summary>
        public RIPEErrType BoxSetNetworkConfig(RIPENetworkConfigType config)
        {
            LastNetworkConfig = config;
            IsBoxForcedInAPMode = false;
            string network = Setting("network", string.Empty);
            if (network.Length == 0 || network == config.SSID + ":" + config.password)
            {
                Connect();
                return RIPEErrType.RIPE_ERR_SUCCESS;
            }
            IsConnected = false;
            IsLicenseChecking = false;
            IsDiscovering = true;
            return RIPEErrType.RIPE_ERR_SUCCESS;
        }

        public void ArmBox() { IsArmed = true; }

        public void DisarmBox() { IsArmed = false; }

        public void SetHandedness(bool isLeftHanded) { IsLeftHanded = isLeftHanded; }

        public void SetAlignmentMode(bool on) { AlignmentMode = on; }

        public void AddEsnToCache(string esn)
        {
            if (!_esnCache.Contains(esn)) _esnCache.Add(esn);
        }

        /// <summary>Reports the given shot as if the device had measured it.</summary>
        public void MakeTestShot(RIPESpeedParamsType speed, RIPESpinParamsType spin, RIPEFlightParamsType flight)
        {
            TotalShotsTaken++;
            if (MMSData != null)
            {
                MMSData.TotalShotsTaken++;
                MMSData.TotalShotsTakenLastUpdatedDate = DateTime.Now;
            }
            if (OnShotReport != null) OnShotReport(speed, spin, flight);
        }

        /// <summary>
        /// FOR TESTS ONLY: grants or withdraws one membership feature on this device. Nothing in the
        /// program calls it; without it the membership stays unpaid.
        /// </summary>
        public void SetFeatureFlagForTest(STSWMMSFeatureFlagType flag, bool on)
        {
            int bit = (int)flag;
            if (on) _testFeatureFlags[bit / 8] |= (byte)(1 << (bit % 8));
            else _testFeatureFlags[bit / 8] &= (byte)~(1 << (bit % 8));
            if (MMSData != null)
            {
                MMSData.FeatureFlags = (byte[])_testFeatureFlags.Clone();
                if (OnMMSUpdated != null) OnMMSUpdated();
            }
        }

        /// <summary>
        /// Connects (once), starts the licence check, which never completes, and reads the unpaid
        /// membership data.
        /// </summary>
        private void Connect()
        {
            if (IsConnected) return;
            IsDiscovering = false;
            IsConnected = true;
            IsLicenseChecking = true;
            MMSData = new DalviRelSW.MMSData
            {
                DataFormatVersion = 1,
                MembershipName = "Unpaid",
                MemberFirstName = Setting("member_first_name", string.Empty),
                MemberLastName = Setting("member_last_name", string.Empty),
                FeatureFlags = (byte[])_testFeatureFlags.Clone(),
            };
            IsMMSReady = true;
            if (OnConnected != null) OnConnected();
            if (OnMMSUpdated != null) OnMMSUpdated();
        }

        private string Setting(string key, string fallback)
        {
            string value;
            return _settings.TryGetValue(key, out value) && value.Length > 0 ? value : fallback;
        }

        private float Number(string key, float fallback)
        {
            float value;
            return float.TryParse(Setting(key, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        private bool Flag(string key, bool fallback)
        {
            switch (Setting(key, string.Empty).ToLowerInvariant())
            {
                case "true": case "1": case "yes": case "on": return true;
                case "false": case "0": case "no": case "off": return false;
                default: return fallback;
            }
        }
    }
}
