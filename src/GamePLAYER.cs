// PLAYER lives here: a file named PLAYER.cs would clash with Player.cs on case-insensitive file systems and in MSBuild.
/// <summary>
/// One golfer in a challenge game.
/// </summary>
public class PLAYER
{
    public string esnUserID;
    public string playerName;
    /// <summary>
    /// True once the player has taken the current turn.
    /// </summary>
    public bool hasPlayedTurn;
    public uint roundsToPlay;
    public uint turnsPerRound;
    public bool isLHanded;

    public PLAYER(string esnUserID, string playerName, bool hasPlayedTurn, uint roundsToPlay, uint turnsPerRound, bool isLHanded)
    {
        this.esnUserID = esnUserID;
        this.playerName = playerName;
        this.hasPlayedTurn = hasPlayedTurn;
        this.roundsToPlay = roundsToPlay;
        this.turnsPerRound = turnsPerRound;
        this.isLHanded = isLHanded;
    }
}
