/*
 * Unity component for a game setup screen that turns toggles and a distance slider into a round
 * count, a difficulty and a distance. It then passes these to UI_Options to start target practice,
 * long drive or closest-to-pin. Start resets the slider and selects easy, and the public toggle,
 * slider and difficulty methods update the private state that the Start methods read.
 */
using UnityEngine;

public class SettingsButtons : MonoBehaviour {
	public UIToggle toggleSlider;
	public GameObject toggleSliderCheckMark;
	public UILabel leftToggleLabel;
	public UILabel rightToggleLabel;
	public float toggleLeftPosition;
	public float toggleRightPosition;

	public UISlider distanceSlider;
	/// <summary>
	/// Distance range that the slider's 0–1 value maps onto; the default is 10 to 300.
	/// </summary>
	public Vector2 minMaxDistance = new Vector2(10, 300);
	public UILabel distanceSliderLabel;
	public float distanceSliderStartValue = .5f;

	public UIToggle EasyToggle;
	public UIToggle MedToggle;
	public UIToggle HardToggle;
	
	/// <summary>
	/// Holds a CGameManager.DifficultyLevel cast to int; it stays 0 when no setter has matched, and
	/// target practice and long drive then pass 1.
	/// </summary>
	private int difficulty;
	/// <summary>
	/// Used as is when toggleSlider is unassigned; otherwise the toggle being on gives 3 rounds and
	/// off gives 6.
	/// </summary>
	private int numRounds = 3;
	private Color etrGreen = new Color(0.56f, 0.77f, 0f);
	private Color etrLightGray = new Color(0.39f, 0.39f, 0.39f);
	
	void Start () {
		if(distanceSlider != null)
		{
			distanceSlider.value = distanceSliderStartValue;
		}
		SetupToggles();
	}

	//all toogles default to off except for easy. This sets up the initial state
	void SetupToggles()
	{
		if(EasyToggle != null)
		{
			EasyToggle.value = true;
			SetDifficultyToEasy();
		}
		
		if(MedToggle != null)
		{
			MedToggle.value = false;
		}

		if(HardToggle != null)
		{
			HardToggle.value = false;
		}
	}

	/// <summary>
	/// Moves the check mark to the left x when the toggle is on and to the right x when it is off,
	/// keeping its y and z, and colors the matching side's label green and the other gray.
	/// </summary>
	public void MoveToggle()
	{
		if(toggleSlider != null)
		{
			if(toggleSlider.value == true)
			{
				toggleSliderCheckMark.transform.localPosition = new Vector3(toggleLeftPosition, toggleSliderCheckMark.transform.localPosition.y, toggleSliderCheckMark.transform.localPosition.z);
				if(leftToggleLabel!=null && rightToggleLabel!=null) {
					leftToggleLabel.color = etrGreen;
					rightToggleLabel.color = etrLightGray;
				}
			}
			else 
			{
				toggleSliderCheckMark.transform.localPosition = new Vector3(toggleRightPosition, toggleSliderCheckMark.transform.localPosition.y, toggleSliderCheckMark.transform.localPosition.z);
				if(leftToggleLabel!=null && rightToggleLabel!=null) {
					leftToggleLabel.color = etrLightGray;
					rightToggleLabel.color = etrGreen;
				}
			}
		}
	}

	public void UpdateSlider()
	{
		if(distanceSliderLabel != null && distanceSlider != null)
		{
			distanceSliderLabel.text = distanceFromSliderPosition.ToString();
		}
	}
	
	/// <summary>
	/// Steps by one unit of distance rather than of slider value; the clamping in
	/// setSliderPositionToDistance stops it at the range ends.
	/// </summary>
	public void IncrementSlider()
	{
		setSliderPositionToDistance(distanceFromSliderPosition+1);
	}
	
	public void DecrementSlider()
	{
		setSliderPositionToDistance(distanceFromSliderPosition-1);
	}

	/// <summary>
	/// Maps the slider value to a whole distance: with range 10–300 and value 0.5, 290 × 0.5 + 10 =
	/// 155.
	/// </summary>
	private int distanceFromSliderPosition
	{
		get { 
			return Mathf.RoundToInt((minMaxDistance.y-minMaxDistance.x) * distanceSlider.value + minMaxDistance.x); 
		}
	}
	
	//sets the slider position in the range [0,1] to whatever number (in terms of distance) you input
	//note that the distance will be clamped within [minMaxDistance.x, minMaxDistance.y]
	private void setSliderPositionToDistance(float distance)
	{
		//clamp to bounds
		if(distance < minMaxDistance.x) {
			distance = minMaxDistance.x;
		}
		// After clamping, the value is the inverse of distanceFromSliderPosition: distance 155 in
		// range 10–300 gives (155 − 10) / 290 = 0.5.
		if(distance > minMaxDistance.y) {
			distance = minMaxDistance.y;
		}
		//set distance
		distanceSlider.value = (distance-minMaxDistance.x)/(minMaxDistance.y-minMaxDistance.x);
	}
	
	/// <summary>
	/// Each setter acts only while its own toggle is on, so a toggle switching off leaves the
	/// previous difficulty in place.
	/// </summary>
	public void SetDifficultyToEasy()
	{
		if(EasyToggle.value == true)
		{
			difficulty = (int)CGameManager.DifficultyLevel.Easy;
		}
	}

	public void SetDifficultyToEMedium()
	{
		if(MedToggle.value == true)
		{
			difficulty = (int)CGameManager.DifficultyLevel.Medium;
		}
	}

	public void SetDifficultyToHard()
	{
		if(HardToggle.value == true)
		{
			difficulty = (int)CGameManager.DifficultyLevel.Hard;
		}
	}

	


	/// <summary>
	/// Updates handedness first, then starts with the rounds, the difficulty and the slider's
	/// current distance.
	/// </summary>
	public void StartTarget()
	{
		if(toggleSlider != null)
		{
			if(toggleSlider.value == true)
			{
				numRounds = 3;
			}
			else
			{
				numRounds = 6;
			}
		}

		if(difficulty == 0)
		{
			difficulty = 1;
		}

		PauseSettings.instance.UpdateHandnessValue();
		UI_Options.instance.SetUpTargetPractice(numRounds, difficulty, distanceFromSliderPosition);
	}

	
	public void StartLongDrive()
	{
		if(toggleSlider != null)
		{
			if(toggleSlider.value == true)
			{
				numRounds = 3;
			}
			else
			{
				numRounds = 6;
			}
		}

		if(difficulty == 0)
		{
			difficulty = 1;
		}

		PauseSettings.instance.UpdateHandnessValue();
		UI_Options.instance.SetUpLongDrive(numRounds, difficulty);
	}

	/// <summary>
	/// Closest-to-pin passes only rounds and distance, so difficulty is neither defaulted nor sent.
	/// </summary>
	public void StartClosestToPin()
	{
		if(toggleSlider != null)
		{
			if(toggleSlider.value == true)
			{
				numRounds = 3;
			}
			else
			{
				numRounds = 6;
			}
		}

		PauseSettings.instance.UpdateHandnessValue();
		UI_Options.instance.SetUpClosestToPin(numRounds, distanceFromSliderPosition);
	}
}
