// The shared overlays of both scenes: UIData builds them from Resources/Prefabs under the scene's UIRoot
// ("UI Root", which the other parts share). The debug panel stays off, as UIData's default has it.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildMainOverlays()
    {
        BuildOverlays();
    }

    static partial void BuildRangeOverlays()
    {
        BuildOverlays();
    }

    static void BuildOverlays()
    {
        Transform ui = Obj("UI Root", null, typeof(UIRoot)).transform;
        // The UI camera, which WidgetScreenshot reads widgets from (the debug panel's PDF test, the Skills Assessment
        // charts); one screen pixel per UI unit (Inspector: orthographic, half the screen high).
        Camera uiCamera = Obj("UI Camera", ui, typeof(Camera), typeof(WidgetScreenshot)).GetComponent<Camera>();
        uiCamera.orthographic = true;
        uiCamera.orthographicSize = Screen.height / 2f;
        uiCamera.transform.localPosition = new Vector3(0f, 0f, -100f);
        PrepareOverlayPrefabs();
        // Each scene holds a UIData: the first one is kept across scenes, a later copy destroys itself.
        new GameObject("UIData", typeof(UIData));
    }

    /// <summary>
    /// What the prefab files can't hold, as the prefabs were saved: the windows start hidden, the debug
    /// panel with its panel and box list closed, and the popup names its button prefab (Inspector value).
    /// </summary>
    static void PrepareOverlayPrefabs()
    {
        foreach (string window in new[] { "UpgradeRequiredWindow", "MainInformationWindow", "EvaluationPeriodWindow", "MenuPopup" })
        {
            Resources.Load<GameObject>("Prefabs/" + window).SetActive(false);
        }
        typeof(MenuPopupUI).GetField("_pathToButton", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(Resources.Load<MenuPopupUI>("Prefabs/MenuPopup"), "Prefabs/MenuPopupButton");
        DebugPanelUI debugPanel = Resources.Load<DebugPanelUI>("Prefabs/DebugPanel");
        debugPanel.Panel.SetActive(false);
        debugPanel.ConnectionPanel.SetActive(false);
    }
}
