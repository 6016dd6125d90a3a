/*
 * Tracks whether a ball is inside this trigger. Entering sets the flag for objects named as the
 * old, new or replay ball, but leaving clears it only for the old or new ball. Init and Refresh
 * reset the flag to false.
 */
using UnityEngine;


public class TargetPracticeColliderView : MonoBehaviour {
	
	private TargetPracticeTargetView _targetPracticeTargetView;
	private bool _isBallInside;
	
	public 	bool IsBallInside{ 
		get{ return _isBallInside;} 
		private set{_isBallInside = value;}
	}

	public void Init(TargetPracticeTargetView targetPracticeTargetView)
	{
		Refresh();
		_targetPracticeTargetView = targetPracticeTargetView;
	}
	
	public void Refresh()
	{
		IsBallInside = false;
	}
	
	void OnTriggerEnter(Collider other)
	{
		Debug.Log("OnTriggerEnter ball");
		if(other.gameObject.name == "Prop_Ball::Old" || other.gameObject.name == "Prop_Ball::New" || other.gameObject.name == "Prop_Ball::Replay")
		{
			IsBallInside = true;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		Debug.Log("OnTriggerExit ball");
		if(other.gameObject.name == "Prop_Ball::Old" || other.gameObject.name == "Prop_Ball::New")
		{
			IsBallInside = false;
		}
	}
	
	public bool IsBallInsideCollider()
	{
		return IsBallInside;
	}
}
