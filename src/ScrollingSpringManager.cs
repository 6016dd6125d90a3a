using UnityEngine;

public class ScrollingSpringManager : MonoBehaviour {

	private UIScrollView scrollView;

	// Use this for initialization
	void Awake () {
	
		scrollView = this.gameObject.GetComponent<UIScrollView>();
		// Replaces any existing drag-finished handler rather than adding to it.
		scrollView.onDragFinished = OnDragCallback;

	}
	// Use this for initialization
	void Start () {

	}
	
	void Update () {
		
	}
	
	private void OnDragCallback()
	{

	}
	
}
