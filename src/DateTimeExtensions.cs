/*
 * Returns the date, at midnight, of the latest given weekday on or before a date.
 */
using System;

public static class DateTimeExtensions
{
	public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
	{
	    int diff = (int)dt.DayOfWeek - (int)startOfWeek;
	    if (diff < 0) 
		{
	        diff += 7;
		}
	    return dt.AddDays(-1 * diff).Date;
	}
}
