/*
 * Maps a challenge score to the ChallengeScore table and its sync fields. Action, ESN, customer id
 * and the shot arrays are not stored here; they are derived from the linked Activity each time
 * they are read.
 */
using System.Linq;

namespace Data
{
	[DataTable("ChallengeScore")]
	public class ChallengeScore : DataEntry
	{
		private ChallengeScore(int id)
			: base(id)
		{
			// no-op
		}

		[Synchronizable("esnChallengeScoreId", true)]
		public override int Id
		{
			get { return base.Id; }
		}

		[Synchronizable("action", true)]
		public string Action
		{
			// Reports "update" once the entry exists on the server, otherwise "add".
			get { return IsOnServer ? "update" : "add"; }
		}

		[Synchronizable("ESN", true)]
		public string Esn
		{
			get { return Activity.Esn; }
		}

		[DataColumn("activityId")]
		[Synchronizable("esnActivityId", true)]
		public Activity Activity
		{
			get { return _activity; }
			set
			{
				if (_activity == value) return;
				if (_activity != null)
				{
					// The field is cleared before RemoveChallengeScore, so a callback from the old
					// activity that sets Activity to null hits the equality check and returns
					// instead of re-entering.
					var activity = _activity;
					_activity = null;
					activity.RemoveChallengeScore(this);
				}
				// The field is set before AddChallengeScore, so a callback assigning the same
				// activity returns at the equality check.
				_activity = value;
				if (_activity != null)
				{
					_activity.AddChallengeScore(this);
				}
			}
		}

		private Activity _activity;

		[DataColumn("customerId")]
		[Synchronizable]
		public string CustomerId
		{
			// Null when no activity is linked.
			get { return Activity != null ? Activity.CustomerId : null; }
		}

		[DataColumn("score")]
		[Synchronizable("points", true)]
		public float Score { get; set; }

		[Synchronizable("units", true)]
		[DataColumn("units")]
		public string Units { get; set; }

		[Synchronizable("notes", true)]
		[DataColumn("notes")]
		public string Notes { get; set; }

		[Synchronizable("shotIds", true, false)]
		public int[] ShotsIds
		{
			// Rebuilt from the activity's shots on every read; no copy is kept.
			get { return Activity.Shots.Select(sh => sh.Id).ToArray(); }
		}

		[Synchronizable("shotValues", true, false)]
		public float[] ShotsScores
		{
			get { return Activity.Shots.Select(sh => sh.Score).ToArray(); }
		}
	}
}
