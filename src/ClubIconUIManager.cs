/*
 * Lays out one club's icon-and-label cell inside a row column and drives its add/remove controls.
 * SetUp stores the club and column size, shows the wood or iron icon with the club label, and
 * left-aligns the icon, buttons and label from the column's left edge. On the manage-clubs page it
 * then either shows the activation widget (equipped club) or goes straight to the add/remove
 * layout. ActivateAddRemove slides the icon and label right to make room for the add or remove
 * button that matches the club's equipped flag. Reset repeats SetUp with the stored values, which
 * undoes that slide.
 */
using UnityEngine;
	
public class ClubIconUIManager : MonoBehaviour {
    private Club ourClub;

    public UISprite clubIconIron;
    public UISprite clubIconWood;
    public UIWidget activateAddRemoveWidget;
    public UIWidget addClubToBagButton;
    public UIWidget removeClubFromBagButton;
    public UILabel clubTypeAndName;
    private float leftJustification;
    private float iconInitialOffset;
    private float labelOffsetFromLeft;
    private Vector2 columnSize;
    /// <summary>
    /// Set true by ActivateAddRemove and back to false by every SetUp or Reset. Row code polls it
    /// through isAddRemoveActive.
    /// </summary>
    private bool addRemoveIsActive = false;

    public bool isAddRemoveActive { get { return addRemoveIsActive; } }

    void Start() {
    }
    void FixedUpdate() {
    }
    /// <summary>
    /// Hides all three controls and clears the active flag, so each SetUp starts from the plain
    /// layout.
    /// </summary>
    private void Initialization(Club club, float columnWidth, float columnHeight) {
        ourClub = club;
        columnSize = new Vector2(columnWidth, columnHeight);

        UpdateClubNumberAndType(ourClub.number, ourClub.type);

        addClubToBagButton.gameObject.SetActive(false);
        removeClubFromBagButton.gameObject.SetActive(false);
        activateAddRemoveWidget.gameObject.SetActive(false);

        BoxCollider addButtonCollider = addClubToBagButton.GetComponent<BoxCollider>();
        // Both button colliders are square, with the row height as their side, whatever the column
        // width.
        addButtonCollider.size = new Vector3(columnSize.y, columnSize.y, 0.1f);

        BoxCollider removeButtonCollider = removeClubFromBagButton.GetComponent<BoxCollider>();
        removeButtonCollider.size = new Vector3(columnSize.y, columnSize.y, 0.1f);

        addRemoveIsActive = false;
    }
    public void SetUp(float widthOfColumn, float heightOfColumn, float offsetFromLeft, Club club) {
        Initialization(club, widthOfColumn, heightOfColumn);
        leftJustification = offsetFromLeft;
        // This is the column's left edge plus the given offset. For example, with column width 200
        // and offset 90 the icon sits at -100+90 = -10, and with a wood icon 40 wide the label
        // starts at 30.
        iconInitialOffset = -(columnSize.x / 2f) + leftJustification;
        // The wood icon's width sets the label gap, whichever icon is showing.
        labelOffsetFromLeft = iconInitialOffset + clubIconWood.width;

        clubIconIron.transform.localPosition = new Vector3(iconInitialOffset, clubIconIron.transform.localPosition.y, clubIconIron.transform.localPosition.z);
        clubIconWood.transform.localPosition = new Vector3(iconInitialOffset, clubIconWood.transform.localPosition.y, clubIconWood.transform.localPosition.z);

        addClubToBagButton.transform.localPosition = new Vector3(iconInitialOffset, addClubToBagButton.transform.localPosition.y, addClubToBagButton.transform.localPosition.z);
        removeClubFromBagButton.transform.localPosition = new Vector3(iconInitialOffset, removeClubFromBagButton.transform.localPosition.y, removeClubFromBagButton.transform.localPosition.z);

        clubTypeAndName.transform.localPosition = new Vector3(labelOffsetFromLeft, clubTypeAndName.transform.localPosition.y, clubTypeAndName.transform.localPosition.z);

        activateAddRemoveWidget.width = (int)columnSize.x;
        activateAddRemoveWidget.height = (int)columnSize.y;
        // Outside the manage-clubs page the add/remove controls stay hidden.
        if ( ClubUIManager.instance.whichPageState == ClubUIManager.MANAGE_CLUBS_STATE.MANAGE_CLUBS ) {
            if (club.isEquipped) {
                activateAddRemoveWidget.gameObject.SetActive(true);
            } else {
                // An unequipped club shows its add button straight away, with no activation step.
                ActivateAddRemove();
            }
        }

    }
    public void UpdateClubNumberAndType(string clubNumber, string clubType) {
        clubIconWood.gameObject.SetActive(false);
        clubIconIron.gameObject.SetActive(true);

        // The iron icon is the default; only Driver and Wood switch to the wood icon.
        if (clubType == "Driver" || clubType == "Wood") {
            clubIconWood.gameObject.SetActive(true);
            clubIconIron.gameObject.SetActive(false);
        }
        // A driver shows no number, so the label becomes a space followed by Driver.
        if (clubType == "Driver") {
            clubNumber = string.Empty;
        }
        clubTypeAndName.text = clubNumber + " " + clubType;
        // Width is estimated as one label height per character: "03 Wood" at height 30 becomes
        // 210.
        clubTypeAndName.width = clubTypeAndName.text.Length * clubTypeAndName.height;
    }

    public void SetTextColor(Color32 color) {
        clubTypeAndName.color = color;
    }
    public void ActivateAddRemove() {
        activateAddRemoveWidget.gameObject.SetActive(false);
        // The shift is two add-button widths, measured from iconInitialOffset, so repeated calls
        // do not pile up.
        OffsetIconsTo(addClubToBagButton.width * 2);

        if (ourClub.isEquipped) {
            addClubToBagButton.gameObject.SetActive(false);
            removeClubFromBagButton.gameObject.SetActive(true);
        } else {
            addClubToBagButton.gameObject.SetActive(true);
            removeClubFromBagButton.gameObject.SetActive(false);
        }
        addRemoveIsActive = true;
    }
    private void OffsetIconsTo(float newOffset) {
        clubIconIron.transform.localPosition = new Vector3(iconInitialOffset + newOffset, clubIconIron.transform.localPosition.y, clubIconIron.transform.localPosition.z);
        clubIconWood.transform.localPosition = new Vector3(iconInitialOffset + newOffset, clubIconWood.transform.localPosition.y, clubIconWood.transform.localPosition.z);
        clubTypeAndName.transform.localPosition = new Vector3(labelOffsetFromLeft + newOffset, clubTypeAndName.transform.localPosition.y, clubTypeAndName.transform.localPosition.z);
    }

    public void Reset() {
        // Needs an earlier SetUp, because it reuses the stored club, size and offset. It hides the
        // buttons again and returns the icons to their unshifted places.
        SetUp(columnSize.x, columnSize.y, leftJustification, ourClub);
    }
}
