using UnityEngine;

/// <summary>
/// A kitchen timer on the frame clock: the first UpdateDeltaTime starts it, each one adds the
/// frame's Time.deltaTime, and it is done once the wait has passed. DoOnce marks a finished timer
/// as handled, so that code waiting for DONE runs once; Reset makes it idle again.
/// </summary>
public class CKitchenTimer
{
	public enum COUNTER_STATE
	{
		IDLE,
		RUNNING,
		DONE,
		HANDLED
	}

	private float _secondsToWait;
	private float _secondsWaited;
	private COUNTER_STATE _state;

	public CKitchenTimer(float secondsToWait)
	{
		_secondsToWait = secondsToWait;
		Reset();
	}

	public bool isDone
	{
		get { return _state == COUNTER_STATE.DONE || _state == COUNTER_STATE.HANDLED; }
	}

	public COUNTER_STATE getState()
	{
		return _state;
	}

	public void UpdateDeltaTime()
	{
		if (_state == COUNTER_STATE.IDLE)
		{
			_state = COUNTER_STATE.RUNNING;
		}
		if (_state == COUNTER_STATE.RUNNING)
		{
			_secondsWaited += Time.deltaTime;
			if (_secondsWaited >= _secondsToWait)
			{
				_state = COUNTER_STATE.DONE;
			}
		}
	}

	public void DoOnce()
	{
		if (_state == COUNTER_STATE.DONE)
		{
			_state = COUNTER_STATE.HANDLED;
		}
	}

	public void Reset()
	{
		_secondsWaited = 0f;
		_state = COUNTER_STATE.IDLE;
	}

	public void OverideTimerToWaitValue(float secondsToWait, bool reset)
	{
		_secondsToWait = secondsToWait;
		if (reset)
		{
			Reset();
		}
	}
}
