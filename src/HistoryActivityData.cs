/*
 * Holds summary data for one past activity: its id, rule type, start and end times, distinct clubs
 * used and shot flight data. Values are filled in through setters after construction, and ToString
 * formats them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HistoryActivityData
{
	private readonly HashSet<string> clubsUsed = new HashSet<string>();

	public HistoryActivityData(int mainActivityId)
	{
		MainActivityId = mainActivityId;
	}

	public int MainActivityId { get; private set; }
	public CGameManager.GAME_RULES_TYPE ActivityType { get; private set; }

	public DateTime StartTime { get; private set; }

	public DateTime EndTime { get; private set; }

	public string[] ClubsUsed
	{
		get { return clubsUsed.ToArray(); }
	}

	public int DurationInSeconds
	{
		// Rounds the span to whole seconds, so 90.6 s gives 91; an end time before the start time
		// gives a negative value.
		get { return Mathf.RoundToInt((float) (EndTime - StartTime).TotalSeconds); }
	}

	public void SetTime(DateTime startTime, DateTime endTime)
	{
		StartTime = startTime;
		EndTime = endTime;
	}

	public void SetActivityType(CGameManager.GAME_RULES_TYPE activityType)
	{
		ActivityType = activityType;
	}

	public void AddClub(string name)
	{
		// The set ignores duplicates, so each club name is kept once.
		clubsUsed.Add(name);
	}

	/// <summary>
	/// Stays null until a caller assigns it.
	/// </summary>
	public List<TFlightData> ShotsData;

	public override string ToString()
	{
		// Aggregate without a seed throws on an empty sequence, so an empty set is mapped to an
		// empty string first.
		var clubsList = clubsUsed.Count == 0 ? string.Empty : clubsUsed.Aggregate((s1, s2) => s1 + ", " + s2);
		return string.Format("Activity {{ ID: {0}, Start: {1}, End: {2}, Clubs: {3} }}", MainActivityId, StartTime,
			EndTime, clubsList);
	}
}
