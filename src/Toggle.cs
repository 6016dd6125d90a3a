/*
 * Shows a two-state switch by placing a switch sprite at the left or right end of a background
 * field and colouring the matching label. SetState only updates position and colours. SwapState
 * also invokes the left or right delegate, if one is set, after the state changes.
 */
using UnityEngine;

/*
 * toggled switch: displays label on top of a toggle bar that does not
 * have premade graphics.
 */

//----------
//Toggle Interface
//----------
public class Toggle : MonoBehaviour
{
	//------------------------
	//Delegates
	//--------------------
	public delegate void OnToggleLeft();
	public delegate void OnToggleRight();
	
	//-------------------
	//Enums
	//--------------------
	public enum STATE
	{
		LEFT = 0,
		RIGHT = 1
	}
	
	
	//-------------------
	//Publics
	//--------------------
	public GameObject toggleBGField;
	public GameObject toggleSwitch;
	public UILabel labelLeft;
	public UILabel labelRight;
	

	public OnToggleLeft onToggleLeftDelegate;
	public OnToggleRight onToggleRightDelegate;
	
	//-------------------
	//Privates
	//--------------------
	private float toggleBGFieldHalfWidth;
	private float switchOffsetFromSides;
	private Color activeColor = new Color(140.0f/255.0f, 198.0f/255.0f, 2.0f/255.0f, 1.0f);
	private Color inactiveColor = Color.grey;

	
	//-------------------
	//Props
	//--------------------
	//state of toggle: left or right
	public STATE ToggleState {
		get { return _toggleState; }
	}
	private STATE _toggleState = STATE.RIGHT;
	
	void Start()
	{
		// Half the switch width is the inset that keeps the switch inside the field: with field
		// width 100 and switch width 40, left sits at -30 and right at 30.
		switchOffsetFromSides = toggleSwitch.GetComponent<UISprite>().width / 2f;
		toggleBGFieldHalfWidth = toggleBGField.GetComponent<UISprite>().width / 2f;		
		
		// Reparenting under the field makes the x offsets from SetState relative to the field's
		// centre.
		toggleSwitch.transform.parent = toggleBGField.transform;
		toggleSwitch.transform.localPosition = Vector3.zero;
		toggleSwitch.transform.localScale = Vector3.one;
		
		// Applies the default RIGHT state once the widths are known.
		SetState(_toggleState);
	}

	
	//---------------------------------
	//set toggle switch states
	//---------------------------------
	public void SetState(Toggle.STATE newState)
	{
		_toggleState = newState;
		
		float animToLocation = 0.0f;
		
		switch (_toggleState)
		{
		case STATE.LEFT:
		{
			animToLocation = toggleBGFieldHalfWidth * -1 + switchOffsetFromSides;
			labelLeft.color = activeColor;
			labelRight.color = inactiveColor;
		}
			break;
		case STATE.RIGHT:
		{
			animToLocation = toggleBGFieldHalfWidth - switchOffsetFromSides;	
			labelLeft.color = inactiveColor;
			labelRight.color = activeColor;
		}
			break;
		default:
			break;
		}
		
		// The switch jumps straight to its place, and y and z are reset to 0.
		toggleSwitch.transform.localPosition = new Vector3(animToLocation, 0, 0);
		
	}
	
	//---------------------------------
	//swaps Toggle State by checking if it's left or right
	//---------------------------------
	public void SwapState()
	{
		switch (_toggleState)
		{
		case STATE.LEFT:
		{
			SetState(STATE.RIGHT);
			if (onToggleRightDelegate != null)
				onToggleRightDelegate();
		}
			break;
			
		// Any state other than LEFT swaps to LEFT.
		default:
		{
			SetState(STATE.LEFT);
			if (onToggleLeftDelegate != null)
				onToggleLeftDelegate();
		}
			break;
		}
	}
	
}
