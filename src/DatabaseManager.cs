using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Data;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The game's local database: a SQLite file in Application.persistentDataPath, made from
/// Data/Schema.sql when the file is new, and opened again when persistentDataPath changes. Entries
/// (Data.DataEntry) are stored by their [DataTable]/[DataColumn] names; the queries serve login,
/// history, leaderboards and the stats screen, for the signed-in player where no customer is given.
/// </summary>
public static class DatabaseManager
{
	/// <summary>
	/// History kinds (Practices, Challenges, GameImprovements), and the aggregate over a challenge
	/// game's shot scores that ranks it on a leaderboard (Min, Max, Sum).
	/// </summary>
	public enum QueryType
	{
		Practices,
		Challenges,
		GameImprovements,
		Min,
		Max,
		Sum
	}

	private const string DatabaseFileName = "LocalData.db";
	private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

	/// <summary>
	/// Main activities of customer @p0 that are not deleted and have at least one shot kept, on
	/// themselves or on their sub-activities.
	/// </summary>
	private const string MainActivitiesWithShots =
		" FROM \"Activity\" a WHERE a.parentActivityId IS NULL AND a.isDeleted = 0 AND a.customerId = @p0" +
		" AND EXISTS (SELECT 1 FROM \"Shot\" s JOIN \"Activity\" sa ON sa.id = s.activityId" +
		" WHERE (sa.id = a.id OR sa.parentActivityId = a.id) AND s.isDeleted = 0)";

	private static SqliteConnection _connection;
	private static string _openedFolder;
	private static int _lastLocalId;

	private static readonly Dictionary<Type, List<KeyValuePair<string, PropertyInfo>>> ColumnsByType =
		new Dictionary<Type, List<KeyValuePair<string, PropertyInfo>>>();

	#region Entries

	public static void Insert<T>(T entry) where T : DataEntry
	{
		var columns = ColumnsOf(entry.GetType());
		Execute(string.Format("INSERT INTO \"{0}\" ({1}) VALUES ({2})", TableOf(entry.GetType()),
				string.Join(", ", columns.Select(c => "\"" + c.Key + "\"")),
				string.Join(", ", columns.Select((c, i) => "@p" + i))),
			columns.Select(c => c.Value.GetValue(entry, null)).ToArray());
	}

	public static void Update<T>(T entry) where T : DataEntry
	{
		var columns = ColumnsOf(entry.GetType()).Where(c => c.Key != KeyColumn).ToList();
		var values = columns.Select(c => c.Value.GetValue(entry, null)).ToList();
		values.Add(entry.Id);
		int changed = Execute(string.Format("UPDATE \"{0}\" SET {1} WHERE \"{2}\" = @p{3}", TableOf(entry.GetType()),
				string.Join(", ", columns.Select((c, i) => "\"" + c.Key + "\" = @p" + i)), KeyColumn, columns.Count),
			values.ToArray());
		if (changed == 0)
		{
			AppLog.LogError(string.Format("DatabaseManager.Update: no {0} with id {1} is stored", TableOf(entry.GetType()), entry.Id), true);
		}
	}

	public static void InsertOrUpdate<T>(T entry) where T : DataEntry
	{
		var columns = ColumnsOf(entry.GetType());
		Execute(string.Format("INSERT INTO \"{0}\" ({1}) VALUES ({2}) ON CONFLICT(\"{3}\") DO UPDATE SET {4}",
				TableOf(entry.GetType()),
				string.Join(", ", columns.Select(c => "\"" + c.Key + "\"")),
				string.Join(", ", columns.Select((c, i) => "@p" + i)),
				KeyColumn,
				string.Join(", ", columns.Where(c => c.Key != KeyColumn).Select(c => "\"" + c.Key + "\" = excluded.\"" + c.Key + "\""))),
			columns.Select(c => c.Value.GetValue(entry, null)).ToArray());
	}

	/// <summary>
	/// Fills a new entry from its row, when the row exists.
	/// </summary>
	internal static void Load(DataEntry entry)
	{
		var rows = Rows(string.Format("SELECT * FROM \"{0}\" WHERE \"{1}\" = @p0", TableOf(entry.GetType()), KeyColumn), entry.Id);
		if (rows.Count > 0)
		{
			Fill(entry, rows[0]);
		}
	}

