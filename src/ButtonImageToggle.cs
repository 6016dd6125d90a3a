using UnityEngine;

public class ButtonImageToggle : MonoBehaviour {
	
	public UILabel buttonText; // These gets set in the inspector
    public UISprite clubColorSprite; // These gets set in the inspector
	public bool clubSelected = false;
	
	//Internal reference - handled by SetPopUp()
	private ClubPopUp PopUp; //Reference to the toggle on the parent
	
	public void SetClubCompareData(string clubCompareName){
		
		buttonText.text = clubCompareName;
		
	}
	
	/// <summary>
	/// These lookups are fallbacks for when the inspector leaves the fields empty.
	/// </summary>
	void Start () {
		if (buttonText == null){
			buttonText = gameObject.GetComponent<UILabel>();
		}
		
		if (clubColorSprite == null){
			clubColorSprite = gameObject.GetComponentInChildren<UISprite>();
		}
	}//start
	
	
	
	
	
	/// <summary>
	/// SetPopUp must run before the first click. Buttons are matched by label text, so clicking the
	/// selected button, or any button with the same text, clears the selection.
	/// </summary>
	void OnClick() {
		
		//Turn OFF any buttons selected with the same name as this one
		if (PopUp.currentSelectedClub != null)
		{
			if(PopUp.currentSelectedClub.buttonText.text.Equals(buttonText.text) == true)
			{
				PopUp.SetSelectedClub("UNDEFINED", null);
				ResetClubColorSprite();
				
			}
			//Set the new cell type to be active and update the headers
			else{
				PopUp.SetSelectedClub(buttonText.text , this);
			}
		}
		//Is a button not active, set it to be this one
		else{
			PopUp.SetSelectedClub(buttonText.text , this);
		}
	}//on click
	
	
	
	
	
	
	//Function that gets called by the parent toggle object to set this button parent
	public void SetPopUp(ClubPopUp PopUpParent){
		
		PopUp = PopUpParent;
		
	}//Set Popup
	
	
	//Function to set the club sprite when selected
	public void SetClubColorSprite(string spriteName){
        clubColorSprite.spriteName = spriteName;	
	}//SetClubColorSprite
	
	//Function that resets a single button to be de-selected state
	public void ResetClubColorSprite(){
		clubColorSprite.spriteName = "deactive-dot";
	}//Reset club color sprite
}
