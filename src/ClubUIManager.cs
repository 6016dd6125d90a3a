using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Drives the club list panel: one singleton switches between the bag view and the manage view and
/// rebuilds the rows for each.
/// </summary>
public class ClubUIManager : MonoBehaviour
{
    public enum MANAGE_CLUBS_STATE { MY_BAG, CLUB_GRAPHS, MANAGE_CLUBS };

    //const
    const string sClubs = "CLUBS";
    const string sManageClubs = "MANAGE CLUBS";

    static Color myBag_headerColor = Color.black;
    static Color manageClubs_headerColor = Color.red;

    static string sClub = "CLUB";
    static string sAddRemove = "ADD/REMOVE";
    static string sName = "NAME";
    static string sEditName = "EDIT CLUB NAME";

    static int myBag_NumColumns = 2;
    static int manageClubs_NumColumns = 2;

    //public and private object refrences
    private static ClubUIManager _instance;
    public static ClubUIManager instance { get { return _instance; } }
    public Transform RowStartLocation;        //used for the location in which rows should be populate from
    public GameObject clubRowPrefab;            //prefab row
    public SlideInAndOut addClubSubPanel;
    public UILabel manageClubsLabel;              //title of panel
    public UILabel totalClubsInBag;               //how many clubs in MY BAG panel
    public UILabel maxClubsInBag;                 //max clubs in my BAG Panel
    public UISprite myBag_BG;                    //my bag background
    public UISprite manageClubs_BG;              //manage clubs background
    public ClubHeaderBar headerBar;
    public GameObject ClubGraphCoverHack;

    //PANEL SWAP LOGIC
    public UIButton manageClubsButton;
    public UIButton doneButton;
    public UIButton addClubsButton;


    //Private Variables
    private List<ClubRow_Manager> clubRows = new List<ClubRow_Manager>();
    private Color colorETRGrey = new Color32(101, 105, 111, 255);

    private int headerHeight;            //height, in pixels, for the the header bar
    private int myBag_NumRows;           //based on max columns that you are allowed to have.
    private int[] myBag_ColumnWidths = new int[2];
    private int[] myBag_RowHeights;        //simply the height of the row. must be set manually
    private int manageClubs_NumRows;     //based on max columns that you are allowed to have.
    private int[] manageClubs_ColumnWidths = new int[2];
    private int[] manageClubs_RowHeights;  //simply the height of the row. must be set manually