	/// <summary>
	/// A new id for an activity, shot or challenge score, above every stored one.
	/// </summary>
	internal static int GenerateLocalId()
	{
		object stored = Scalar("SELECT MAX(m) FROM (SELECT MAX(id) AS m FROM \"Activity\"" +
			" UNION ALL SELECT MAX(id) FROM \"Shot\" UNION ALL SELECT MAX(id) FROM \"ChallengeScore\")");
		int maxStored = stored is DBNull ? 0 : Convert.ToInt32(stored);
		_lastLocalId = Math.Max(_lastLocalId, maxStored) + 1;
		return _lastLocalId;
	}

	#endregion

	#region Login

	public static UserLoginData SearchForUserBySelviZoUserName(string userName)
	{
		Data.User user = FindUser(userName);
		if (user == null)
		{
			return null;
		}
		return new UserLoginData { JalviTiaUserName = user.UserName, Email = user.Email };
	}

	/// <summary>
	/// The stored user whose user name or e-mail is the given name, ignoring case.
	/// </summary>
	internal static Data.User FindUser(string userNameOrEmail)
	{
		return Select<Data.User>("SELECT * FROM \"User\" WHERE userName = @p0 COLLATE NOCASE OR email = @p0 COLLATE NOCASE" +
			" ORDER BY userName = @p0 COLLATE NOCASE DESC LIMIT 1", userNameOrEmail).FirstOrDefault();
	}

	#endregion

	#region History

