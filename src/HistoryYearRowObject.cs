/*
 * Holds a single year value for a history row.
 */
using UnityEngine;

public class HistoryYearRowObject
{
    public int year;
    public HistoryYearRowObject(int yr)
    {
        year = yr;
    }
}
