/*
 * Popup shown between targets that displays the next target's number, distance and club, with a
 * ten-second countdown that proceeds automatically. It is created from a Resources prefab under a
 * UI root, and each button hides the popup before calling NextTarget, RedoTarget or RedoShot on
 * the controller. Hiding stops the countdown, so a button press cannot be followed by an automatic
 * proceed.
 */
using UnityEngine;

public class SkillsAssessmentNextTargetPopupView : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/SkillsAssessment/SkillsAssessmentNextTargetPopup";
    /// <summary>
    /// Countdown length in seconds.
    /// </summary>
    private const int DefaultTimeInterval = 10;

    [SerializeField]
    private UILabel _numberOfTargetLabel;
    [SerializeField]
    private UILabel _distanceLabel;
    [SerializeField]
    private UILabel _clubNameLabel;
    [SerializeField]
    private UILabel _timerLabel;
    [SerializeField]
    private UIEventListener _closeButton;
    [SerializeField]
    private UIEventListener _proceedButton;
    [SerializeField]
    private UIEventListener _redoPrevTargetButton;
    [SerializeField]
    private UIEventListener _returnToPrevShotButton;

    private SkillsAssessmentController _controller;

    private void Awake()
    {
        // Registers the popup with the offline auto-hide panel; OnDestroy removes it again.
        UIOfflinePanelAutoHide.Instance.AddAutoHideTriggerPanel(gameObject);
    }

    private void Start()
    {
        _closeButton.onClick = OnCloseButtonClick;
        _proceedButton.onClick = OnProceedButtonClick;
        _redoPrevTargetButton.onClick = OnRedoPrevTargetButtonClick;
        _returnToPrevShotButton.onClick = OnReturnToPrevShotButtonClick;
    }

    private void OnDestroy()
    {
        UIOfflinePanelAutoHide.Instance.RemoveAutoHideTriggerPanel(gameObject);
    }

    /// <summary>
    /// Throws if the prefab is missing or lacks this component, so a caller always gets a usable
    /// view.
    /// </summary>
    public static SkillsAssessmentNextTargetPopupView Create(GameObject rootGameObject)
    {
        var nextTargetPopUpGameObject =
            Resources.Load<GameObject>(PathToPrefab);
        if (nextTargetPopUpGameObject == null)
        {
            throw new System.Exception("There is no prefab for path: " + PathToPrefab);
        }

        var view = NGUITools.AddChild(rootGameObject, nextTargetPopUpGameObject)
            .GetComponent<SkillsAssessmentNextTargetPopupView>();

        if (view == null)
        {
            throw new System.Exception("SkillsAssessmentNextTargetPopupView not attached to created GameObject");
        }
        return view;
    }

    public void Show(SkillsAssessmentController controller, SkillAssessmentTargetSetup setup, int targetNumber)
    {
        _controller = controller;

        // Stops a countdown that is still running so that showing the popup again does not run two
        // timers.
        if (gameObject.activeInHierarchy)
        {
            StopAllCoroutines();
        }

        _numberOfTargetLabel.text = string.Format("TARGET #{0}", targetNumber);
        _distanceLabel.text = setup.Distance.ToString();
        _clubNameLabel.text = setup.ClubName;

        // The object is activated before StartCoroutine because Unity cannot start a coroutine on
        // an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(StartTimer());
    }

    public void Hide()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    private void OnProceedButtonClick(GameObject go)
    {
        Hide();
        _controller.NextTarget();
    }

    private void OnRedoPrevTargetButtonClick(GameObject go)
    {
        Hide();
        _controller.RedoTarget();
    }

    private void OnReturnToPrevShotButtonClick(GameObject go)
    {
        Hide();
        _controller.RedoShot();
    }

    private void OnCloseButtonClick(GameObject go)
    {
        // Closing behaves the same as proceeding.
        OnProceedButtonClick(null);
    }

    private System.Collections.IEnumerator StartTimer()
    {
        var startTime = Time.time;
        var timePassed = 0f;
        while (timePassed < DefaultTimeInterval)
        {
            timePassed = Time.time - startTime;
            // Shows the remaining whole seconds; for example, after 3.4 seconds the remaining 6.6
            // is formatted with F0 and displays ":7".
            _timerLabel.text = string.Format(":{0}", (DefaultTimeInterval - timePassed).ToString("F0"));
            yield return null;
        }

        // Proceeds automatically only if the popup is still active.
        if (gameObject.activeInHierarchy)
        {
            OnProceedButtonClick(null);
        }
    }
}
