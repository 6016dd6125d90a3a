using Data;

/// <summary>
/// Target-green practice as the rest of the game sees it, through TargetPracticeController.Instance.
/// </summary>
public interface ITargetGreenState
{
    bool IsTargetGreenTurnedOn { get; }
    float TargetGreenDistance { get; }
    TargetGreenField TargetGreenFieldType { get; }
    TargetGreenPerformanceData GeneralPerfomance { get; }

    void BallEndedFlight();
    void OnSettingsWasChanged();
    void SaveTargetGreenShotData(Shot shotdata);
    void UpdateGeneralPerfomance();
}
