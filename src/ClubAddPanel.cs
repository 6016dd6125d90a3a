/*
 * Builds a new club from a type list, a number list and a name input, then adds it through
 * ClubManager. Start hooks the type list's onChange to SetClubNumbersItems, so picking a type
 * refills the number list with that type's numbers behind a blank first entry and selects the
 * blank. Wedge types get the blank alone, with the list's collider turned off. Init resets the
 * form to an iron with no name. Submit checks the choices, fills in a default name and switches to
 * the manage-clubs screen.
 */
using UnityEngine;

public class ClubAddPanel : MonoBehaviour 
{
    public ClubUIManager clubUIManager;
    public string clubType;
    public string clubNumber;
    public string clubName;
    public UIPopupList typeList;
    public UIPopupList numberList;
    public Collider numberListCollider;
    public UIInput nameInput;
    /// <summary>
    /// Bound to SetClubNumbersItems by method name in Start, so renaming that method breaks the
    /// hookup without a compile error.
    /// </summary>
    private EventDelegate typeED = new EventDelegate();

    void Start()
    {
        typeED.Set(this, "SetClubNumbersItems");
        typeList.onChange.Add(typeED);
    }

    public void Init()
    {
        typeList.value = "IRON";
        // The number list follows the type, also when setting it fired no onChange.
        SetClubNumbersItems();
        nameInput.value = string.Empty;
    }

    public void Submit()
    {
        clubName = nameInput.value;
        clubNumber = numberList.value;
        clubType = Club.GetTypeFromString(typeList.value);
        // A blank number (wedges have none) or an unknown type cancels silently and the panel
        // stays open.
        if ((clubNumber == string.Empty && clubType != "Wedge" && clubType != "Sand Wedge") || clubType == string.Empty)
        {
            return;
        }
        if(clubName == string.Empty)
        {
            // An unnamed club gets a default name such as "7 Iron", or "Wedge".
            clubName = (clubNumber + " " + clubType).Trim();
        }
        Club clubToAdd = new Club(clubName, clubType, clubNumber);
        ClubManager.instance.AddClubToCollection(clubToAdd);
        ClubUIManager.instance.SwapToManageClubsScreen();
    }

    void SetClubNumbersItems()
    {
        // Holds the raw upper-case list value until Submit replaces it with
        // Club.GetTypeFromString's result. A value that matches no case leaves the number list as
        // it was.
        clubType = typeList.value;
        switch (clubType)
        {
            case "DRIVER":
                SetToDriver();
                break;
            case "HYBRID":
                SetToHybrid();
                break;
            case "WOOD":
                SetToWood();
                break;
            case "IRON":
                SetToIron();
                break;
            case "WEDGE":
                // Wedges get only a blank number, which Submit takes for them.
                SetToNA();
                break;
            case "SAND WEDGE":
                SetToNA();
                break;
            default:
                break;
        }
    }

    void SetTypeNumber()
    {
        clubNumber = numberList.value; 
    }

    void SetToNA()
    {
        numberList.items.Clear();
        // The single blank entry: the type has no number.
        numberList.items.Add(string.Empty);
        clubNumber = numberList.items[0];
        numberList.value = numberList.items[0];
        // Stops the single blank entry from being opened. This is why every numbered type turns
        // the collider back on first.
        numberList.GetComponent<Collider>().enabled = false;
    }

    void SetToDriver()
    {
        // Needed after a wedge was chosen, since SetToNA leaves the collider disabled.
        numberList.GetComponent<Collider>().enabled = true;
        numberList.items.Clear();
        // The leading blank makes a newly picked type start with no number, so Submit returns
        // early until the user picks one, e.g. "1" for a driver.
        numberList.items.Add(string.Empty);
        numberList.items.Add("1");
        clubNumber = numberList.items[0];
        numberList.value = numberList.items[0];
    }

    void SetToWood()
    {
        numberList.GetComponent<Collider>().enabled = true;
        numberList.items.Clear();
        numberList.items.Add(string.Empty);
        numberList.items.Add("3");
        numberList.items.Add("5");
        clubNumber = numberList.items[0];
        numberList.value = numberList.items[0];
    }

    void SetToIron()
    {
        numberList.GetComponent<Collider>().enabled = true;
        numberList.items.Clear();
        numberList.items.Add(string.Empty);
        numberList.items.Add("3");
        numberList.items.Add("4");
        numberList.items.Add("5");
        numberList.items.Add("6");
        numberList.items.Add("7");
        numberList.items.Add("8");
        numberList.items.Add("9");
        clubNumber = numberList.items[0];
        numberList.value = numberList.items[0];
    }

    void SetToHybrid()
    {
        // Hybrids share the iron numbers 3 to 9.
        SetToIron();
    }
}
