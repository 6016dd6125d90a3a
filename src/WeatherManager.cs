using UnityEngine;

/// <summary>
/// The range's weather, as the session settings set it, and what the ball flight takes from it:
/// the wind and the density of the air. The range faces north: down range (+z) is north, +x is
/// east; a wind is named after where it blows from, so a NORTH wind blows into the golfer's face.
/// </summary>
public class WeatherManager
{
    private const float MphToMetersPerSecond = 0.44704f;

    private static WeatherManager _instance;
    public static WeatherManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WeatherManager();
            }
            return _instance;
        }
    }

    private float windSpeedMph;
    private Vector3 windFrom = Vector3.zero;
    private float humidityPercent = 50.0f;
    private float altitudeFeet = 500.0f;
    private float temperatureF = 70.0f;

    /// <summary>
    /// "10", "10 MPH" or "16 KPH".
    /// </summary>
    public void SetWindSpeed(string speed)
    {
        float value = ParseNumber(speed);
        windSpeedMph = speed.ToUpper().Contains("K") ? value * 0.621371f : value;
    }

    /// <summary>
    /// A compass direction ("NORTH", "SOUTH EAST", "NW"...); "NONE" or anything else means no wind.
    /// </summary>
    public void SetWindDirection(string direction)
    {
        string d = direction.ToUpper().Replace(" ", string.Empty).Replace("-", string.Empty);
        if (d.Length <= 2)
        {
            d = d.Replace("N", "NORTH").Replace("S", "SOUTH").Replace("E", "EAST").Replace("W", "WEST");
        }

        float x = 0.0f;
        float z = 0.0f;
        if (d.StartsWith("NORTH")) z = 1.0f;
        if (d.StartsWith("SOUTH")) z = -1.0f;
        if (d.EndsWith("EAST")) x = 1.0f;
        if (d.EndsWith("WEST")) x = -1.0f;
        windFrom = new Vector3(x, 0.0f, z).normalized;
    }

    /// <summary>
    /// "50%".
    /// </summary>
    public void SetHumidity(string humidity)
    {
        humidityPercent = Mathf.Clamp(ParseNumber(humidity), 0.0f, 100.0f);
    }

    /// <summary>
    /// Feet above sea level.
    /// </summary>
    public void SetAltitude(float altitude)
    {
        altitudeFeet = altitude;
    }

    /// <summary>
    /// Degrees Fahrenheit.
    /// </summary>
    public void SetTemp(float temperature)
    {
        temperatureF = temperature;
    }

    /// <summary>
    /// The air's velocity in metres per second, in scene axes.
    /// </summary>
    public Vector3 GetWindVelocity()
    {
        return windFrom * (-windSpeedMph * MphToMetersPerSecond);
    }

    /// <summary>
    /// kg/m3 from the pressure at the altitude, the temperature and the water vapour in the air.
    /// </summary>
    public float GetAirDensity()
    {
        float celsius = (temperatureF - 32.0f) * 5.0f / 9.0f;
        float kelvin = celsius + 273.15f;
        float meters = altitudeFeet * 0.3048f;
        float pressure = 101325.0f * Mathf.Pow(1.0f - 2.25577e-5f * meters, 5.25588f);
        float saturation = 610.78f * Mathf.Pow(10.0f, 7.5f * celsius / (celsius + 237.3f));
        float vapour = saturation * humidityPercent / 100.0f;
        return (pressure - vapour) / (287.058f * kelvin) + vapour / (461.495f * kelvin);
    }

    /// <summary>
    /// The number at the start of the text, 0 if there is none.
    /// </summary>
    private static float ParseNumber(string text)
    {
        string digits = string.Empty;
        foreach (char c in text.Trim())
        {
            if (char.IsDigit(c) || c == '.')
            {
                digits += c;
            }
            else
            {
                break;
            }
        }
        float value;
        return float.TryParse(digits, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0.0f;
    }
}
