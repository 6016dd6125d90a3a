/*
 * Holds the per-shot scores from one challenge and reduces them to a single best score that
 * depends on the challenge subtype.
 */
using UnityEngine;
using System.Linq;

public struct ChallengeHistoryData
{
	public float[] AllShotScores;

	public float GetBestScore(Data.Activity.ChallengesSubType challengeType)
	{
		switch(challengeType)
		{
		// Closest to pin keeps the lowest score and longest drive the highest; Min and Max throw
		// on an empty array, while Sum returns 0.
		case Data.Activity.ChallengesSubType.ClosestToPin:
			return AllShotScores.Min();
		case Data.Activity.ChallengesSubType.LongestDrive:
			return AllShotScores.Max();
		case Data.Activity.ChallengesSubType.TargetPractice:
			return AllShotScores.Sum();
		default:
			return 0;
		}
	}
}
