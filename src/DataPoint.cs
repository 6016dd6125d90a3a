/*
 * A time interval; the stats code buckets and plots records by Start.
 */
using System;

public class DataPoint
{
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
}
