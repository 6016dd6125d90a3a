/*
 * Holds the chosen game rules across scene loads as a single persistent instance, which starts at
 * None. Button handlers call the setters, and later code reads gameSelected through instance. Any
 * copy that a reloaded scene creates destroys itself in Awake or in a later Update.
 */
using UnityEngine;

public class CGameSelectManager :MonoBehaviour
{

	CGameSelectManager()
	{
		_gameSelected = CGameManager.GAME_RULES_TYPE.None;
	}

	static CGameSelectManager _instance = null;
	public static CGameSelectManager instance {	get { return _instance; } }

	CGameManager.GAME_RULES_TYPE _gameSelected;
	public CGameManager.GAME_RULES_TYPE gameSelected { get {return _gameSelected; } }

    public static bool ChallengePanelValue = false;

    void Awake()
	{
		if (_instance != null && CheckDuplicates())
			return;

		_instance = this;

		// A root's parent is null, so this detaches the object to the scene root before
		// DontDestroyOnLoad is applied.
		transform.parent = transform.root.parent;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		CheckDuplicates ();
	}

	public void SetGameModePractice()
	{
		_gameSelected = CGameManager.GAME_RULES_TYPE.Practice;
	}

	public void SetGameModeClosestToPin()
	{
		_gameSelected = CGameManager.GAME_RULES_TYPE.ClosestToPin;
	}
	public void SetGameModeTarget()
	{
		_gameSelected = CGameManager.GAME_RULES_TYPE.Bullseye;
	}
	public void SetGameModeLongDrive()
	{
		_gameSelected = CGameManager.GAME_RULES_TYPE.LongDrive;
	}
    public void SetModeSkillsAssessment()
    {
        _gameSelected = CGameManager.GAME_RULES_TYPE.SkillsAssessment;
    }


    bool CheckDuplicates()
	{
		// Only a copy that is not the registered instance is destroyed; the instance itself
		// returns false.
		if (instance != null && instance.gameObject != gameObject)
		{
			Destroy(gameObject);
			return true;
		}
		return false;
	}
}
