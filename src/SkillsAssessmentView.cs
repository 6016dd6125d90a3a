/*
 * Scene entry point for skills assessment. It exposes itself as a static Instance, creates and
 * drives a SkillsAssessmentController, and forwards target creation, target position and hit/miss
 * display calls to its child views.
 */
using UnityEngine;

public class SkillsAssessmentView : MonoBehaviour
{
	public GameObject UiRoot;
	[SerializeField]
	private SkillsAssessmentHudView _assessmentHudView;
	[SerializeField]
	private GreenTargetView _greenTargetView;
	[SerializeField]
	private TargetPracticeResultView _practiceResultView;
	[SerializeField]
	private SkillsAssessmentTargetInfoView _saTargetInfoView;

	[SerializeField]
	private GameObject _windUI;

	public SkillsAssessmentController Controller { get; private set; }
	public static SkillsAssessmentView Instance { get; private set; }

	private void Awake()
	{
		// Set on Awake, so the most recently awakened instance is the one other code reaches.
		Instance = this;
	}

	private void Update()
	{
		// The controller is updated from this component's Update each frame, and only after
		// Initialize has created it.
		if (Controller != null)
		{
			Controller.Update();
		}
	}

	public void Initialize()
	{
		// Hides the wind UI before the controller is set up; Initialize must run before Update or
		// the forwarding methods can use Controller.
		_windUI.SetActive(false);
		Controller = new SkillsAssessmentController();
		Controller.Setup(this, _assessmentHudView, _saTargetInfoView);
	}

	public void CreateTarget(int targetDiameter, float distance, ITargetHitResultReceiver hitReceiver)
	{
		_greenTargetView.CreateSkillsAssessmentTarget(targetDiameter, distance, hitReceiver);
	}

	public Vector3 GetTargetPosition()
	{
		return _greenTargetView.GetPosition();
	}

	public void RemoveTarget()
	{
		_greenTargetView.RemoveTarget();
	}

	public void ShowHit()
	{
		_practiceResultView.ShowHit();
	}

	public void ShowMiss()
	{
		_practiceResultView.ShowMiss();
	}

	private void OnDestroy()
	{
		// Clears the controller when the view is destroyed, if Initialize ever ran.
		if (Controller != null)
		{
			Controller.Clear();
		}
	}
}
