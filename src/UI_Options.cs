using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Menu state for one game: player mode, player count, handedness and challenge settings. Only the
/// first instance is kept; later copies destroy themselves.
/// </summary>
public class UI_Options : MonoBehaviour
{
	#region ClassMemberVariables

	public enum PLAYER_SELECT
	{
		ROOT,		// Just to have the first thing be zero. No practical use outside of that.
		SINGLE_PLAYER,
		MULTIPLAYER
	}

	private PLAYER_SELECT playerSelect;

	// These two lists record where we are in our building menu pane.
	private List<GameObject> panelListSP;
	private List<GameObject> panelListMP;
	/// <summary>
	/// Index into whichever panel list matches playerSelect; both lists share it, so it is reset
	/// only by ClearPanelList.
	/// </summary>
	private int panelListIterator;			// We have a seperate list of menu items for single player vs Multiplayer. (Multiplayer is naturally then also used for 1 player now)

	private int yardsToPin = 150;
	/// <summary>
	/// Set from the settings panels; also used as the shot count shown in the tutorial text.
	/// </summary>
	private int numberOfRounds = 3;		// Default number of rounds is 3. Numbers can be 1, 2 or 3.
	private GameTypeLongDrive.LONGDRIVE_DIFFICULTY longDriveDifficulty = GameTypeLongDrive.LONGDRIVE_DIFFICULTY.EASY;

	// MultiPlayer Menu Stuff
	public GameObject playerSelectPanel;
	public GameObject numPlayersPanel;
	public GameObject handnessPanel;
	public GameObject closestToPinSetting;
	public GameObject longDriveSettings;
	public GameObject targetPracticeSettings;
	public GameObject closestToPinSettingMulti;
	public GameObject longDriveSettingsMulti;
	public GameObject targetPracticeSettingsMulti;
	//Header Stuff
	public GameObject closestToPinHeader;
	public GameObject longDriveHeader;
	public GameObject targetPracticeHeader;
	public Toggle[] handednessToggles;
	public Toggle closestToPinHandnessToggle;
	public Toggle longDriveHandnessToggle;
	public Toggle targetPracticeHandnessToggle;
	public GameObject Anchors;

	// Tutorial pop up ref
	public TutorialPopUp tutorial;

	// When Player & Gameplay settings are made, "startGame" will be true.
	private bool startGame;
	private GameTypeTarget.TARGET_DIFFICULTY targetDifficulty;

	// UI options.
	// Default is single player
	// Player is restricted to six. It's a workable game. This is editable.
	private enum PLAYERNUMS
	{
		ZERO,
		ONE,
		TWO,
		THREE,
		FOUR,
		FIVE,
		SIX,
	}

	private int _playersPlaying = 0;
	private IList<bool> _playerHandedness;

	private bool _shutDownRequested;
	#endregion

	//////////////////////////
	// MonoBehavior Methods //
	//////////////////////////	

	#region MonoBehavior Methods
	private static UI_Options _instance = null;
	public static UI_Options instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		// A second copy returns here before touching _instance or the handedness list, so the
		// first instance keeps its state.
		if (_instance != null && CheckDuplicates())
		{
			return;
		}

		_instance = this;

		_playerHandedness = new List<bool>();

