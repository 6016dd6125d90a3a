/*
 * Presents one filled club row: the club-name label with an edit button sized to it, and a
 * ClubIconUIManager cell for the club's type and number. SetUpColumsToHeader aligns the row to
 * ClubUIManager's header bar, which must already have its column sizes set. Colour and state calls
 * are passed on to the icon cell.
 */
using UnityEngine;

public class ClubRowUI : MonoBehaviour {
    /// <summary>
    /// Passed to the icon cell as its left padding inside column 0.
    /// </summary>
    private const float offSetFromLeft = 90;

    public UILabel clubNameLabel;
    public ClubIconUIManager clubIconManager;
	public UISprite rowBG;
	public UIWidget editClubButton;


    private string _clubNumber;
    private string _clubType;

    public string clubName {
        get {
            return clubNameLabel.text;
        }
    }
    public string clubNumber {
        get {
            return _clubNumber;
        }
    }
    public string clubType {
        get {
            return _clubType;
        }
    }
    public bool isAddRemoveActive {
        get {
            return clubIconManager.isAddRemoveActive;
        }
    }
    public void SetNameLabel(string nameText){
		clubNameLabel.text = nameText;
		editClubButton.height = clubNameLabel.fontSize;
        // About three quarters of the font size per character, capped at the label width; font
        // size 40 and "DRIVER" give 180.
        int desiredWidth = (int)(clubNameLabel.fontSize * nameText.Length * 0.75f);
        if (desiredWidth > clubNameLabel.width)
            desiredWidth = clubNameLabel.width;
        editClubButton.width = desiredWidth;
	}

    public void SetClubTypeAndNumber(string type, string number){
        _clubNumber = string.Copy(number);
        _clubType = string.Copy(type);
        clubIconManager.UpdateClubNumberAndType(_clubNumber, _clubType);
    }

	public void SetBGColor( Color color){
		rowBG.color = color;
	}
	public void SetTextColor( Color color){
		clubNameLabel.color = color;
        clubIconManager.SetTextColor(color);
    }

    public void SetUpColumsToHeader(int rowHeight, Club club){
        ClubHeaderBar header = ClubUIManager.instance.headerBar;
        rowBG.width = header.width;
		rowBG.height = rowHeight;
		rowBG.transform.localPosition = Vector3.zero;

        // The width of header column 0 sizes the icon cell. GetColumnWidth returns 0 if the header
        // has not laid out its columns yet.
        clubIconManager.SetUp(header.GetColumnWidth(0), rowHeight, offSetFromLeft, club);
		clubIconManager.transform.localPosition = header.GetColumnDataPosition(0);
		clubNameLabel.transform.localPosition = header.GetColumnDataPosition(1);
	}
    public void ActivateClubTypeIconSlide() {
        clubIconManager.ActivateAddRemove();
    }
    public void ResetClubRow() {
        clubIconManager.Reset();
    }
    public void SetEditClubActive(bool active) {
        editClubButton.gameObject.SetActive(active);
    }
}
