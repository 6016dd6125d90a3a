using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

/// <summary>
/// Editable copy of the device's membership (MMS) record, as the debug panel and the device emulator
/// show it. The S-prefixed dates are the text form of the date fields. ToString and FromString turn
/// the record into one line of "Name=value" pairs (values URL-escaped, separated by ';') for
/// PlayerPrefs and the "defaultmmsdata" resource.
/// </summary>
[Serializable]
public class MMSDataStructForInspector
{
    private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

    public MMSFeatureFlagsForInspector mFeatureFlags = new MMSFeatureFlagsForInspector();

    /// <summary>
    /// Packed feature flags, as MMSFeatureFlagsForInspector.GetBitArray gives them.
    /// </summary>
    public byte[] FeatureFlags;
    public int CustomerId;
    public byte DataFormatVersion;
    public byte DeviceStatusFlag;
    public string EsnVerificationCode;
    public DateTime FirstUseDate;
    public short GraceDays;
    public DateTime InitialRegistrationDate;
    public string MemberFirstName;
    public string MemberLastName;
    public string MemberPhone;
    public DateTime MembershipExpireDate;
    public DateTime MembershipPackDate;
    public string MembershipName;
    public byte MembershipType;
    public short NewSystemGraceDays;
    public bool NewUnit;
    public string QuickAccessCode;
    public bool Registered;
    public short TotalShotsTaken;
    public DateTime TotalShotsTakenLastUpdatedDate;
    public string UnitType;

    /// <summary>
    /// Dates typed in the Inspector of the device emulator, copied into the S-prefixed dates when it
    /// starts.
    /// </summary>
    public string mMembershipExpireDate;
    public string mMembershipPackDate;

    public string SMembershipPackDate
    {
        get { return FormatDate(MembershipPackDate); }
        set { MembershipPackDate = ParseDate(value); }
    }

    public string SMembershipExpireDate
    {
        get { return FormatDate(MembershipExpireDate); }
        set { MembershipExpireDate = ParseDate(value); }
    }

    public string SInitialRegistrationDate
    {
        get { return FormatDate(InitialRegistrationDate); }
        set { InitialRegistrationDate = ParseDate(value); }
    }

    public string SFirstUseDate
    {
        get { return FormatDate(FirstUseDate); }
        set { FirstUseDate = ParseDate(value); }
    }

    public string STotalShotsTakenLastUpdatedDate
    {
        get { return FormatDate(TotalShotsTakenLastUpdatedDate); }
        set { TotalShotsTakenLastUpdatedDate = ParseDate(value); }
    }

    private static readonly FieldInfo[] DataFields = typeof(MMSDataStructForInspector)
        .GetFields(BindingFlags.Public | BindingFlags.Instance)
        .Where(f => f.FieldType != typeof(MMSFeatureFlagsForInspector))
        .OrderBy(f => f.MetadataToken)
        .ToArray();

    public override string ToString()
    {
        return string.Join(";", DataFields.Select(f => f.Name + "=" + Uri.EscapeDataString(FormatValue(f.GetValue(this)))));
    }

    /// <summary>
    /// Reads a ToString line back; names it does not know are skipped, fields it does not name keep
    /// their values. Malformed text throws.
    /// </summary>
    public void FromString(string text)
    {
        foreach (string pair in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int separator = pair.IndexOf('=');
            string name = pair.Substring(0, separator).Trim();
            FieldInfo field = Array.Find(DataFields, f => f.Name == name);
            if (field != null)
            {
                field.SetValue(this, ParseValue(field.FieldType, Uri.UnescapeDataString(pair.Substring(separator + 1).Trim())));
            }
        }
    }

    private static string FormatValue(object value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        if (value is byte[])
        {
            return Convert.ToHexString((byte[])value);
        }
        if (value is DateTime)
        {
            return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    private static object ParseValue(Type type, string value)
    {
        if (type == typeof(byte[]))
        {
            return value.Length == 0 ? null : Convert.FromHexString(value);
        }
        if (type == typeof(DateTime))
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    private static string FormatDate(DateTime date)
    {
        return date.ToString(DateFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Text that is not a date gives DateTime.MinValue, as a bad number entry gives 0.
    /// </summary>
    private static DateTime ParseDate(string text)
    {
        DateTime date;
        return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
    }
}
