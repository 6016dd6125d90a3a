// The Skills Assessment part of the range scene: the view that CGameManager starts in that mode (with
// its HUD and target info) on the practice greens' green target and hit/miss result, and the Inspector
// wiring of its prefabs (set-up, results, next-target popup) that the prefab files can't hold.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    const string SAPrefabs = "Prefabs/SkillsAssessment/";

    static partial void BuildRangeSkillsAssessment()
    {
        Transform ui = Obj("UI Root", null, typeof(UIRoot)).transform;
        SAPreparePrefabs();

        // The green target and the hit/miss result are the practice-greens part's, built before this one.
        GreenTargetView greens = Obj("GreenTargetView", null, typeof(GreenTargetView)).GetComponent<GreenTargetView>();
        TargetPracticeResultView result = Obj("TargetPracticeResult", ui, typeof(TargetPracticeResultView)).GetComponent<TargetPracticeResultView>();

        SkillsAssessmentView view = Obj("SkillsAssessmentView", ui, typeof(SkillsAssessmentView)).GetComponent<SkillsAssessmentView>();
        view.UiRoot = ui.gameObject;
        RangeWire(view, "_greenTargetView", greens);
        RangeWire(view, "_practiceResultView", result);
    }

    /// <summary>
    /// The prefabs' Inspector wiring: each popup's item and list prefabs, the targets' popups, the tabs,
    /// the shared club list with its clubs' names, the slider's change handler and the handedness toggles' group.
    /// </summary>
    static void SAPreparePrefabs()
    {
        SkillsAssessmentSetupView setup = Resources.Load<SkillsAssessmentSetupView>(SAPrefabs + "SkillsAssessmentSetupView");
        var listItem = Resources.Load<UICustomPopupItemBase>(SAPrefabs + "PopupListItem");
        var sliderItem = Resources.Load<UICustomPopupSliderItem>(SAPrefabs + "PopupSliderItem");
        var listContainer = Resources.Load<UICustomPopupListContainer>(SAPrefabs + "PopupListContainer");
        var sliderContainer = Resources.Load<UICustomPopupListContainer>(SAPrefabs + "PopupSliderContainer");
        sliderItem.GetComponentInChildren<UISlider>(true).onChange = new System.Collections.Generic.List<EventDelegate> { new EventDelegate(sliderItem, "OnSliderValueChanged") };

        Transform settings = setup.transform.Find("_settingsObject");
        var distances = new UICustomPopupList[10];
        var clubs = new UIClubPopup[10];
        UIClupPopupContainer clubList = settings.Find("ClubList").GetComponent<UIClupPopupContainer>();
        for (int i = 0; i < 10; i++)
        {
            distances[i] = settings.Find("Target" + (i + 1) + "/Distance").GetComponent<UICustomPopupList>();
            clubs[i] = settings.Find("Target" + (i + 1) + "/Club").GetComponent<UIClubPopup>();
            RangeWire(clubs[i], "_clubContainer", clubList);
        }
        RangeWire(setup, "_yardagePopups", distances);
        RangeWire(setup, "_clubsPopups", clubs);
        foreach (UICustomPopupList popup in setup.GetComponentsInChildren<UICustomPopupList>(true))
        {
            bool isDistance = distances.Contains(popup);
            RangeWire(popup, "_currentItemPrefab", listItem);
            RangeWire(popup, "_popupItemPrefab", isDistance ? (UICustomPopupItemBase)sliderItem : listItem);
            RangeWire(popup, "_popupListContainerPrefab", isDistance ? sliderContainer : listContainer);
        }
        RangeWire(setup, "_settingsToggle", setup.transform.Find("Tabs/SettingsTab").GetComponent<UIToggle>());
        RangeWire(setup, "_performanceToggle", setup.transform.Find("Tabs/PerformanceTab").GetComponent<UIToggle>());
        foreach (UILabel club in clubList.transform.Find("Items").GetComponentsInChildren<UILabel>(true))
        {
            club.text = club.name;
        }
        setup.transform.Find("_leftHandToggle").GetComponent<UIToggle>().group = 1;
        setup.transform.Find("_rightHandToggle").GetComponent<UIToggle>().group = 1;
    }
}
