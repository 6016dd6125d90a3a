/*
 * Drives one club row in the club lists, either a filled row for a club or an empty slot, across
 * the my-bag, club-graphs and manage-clubs pages read from ClubUIManager. SetUpRowData or
 * SetStateEmpty sizes the background, the row dividers and the column dividers to the header bar
 * and sets the starting sub-state. Two sub-states are kept: selection on the bag and graph pages,
 * and equipped status on the manage page. FixedUpdate repaints the row each physics step from
 * whichever sub-state the current page uses, except while the row is held. EquipClub and
 * UnEquipClub change bag membership through ClubManager and reset the icon cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClubRow_Manager : MonoBehaviour {
    public ClubRowUI clubRowFilled;
    public UISprite rowDividerUpper;
    public UISprite rowDividerLower;
    public UISprite columnDividerMaster;
	/// <summary>
	/// Column divider sprites of this row. Index 0 is always columnDividerMaster; the rest are
	/// clones rebuilt by SetUpColumnDividers.
	/// </summary>
	private List<UISprite> columnDividers;

    /// <summary>
    /// Static, so every row shares one height of 100.
    /// </summary>
    private static int _rowHeight = 100;
	public int rowHeight{ get{ return _rowHeight;} }

    public enum ROW_MYBAG_SUBSTATE {
        HIDDEN,
        EMPTY,
        FILLED_UNSELECTED,
        FILLED_SELECTED
    }
    /// <summary>
    /// Selection state used on the my-bag and club-graphs pages; EMPTY marks a slot with no club.
    /// </summary>
    private ROW_MYBAG_SUBSTATE myBagState = ROW_MYBAG_SUBSTATE.EMPTY;

    public enum ROW_MANAGED_SUBSTATE {
        EQUIPPED,
        UNEQUIPPED,
        UNEQUIPPING
    }
    /// <summary>
    /// Equipped state used on the manage-clubs page. FixedUpdate moves it to UNEQUIPPING once the
    /// icon cell's add/remove controls are active.
    /// </summary>
    private ROW_MANAGED_SUBSTATE manageState = ROW_MANAGED_SUBSTATE.UNEQUIPPED;
    public ROW_MANAGED_SUBSTATE manageSubState { get { return manageState;  } }

    private UISprite rowBG;
    private BoxCollider myCollider;
    private ClubHeaderBar header;
    public UILabel emptyLabel;
    public ClubEditPanel editPanel;

    private bool rowGraphIsHighLighted;
    public bool isHighLightedInGraphPage { get { return rowGraphIsHighLighted; } }
    private Club ourClub;

    public Color rowFilledUnselectedColor;
    private Color rowFilledTextUnselectedColor = Color.black;
    public Color rowFilledSelectedColor;
    private Color rowFilledTextSelectedColor = Color.white;
    public Color rowBGColorManageClubEquipped;
    public Color rowBGColorManageClubUnEquipped;
    public Color rowBGColorManageClubUnEuipping;
    private int columnsToDisplay = 2;

    /// <summary>
    /// True between press-down and release. FixedUpdate skips repainting meanwhile, so the
    /// press-down preview colour stays.
    /// </summary>
    private bool userHoldingButton = false;

    /// <summary>
    /// Caches components and the header once, so it can run at the start of every setup call. The
    /// empty label takes the x of header column 1, so the header layout must already be done.
    /// </summary>
    void Initialize(){
		if( myCollider == null){
			myCollider = base.gameObject.GetComponent<BoxCollider>();
		}
		if( rowBG == null){
			rowBG = base.gameObject.GetComponent<UISprite>();
		}
		if( header == null ){
            header = ClubUIManager.instance.headerBar;
		}
		if( columnDividers == null){
			columnDividers = new List<UISprite>();
		}

        emptyLabel.transform.localPosition = new Vector3(header.GetColumnDataPosition(1).x, 0, 0);
	}
	void SetUpRowColumns(){
		clubRowFilled.SetUpColumsToHeader(_rowHeight, ourClub);
	}
	public void SetUpRowData( Club club){
		Initialize();
		ourClub = club;
		SetWhichBG();
		clubRowFilled.gameObject.SetActive(true);
		clubRowFilled.SetNameLabel( ourClub.clubName);
        clubRowFilled.SetClubTypeAndNumber(ourClub.type, ourClub.number);
        // A filled row always starts unselected, whatever its earlier selection.
        myBagState = ROW_MYBAG_SUBSTATE.FILLED_UNSELECTED;
        if (ourClub.isEquipped) {
            manageState = ROW_MANAGED_SUBSTATE.EQUIPPED;
        }
        else {
            manageState = ROW_MANAGED_SUBSTATE.UNEQUIPPED;
        }
        switch (ClubUIManager.instance.whichPageState) {
            case ClubUIManager.MANAGE_CLUBS_STATE.MANAGE_CLUBS:
                clubRowFilled.SetEditClubActive(true);
                if (ourClub.isEquipped) {
                    DoStateEquipped();
                }
                else {
                    DoStateUnEquipped();
                }
                break;
            case ClubUIManager.MANAGE_CLUBS_STATE.MY_BAG:
            case ClubUIManager.MANAGE_CLUBS_STATE.CLUB_GRAPHS:
                clubRowFilled.SetEditClubActive(false);
                DoStateUnselected();
                break;
            default:
                break;
        }

		// Columns are laid out last. On the manage page, the icon cell's SetUp may switch an
		// unequipped club straight to the add/remove layout.
		SetUpRowColumns();
	}
    public void SetStateEmpty() {
        Initialize();
        // An empty row ignores presses and a click on it asks for the add-club panel.
        myBagState = ROW_MYBAG_SUBSTATE.EMPTY;
        clubRowFilled.gameObject.SetActive(false);
		SetWhichBG();
	}
	
	private void SetWhichBG(){
		rowBG.width = header.width;
		rowBG.height = _rowHeight;
		// x follows the header, while y keeps this row's own position.
		rowBG.transform.localPosition = new Vector3( header.transform.localPosition.x , this.gameObject.transform.localPosition.y, 0);

        // The collider, and with it press and click events, is on only for the my-bag and graph
        // pages. On the manage page the row itself takes no presses or clicks.
        switch (ClubUIManager.instance.whichPageState) {
            case ClubUIManager.MANAGE_CLUBS_STATE.MY_BAG:
            case ClubUIManager.MANAGE_CLUBS_STATE.CLUB_GRAPHS:
                myCollider.enabled = true;
                break;
            case ClubUIManager.MANAGE_CLUBS_STATE.MANAGE_CLUBS:
                myCollider.enabled = false;
                break;
            default:
                break;
        }

		rowDividerLower.width = rowBG.width;
		rowDividerUpper.width = rowBG.width;

		Vector3 newPos = Vector3.zero;
		// The lower and upper dividers sit on the bottom and top edges: height 100 gives y -50 and
		// 50.
		newPos.y = -(rowBG.height / 2);
		rowDividerLower.transform.localPosition = newPos;

		newPos = Vector3.zero;
		newPos.y = rowBG.height / 2;
		rowDividerUpper.transform.localPosition = newPos;

		SetUpColumnDividers();
	}
	private void SetUpColumnDividers(){
		for( int i = 0; i < columnDividers.Count; i++){
            // The master is kept and reused; every other entry is a clone from an earlier call.
            if (columnDividers[i].name == columnDividerMaster.name) {
                continue;
            }
	        // The clone's whole GameObject goes, not only its sprite.
	        Destroy( columnDividers[i].gameObject);
        }

		columnDividers.Clear();
		columnDividerMaster.height = rowBG.height;
		columnDividers.Add(columnDividerMaster);

		// Rebuilds to one fewer divider than the header has columns; with three columns that is
		// the master plus divider_1. The loop starts at 1 because the master already fills slot 0.
		for( int i = columnDividers.Count; i < header.numColumns - 1; i++){
			GameObject clone = Instantiate(columnDividerMaster.gameObject);
            clone.name = "divider_" + i;
            clone.transform.parent = columnDividerMaster.transform.parent;
			clone.transform.localPosition = Vector3.zero;
			clone.transform.localScale = Vector3.one;
			clone.GetComponent<UISprite>().height = rowBG.height;
			columnDividers.Add(clone.GetComponent<UISprite>());
		}
		for( int i = 0; i < columnDividers.Count; i++){
			// Each divider copies the x of the header divider at the same index. Indexes the
			// header lacks get x 0 from GetColumnDividerPosition.
			columnDividers[i].transform.localPosition = new Vector3( header.GetColumnDividerPosition(i).x , 0, 0);
		}
	}

	/// <summary>
	/// Only records the state; the colours change on the next FixedUpdate.
	/// </summary>
	public void SetStateSelected(bool selected){
		if( selected){
			myBagState = ROW_MYBAG_SUBSTATE.FILLED_SELECTED;
		} else {
			myBagState = ROW_MYBAG_SUBSTATE.FILLED_UNSELECTED;
		}
	}
	/// <summary>
	/// Press-down previews the toggled colours without changing myBagState, and OnClick then
	/// commits the change. For example, an unselected row shows selected colours on press; after
	/// release the click sets FILLED_SELECTED, so FixedUpdate keeps those colours.
	/// </summary>
	void OnPress(bool isDown) {
		if( myBagState != ROW_MYBAG_SUBSTATE.EMPTY){
			if( isDown){
                userHoldingButton = true;
                switch ( myBagState ){
					case ROW_MYBAG_SUBSTATE.FILLED_SELECTED:
						DoStateUnselected();
						break;
					case ROW_MYBAG_SUBSTATE.FILLED_UNSELECTED:
						DoStateSelected();
						break;
				}
			} else {
                userHoldingButton = false;
            }
		}
    }
	/// <summary>
	/// A click on a filled row toggles its selection, and HIDDEN ignores clicks.
	/// </summary>
	void OnClick () {
		switch ( myBagState ){
			case ROW_MYBAG_SUBSTATE.EMPTY:
				ClubUIManager.instance.RequestAddClubPanel();
				break;
			case ROW_MYBAG_SUBSTATE.HIDDEN:
				break;
			case ROW_MYBAG_SUBSTATE.FILLED_SELECTED:
				myBagState = ROW_MYBAG_SUBSTATE.FILLED_UNSELECTED;
				DoStateUnselected();
				break;
			case ROW_MYBAG_SUBSTATE.FILLED_UNSELECTED:
				myBagState = ROW_MYBAG_SUBSTATE.FILLED_SELECTED;
				DoStateSelected();
				break;
		}
    }

    private void DoStateUnselected() {
        clubRowFilled.SetBGColor(rowFilledUnselectedColor);
        clubRowFilled.SetTextColor(rowFilledTextUnselectedColor);
    }
    private void DoStateSelected() {
        clubRowFilled.SetBGColor(rowFilledSelectedColor);
        clubRowFilled.SetTextColor(rowFilledTextSelectedColor);
    }
    private void DoStateEquipped() {
        clubRowFilled.SetBGColor(rowBGColorManageClubEquipped);
        clubRowFilled.SetTextColor(rowFilledTextUnselectedColor);
    }
    private void DoStateUnEquipped() {
        clubRowFilled.SetBGColor(rowBGColorManageClubUnEquipped);
        clubRowFilled.SetTextColor(rowFilledTextSelectedColor);
    }
    private void DoStateUnEquipping() {
        clubRowFilled.SetBGColor(rowBGColorManageClubUnEuipping);
        clubRowFilled.SetTextColor(rowFilledTextUnselectedColor);
    }

    /// <summary>
    /// Repaints each physics step so the colours follow the sub-state, which SetStateSelected and
    /// others change without repainting.
    /// </summary>
    void FixedUpdate() {
        if (!userHoldingButton) {
            switch (ClubUIManager.instance.whichPageState) {
                case ClubUIManager.MANAGE_CLUBS_STATE.MANAGE_CLUBS:
                    switch (manageState) {
                        case ROW_MANAGED_SUBSTATE.EQUIPPED:
                            // The first step after the icon cell activates add/remove moves an
                            // equipped row to UNEQUIPPING. The row leaves that state only through
                            // EquipClub, UnEquipClub or a new SetUpRowData.
                            if (clubRowFilled.isAddRemoveActive) {
                                manageState = ROW_MANAGED_SUBSTATE.UNEQUIPPING;
                            } else {
                                DoStateEquipped();
                            }
                            break;
                        case ROW_MANAGED_SUBSTATE.UNEQUIPPED:
                            DoStateUnEquipped();
                            break;
                        case ROW_MANAGED_SUBSTATE.UNEQUIPPING:
                            DoStateUnEquipping();
                            break;
                    }
                    break;
                case ClubUIManager.MANAGE_CLUBS_STATE.MY_BAG:
                case ClubUIManager.MANAGE_CLUBS_STATE.CLUB_GRAPHS:
                    switch (myBagState) {
                        case ROW_MYBAG_SUBSTATE.EMPTY:
                            // Keeps an empty slot's filled-row content hidden.
                            if (clubRowFilled.gameObject.activeInHierarchy) {
                                clubRowFilled.gameObject.SetActive(false);
                            }
                            break;
                        case ROW_MYBAG_SUBSTATE.FILLED_SELECTED:
                            DoStateSelected();
                            break;
                        case ROW_MYBAG_SUBSTATE.FILLED_UNSELECTED:
                            DoStateUnselected();
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }
    public void EquipClub() {
        ClubManager.instance.AddToBag(ourClub);
        manageState = ROW_MANAGED_SUBSTATE.EQUIPPED;
        DoStateEquipped();
        // ResetClubRow re-runs the icon cell's SetUp, which on the manage page shows the
        // activation widget again for the now-equipped club.
        clubRowFilled.ResetClubRow();
    }
    public void UnEquipClub() {
        ClubManager.instance.RemoveFromBag(ourClub);
        manageState = ROW_MANAGED_SUBSTATE.UNEQUIPPED;
        DoStateUnEquipped();
        // After the reset, an unequipped club on the manage page goes straight to its add button.
        clubRowFilled.ResetClubRow();
    }
    public void ActivateClubTypeIconSlide() {
        clubRowFilled.ActivateClubTypeIconSlide();
    }
    public void InitializeEditPanelData() {
        editPanel.Init(ourClub, this);
    }
    public void RequestEditClubPanel() {
        editPanel.Init(ourClub, this);
        // Adds a SlideInAndOut component if the panel has none, then slides in the panel holding
        // the data just set.
        MenuManager.SlideIn(NGUITools.AddMissingComponent<SlideInAndOut>(editPanel.gameObject));
    }
}
