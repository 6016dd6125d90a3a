using UnityEngine;

/// <summary>
/// Data summary.
/// </summary>
class DataSummary {

    /// <summary>
    /// Gets or sets the time.
    /// </summary>
    public float	Time { get; set; }

    /// <summary>
    /// Gets or sets the count.
    /// </summary>
    public int		Count { get; set; }
}
