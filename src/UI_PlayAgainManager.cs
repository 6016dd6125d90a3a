/*
 * Lazily created singleton that wraps the play-again panel and the winner label. It finds both by
 * name through CManagerTrackedGameObjects once, in the constructor, and keeps the references. It
 * forwards visibility, flags and the winner's name to them. Destroy only clears the static
 * instance, so the next access builds a new manager and looks the objects up again.
 */
using UnityEngine;

public class UI_PlayAgainManager
{

	private UI_PlayAgainManager() 
	{
		playAgainScript = CManagerTrackedGameObjects.instance.FindGameObject("Panel_UI_PlayAgain").GetComponent<UI_PlayAgain>();

		// Forces our awake to run even if we are inactive.
		playAgainScript.Awake();

		playAgainScript.gameObject.SetActive(false);

		winnerNameLabel = CManagerTrackedGameObjects.instance.FindGameObject("Label_WinnerName_PG").GetComponent<UILabel>();
	}

	
	#region Singleton
	private static UI_PlayAgainManager _instance = null;
	public static UI_PlayAgainManager instance
	{
		get 
		{
			if(_instance == null)
			{
				_instance = new UI_PlayAgainManager();
			}
			return _instance;
		}
	}
	#endregion
	
	#region Get/Set methods

	public string winnerName
	{
		set { winnerNameLabel.text = value; }
	}
	public bool isActive
	{
		get { return playAgainScript.gameObject.activeInHierarchy; }
	}

	public bool isPlayAgain
	{
		get { return playAgainScript.isPlayAgain; }
	}

	public bool isNewGame
	{
		get { return playAgainScript.isNewGame; }
	}


	#endregion

	public void SetActive(bool active)
	{
		playAgainScript.gameObject.SetActive(active);
	}

	public void Reset()
	{
		playAgainScript.Reset();
	}
	
	// DESTROYER OF BULLS (eyes)
	public void Destroy()
	{
		_instance = null;
	}

	private UI_PlayAgain playAgainScript;
	private UILabel winnerNameLabel;
}