    // Use this for initialization
    void Awake()
    {
        // Only the first instance becomes the singleton; a later one removes only this component,
        // not its GameObject.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public MANAGE_CLUBS_STATE whichPageState
    {
        get
        {
            return clubPageState;
        }
    }

    MANAGE_CLUBS_STATE clubPageState;

    void Start()
    {
        // The prefab is hidden because CreateClubRow copies it; each copy is turned back on when
        // it is made.
        clubRowPrefab.SetActive(false);

        // Widths are in pixels and are passed by ref to the header bar, so both arrays must hold
        // at least myBag_NumColumns and manageClubs_NumColumns entries.
        myBag_ColumnWidths[0] = 417; //width of first column of MyBag screen
        myBag_ColumnWidths[1] = 1323; //width of second column of MyBag screen
        manageClubs_ColumnWidths[0] = 571; //width of first column of manageClubs screen
        manageClubs_ColumnWidths[1] = 1323; //width of second column of manageClubs screen

        // Opens on the bag view, which also builds the first set of rows.
        SwapToMyBagScreen();
    }

    /// <summary>
    /// Refreshes the count labels on every physics step, so they follow ClubManager without any
    /// event.
    /// </summary>
    private void FixedUpdate()
    {
        totalClubsInBag.text = ClubManager.instance.clubsInBag.ToString();
        maxClubsInBag.text = ClubManager.instance.maxInBag.ToString();
    }

    #region HELPER FUNCTIONS

    //Summary: spawns in the rows for the clubs
    void SpawnRows(uint count)
    {
        //destroy any remaining row before moving on
        if (clubRows.Count > 0)
        {
            for (int i = 0; i < clubRows.Count; i++)
            {
                // Destroy takes effect at the end of the frame, so old rows stay visible until
                // then, but the list is emptied at once.
                Destroy(clubRows[i].gameObject);
            }
            clubRows.Clear();
        }

        //create the amount of rows that you need
        for (int c = 0; c < count; c++)
        {
            CreateClubRow();
        }
    }

    /// <summary>
    /// Spawns in the row based off the prefab, also sets the relevant information according to its index
    /// </summary>
    private void CreateClubRow()
    {
        GameObject clubRow = GameObject.Instantiate(clubRowPrefab);
        ClubRow_Manager rowManager = clubRow.GetComponent<ClubRow_Manager>();

        clubRow.SetActive(true);
        // Setting the parent first makes the local position, scale and rotation below relative to
        // RowStartLocation.
        clubRow.transform.parent = RowStartLocation;

        //set position according to index
        clubRow.transform.localPosition = new Vector3(0, clubRowPrefab.transform.localPosition.y - (rowManager.GetComponent<UISprite>().height * clubRows.Count), 0);
        clubRow.transform.localScale = Vector3.one;
        clubRow.transform.localEulerAngles = Vector3.zero;
        // Each row starts empty; PopulateClubRows fills only as many rows as there are clubs.
        rowManager.SetStateEmpty();

        clubRows.Add(rowManager);
    }

    //Summary: the club manager holds all the clubs in a list. This function goes down that list applying the information of each club to a club row.
    void PopulateClubRows()
    {
        // Stays empty for a state not listed below, so no rows are filled.
        IList<Club> clubs = new List<Club>();

        switch (clubPageState)
        {
            case MANAGE_CLUBS_STATE.MANAGE_CLUBS:
                clubs = ClubManager.instance.GetAllClubs();
                SpawnRows((uint)clubs.Count);
                break;
            case MANAGE_CLUBS_STATE.MY_BAG:
            case MANAGE_CLUBS_STATE.CLUB_GRAPHS:
                clubs = ClubManager.instance.GetEquippedClubs();
                // The bag view always shows maxInBag rows, and slots with no club stay empty.
                SpawnRows((uint)ClubManager.instance.maxInBag);
                break;
            default:
                break;
        }

        if (clubs.Count == 0)
        {
            Debug.Log("call to GetAllClubs returned an empty list!!");
        }

        // Each club fills the row with the same index; in the bag view, equipped clubs beyond the
        // maxInBag rows are left out.
        for (int i = 0; i < clubs.Count; i++)
        {
            if (i >= clubRows.Count)
            {
                Debug.Log("More clubs equipped than clubs allowed");
                break;
            }

            clubRows[i].SetUpRowData(clubs[i]);
        }
    }
    #endregion

    #region PUBLIC FUNCTIONS
    public void RefreshClubRows()
    {
        PopulateClubRows();
    }

    public void RequestAddClubPanel()
    {
        addClubSubPanel.gameObject.SetActive(true);
        addClubSubPanel.GetComponent<ClubAddPanel>().Init();
        MenuManager.SlideIn(addClubSubPanel);
    }

    /// <summary>
    /// Turns on the manage background and the Done and Add buttons, then lists every club with one
    /// row each.
    /// </summary>
    public void SwapToManageClubsScreen()
    {
        clubPageState = MANAGE_CLUBS_STATE.MANAGE_CLUBS;

        manageClubs_BG.gameObject.SetActive(true);

        manageClubsButton.gameObject.SetActive(false);
        doneButton.gameObject.SetActive(true);
        addClubsButton.gameObject.SetActive(true);

        manageClubsLabel.text = sManageClubs;

        headerBar.SetHeaderColor(colorETRGrey);
        headerBar.SetHeaderColumnSizes(manageClubs_BG, manageClubs_NumColumns, ref manageClubs_ColumnWidths);
        headerBar.labelColumn01.text = sAddRemove;
        headerBar.labelColumn02.text = sEditName;

        PopulateClubRows(); //this will fill up the rows with all the available clubs
    }

    /// <summary>
    /// Hides the manage background and its buttons and lists the equipped clubs in maxInBag rows.
    /// </summary>
    public void SwapToMyBagScreen()
    {
        clubPageState = MANAGE_CLUBS_STATE.MY_BAG;

        manageClubs_BG.gameObject.SetActive(false);

        manageClubsButton.gameObject.SetActive(true);
        doneButton.gameObject.SetActive(false);
        addClubsButton.gameObject.SetActive(false);

        manageClubsLabel.text = sClubs;

        headerBar.SetHeaderColor(colorETRGrey);
        headerBar.SetHeaderColumnSizes(myBag_BG, myBag_NumColumns, ref myBag_ColumnWidths);
        headerBar.labelColumn01.text = sClub;
        headerBar.labelColumn02.text = sName;

        PopulateClubRows();
    }

    #endregion
}
