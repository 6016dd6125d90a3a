using System;
using Data;
using UnityEngine;

/// <summary>
/// Keeps the activity being played (and its open sub-activity) for the signed-in player: opens and
/// closes them in the local database and records each new shot in the open one. It lives on its
/// own object that survives scene loads.
/// </summary>
public class SessionAndActivityManager : MonoBehaviour
{
	private static SessionAndActivityManager _instance;

	private Activity _mainActivity;
	private Activity _subActivity;

	public static SessionAndActivityManager Instance
	{
		get
		{
			if (_instance == null)
			{
				var go = new GameObject("SessionAndActivityManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<SessionAndActivityManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The open sub-activity, else the main activity; null when none is open.
	/// </summary>
	private Activity CurrentActivity
	{
		get { return _subActivity ?? _mainActivity; }
	}

	/// <summary>
	/// Starts a main activity of the current game mode, finishing one still open. Null when no player
	/// is signed in: guests keep no history.
	/// </summary>
	public Activity CreateActivity()
	{
		FinishMainActivity();

		ApplicationDataManager data = ApplicationDataManager.instance;
		if (!data.isUserLoggedIn || data.currentPlayerProfile == null)
		{
			return null;
		}

		Activity activity = NewActivity(null);
		CGameManager.GAME_RULES_TYPE gameType = CGameManager.instance.currentGameType;
		switch (gameType)
		{
			case CGameManager.GAME_RULES_TYPE.Practice:
				activity.TypeId = Activity.PracticeTypeId;
				break;
			case CGameManager.GAME_RULES_TYPE.SkillsAssessment:
				activity.TypeId = Activity.GameImprovementTypeId;
				break;
			default:
				activity.TypeId = Activity.ChallengeTypeId;
				activity.SubTypeId = (int)Activity.GetChallengesSubTypeForGameRulesType(gameType);
				break;
		}
		DatabaseManager.Insert(activity);
		_mainActivity = activity;
		AppLog.Log("Started activity " + activity.Id + " (" + gameType + ")", true);
		return activity;
	}

	/// <summary>
	/// Starts a sub-activity of the main one, of the same type, closing one still open; the caller
	/// sets its sub-type and target. Null when no main activity is open.
	/// </summary>
	public Activity CreateSubActivity()
	{
		CloseSubActivity();
		if (_mainActivity == null)
		{
			return null;
		}

		Activity activity = NewActivity(_mainActivity);
		activity.TypeId = _mainActivity.TypeId;
		DatabaseManager.Insert(activity);
		_subActivity = activity;
		return activity;
	}

	public void CloseSubActivity()
	{
		if (_subActivity == null)
		{
			return;
		}
		_subActivity.EndTime = DateTime.Now;
		DatabaseManager.Update(_subActivity);
		_subActivity = null;
	}

	public void FinishMainActivity()
	{
		CloseSubActivity();
		if (_mainActivity == null)
		{
			return;
		}
		_mainActivity.EndTime = DateTime.Now;
		DatabaseManager.Update(_mainActivity);
		AppLog.Log("Finished activity " + _mainActivity.Id, true);
		_mainActivity = null;
	}

	/// <summary>
	/// Ends the open activities and marks them deleted, for a game given up before its end.
	/// </summary>
	public void CloseAndDeleteCurrentActivities()
	{
		foreach (Activity activity in new[] { _subActivity, _mainActivity })
		{
			if (activity == null) continue;
			activity.EndTime = DateTime.Now;
			activity.IsDeleted = true;
			DatabaseManager.Update(activity);
		}
		_subActivity = null;
		_mainActivity = null;
	}

	/// <summary>
	/// Records a new shot in the open activity and gives the flight the shot's id (esnShotId). Null
	/// when no activity is open.
	/// </summary>
	public Shot AddShot(TFlightData flight)
	{
		Activity activity = CurrentActivity;
		if (activity == null)
		{
			return null;
		}

		Shot shot = DataEntry.GetInstance<Shot>(DatabaseManager.GenerateLocalId());
		shot.SetFlightData(flight);
		shot.Activity = activity;
		shot.IsDirty = true;
		DatabaseManager.Insert(shot);
		flight.esnShotId = shot.Id;
		return shot;
	}

	public Shot GetLastShotFromCurrentActivity()
	{
		Activity activity = CurrentActivity;
		if (activity == null)
		{
			return null;
		}
		Shot[] shots = activity.Shots;
		return shots.Length == 0 ? null : shots[shots.Length - 1];
	}

	private static Activity NewActivity(Activity parent)
	{
		ApplicationDataManager data = ApplicationDataManager.instance;
		Activity activity = DataEntry.GetInstance<Activity>(DatabaseManager.GenerateLocalId());
		activity.ParentActivity = parent;
		if (parent != null)
		{
			activity.CustomerId = parent.CustomerId;
			activity.Esn = parent.Esn;
		}
		else
		{
			activity.CustomerId = data.currentPlayerProfile.customerID;
			activity.Esn = string.IsNullOrEmpty(data.ESN) ? data.PreviousESN : data.ESN;
		}
		activity.StartTime = DateTime.Now;
		activity.IsDirty = true;
		return activity;
	}
}
