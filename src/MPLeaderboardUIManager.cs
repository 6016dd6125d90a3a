/*
 * Each time the panel is enabled, it shows the name of the player ranked first on the scorecard,
 * in upper case.
 */
using UnityEngine;

public class MPLeaderboardUIManager : MonoBehaviour {

	public UILabel winnerLabel;

	void OnEnable () 
	{
		winnerLabel.text="WINNER "+CGameScoreCard.instance.GetPlayerNameByWinningRank(1).ToUpper();
	}
}
