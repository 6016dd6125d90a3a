/*
 * Singleton panel that records the end-of-game choice, play again or new game, as two flags that
 * are never both set. While enabled it hides every object in toggleObjects and shows them again on
 * disable. Awake registers the instance and hides the panel.
 */
using UnityEngine;

public class UI_PlayAgain : MonoBehaviour 
{
	//ivar's
	public GameObject[] toggleObjects;
	private bool _playAgain;
	private bool _newGame;


	////////////////////////////////
	///  MonoBehavior calls //////
	/////////////////////////////////

	private static UI_PlayAgain _instance = null;
	public static UI_PlayAgain instance
	{
		get { return _instance; }
	}
	

	public bool isPlayAgain
	{
		get { return _playAgain; }
	}
	public bool isNewGame
	{
		get { return _newGame; }
	}

	private void OnEnable()
	{
		foreach (GameObject o in toggleObjects) {
			o.SetActive(false);		
		}
	}

	private void OnDisable()
	{
		foreach (GameObject o in toggleObjects) {
			o.SetActive(true);
		}
	}

	public void  Awake()
	{
		_instance = this;
		transform.gameObject.SetActive(false);
	}


	public void PlayAgain()
	{
		_playAgain = true;
		_newGame = false;
	}
	
	public void NewGame()
	{
		_newGame = true;
		_playAgain = false;

	}

	// To be called when transitioning back to game.
	public void Reset()
	{
		// Clears both flags so an old choice is not read the next time the panel is shown.
		_playAgain = false;
		_newGame = false;
	}
}
