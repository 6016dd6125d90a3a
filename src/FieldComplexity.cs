/// <summary>
/// Difficulty tier of the target-practice greens; stored in PlayerPrefs by name.
/// </summary>
public enum FieldComplexity
{
    Easy,
    Medium,
    Hard
}
