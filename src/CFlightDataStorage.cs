using System;
using System.Collections.Generic;

/// <summary>
/// The shots of the current session, oldest first. CSimulationManager adds each new shot; the
/// HUD reads the latest one and the averages; a deleted shot is also marked deleted in the
/// local database.
/// </summary>
public class CFlightDataStorage
{
    private static CFlightDataStorage _instance;
    public static CFlightDataStorage instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CFlightDataStorage();
            }
            return _instance;
        }
    }

    private List<TFlightData> flights = new List<TFlightData>();
    private bool lastFlightOk;

    /// <summary>
    /// True while the latest shot is valid and has not been deleted, so it may be deleted.
    /// </summary>
    public bool IsLastFlightOk
    {
        get { return lastFlightOk; }
    }

    public void AddFlight(TFlightData flight)
    {
        flights.Add(flight);
        lastFlightOk = flight.isValid;
    }

    public TFlightData GetMostRecentFlight()
    {
        if (flights.Count == 0)
        {
            return null;
        }
        return flights[flights.Count - 1];
    }

    public List<TFlightData> GetFlights()
    {
        return flights;
    }

    public void DeleteFlight(TFlightData flight)
    {
        if (flight == null || !flights.Remove(flight))
        {
            return;
        }
        lastFlightOk = false;

        if (flight.esnShotId != 0)
        {
            Data.Shot shot = Data.DataEntry.GetInstance<Data.Shot>(flight.esnShotId);
            shot.IsDeleted = true;
            DatabaseManager.Update(shot);
        }
    }

    public void DeleteFlight(DateTime timeOfHit)
    {
        DeleteFlight(flights.Find(flight => flight.timeOfHit == timeOfHit));
    }

    /// <summary>
    /// Average carry plus roll of the valid shots, in the distance units shown; 0 with none.
    /// </summary>
    public float GetAVGTotalDistance()
    {
        float sum = 0.0f;
        int count = 0;
        foreach (TFlightData flight in flights)
        {
            if (flight.isValid)
            {
                sum += flight.carry + flight.roll;
                count++;
            }
        }
        return count > 0 ? YardsConverter.Instance.GetDistance(sum / count) : 0.0f;
    }

    /// <summary>
    /// Average carry of the valid shots, in the distance units shown; 0 with none.
    /// </summary>
    public float GetAVGTotalCarry()
    {
        float sum = 0.0f;
        int count = 0;
        foreach (TFlightData flight in flights)
        {
            if (flight.isValid)
            {
                sum += flight.carry;
                count++;
            }
        }
        return count > 0 ? YardsConverter.Instance.GetDistance(sum / count) : 0.0f;
    }

    public void ClearAllData()
    {
        flights.Clear();
        lastFlightOk = false;
    }
}
