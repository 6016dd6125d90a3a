/// <summary>
/// Declares an empty class with no fields, methods or other members.
/// </summary>
public class RegexUtilities
{
}
