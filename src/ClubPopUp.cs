/*
 * Drives a club-selection popup. Picking a button records the selected club, swaps the club-type
 * icon and label, tells ClubPopUpManager, and closes the panel. Every frame, each button's dot is
 * recoloured from the manager's usage and tracer-colour data. Two instances are linked through
 * sibling: selection and compare entries are passed one way into the other, and the receiving
 * methods never call back, so no loop arises. Club compare fills compareClubButtons in order up to
 * their count, gated by membership access, the practice game type and a selected club.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClubPopUp : MonoBehaviour
{
    public GameObject popUpPanel;
    public GameObject skillsAssessmentPopupPanel;
    public GameObject clubWood;
    public GameObject clubIron;
    public GameObject clubPutter;
    public GameObject clubHybrid;
    public GameObject clubNone;
    public UILabel currentClubLabel;
    public ButtonImageToggle[] buttons;

    public ButtonImageToggle[] compareClubButtons;

    public GameObject errorPanel;
    public UILabel errorLabel;

    private string noShotYetError = "You must first hit at least 1 shot with a selected club before using the Club Compare feature.";
    private string maxCompareClubsError = "You have reached the maximum number of comparison clubs for this session.";

    /// <summary>
    /// Twelve fixed slots where a null slot is free; CanAddClub and IsClubInList scan them by label
    /// text, and removeFromList clears them by reference.
    /// </summary>
    [SerializeField]
    private ButtonImageToggle[] clubList = new ButtonImageToggle[12];

    /// <summary>
    /// The manager's tracer colour index selects an entry here by position; SetClubColor wraps
    /// larger indexes round these six names.
    /// </summary>
    private string[] dotColors = { "white-dot", "orange-dot", "green-dot", "blue-dot", "yellow-dot", "magenta-dot" };

    /// <summary>
    /// Base club names already added to the compare, duplicates kept; ClubCompare counts matches
    /// here to number the next entry.
    /// </summary>
    private List<string> compareClubNameList = new List<string>();
    private GameObject _clubCompareButtonGameObject;

    void Awake()
    {
        // Left empty in the inspector, the list is taken from popUpPanel's children, and each
        // button is given this popup as its owner.
        if (buttons == null || buttons.Length == 0)
        {
            buttons = popUpPanel.GetComponentsInChildren<ButtonImageToggle>();

        }
        foreach (ButtonImageToggle b in buttons)
        {
            b.SetPopUp(this);
        }
        ResetClubCompare();
    }

    void Start()
    {
        // With nothing selected at start, the label shows the prompt, the manager gets the
        // UNDEFINED name and the sibling is cleared as well.
        if (currentSelectedClub == null)
        {
            SetSelectedClub("UNDEFINED", null);
            sibling.SetCurrentSelectedClub(null);
        }
    }

    void Update()
    {
        // A button whose label the manager reports as used gets its tracer colour dot; any other
        // button gets its default sprite back.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (ClubPopUpManager.instance.WasClubUsed(buttons[i].buttonText.text))
            {
                string currentClubName = buttons[i].buttonText.text;
                int colorIndex = ClubPopUpManager.instance.GetClubTracerColorIndex(currentClubName);
                SetClubColor(buttons[i], colorIndex);
            }
            else
            {
                buttons[i].ResetClubColorSprite();
            }
        }

        if (currentSelectedClub == null)
        {
            SetClubColor(null, 0);
        }
        else
        {
            SetClubColor(currentSelectedClub, ClubPopUpManager.instance.GetClubTracerColorIndex(currentSelectedClub.buttonText.text));
        }
    }

	public void SetClubIcon(string clubName)
	{
		HideClubIcons();

		// The name maps to an ID and then to a type string; a type not listed below leaves every
		// icon hidden, though the label still shows the name.
		string clubID = Club.GetClubIDFromName(clubName);
		string type = Club.GetTypeFromID(clubID);

		switch (type)
		{
			case "Undefined":
				clubNone.SetActive(true);
				break;

			case "Driver":
			case "Wood":
				clubWood.SetActive(true);
				break;

			case "Iron":
			case "Wedge":
			case "Sand Wedge":
				clubIron.SetActive(true);
				break;

			case "Putter":
				clubPutter.SetActive(true);
				break;

			case "Hybrid":
				clubHybrid.SetActive(true);
				break;

			default: break;
		}

		// Show clubName on selection
		if (type.Equals("Undefined"))
		{
			currentClubLabel.text = "Choose Club";
		}
		else
		{
			currentClubLabel.text = clubName;
		}
	}

    /// <summary>
    /// The sibling only mirrors the choice through SetCurrentSelectedClub, which never calls the
    /// manager, so the manager hears of the club once.
    /// </summary>
    public void SetSelectedClub(string clubName, ButtonImageToggle button)
    {

        currentSelectedClub = button;
        sibling.SetCurrentSelectedClub(button);
        SetClubIcon(clubName);
        ClubPopUpManager.instance.SetClub(clubName);
        oldClubName = clubName;
        DismissClubPopUp();
    }

    public void SetCurrentSelectedClub(ButtonImageToggle button)
    {
        if (button == null)
        {
            currentSelectedClub = null;
            SetClubIcon("UNDEFINED");
        }
        else
        {
            // The sibling passes one of its own buttons, so the match is by label text; if no
            // label matches, the previous selection and icon stay.
            foreach (ButtonImageToggle b in buttons)
            {
                if (b.buttonText.text == button.buttonText.text)
                {
                    currentSelectedClub = b;
                    SetClubIcon(currentSelectedClub.buttonText.text);
                    break;
                }
            }
        }
    }

    private void HideClubIcons()
    {
        clubIron.SetActive(false);
        clubWood.SetActive(false);
        clubPutter.SetActive(false);
        clubHybrid.SetActive(false);
        clubNone.SetActive(false);
    }

    public void ShowClubPopUp() 
    {
        // Skills assessment opens a separate panel, which DismissClubPopUp does not close.
        if (CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.SkillsAssessment)
        {
            skillsAssessmentPopupPanel.SetActive(true);
        }
        else
        {
            popUpPanel.SetActive(true);
        }
    }//ShowClubPopUp

    public void DismissClubPopUp()
    {
        popUpPanel.SetActive(false);
    }

    /// <summary>
    /// Takes the next free compare slot; ClubCompare checks clubCompareIndex against the slot count
    /// before calling, and passes the same values to the sibling so both lists stay in step.
    /// </summary>
    public void AddClubToClubCompare(string clubName, int clubCount)
    {
        compareClubNameList.Add(clubName);
        compareClubButtons[clubCompareIndex].SetClubCompareData(clubName + " #" + clubCount);
		compareClubButtons[clubCompareIndex].gameObject.SetActive(true);
        clubCompareIndex++;
    }

    public void ClubCompare()
    {
        // Without the feature, an upgrade window opens on the parent of the object named
        // ClubCompareButton, which is looked up once and then cached.
        if (!MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Module_ClubCompare))
        {
            if (_clubCompareButtonGameObject == null)
            {
                _clubCompareButtonGameObject = GameObject.Find("ClubCompareButton").transform.parent.gameObject;
            }
            MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(_clubCompareButtonGameObject, null, null, 3);
            return;
        }

        if (currentSelectedClub == null || CGameManager.instance.currentGameType != CGameManager.GAME_RULES_TYPE.Practice)
        {
            return;
        }

        if (clubCompareIndex < compareClubButtons.Length)
        {
            ButtonImageToggle newClubToCompare = currentSelectedClub;

            // A selected compare entry has a label such as "7 Iron #3"; the text before '#' is
            // trimmed to "7 Iron" and matched to the main button, so the entry counts against the
            // base club.
            if (currentSelectedClub.buttonText.text.Contains("#"))
            {
                string compareClubString = string.Copy(currentSelectedClub.buttonText.text);

                for (int i = 0; i < compareClubString.Length; i++)
                {
                    if (compareClubString[i] == '#')
                    {
                        // Length - (Length - i) equals i, so this keeps only the characters before
                        // the '#'.
                        compareClubString = compareClubString.Substring(0, compareClubString.Length - (compareClubString.Length - i));
                        compareClubString = compareClubString.Trim();
                        break;
                    }
                }

                foreach(ButtonImageToggle clubBtn in buttons)
                {
                    if (compareClubString.Equals(clubBtn.buttonText.text.Trim()))
                    {
                        newClubToCompare = clubBtn;
                    }
                }
            }

            // Numbering starts at 2 and rises by one for each earlier entry of the same name: with
            // "Driver" listed twice, the new entry is labelled "Driver #4".
            int clubCount = 2;

            foreach (string clubName in compareClubNameList)
            {
                if (newClubToCompare.buttonText.text.Equals(clubName))
                {
                    ++clubCount;
                }
            }

            AddClubToClubCompare(newClubToCompare.buttonText.text, clubCount);
            sibling.AddClubToClubCompare(newClubToCompare.buttonText.text, clubCount);
        }
        else
        {
            SetError(maxCompareClubsError);
        }
    }

    /// <summary>
    /// Returns the first free slot, or -1 when the name sits in an earlier slot or every slot is
    /// full; a matching name after the first free slot is not seen.
    /// </summary>
    private int CanAddClub(string name)
    {
        for (int i = 0; i < clubList.Length; ++i)
        {
            if (clubList[i] == null)
            {
                return i;
            }
            else if (clubList[i].buttonText.text == name)
            {
                return -1;
            }
        }
        return -1;
    }

    private int IsClubInList(string name)
    {
        for (int i = 0; i < clubList.Length; ++i)
        {
            if (clubList[i] != null && clubList[i].buttonText.text == name)
            {
                return i;
            }
        }
        return -1;
    }

    public void SetClubColor(ButtonImageToggle button, int index)
    {

        // An index of six or more wraps round, so 7 becomes 1, the second colour; smaller indexes
        // pass through unchanged.
        if (index >= dotColors.Length)
        {
            index = index % dotColors.Length;
        }

        if (button != null)
        {
            button.SetClubColorSprite(dotColors[index]);
        }
    }

    public void removeFromList(ButtonImageToggle button)
    {
        // Clears every slot holding this exact button reference.
        for (int i = 0; i < clubList.Length; ++i)
        {
            if (clubList[i] == button)
            {
                clubList[i] = null;
            }
        }
    }

    private void SetError(string error)
    {
        errorLabel.text = error;
        errorPanel.SetActive(true);
    }

    /// <summary>
    /// Hides all compare buttons and empties the name list, so the next compare of any club is
    /// numbered #2 again.
    /// </summary>
    public void ResetClubCompare()
    {
        for (int i = 0; i < compareClubButtons.Length; ++i)
        {
            compareClubButtons[i].gameObject.SetActive(false);
        }
        clubCompareIndex = 0;
        compareClubNameList.Clear();
    }

    public ButtonImageToggle dummyNoneClub;

    string oldClubName = null;

    private int clubCompareIndex;

    /// <summary>
    /// The paired popup that receives this one's selections and compare entries.
    /// </summary>
    public ClubPopUp sibling;
    public ButtonImageToggle currentSelectedClub;

    static Dictionary<string, int> pi;
}
