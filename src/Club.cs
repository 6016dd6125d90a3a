/// <summary>
/// A golf club: its name, type ("Driver", "Wood", "Hybrid", "Iron", "Wedge", "Sand Wedge",
/// "Putter") and number. A club's ID is its number followed by a type code, e.g. "7I", "3W",
/// "1D", "PW", "SW"; names that are no club give the type "Undefined".
/// </summary>
public class Club
{
    public string clubName;
    public string type;
    public string number;
    public bool isEquipped;

    public Club(string clubName, string type, string number)
    {
        this.clubName = clubName;
        this.type = type;
        this.number = number;
    }

    public void SetClubEquipped(bool equipped)
    {
        isEquipped = equipped;
    }

    /// <summary>
    /// Turns a type as the club panels list it ("IRON", "SAND WEDGE"...) into the club type;
    /// string.Empty for anything else.
    /// </summary>
    public static string GetTypeFromString(string typeString)
    {
        switch (typeString.Trim().ToUpper())
        {
            case "DRIVER": return "Driver";
            case "WOOD": return "Wood";
            case "HYBRID": return "Hybrid";
            case "IRON": return "Iron";
            case "WEDGE": return "Wedge";
            case "SAND WEDGE": return "Sand Wedge";
            case "PUTTER": return "Putter";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// The ID of a club in the collection by its name, else read from the name itself ("7 IRON",
    /// "3 WOOD #2", "PITCHING WEDGE"...); string.Empty when the name is no club.
    /// </summary>
    public static string GetClubIDFromName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }

        Club club = ClubManager.instance.GetClub(name);
        if (club != null)
        {
            return GetID(club.type, club.number);
        }

        string upperName = name.ToUpper();
        string type = string.Empty;
        if (upperName.Contains("DRIVER")) type = "Driver";
        else if (upperName.Contains("PUTTER")) type = "Putter";
        else if (upperName.Contains("SAND WEDGE")) type = "Sand Wedge";
        else if (upperName.Contains("PITCHING WEDGE")) return "PW";
        else if (upperName.Contains("GAP WEDGE")) return "GW";
        else if (upperName.Contains("LOB WEDGE")) return "LW";
        else if (upperName.Contains("WEDGE")) type = "Wedge";
        else if (upperName.Contains("HYBRID")) type = "Hybrid";
        else if (upperName.Contains("WOOD")) type = "Wood";
        else if (upperName.Contains("IRON")) type = "Iron";

        // The number is the first run of digits, e.g. 7 in "7 IRON #2".
        string number = string.Empty;
        foreach (char c in upperName)
        {
            if (char.IsDigit(c))
            {
                number += c;
            }
            else if (number.Length > 0)
            {
                break;
            }
        }
        return GetID(type, number);
    }

    /// <summary>
    /// The type of a club ID; "Undefined" for an empty or unknown ID.
    /// </summary>
    public static string GetTypeFromID(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return "Undefined";
        }
        switch (id)
        {
            case "PW":
            case "GW":
            case "AW":
            case "LW":
                return "Wedge";
            case "SW":
                return "Sand Wedge";
            case "PT":
                return "Putter";
        }
        switch (id[id.Length - 1])
        {
            case 'D': return "Driver";
            case 'W': return "Wood";
            case 'H': return "Hybrid";
            case 'I': return "Iron";
            default: return "Undefined";
        }
    }

    private static string GetID(string type, string number)
    {
        // Numbers are kept without leading zeros, so "07" and "7" give the same ID.
        string digits = number.TrimStart('0');
        switch (type)
        {
            case "Driver": return "1D";
            case "Wood": return digits + "W";
            case "Hybrid": return digits + "H";
            case "Iron": return digits + "I";
            case "Sand Wedge": return "SW";
            case "Putter": return "PT";
            case "Wedge":
                // A wedge's number field holds its letters ("PW", "LW"); one without is "AW".
                return number.Length == 2 && char.ToUpper(number[1]) == 'W' ? number.ToUpper() : "AW";
            default: return string.Empty;
        }
    }
}