		// Just to make sure the handedness list is filled with enough slots.
		for (int i = 0; i < (int)PLAYERNUMS.SIX; i++) {
			_playerHandedness.Add(false);
		}
	}

	// This is just here to to destroy clones when changing scenes.
	private void Update()
	{
		CheckDuplicates();
	}

	private bool CheckDuplicates()
	{
		// Compares GameObjects rather than components, so the instance's own object is never
		// destroyed by this check.
		if (instance != null && instance.gameObject != gameObject)
		{
			GameObject.Destroy(gameObject);
			return true;
		}
		return false;
	}

	#endregion

	#region Get/Set Methods
	// Getters
	public void InitialSetUp() {
		// Only one header is enabled; Practice enables none and instead fixes the player count at
		// one.
		switch (CGameManager.instance.currentGameType) {
		case CGameManager.GAME_RULES_TYPE.Practice:
			SetUpPracticeMode();
			break;
		case CGameManager.GAME_RULES_TYPE.Bullseye:
			targetPracticeHeader.gameObject.SetActive(true);
			break;
		case CGameManager.GAME_RULES_TYPE.ClosestToPin:
			closestToPinHeader.gameObject.SetActive(true);
			break;
		case CGameManager.GAME_RULES_TYPE.LongDrive:
			longDriveHeader.gameObject.SetActive(true);
			break;
		}

		// SetUpPanelList appends without clearing, so calling InitialSetUp twice would add the
		// panels again.
		SetUpPanelList();
	}

	private void StartGame()
	{
		// The 5 second Wait coroutine calls this; with no players the game never reports ready.
		if (_playersPlaying > 0)
		{
			startGame = true;
		}
	}

	public bool isReadyForGameStart
	{
		get { return startGame; }
	}

	public int playersPlaying
	{
		get { return _playersPlaying; }
	}

	public GameTypeLongDrive.LONGDRIVE_DIFFICULTY GetDifficultyLongDrive()
	{
		return longDriveDifficulty;
	}

	public GameTypeTarget.TARGET_DIFFICULTY GetDifficultyTarget()
	{
		return targetDifficulty;
	}

	public int GetYardsToPin()
	{
		return yardsToPin;
	}

	//this may not get used but is for closestToPin
	public int GetNumberOfRounds()
	{
		return numberOfRounds;
	}

	public bool IsSinglePlayerGame()
	{
		return playerSelect == PLAYER_SELECT.SINGLE_PLAYER;
	}

	public bool shutDownRequested
	{
		get { return _shutDownRequested; }
	}
	#endregion

	private void SetUpPracticeMode()
	{
		_playersPlaying = 1;
	}

	public void SelectTwoPlayerGame()
	{
		_playersPlaying = 2;
	}

	public void SelectThreePlayerGame()
	{
		_playersPlaying = 3;
	}

	public void SelectFourPlayerGame()
	{
		_playersPlaying = 4;
	}

	public void SelectFivePlayerGame()
	{
		_playersPlaying = 5;
	}

	public void SelectSixPlayerGame()
	{
		_playersPlaying = 6;
	}
	
	// Called after the number of players changes
	// so the handedness is updated.
	private void UpdatePlayerHandednessArray() 
	{
		// Update this so the first player handedness is from the ApplicationData.
		if (ApplicationDataManager.instance != null) 
		{
			_playerHandedness[0] = ApplicationDataManager.instance.GetPlayerHandednessIsLefty();
		}

		// Iterate through the other toggles and set them too.
		for (int i = 0; i < handednessToggles.Length; i++)
		{
			if (handednessToggles[i].ToggleState == Toggle.STATE.LEFT) {
				// Toggles beyond the six list slots are skipped instead of throwing.
				if (i < _playerHandedness.Count) // This is an atempt to fix second handedness toggle not working
					_playerHandedness[i] = true;
			}
			else if (i > 0 && i < _playerHandedness.Count)
			{
				// A player set back to right-handed; the first player's slot keeps the profile's hand.
				_playerHandedness[i] = false;
			}

		}

		SetSinglePlayerHandToggle();
	}

	/// <summary>
	/// Player is 1-based: 1 maps to slot 0 and 6 to slot 5; 0 or above 6 logs and returns false.
	/// </summary>
	public bool GetPlayerHandedness(int player)
	{
		// Player's count from 1, but the array counts from 0. 
		if (player == (int)PLAYERNUMS.ZERO || player > (int)PLAYERNUMS.SIX) {
			Debug.LogError ("UI_Options.GetPlayerHandedness, value out of bounds. returning false: " + player);
			return false;
		}

		return _playerHandedness[player-1];
	}

	private void SetSinglePlayerHandToggle() 
	{
		// The three single player toggles mirror the profile's handedness only when a profile is
		// loaded.
		if (ApplicationDataManager.instance != null && ApplicationDataManager.instance.currentPlayerProfile !=null)
		{
			if (ApplicationDataManager.instance.GetPlayerHandednessIsLefty())
			{
				closestToPinHandnessToggle.SetState(Toggle.STATE.LEFT);
				longDriveHandnessToggle.SetState(Toggle.STATE.LEFT);
				targetPracticeHandnessToggle.SetState(Toggle.STATE.LEFT);
			}
			else
			{
				closestToPinHandnessToggle.SetState(Toggle.STATE.RIGHT);
				longDriveHandnessToggle.SetState(Toggle.STATE.RIGHT);
				targetPracticeHandnessToggle.SetState(Toggle.STATE.RIGHT);
			}
		}
	}

	public void ExitSession()
	{
		
		if (CGameManager.instance != null)
		{
			CGameManager.instance.RequestShutdown(false);
		}
	}

	//Read from the panel inputs from MP
	//Only Target Practice uses this form
	public void SetUpTargetPractice(int numRounds, int difficulty, int ydsToPin)
	{
		numberOfRounds = numRounds;
		yardsToPin = ydsToPin;

		switch (difficulty)
		{
		case 1:
			targetDifficulty = GameTypeTarget.TARGET_DIFFICULTY.EASY;
			break;
		case 2:
			targetDifficulty = GameTypeTarget.TARGET_DIFFICULTY.MEDIUM;
			break;
		case 3:
			targetDifficulty = GameTypeTarget.TARGET_DIFFICULTY.HARD;
			break;
		}
		tutorial.PopUpTutorial(
			"WELCOME TO TARGET PRACTICE",
			"You will have " + numRounds + " shots to score the highest score!"
         );
		// Hides the menu while the tutorial shows; the game starts after the 5 second Wait.
		Anchors.SetActive (false);
		// Started by name so it can be stopped by name with StopCoroutine.
		StartCoroutine("Wait");
	}
	public void SetUpLongDrive(int numRounds, int difficulty)
	{
		numberOfRounds = numRounds;
		switch (difficulty)
		{
		case 1:
			longDriveDifficulty = GameTypeLongDrive.LONGDRIVE_DIFFICULTY.EASY;
			break;
		case 2:
			longDriveDifficulty = GameTypeLongDrive.LONGDRIVE_DIFFICULTY.MEDIUM;
			break;
		case 3:
			longDriveDifficulty = GameTypeLongDrive.LONGDRIVE_DIFFICULTY.HARD;
			break;
		}
		tutorial.PopUpTutorial(
			"WELCOME TO LONGEST DRIVE", 
			" You will have " + numRounds + " shots. Try to beat your longest drive!"
		);
		Anchors.SetActive (false);
		StartCoroutine("Wait");
	}
	public void SetUpClosestToPin(int numRounds, int ydsToPin)
	{
		numberOfRounds = numRounds;
		yardsToPin = ydsToPin;
		tutorial.PopUpTutorial
			("WELCOME TO CLOSEST TO PIN", 
				"You will have " + numRounds + " shots to reach the pin. The shot that's the closest will be your best score!"
		);
		Anchors.SetActive (false);
		StartCoroutine("Wait");
	}

	//This will be used for settings in Multiplayer
	public void SettingsToToggles()
	{
		handnessPanel.SetActive(true);
		closestToPinSettingMulti.SetActive(false);
		targetPracticeSettingsMulti.SetActive(false);
		longDriveSettingsMulti.SetActive(false);
	}

	IEnumerator Wait()
	{
		yield return new WaitForSeconds(5.0f);
		StartGame();
	}
	//Called by UI managers to tell if they should be updating UI onTurnComplete
	public bool IsTotorialActive()
	{
		return tutorial.isActive();
	}
	//Called by UI managers to tell if tutorial should be off during game
	public void TurnOffTutorial()
	{
		tutorial.TurnOffPopUp();
	}
	//Called by UI managers to tell if tutorial should be off during game
	public void FadeOutTutorial()
	{
		tutorial.FadeOutPanel();
	}

	/////////////////////////////////////////
	// Menu strings for single player mode //
	/////////////////////////////////////////
	#region Button Fuctions
	public void DoSPGameOptions()
	{
		// Single player is our root.
		playerSelect = PLAYER_SELECT.SINGLE_PLAYER;

		// Set before the handedness update, which reads only the first player's setting.
		_playersPlaying = 1;		// This is a single player option. Only one player playing.

		// Since we set the number of players, we now update the handedness
		// Which is only valid for our very first player.
		UpdatePlayerHandednessArray();

		// A button of sorts, set this here.
		NextPage();
	}

	public void DoMPGameOptions()
	{
		// Multiplayer is our branch.
		playerSelect = PLAYER_SELECT.MULTIPLAYER;

		NextPage();
	}

	/////////////////////////
	// Page navitation     //
	/////////////////////////
	public void NextPage()
	{
		switch (playerSelect) {
		case PLAYER_SELECT.SINGLE_PLAYER:
			MoveToNextPanel(panelListSP);
			break;
		case PLAYER_SELECT.MULTIPLAYER:
			// Returns false to keep the player on the current panel, for example when fewer than
			// two players are picked.
			if (NextPanelSpecialHandlingMP()) {
				MoveToNextPanel(panelListMP);
			}
			break;
		}
	}

	// Back to the last page.
	public void PreviousPage()
	{
		switch (playerSelect) {
		case PLAYER_SELECT.SINGLE_PLAYER:
			MoveToPreviousPanel(panelListSP);
			break;
		case PLAYER_SELECT.MULTIPLAYER:
			MoveToPreviousPanel(panelListMP);
			break;
		}
	}

	/// <summary>
	/// Clamps at the last panel, so extra Next presses leave the final panel active.
	/// </summary>
	private void MoveToNextPanel(IList<GameObject> list) {
		// Handle our menu navigation.
		// We don't need to check for error conditions here as those were done in the setup.
		
		// Disable the current panel.
		list[panelListIterator].SetActive(false);
		
		// Move the iterator to the right.
		panelListIterator++;
		
		// Check if we've hit the end of our list.
		if (panelListIterator >= list.Count) {
			panelListIterator = list.Count-1;
		}
		
		// Enable ourselves.
		list[panelListIterator].SetActive(true);
		
		return;
	}

	/// <summary>
	/// Clamps at the first panel, so extra Back presses leave panel 0 active.
	/// </summary>
	private void MoveToPreviousPanel(IList<GameObject> list) {
		// We don't need to check for error conditions here as those were done in the setup.
		
		// Disable the current panel.
		list[panelListIterator].SetActive(false);
		
		// Move the iterator to the left.
		panelListIterator--;
		
		// Check if we've hit the end of our list.
		if (panelListIterator < 0) {
			
			panelListIterator = 0;
		}
		
		// Enable ourselves.
		list[panelListIterator].SetActive(true);
		
		return;
	}

	// This is so that we can do special handling / error checking before actually moving to the next panel.
	private bool NextPanelSpecialHandlingMP()
	{
		// Special Handling for big player select buttons.
		if (panelListMP[panelListIterator].name == numPlayersPanel.name) {
			// Set this so we can add in the appropriate numbers of toggles.
			_playersPlaying = numPlayersPanel.GetComponent<NumPlayerSelect>().playersSelected;

			// Check to make sure we aren't in a single player mode already.
			if (_playersPlaying >= (int)PLAYERNUMS.TWO) {

				// This might be better done in the animator. Or it may not work if moving more than one page at once.
				// We'll need to test this. Additionally, if this doesn't work, we'll have to set up each toggle here one by one.
				// That might actually be best, because we can then check for errors and do what we need to do with them.
				// Either way, this might need to be switched over someday.
				foreach (Toggle t in handednessToggles) {
					// All toggles are hidden first, then the first _playersPlaying are shown;
					// handednessToggles needs at least that many entries.
					t.gameObject.SetActive(false);
				}
				
				// Enable the number we need.
				
				for (int i = 0; i < _playersPlaying; i++)
				{
					handednessToggles[i].gameObject.SetActive(true);
				}
			}	// End if singlePlayerCheck
			else 
			{
				// More than one player has to be playing in multiplayer mode.
				return false;
			}

		}	// End if this is the player count panel.
		// Special Handling for handedness
		else if (panelListMP[panelListIterator].name == handnessPanel.name) {	
			UpdatePlayerHandednessArray();
		}
		
		// Any special handling would go here before we return.
		return true;
	}

	#endregion

	/////////////////////////////////
	// Menu strings for multiplayer//
	/////////////////////////////////

	private void ClearPanelList()
	{
		if (panelListMP != null) 
		{
			panelListMP.Clear();
		}
		
		if (panelListSP != null)
		{
			panelListSP.Clear();
		}

		panelListIterator = 0;
	}

	/// <summary>
	/// Single player list: player select then game settings. Multiplayer adds player count and
	/// handedness between them.
	/// </summary>
	private void SetUpPanelList()
	{
		if (panelListSP == null) 
		{
			panelListSP = new List<GameObject>();
		}

		if (panelListMP == null)
		{
			panelListMP = new List<GameObject>();
		}

		panelListSP.Add (playerSelectPanel);

		panelListMP.Add (playerSelectPanel);
		panelListMP.Add (numPlayersPanel);
		panelListMP.Add (handnessPanel);
		

		// Now we add our game type panel to both lists.

		switch (CGameManager.instance.currentGameType) {
			case CGameManager.GAME_RULES_TYPE.ClosestToPin:
				panelListSP.Add(closestToPinSetting);
				panelListMP.Add(closestToPinSettingMulti);
				break;
			case CGameManager.GAME_RULES_TYPE.LongDrive	:
				panelListSP.Add(longDriveSettings);
				panelListMP.Add(longDriveSettingsMulti);
				break;
			case CGameManager.GAME_RULES_TYPE.Bullseye:
				panelListSP.Add(targetPracticeSettings);
				panelListMP.Add(targetPracticeSettingsMulti);
				break;
		}
	}

	public void Reset()
	{
		Debug.Log("Reset UI_Options: " + gameObject.name);
		CGameManager.instance.RequestShutdown(true);
	}
}
