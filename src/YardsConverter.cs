using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Shows the game's yards and miles per hour in the units the player chose (kept in PlayerPrefs):
/// converts values and unit names, and announces a change of units through OnUnitsChanged.
/// </summary>
public class YardsConverter
{
	private const string MetricsEnabledKey = "IsMetricsEnabled";
	private const string KPHEnabledKey = "IsKPHEnabled";
	private const float MetersPerYard = 0.9144f;
	private const float KphPerMph = 1.609344f;

	// Unit names as labels write them, imperial then metric; matched as whole words and case.
	private static readonly string[][] DistanceUnitNames =
	{
		new[] { "YDS", "M" }, new[] { "YARDS", "METERS" }, new[] { "yards", "meters" }, new[] { "yd", "m" }
	};
	private static readonly string[][] SpeedUnitNames =
	{
		new[] { "MPH", "KPH" }, new[] { "mph", "kph" }
	};

	private static YardsConverter _instance;

	public static YardsConverter Instance
	{
		get { return _instance ?? (_instance = new YardsConverter()); }
	}

	public event Action OnUnitsChanged;

	public bool IsMetricsEnabled
	{
		get { return PlayerPrefs.GetInt(MetricsEnabledKey, 0) == 1; }
		set { SetUnits(MetricsEnabledKey, IsMetricsEnabled, value); }
	}

	public bool IsKPHEnabled
	{
		get { return PlayerPrefs.GetInt(KPHEnabledKey, 0) == 1; }
		set { SetUnits(KPHEnabledKey, IsKPHEnabled, value); }
	}

	public static string CurrentDistanceUnitsShort
	{
		get { return Instance.IsMetricsEnabled ? "m" : "yd"; }
	}

	public static string CurrentDistanceUnitsLong
	{
		get { return Instance.IsMetricsEnabled ? "meters" : "yards"; }
	}

	public static string CurrentSpeedUnits
	{
		get { return Instance.IsKPHEnabled ? "kph" : "mph"; }
	}

	public float GetDistance(float yards)
	{
		return IsMetricsEnabled ? yards * MetersPerYard : yards;
	}

	public float GetSpeed(float mph)
	{
		return IsKPHEnabled ? mph * KphPerMph : mph;
	}

	/// <summary>
	/// The label with its unit names put in the current units, either way round: "OFFLINE (yd)"
	/// reads "OFFLINE (m)" in metric, and back again.
	/// </summary>
	public string GetUnits(string label)
	{
		if (string.IsNullOrEmpty(label))
		{
			return label;
		}
		label = ReplaceUnitNames(label, DistanceUnitNames, IsMetricsEnabled);
		return ReplaceUnitNames(label, SpeedUnitNames, IsKPHEnabled);
	}

	private static string ReplaceUnitNames(string label, string[][] unitNames, bool toMetric)
	{
		int from = toMetric ? 0 : 1;
		var names = new Dictionary<string, string>();
		foreach (string[] pair in unitNames)
		{
			names[pair[from]] = pair[1 - from];
		}
		return Regex.Replace(label, @"\b(" + string.Join("|", names.Keys) + @")\b", match => names[match.Value]);
	}

	private void SetUnits(string key, bool current, bool value)
	{
		if (current == value)
		{
			return;
		}
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		if (OnUnitsChanged != null)
		{
			OnUnitsChanged();
		}
	}
}
