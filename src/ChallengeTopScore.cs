/// <summary>
/// One row of a challenge leaderboard in the history: a game's score and the day it was made
/// ("M/d/yyyy").
/// </summary>
public class ChallengeTopScore
{
	public ChallengeTopScore(float score, string date)
	{
		Score = score;
		Date = date;
	}

	public float Score { get; private set; }

	public string Date { get; private set; }
}
