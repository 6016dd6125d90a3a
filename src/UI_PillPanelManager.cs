using UnityEngine;

public class UI_PillPanelManager : MonoBehaviour 
{
	public UILabel yardsScore; // this needs to be set to the label representing the number of yards, used for closest to pin an d long drive
	public UILabel feetAndInchesScore; // this needs to be set to the label representing the number of feet and inches, only used for closest to pin
	public UILabel yardsLabel;
	public UILabel toPin; // in h2h, the label representing remaining distance to
	public UISprite bgBlack; // black sprite background in h2h
	public UISprite bgBlue; // blue sprite background in h2h
	public UISprite barDivider; // the divider bar, only used for closest to pin
	
	/// <summary>
	/// Saved in Awake so DoShotClosestToPin can return the label after moving it.
	/// </summary>
	Vector3 toPinLabelOriginalLocation;

	CGameManager.GAME_RULES_TYPE rulesType;
	
	/// <summary>
	/// Awake leaves the panel in its pre-shot look: black background, yards and divider shown, feet
	/// and inches hidden.
	/// </summary>
	void Awake()
	{
		bgBlue.gameObject.SetActive(false);
		bgBlack.gameObject.SetActive(true);
		
		toPinLabelOriginalLocation = toPin.transform.localPosition;
		
		// set this so everything is on
		bgBlack.gameObject.SetActive(true);
		bgBlue.gameObject.SetActive(false);
		barDivider.gameObject.SetActive(true);
		
		yardsScore.gameObject.SetActive(true);
		yardsLabel.gameObject.SetActive(true);
		toPin.gameObject.SetActive(true);
		feetAndInchesScore.gameObject.SetActive(false);
	}
	
	public void SetUp(CGameManager.GAME_RULES_TYPE whichGameType)
	{
		// Only LongDrive changes layout here; any other type keeps the Awake state.
		rulesType = whichGameType;
		
		// if we are sending a long drive, we need to change some stuff
		switch(rulesType)
		{
			case CGameManager.GAME_RULES_TYPE.LongDrive:
				// Centres the yards label vertically because the to-pin label is hidden in this
				// mode.
				yardsLabel.transform.localPosition = new Vector3(yardsLabel.transform.localPosition.x, 0.0f, 0.0f);
				toPin.gameObject.SetActive(false);
				break;
		}
	}
	
	public void DoPreShot()
	{
		// if this is a h2h game, turn on the black and turn off the teal
		if (rulesType == CGameManager.GAME_RULES_TYPE.ClosestToPin)
		{
			DoShotClosestToPin(true);
			return;
		}
		
		bgBlack.gameObject.SetActive(true);
		bgBlue.gameObject.SetActive(false);
	}
	
	public void DoPostShot()
	{
		// if this is a h2h game, turn off the black and turn on the teal
		if (rulesType == CGameManager.GAME_RULES_TYPE.ClosestToPin)
		{
			DoShotClosestToPin(false);
			return;
		}
		
		bgBlack.gameObject.SetActive(false);
		bgBlue.gameObject.SetActive(true);
	}
	
	public void UpdateDistanceYards(int yards)
	{
		yardsScore.text = yards + string.Empty;
	}
	
	public void UpdateDistanceFeet(int inches)
	{
		// Integer division: 40 inches gives 3 feet and 4 inches, shown as 3'4". Negative input
		// gives negative parts.
		int feet = inches/12;
		int remainingInches = inches - (feet * 12);
		
		feetAndInchesScore.text = string.Empty + feet + '\'' + remainingInches + '\"';
	}
	
	public void Display(bool display)
	{
		gameObject.SetActive(display);
	}
	
	void DoShotClosestToPin(bool isPreShot)
	{
		if (isPreShot)
		{
			// put the to pin back into position
			toPin.transform.localPosition = toPinLabelOriginalLocation;
		}
		else
		{
			// put the to pin below the distance, so the ball distance can be greater in size
			toPin.transform.localPosition = new Vector3(0.0f, feetAndInchesScore.transform.localPosition.y - (feetAndInchesScore.fontSize / 2) - (toPin.fontSize/2), 0.0f);
		}
		
		// turn on teal or toggle the background color
		bgBlue.gameObject.SetActive(!isPreShot);
		// After the shot, only feet and inches and the moved to-pin label remain; yards and
		// divider hide.
		feetAndInchesScore.gameObject.SetActive(!isPreShot);
		
		// turn on black
		bgBlack.gameObject.SetActive(isPreShot);
		
		yardsLabel.gameObject.SetActive(isPreShot);
		yardsScore.gameObject.SetActive(isPreShot);
		barDivider.gameObject.SetActive(isPreShot);
	}
}
