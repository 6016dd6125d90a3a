/*
 * Holds one recorded score's data, plus the labels of one rank row whose best-entry highlight can
 * be turned on or off.
 */
using UnityEngine;
using System;

public class ScoreListObject
{
    public int esnActivityId;
    public DateTime date;
    public float highScore;
    public bool scoreRecorded;
}

public class UIRankItem : MonoBehaviour
{
    public GameObject gobject;
    public UILabel Rank;
    public UILabel Date;
    public UILabel Score;
	public GameObject BestShotHighlight;
	
	public void SetBestEntry(bool status)
	{
		BestShotHighlight.SetActive(status);
	}
}
