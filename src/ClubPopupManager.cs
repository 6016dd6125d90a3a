/*
 * Drives the club pop-up area: each frame it writes the player's handedness into a label, and when
 * a club is picked it hands the name to the simulation, greys or whitens both club-compare
 * buttons, and tells target practice about a real change. Other calls pass straight through to the
 * simulation manager or to both pop-ups.
 */
using UnityEngine;

public class ClubPopUpManager : MonoBehaviour
{
    public static ClubPopUpManager instance;

    public UILabel handednessLabel;

    public ClubPopUp mainPopUp;
    public ClubPopUp numericPopUp;

    public UIWidget _clubCompareButton;
    public UIWidget _siblingClubCompareButton;

    /// <summary>
    /// The first instance becomes the shared one; a later one destroys this component.
    /// </summary>
    void Start()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(this);

    }

    void Update()
    {
        //show the player's handedness
        if (ApplicationDataManager.instance.GetPlayerHandednessIsLefty())
        {
            handednessLabel.text = "LEFT HANDED";
        }
        else
        {
            handednessLabel.text = "RIGHT HANDED";
        }
    }

    public void SetClub(string clubName)
    {
        bool changed = CSimulationManager.instance.SetClubData(clubName);

        string clubID = Club.GetClubIDFromName(clubName);
        string clubType = Club.GetTypeFromID(clubID);

        Color clubCompareButtonColor;
        // Compare is only enabled for a known club type in a Practice game; anything else gets
        // dark grey.
        if (clubType.Equals("Undefined") || CGameManager.instance.currentGameType != CGameManager.GAME_RULES_TYPE.Practice)
        {
            clubCompareButtonColor = new Color(0.2f, 0.2f, 0.2f);
        }
        else
        {
            clubCompareButtonColor = Color.white;
        }

        _clubCompareButton.color = clubCompareButtonColor;
        // The first child widget of each button is tinted the same, so each button needs at least
        // one child with a UIWidget.
        _clubCompareButton.transform.GetChild(0).GetComponent<UIWidget>().color = clubCompareButtonColor;

        _siblingClubCompareButton.color = clubCompareButtonColor;
        _siblingClubCompareButton.transform.GetChild(0).GetComponent<UIWidget>().color = clubCompareButtonColor;

        // Target practice is only told when SetClubData reported a change and the target green is
        // on.
        if (changed && TargetPracticeController.Instance.IsTargetGreenTurnedOn)
            TargetPracticeController.Instance.OnSettingsWasChanged();
    }

    public bool WasClubUsed(string name)
    {
        return CSimulationManager.instance.CheckClubUsed(name);
    }

    public int GetClubTracerColorIndex(string name)
    {
        return CSimulationManager.instance.GetTracerColorIndex(name);
    }

    public void ResetClubCompare()
    {
        mainPopUp.ResetClubCompare();
        numericPopUp.ResetClubCompare();
    }

}