	public static HistoryActivityData[] GetHistoryActivityDataByUser(string customerId, QueryType queryType)
	{
		var rows = Rows("SELECT a.id, a.typeId, a.subTypeId, a.startTime, COALESCE(a.endTime, a.startTime) AS endTime, s.clubName" +
			" FROM \"Activity\" a JOIN \"Activity\" sa ON sa.id = a.id OR sa.parentActivityId = a.id" +
			" JOIN \"Shot\" s ON s.activityId = sa.id AND s.isDeleted = 0" +
			" WHERE a.parentActivityId IS NULL AND a.isDeleted = 0 AND a.customerId = @p0 AND a.typeId = @p1" +
			" ORDER BY a.startTime DESC, a.id DESC", customerId, TypeIdOf(queryType));

		var result = new List<HistoryActivityData>();
		HistoryActivityData current = null;
		foreach (var row in rows)
		{
			int id = Convert.ToInt32(row["id"]);
			if (current == null || current.MainActivityId != id)
			{
				current = new HistoryActivityData(id);
				current.SetTime(ToDateTime(row["startTime"]), ToDateTime(row["endTime"]));
				current.SetActivityType(GameRulesTypeOf(Convert.ToInt32(row["typeId"]), Convert.ToInt32(row["subTypeId"])));
				result.Add(current);
			}
			string clubName = row["clubName"] as string;
			if (!string.IsNullOrEmpty(clubName))
			{
				current.AddClub(clubName);
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// The kept shots of a main activity and of its sub-activities, in the order they were hit.
	/// </summary>
	public static TFlightData[] GetHistoryShotsAsFlightData(int activityId)
	{
		return Select<Shot>("SELECT s.* FROM \"Shot\" s JOIN \"Activity\" sa ON sa.id = s.activityId" +
				" WHERE (sa.id = @p0 OR sa.parentActivityId = @p0) AND s.isDeleted = 0 ORDER BY s.timeOfHit, s.id", activityId)
			.Select(shot => shot.ToFlightData()).ToArray();
	}

	/// <summary>
	/// Marks deleted the signed-in player's main activities of this kind started on that day
	/// (year "yyyy", monthDay "MM-dd").
	/// </summary>
	public static void MarkSessionDeleted(QueryType queryType, string year, string monthDay)
	{
		var ids = Rows("SELECT a.id FROM \"Activity\" a WHERE a.parentActivityId IS NULL AND a.isDeleted = 0" +
			" AND a.customerId = @p0 AND a.typeId = @p1 AND strftime('%Y', a.startTime) = @p2 AND strftime('%m-%d', a.startTime) = @p3",
			CurrentCustomerId, TypeIdOf(queryType), year, monthDay).Select(row => Convert.ToInt32(row["id"])).ToList();
		foreach (int id in ids)
		{
			Activity activity = DataEntry.GetInstance<Activity>(id);
			activity.IsDeleted = true;
			activity.IsDirty = true;
			Update(activity);
		}
	}

	/// <summary>
	/// Whether the activity has practice-green (or other) sub-activities with shots.
	/// </summary>
	public static bool QueryExistsSubActivity(int activityId)
	{
		return Convert.ToInt64(Scalar("SELECT EXISTS (SELECT 1 FROM \"Activity\" sa JOIN \"Shot\" s ON s.activityId = sa.id" +
			" WHERE sa.parentActivityId = @p0 AND sa.isDeleted = 0 AND s.isDeleted = 0)", activityId)) != 0;
	}

	public static IEnumerable<TargetGreenPerformanceData> GetTargetGreenPerformanceForParentActivity(int activityId)
	{
		List<Shot> shots = Select<Shot>("SELECT s.* FROM \"Shot\" s JOIN \"Activity\" sa ON sa.id = s.activityId" +
			" WHERE sa.parentActivityId = @p0 AND sa.isDeleted = 0 AND sa.subTypeId BETWEEN @p1 AND @p2 AND s.isDeleted = 0" +
			" ORDER BY s.id", activityId, (int)TargetGreenField.Easy1, (int)TargetGreenField.Hard3);

		// Grouped as the live practice-green statistics are: by field, club and whole-yard distance.
		var result = new List<TargetGreenPerformanceData>();
		foreach (List<Shot> fieldShots in TargetPracticeController.SplitShotsByTargetField(shots))
		{
			if (fieldShots == null) continue;
			foreach (var clubShots in TargetPracticeController.SplitShotsByClubName(fieldShots))
			{
				foreach (var distanceShots in TargetPracticeController.SplitShotsByDistance(clubShots.Value))
				{
					result.Add(TargetPracticeController.GetPerfomance(distanceShots.Value));
				}
			}
		}
		return result;
	}

	/// <summary>
	/// A skills assessment as played: one target per sub-activity that has shots, each shot with its
	/// distance to the pin (Score) and offsets.
	/// </summary>
	public static SAGameData GetHistorySkillAssessments(int activityId, DateTime startTime)
	{
		List<Activity> targets = Select<Activity>("SELECT * FROM \"Activity\" WHERE parentActivityId = @p0 AND isDeleted = 0 ORDER BY id", activityId);
		// Loading the shots links each to its sub-activity.
		Select<Shot>("SELECT s.* FROM \"Shot\" s JOIN \"Activity\" sa ON sa.id = s.activityId" +
			" WHERE sa.parentActivityId = @p0 AND sa.isDeleted = 0 ORDER BY s.id", activityId);

		var setups = new List<SkillAssessmentTargetSetup>();
		foreach (Activity target in targets)
		{
			var shots = target.Shots.Where(shot => !shot.IsDeleted).OrderBy(shot => shot.Id).ToList();
			if (shots.Count == 0) continue;
			var setup = new SkillAssessmentTargetSetup((int)target.DistanceToTarget, shots[0].ClubName);
			foreach (Shot shot in shots)
			{
				setup.AddShot(new SkillAssessmentShotData(shot.Score, shot.XOffset, shot.YOffset, shot.ToFlightData()));
			}
			setups.Add(setup);
		}
		return new SAGameData(setups, startTime);
	}

	#endregion

	#region Challenges

	public static bool DoesChallengeHaveLeaderboard(int activityId)
	{
		return Convert.ToInt64(Scalar("SELECT EXISTS (SELECT 1 FROM \"ChallengeScore\" WHERE activityId = @p0)", activityId)) != 0;
	}

	public static ChallengeHistoryData GetChallengeHistory(int activityId)
	{
		return new ChallengeHistoryData
		{
			AllShotScores = Rows("SELECT score FROM \"Shot\" WHERE activityId = @p0 AND isDeleted = 0 ORDER BY timeOfHit, id", activityId)
				.Select(row => row["score"] is DBNull ? 0f : Convert.ToSingle(row["score"])).ToArray()
		};
	}

	/// <summary>
	/// The signed-in player's best scored games of a challenge, ranked by the aggregate of their shot
	/// scores; the date is that of the shot that made the score (the last shot for a sum).
	/// </summary>
	public static List<ScoreListObject> GetTopScores(Activity.ChallengesSubType challengeType, int count,
		QueryType aggregateFunction, bool sortDescending)
	{
		return TopScores(challengeType, count, aggregateFunction, !sortDescending)
			.Select(row => new ScoreListObject
			{
				esnActivityId = Convert.ToInt32(row["id"]),
				date = ToDateTime(row["date"]),
				highScore = row["score"] is DBNull ? 0f : Convert.ToSingle(row["score"]),
				scoreRecorded = true
			}).ToList();
	}

	public static ChallengeTopScore[] GetChallengeTopScores(Activity.ChallengesSubType challengeType, int count,
		QueryType aggregateFunction, bool isAscending)
	{
		return TopScores(challengeType, count, aggregateFunction, isAscending)
			.Select(row => new ChallengeTopScore(row["score"] is DBNull ? 0f : Convert.ToSingle(row["score"]),
				ToDateTime(row["date"]).ToString("M/d/yyyy", CultureInfo.InvariantCulture))).ToArray();
	}

	private static List<Dictionary<string, object>> TopScores(Activity.ChallengesSubType challengeType, int count,
		QueryType aggregateFunction, bool isAscending)
	{
		string aggregate;
		switch (aggregateFunction)
		{
			case QueryType.Min: aggregate = "MIN"; break;
			case QueryType.Max: aggregate = "MAX"; break;
			case QueryType.Sum: aggregate = "SUM"; break;
			default: throw new ArgumentOutOfRangeException("aggregateFunction", aggregateFunction, "not an aggregate");
		}
		// With MIN or MAX as the only aggregate, SQLite takes a bare column from the row holding
		// the extreme value, here that shot's time.
		string date = aggregateFunction == QueryType.Sum ? "MAX(COALESCE(s.timeOfHit, a.startTime))" : "COALESCE(s.timeOfHit, a.startTime)";
		// Only games scored for the player (single player, signed in) have a challenge score.
		return Rows(string.Format("SELECT a.id, {0}(s.score) AS score, {1} AS date" +
				" FROM \"Activity\" a JOIN \"Shot\" s ON s.activityId = a.id AND s.isDeleted = 0" +
				" WHERE a.parentActivityId IS NULL AND a.isDeleted = 0 AND a.customerId = @p0 AND a.typeId = @p1 AND a.subTypeId = @p2" +
				" AND EXISTS (SELECT 1 FROM \"ChallengeScore\" c WHERE c.activityId = a.id)" +
				" GROUP BY a.id ORDER BY score {2}, a.id LIMIT @p3", aggregate, date, isAscending ? "ASC" : "DESC"),
			CurrentCustomerId, Activity.ChallengeTypeId, (int)challengeType, count);
	}

	#endregion

	#region Reports

	internal static DataSummary GetActivitiesReportForPractice()
	{
		return ActivitiesReport(" AND a.typeId = @p1");
	}

	internal static DataSummary GetActivitiesReportForNonPractice()
	{
		return ActivitiesReport(" AND a.typeId <> @p1");
	}

	public static DataPoint[] GetReportForPractice()
	{
		return Report(" AND a.typeId = @p1", Activity.PracticeTypeId);
	}

	public static DataPoint[] GetReportForChallenge()
	{
		return Report(" AND a.typeId = @p1", Activity.ChallengeTypeId);
	}

	public static DataPoint[] GetReportForAll()
	{
		return Report(string.Empty);
	}

	/// <summary>
	/// Count of the signed-in player's sessions and their time in seconds.
	/// </summary>
	private static DataSummary ActivitiesReport(string typeCondition)
	{
		var row = Rows("SELECT COUNT(*) AS count," +
			" COALESCE(SUM((julianday(COALESCE(a.endTime, a.startTime)) - julianday(a.startTime)) * 86400), 0) AS seconds" +
			MainActivitiesWithShots + typeCondition, CurrentCustomerId, Activity.PracticeTypeId)[0];
		return new DataSummary { Count = Convert.ToInt32(row["count"]), Time = Convert.ToSingle(row["seconds"]) };
	}

	private static DataPoint[] Report(string typeCondition, params object[] typeIds)
	{
		return Rows("SELECT a.startTime, COALESCE(a.endTime, a.startTime) AS endTime" + MainActivitiesWithShots + typeCondition +
				" ORDER BY a.startTime", new object[] { CurrentCustomerId }.Concat(typeIds).ToArray())
			.Select(row => new DataPoint { Start = ToDateTime(row["startTime"]), End = ToDateTime(row["endTime"]) }).ToArray();
	}

	#endregion

	#region Types

	private static int TypeIdOf(QueryType queryType)
	{
		switch (queryType)
		{
			case QueryType.Practices: return Activity.PracticeTypeId;
			case QueryType.Challenges: return Activity.ChallengeTypeId;
			case QueryType.GameImprovements: return Activity.GameImprovementTypeId;
			default: throw new ArgumentOutOfRangeException("queryType", queryType, "not a history kind");
		}
	}

	private static CGameManager.GAME_RULES_TYPE GameRulesTypeOf(int typeId, int subTypeId)
	{
		switch (typeId)
		{
			case Activity.PracticeTypeId:
				return CGameManager.GAME_RULES_TYPE.Practice;
			case Activity.GameImprovementTypeId:
				return CGameManager.GAME_RULES_TYPE.SkillsAssessment;
		}
		switch ((Activity.ChallengesSubType)subTypeId)
		{
			case Activity.ChallengesSubType.LongestDrive:
				return CGameManager.GAME_RULES_TYPE.LongDrive;
			case Activity.ChallengesSubType.ClosestToPin:
				return CGameManager.GAME_RULES_TYPE.ClosestToPin;
			case Activity.ChallengesSubType.TargetPractice:
				return CGameManager.GAME_RULES_TYPE.Bullseye;
			default:
				return CGameManager.GAME_RULES_TYPE.None;
		}
	}

	private static string CurrentCustomerId
	{
		get
		{
			PlayerProfile profile = ApplicationDataManager.instance.currentPlayerProfile;
			return profile == null ? string.Empty : profile.customerID;
		}
	}

	#endregion

	#region SQLite

	/// <summary>
	/// Opens the database in the current persistentDataPath, closing one opened elsewhere before.
	/// </summary>
	internal static void EnsureOpen()
	{
		string folder = Application.persistentDataPath;
		if (_connection != null && _openedFolder == folder)
		{
			return;
		}

		if (_connection != null)
		{
			_connection.Dispose();
			_connection = null;
		}
		DataEntry.ClearInstances();
		_lastLocalId = 0;

		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, DatabaseFileName);
		bool isNew = !File.Exists(path);
		var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
		connection.Open();
		if (isNew)
		{
			using (var command = connection.CreateCommand())
			{
				command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Schema.sql"));
				command.ExecuteNonQuery();
			}
			AppLog.Log("DatabaseManager: created " + path, true);
		}
		_connection = connection;
		_openedFolder = folder;
	}

	private static SqliteCommand Command(string sql, object[] args)
	{
		EnsureOpen();
		SqliteCommand command = _connection.CreateCommand();
		command.CommandText = sql;
		for (int i = 0; i < args.Length; i++)
		{
			command.Parameters.AddWithValue("@p" + i, ToDb(args[i]));
		}
		return command;
	}

	private static int Execute(string sql, params object[] args)
	{
		using (var command = Command(sql, args))
		{
			return command.ExecuteNonQuery();
		}
	}

	private static object Scalar(string sql, params object[] args)
	{
		using (var command = Command(sql, args))
		{
			return command.ExecuteScalar();
		}
	}

	/// <summary>
	/// All rows read before returning, so that filling entries may query again.
	/// </summary>
	private static List<Dictionary<string, object>> Rows(string sql, params object[] args)
	{
		var rows = new List<Dictionary<string, object>>();
		using (var command = Command(sql, args))
		using (var reader = command.ExecuteReader())
		{
			while (reader.Read())
			{
				var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
				for (int i = 0; i < reader.FieldCount; i++)
				{
					row[reader.GetName(i)] = reader.GetValue(i);
				}
				rows.Add(row);
			}
		}
		return rows;
	}

	/// <summary>
	/// Entries of rows that select every column of T's table; an entry already in memory is kept as
	/// it is.
	/// </summary>
	private static List<T> Select<T>(string sql, params object[] args) where T : DataEntry
	{
		var entries = new List<T>();
		foreach (var row in Rows(sql, args))
		{
			int id = Convert.ToInt32(row[KeyColumn]);
			DataEntry entry = DataEntry.FindInstance(typeof(T), id);
			if (entry == null)
			{
				entry = DataEntry.CreateInstance(typeof(T), id);
				Fill(entry, row);
			}
			entries.Add((T)entry);
		}
		return entries;
	}

	private static void Fill(DataEntry entry, Dictionary<string, object> row)
	{
		foreach (var column in ColumnsOf(entry.GetType()))
		{
			object value;
			if (column.Value.CanWrite && row.TryGetValue(column.Key, out value))
			{
				column.Value.SetValue(entry, FromDb(value, column.Value.PropertyType), null);
			}
		}
	}

	private const string KeyColumn = "id";

	private static string TableOf(Type type)
	{
		var table = (DataTableAttribute)Attribute.GetCustomAttribute(type, typeof(DataTableAttribute), true);
		if (table == null)
		{
			throw new DataEntryException(type.Name + " names no data table");
		}
		return table.Name;
	}

	private static List<KeyValuePair<string, PropertyInfo>> ColumnsOf(Type type)
	{
		List<KeyValuePair<string, PropertyInfo>> columns;
		if (!ColumnsByType.TryGetValue(type, out columns))
		{
			columns = new List<KeyValuePair<string, PropertyInfo>>();
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				// Looked up with inherit, so an overridden Id keeps the base's column.
				var column = (DataColumnAttribute)Attribute.GetCustomAttribute(property, typeof(DataColumnAttribute), true);
				if (column != null)
				{
					columns.Add(new KeyValuePair<string, PropertyInfo>(column.Name, property));
				}
			}
			ColumnsByType.Add(type, columns);
		}
		return columns;
	}

	private static object ToDb(object value)
	{
		if (value == null)
		{
			return DBNull.Value;
		}
		var entry = value as DataEntry;
		if (entry != null)
		{
			return entry.Id;
		}
		if (value is DateTime)
		{
			var time = (DateTime)value;
			return time == DateTime.MinValue ? (object)DBNull.Value : time.ToString(DateFormat, CultureInfo.InvariantCulture);
		}
		if (value is bool)
		{
			return (bool)value ? 1 : 0;
		}
		if (value is float)
		{
			// SQLite takes no NaN; it is kept as NULL.
			return float.IsNaN((float)value) ? (object)DBNull.Value : (double)(float)value;
		}
		return value;
	}

	private static object FromDb(object value, Type type)
	{
		if (typeof(DataEntry).IsAssignableFrom(type))
		{
			return value is DBNull ? null : DataEntry.GetInstance(type, Convert.ToInt32(value));
		}
		if (value is DBNull)
		{
			if (type == typeof(float))
			{
				return float.NaN;
			}
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
		if (type == typeof(DateTime))
		{
			return ToDateTime(value);
		}
		if (type == typeof(bool))
		{
			return Convert.ToInt64(value) != 0;
		}
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	private static DateTime ToDateTime(object value)
	{
		return value is DBNull ? DateTime.MinValue : DateTime.ParseExact((string)value, DateFormat, CultureInfo.InvariantCulture);
	}

	#endregion
}
