/*
 * Scene entry point for target practice. On Start it checks its references and passes the HUD,
 * settings view, result view and itself to the controller. It then forwards target creation,
 * removal and ball checks to the green target view.
 */
using UnityEngine;

public class TargetPracticeView : MonoBehaviour
{
	[SerializeField]
	private TargetPracticeController _targetPracticeController;
	
	[SerializeField]
	private TargetPracticeHudView _targetPracticeHudView;
	
	[SerializeField]
	private TargetPracticeSettingsView _targetPracticeSettingsView;
	
	[SerializeField]
	private TargetPracticeResultView _targetPracticeResultView;
	
	[SerializeField]
	private GreenTargetView _greenTargetView;
	
	void Start ()
	{
		// Start throws if the controller, HUD or settings view is unassigned, and the controller
		// is not set up in that case. The result view and the green target view are not checked
		// here.
		if (_targetPracticeController == null)
		{
			throw new System.Exception("TargetPracticeController not set");
		}
		
		if (_targetPracticeHudView == null)
        {
            throw new System.Exception("TargetPracticeHudView not set");
        }
		
		if (_targetPracticeSettingsView == null)
        {
            throw new System.Exception("TargetPracticeSettingsView not set");
        }
		
		_targetPracticeController.Setup(_targetPracticeHudView, _targetPracticeSettingsView, this, _targetPracticeResultView);
	}
	
	public void CreateTarget(TargetGreenField greenField, float distance, ITargetHitResultReceiver hitResultReceiver)
	{
		_greenTargetView.CreateTarget(greenField, distance, hitResultReceiver);
	}
	
	public void RemoveTarget()
	{
		_greenTargetView.RemoveTarget();
	}
	
	public void CheckBall()
	{
		_greenTargetView.CheckBall();
	}
}
