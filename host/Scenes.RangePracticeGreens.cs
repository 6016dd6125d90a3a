// The range's Practice Greens: the controller and its views (the HUD pill, the settings and performance
// panel, the hit/miss result), the green's place on the range and on the range map, and the Target
// challenge's pre-shot button. The greens themselves are Resources/TargetGreen prefabs.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildRangePracticeGreens()
    {
        Transform ui = Obj("UI Root", null, typeof(UIRoot)).transform;
        PreparePracticeGreenPrefabs();

        GameObject greens = Obj("TargetPractice", null, typeof(TargetPracticeView), typeof(TargetPracticeController));
        TargetPracticeView view = greens.GetComponent<TargetPracticeView>();
        RangeWire(view, "_targetPracticeController", greens.GetComponent<TargetPracticeController>());
        RangeWire(view, "_targetPracticeHudView", Obj("TargetPracticeHud", ui, typeof(TargetPracticeHudView)).GetComponent<TargetPracticeHudView>());
        // The panel opens with its Show.
        TargetPracticeSettingsView settings = Obj("TargetPracticeSettings", ui, typeof(TargetPracticeSettingsView)).GetComponent<TargetPracticeSettingsView>();
        settings.gameObject.SetActive(false);
        // The distance slider's onChange shows its distance (Inspector wiring).
        settings.distanceSlider = Obj("DistanceSlider", settings.transform, typeof(UISlider)).GetComponent<UISlider>();
        settings.distanceSliderLabel = Obj("Label", settings.distanceSlider.transform, typeof(UILabel)).GetComponent<UILabel>();
        settings.distanceSlider.onChange.Add(new EventDelegate(settings, "UpdateSlider"));
        RangeWire(view, "_targetPracticeSettingsView", settings);
        // Neither result shows before a shot is scored.
        TargetPracticeResultView result = Obj("TargetPracticeResult", ui, typeof(TargetPracticeResultView)).GetComponent<TargetPracticeResultView>();
        result.HitGameObject = Obj("Hit", result.transform, typeof(UILabel));
        result.MissGameObject = Obj("Miss", result.transform, typeof(UILabel));
        result.HitGameObject.SetActive(false);
        result.MissGameObject.SetActive(false);
        RangeWire(view, "_targetPracticeResultView", result);

        // Greens are placed down range from the driving pin; the map's "0" and "350" yard marks give its
        // scale (Inspector values: 2 px a yard).
        GreenTargetView green = Obj("GreenTargetView", null, typeof(GreenTargetView)).GetComponent<GreenTargetView>();
        RangeWire(green, "_drivingPin", Obj("DrivingPin", null));
        Transform map = Obj("RangeMap", Obj("OfflinePanel", ui).transform).transform;
        Obj("0", map).transform.localPosition = new Vector3(0f, -350f, 0f);
        Obj("350", map).transform.localPosition = new Vector3(0f, 350f, 0f);
        RangeWire(green, "_offlineSprite", map);
        RangeWire(view, "_greenTargetView", green);

        // Shown by the Target challenge while its pre-shot camera runs.
        Obj("TargetPractice_PreshotButton", ui, typeof(TargetPracticePreShotInerrupt)).SetActive(false);
    }

    /// <summary>
    /// What the prefab file can't hold: the performance row's images, in field order and inactive
    /// (Inspector values). The history's performance panel uses the same row.
    /// </summary>
    static void PreparePracticeGreenPrefabs()
    {
        TargetPracticePerformanceItemView item = Resources.Load<TargetPracticePerformanceItemView>("TargetGreen/PerformanceItem");
        item.Images = item.transform.Find("Images").GetComponentsInChildren<UISprite>(true).ToList();
        item.Images.ForEach(image => image.gameObject.SetActive(false));
    }
}
