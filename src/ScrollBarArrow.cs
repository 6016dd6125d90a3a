using UnityEngine;

/// <summary>
/// Enables this arrow's UIButton only while its scroll bar is active in the hierarchy.
/// </summary>
public class ScrollBarArrow : MonoBehaviour {
	
	[SerializeField]
	private GameObject _scrollBarObject;
	private UIWidget _thisWidget;
	private Collider _thisCollider;
	
	// Use this for initialization
	void Start () {
		_thisWidget = GetComponent<UIWidget>();
		_thisCollider = GetComponent<Collider>();
	}

	// Update is called once per frame
	void LateUpdate () {
		if(_thisWidget!=null && _scrollBarObject!=null)
		{
			// Requires a UIButton on this object; without one this line throws every frame.
			GetComponent<UIButton>().isEnabled  = _scrollBarObject.activeInHierarchy;
		}
	}
}
