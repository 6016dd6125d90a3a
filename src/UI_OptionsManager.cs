using UnityEngine;

/// <summary>
/// Plain C# singleton built on first access; it finds the options panel and runs its initial setup
/// once.
/// </summary>
public class UI_OptionsManager
{
	////////////////////////////////
	///  Public access methods //////
	/////////////////////////////////

	#region Setup methods
// Singleton access: UI_OptionsManager.instance.
	private UI_OptionsManager() 
	{
		// Throws on the next line if the tracked object is missing or has no UI_Options.
		uiOptionsObject = CManagerTrackedGameObjects.instance.FindGameObject("Panel_UI_ChallengeSettings");

		// This only works if our object is hooked up in the initial scene.
		// It should be now, but we need to verify that it will stay hooked up for all scenes.
		// We probably don't need to do this for every option pane (when we have multiple menus.)
		// Like, only attach this to the root most options panel, or the game settings options panel, and find it once.
		uiOptionsObject.GetComponent<UI_Options>().InitialSetUp();

	}

	// DESTROYER OF BULLS (eyes)
	public void Destroy()
	{
		// Only drops the reference; the next access builds a new manager and runs InitialSetUp
		// again.
		_instance = null;
	}

	private GameObject uiOptionsObject;
	#endregion

	////////////////////////////
	/// Singleton Specific Code ////
	////////////////////////////
	#region Singleton
	private static UI_OptionsManager _instance = null;
	public static UI_OptionsManager instance
	{
		get 
		{
			if(_instance == null)
			{
				_instance = new UI_OptionsManager();
			}
			return _instance;
		}
	}	
	#endregion

	// Just exposes the active nature of our options menu.
	public void SetActive(bool active)
	{
		uiOptionsObject.SetActive(active);
	}

	#region Get/Set methods
	public bool isReadyForGameStart
	{
		// These forward to the UI_Options singleton and throw if it has not woken up yet.
		get { return UI_Options.instance.isReadyForGameStart; }
	}
	
	public int playersPlaying
	{
		get { return UI_Options.instance.playersPlaying; }
	}

	public bool shutDownRequested
	{
		get { return UI_Options.instance.shutDownRequested; }
	}

	public int YardsToPin
	{
		get { return UI_Options.instance.GetYardsToPin(); }
	}

	public int NumberOfTurns
	{
		get { return UI_Options.instance.GetNumberOfRounds(); }
	}

	public GameTypeTarget.TARGET_DIFFICULTY DifficultyTarget
	{
		get { return UI_Options.instance.GetDifficultyTarget(); }
	}

	public GameTypeLongDrive.LONGDRIVE_DIFFICULTY DifficultyLongDrive
	{
		get { return UI_Options.instance.GetDifficultyLongDrive(); }
	}
	#endregion
}
