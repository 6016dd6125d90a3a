/*
 * Shows the current target's distance in yards and a shot counter such as "SHOT 2 OF 5". Owners
 * set the replay and delete click handlers through write-only properties, and ShowButtons shows or
 * hides both buttons together.
 */
using UnityEngine;

public class SkillsAssessmentTargetInfoView : MonoBehaviour
{
	[SerializeField]
	private UILabel _targetDistanceLine;
	[SerializeField]
	private UILabel _shotNumberLine;

	[SerializeField]
	private UIEventListener _replayButton;
	[SerializeField]
	private UIEventListener _deleteButton;

	public UIEventListener.VoidDelegate OnReplayButtonClick
	{
		// Assignment replaces any earlier handler rather than adding one.
		set { _replayButton.onClick = value; }
	}

	public UIEventListener.VoidDelegate OnDeleteButtonClick
	{
		set { _deleteButton.onClick = value; }
	}

	public void ShowButtons(bool show)
	{
		_replayButton.gameObject.SetActive(show);
		_deleteButton.gameObject.SetActive(show);
	}

	public void UpdateInfo(int targetDistance, int shotNumber, int maxShots)
	{
		_targetDistanceLine.text = string.Format("TARGET DISTANCE: {0} YDS", targetDistance);
		_shotNumberLine.text = string.Format("SHOT {0} OF {1}", shotNumber, maxShots);
	}
}
