using System;

namespace Data
{
	/// <summary>
	/// One recorded shot of an activity: its flight values (yards, mph, degrees, rpm, as in
	/// TFlightData), the score the game gave it, and for target games where it landed.
	/// </summary>
	[DataTable("Shot")]
	public class Shot : DataEntry
	{
		private Shot(int id)
			: base(id)
		{
			// no-op
		}

		[DataColumn("activityId")]
		public Activity Activity
		{
			get { return _activity; }
			set
			{
				if (_activity == value) return;
				if (_activity != null)
				{
					// Cleared first so that the call back into this setter returns early.
					var activity = _activity;
					_activity = null;
					activity.RemoveShot(this);
				}
				_activity = value;
				if (_activity != null)
				{
					_activity.AddShot(this);
				}
			}
		}

		private Activity _activity;

		[DataColumn("clubName")]
		public string ClubName { get; set; }

		[DataColumn("timeOfHit")]
		public DateTime TimeOfHit { get; set; }

		/// <summary>
		/// Challenge points, or for skills assessment the distance to the pin in yards.
		/// </summary>
		[DataColumn("score")]
		public float Score { get; set; }

		/// <summary>
		/// Yards right (+) or left (-) of the target.
		/// </summary>
		[DataColumn("xOffset")]
		public float XOffset { get; set; }

		/// <summary>
		/// Yards long (+) or short (-) of the target.
		/// </summary>
		[DataColumn("yOffset")]
		public float YOffset { get; set; }

		/// <summary>
		/// Practice greens: 1 for a hit, 0 for a miss.
		/// </summary>
		[DataColumn("challengeScoreDetail")]
		public int ChallengeScoreDetail { get; set; }

		[DataColumn("isDeleted")]
		public bool IsDeleted { get; set; }

		[DataColumn("isLefty")]
		public bool IsLefty { get; set; }

		[DataColumn("ballSpeed")]
		public float BallSpeed { get; set; }

		[DataColumn("clubSpeed")]
		public float ClubSpeed { get; set; }

		[DataColumn("launchAngle")]
		public float LaunchAngle { get; set; }

		[DataColumn("horizontalAngle")]
		public float HorizontalAngle { get; set; }

		[DataColumn("sideAngle")]
		public float SideAngle { get; set; }

		[DataColumn("backSpin")]
		public float BackSpin { get; set; }

		[DataColumn("sideSpin")]
		public float SideSpin { get; set; }

		[DataColumn("totalSpin")]
		public float TotalSpin { get; set; }

		[DataColumn("spinAxis")]
		public float SpinAxis { get; set; }

		[DataColumn("carry")]
		public float Carry { get; set; }

		[DataColumn("roll")]
		public float Roll { get; set; }

		[DataColumn("offline")]
		public float Offline { get; set; }

		[DataColumn("maxHeight")]
		public float MaxHeight { get; set; }

		[DataColumn("descentAngle")]
		public float DescentAngle { get; set; }

		[DataColumn("travelTime")]
		public float TravelTime { get; set; }

		[DataColumn("smashFactor")]
		public float SmashFactor { get; set; }

		internal void SetFlightData(TFlightData flight)
		{
			ClubName = flight.clubName ?? string.Empty;
			TimeOfHit = flight.timeOfHit;
			IsLefty = flight.isLefty;
			BallSpeed = flight.totalSpeedMPH;
			ClubSpeed = flight.clubSpeed;
			LaunchAngle = flight.launchAngle;
			HorizontalAngle = flight.horizontalAngle;
			SideAngle = flight.side;
			BackSpin = flight.backSpin;
			SideSpin = flight.sideSpin;
			TotalSpin = flight.totalSpin;
			SpinAxis = flight.spinAxis;
			Carry = flight.carry;
			Roll = flight.roll;
			Offline = flight.offline;
			MaxHeight = flight.maxHeight;
			DescentAngle = flight.descentAngle;
			TravelTime = flight.travelTime;
			SmashFactor = flight.smashFactor;
		}

		/// <summary>
		/// The stored values as a flight for the history screens; the trajectory is left for
		/// TFlightData.GenerateMissingTrajectory.
		/// </summary>
		internal TFlightData ToFlightData()
		{
			TFlightData flight = new TFlightData();
			flight.esnShotId = Id;
			flight.clubName = ClubName;
			flight.timeOfHit = TimeOfHit;
			flight.isLefty = IsLefty;
			flight.totalSpeedMPH = BallSpeed;
			flight.clubSpeed = ClubSpeed;
			flight.launchAngle = LaunchAngle;
			flight.horizontalAngle = HorizontalAngle;
			flight.side = SideAngle;
			flight.backSpin = BackSpin;
			flight.sideSpin = SideSpin;
			flight.totalSpin = TotalSpin;
			flight.spinAxis = SpinAxis;
			flight.carry = Carry;
			flight.roll = Roll;
			flight.offline = Offline;
			flight.maxHeight = MaxHeight;
			flight.descentAngle = DescentAngle;
			flight.travelTime = TravelTime;
			flight.smashFactor = SmashFactor;
			return flight;
		}
	}
}
