using UnityEngine;

/// <summary>
/// The skills assessment as the game type sees it, through SkillsAssessmentController.Instance.
/// </summary>
public interface ISkillsAssessmentState
{
    bool SetupCompleted { get; }
    int ActiveTargetDistance { get; }
    bool IsNewGameRequested { get; set; }
    bool IsSkillsAssessmentCompleted { get; }

    void ShotStarted();
    void ShotDone(Vector3 ballPosition);
    void CleanUpReplay();
    void AddShotToCurrentTarget(Vector3 ballPosition);
    void ShowExitPopup(GameExitPanelView exitPopUpView);
}
