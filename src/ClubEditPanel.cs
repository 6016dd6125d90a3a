/*
 * Edits or deletes an existing club shown in a list row. Init must get the club and its row: it
 * picks the club's type, refills the numbers, then restores the club's number and name. Submit
 * builds a new Club from the current inputs, hands the old and new clubs to ClubManager.EditClub
 * and refreshes the row. DeleteClub removes the club and returns to the manage-clubs screen. Here
 * only wedge types get a blank number; any other type change selects that type's lowest number.
 */
using UnityEngine;

public class ClubEditPanel : MonoBehaviour 
{
    private string clubType;
    public string oldClubName;
    private string clubName;
    public UIPopupList typeList;
    public UIPopupList numberList;
    public Collider numberListCollider;
    public UIInput nameInput;
    private Club ourClub;
    private ClubRow_Manager theRow;
    private EventDelegate typeED = new EventDelegate();

    private void Start()
    {
        typeED.Set(this, "SetClubNumbersItems");
        typeList.onChange.Add(typeED);
    }

    public void Init(Club club, ClubRow_Manager rowManager)
    {
        theRow = rowManager;
        ourClub = club;
        // Upper-cased to match the switch cases, e.g. a type of "Iron" becomes "IRON".
        typeList.value = ourClub.type.ToUpper();
        SetClubNumbersItems();
        // Must come after SetClubNumbersItems, which sets the value to the first item; in the
        // other order the club's own number would be lost.
        numberList.value = ourClub.number;
        nameInput.value = ourClub.clubName;
        clubType = typeList.value;
    }

    public void Submit()
    {
        // Takes the inputs as they stand: no blank check or default name is applied here.
        Club editedClub = new Club(nameInput.value, Club.GetTypeFromString(typeList.value), numberList.value);
        ClubManager.instance.EditClub(ourClub, editedClub);
        theRow.SetUpRowData(editedClub);
    }

    public void DeleteClub()
    {
        ClubManager.instance.DeleteClub(ourClub);
        ClubUIManager.instance.SwapToManageClubsScreen();
    }

    void SetClubNumbersItems()
    {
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
    }

    void SetToNA()
    {
        numberList.items.Clear();
        numberList.items.Add(string.Empty);
        numberList.value = numberList.items[0];
    }

    void SetToDriver()
    {
        numberList.items.Clear();
        // No blank first entry, so switching to a wood selects "3" at once.
        numberList.items.Add("1");
        numberList.value = numberList.items[0];
    }

    void SetToWood()
    {
        numberList.items.Clear();
        numberList.items.Add("3");
        numberList.items.Add("5");
        numberList.value = numberList.items[0];
    }

    void SetToIron()
    {
        numberList.items.Clear();
        numberList.items.Add("3");
        numberList.items.Add("4");
        numberList.items.Add("5");
        numberList.items.Add("6");
        numberList.items.Add("7");
        numberList.items.Add("8");
        numberList.items.Add("9");
        numberList.value = numberList.items[0];
    }

    void SetToHybrid()
    {
        // Hybrids use the same numbers as irons, 3 to 9.
        SetToIron();
    }
}
