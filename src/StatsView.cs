/// <summary>
/// Period the stats screen groups its figures by.
/// </summary>
public enum StatsView
{
    Weeks,
    Months
}
