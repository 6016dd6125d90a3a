/*
 * Links a target's child collider views to a hit-result receiver. Init must run before CheckBall,
 * which polls every collider, refreshes each one and then reports a single hit or miss.
 */
using UnityEngine;

public class TargetPracticeTargetView : MonoBehaviour
{
	private ITargetHitResultReceiver _hitResultReceiver;
	private TargetPracticeColliderView[] _targetPracticeColliderViews;
	
	public void Remove()
	{
		_hitResultReceiver = null;
		Destroy(gameObject);
	}
	
	public void Init(ITargetHitResultReceiver hitResultReceiver)
	{
		_hitResultReceiver = hitResultReceiver;
		
		_targetPracticeColliderViews = gameObject.GetComponentsInChildren<TargetPracticeColliderView>();
		
		foreach(var targetColliderView in _targetPracticeColliderViews)
		{
			targetColliderView.Init(this);
		}
	}
	
	public void CheckBall()
	{
		bool ballInsideZone = false;
		
		// The loop does not stop at the first collider holding the ball, so every collider is
		// refreshed on each check.
		foreach(var targetColliderView in _targetPracticeColliderViews)
		{
			if (targetColliderView.IsBallInsideCollider())
			{
				ballInsideZone = true;
			}
			
			targetColliderView.Refresh();
		}
		
		// After Remove the receiver is null, so colliders are still refreshed but no result is
		// reported.
		if (_hitResultReceiver == null)
		{
			return;
		}

		if (ballInsideZone)
	    {
			_hitResultReceiver.SetBallHitResult(true);
	    }
		else
		{
			_hitResultReceiver.SetBallHitResult(false);
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		// The gizmo line runs 30 × 0.9144 × 0.5 = 13.716 units to the right of the target.
		Gizmos.DrawLine(transform.position, transform.position + Vector3.right * 30f * 0.9144f * 0.5f);
	}
}
