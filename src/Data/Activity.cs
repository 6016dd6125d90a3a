using System;
using System.Collections.Generic;

namespace Data
{
	/// <summary>
	/// One played session of a game mode (main activity), or a part of one (sub-activity, with
	/// ParentActivity set): a practice-green target or a skills-assessment target. TypeId names the
	/// mode; SubTypeId the challenge (ChallengesSubType), the practice green (TargetGreenField) or the
	/// skills-assessment part.
	/// </summary>
	[DataTable("Activity")]
	public class Activity : DataEntry
	{
		internal const int PracticeTypeId = 101;
		internal const int ChallengeTypeId = 102;
		internal const int GameImprovementTypeId = 103;

		public enum ChallengesSubType
		{
			None = 0,
			LongestDrive = 1,
			ClosestToPin = 2,
			TargetPractice = 3
		}

		private readonly List<Shot> _shots = new List<Shot>();
		private readonly List<ChallengeScore> _challenges = new List<ChallengeScore>();

		private Activity(int id)
			: base(id)
		{
			// no-op
		}

		[DataColumn("parentActivityId")]
		public Activity ParentActivity { get; set; }

		[DataColumn("customerId")]
		public string CustomerId { get; set; }

		[DataColumn("esn")]
		public string Esn { get; set; }

		[DataColumn("typeId")]
		public int TypeId { get; set; }

		[DataColumn("subTypeId")]
		public int SubTypeId { get; set; }

		[DataColumn("distanceToTarget")]
		public float DistanceToTarget { get; set; }

		[DataColumn("startTime")]
		public DateTime StartTime { get; set; }

		/// <summary>
		/// DateTime.MinValue while the activity is open.
		/// </summary>
		[DataColumn("endTime")]
		public DateTime EndTime { get; set; }

		[DataColumn("isDeleted")]
		public bool IsDeleted { get; set; }

		/// <summary>
		/// The shots known in memory: those recorded in this run, and those loaded from the database.
		/// </summary>
		public Shot[] Shots
		{
			get { return _shots.ToArray(); }
		}

		public ChallengeScore[] Challenges
		{
			get { return _challenges.ToArray(); }
		}

		public static ChallengesSubType GetChallengesSubTypeForGameRulesType(CGameManager.GAME_RULES_TYPE gameRulesType)
		{
			switch (gameRulesType)
			{
				case CGameManager.GAME_RULES_TYPE.LongDrive:
					return ChallengesSubType.LongestDrive;
				case CGameManager.GAME_RULES_TYPE.ClosestToPin:
					return ChallengesSubType.ClosestToPin;
				case CGameManager.GAME_RULES_TYPE.Bullseye:
					return ChallengesSubType.TargetPractice;
				default:
					return ChallengesSubType.None;
			}
		}

		// The Add/Remove methods and the Activity setters of ChallengeScore and Shot call each other;
		// each side returns early once the link is already as asked.
		public void AddChallengeScore(ChallengeScore challengeScore)
		{
			if (_challenges.Contains(challengeScore)) return;
			_challenges.Add(challengeScore);
			challengeScore.Activity = this;
		}

		public void RemoveChallengeScore(ChallengeScore challengeScore)
		{
			if (!_challenges.Remove(challengeScore)) return;
			if (challengeScore.Activity == this)
			{
				challengeScore.Activity = null;
			}
		}

		internal void AddShot(Shot shot)
		{
			if (_shots.Contains(shot)) return;
			_shots.Add(shot);
			shot.Activity = this;
		}

		internal void RemoveShot(Shot shot)
		{
			if (!_shots.Remove(shot)) return;
			if (shot.Activity == this)
			{
				shot.Activity = null;
			}
		}
	}
}
