using UnityEngine;

public class TargetPracticePreShotInerrupt : MonoBehaviour {
	
	public bool userInterrupted {
		get { return _userInterrupted; }	
	}
	
	private bool _userInterrupted = false;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Deactivating this object hides the control. The flag stays true until ResetUserInterrupted
	/// reactivates it.
	/// </summary>
	public void InterruptPreShotCamera() {
		
		_userInterrupted = true;
		
		this.gameObject.SetActive(false);
		
	}//Interrupt Preshot camera
	
	public void ResetUserInterrupted() {
		
		_userInterrupted = false;
		
		this.gameObject.SetActive(true);
		
	}//ResetUserInterrupted

}
