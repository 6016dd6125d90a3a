/*
 * Shows either the hit or the miss marker, never both, and hides them five seconds after the
 * latest result.
 */
using System.Collections;
using UnityEngine;

public class TargetPracticeResultView: MonoBehaviour
{
	public GameObject HitGameObject;
	public GameObject MissGameObject;
	
	public void ShowHit()
	{
		HitGameObject.SetActive(true);
		MissGameObject.SetActive(false);
		
		// A newer result restarts the timer, so it stays its full 5 seconds.
		StopAllCoroutines();
		StartCoroutine(HideInTime());
	}
	
	public void ShowMiss()
	{
		HitGameObject.SetActive(false);
		MissGameObject.SetActive(true);
		
		StopAllCoroutines();
		StartCoroutine(HideInTime());
	}
	
	public void HideAll()
	{
		HitGameObject.SetActive(false);
		MissGameObject.SetActive(false);
	}
	
	/// <summary>
	/// Runs as a coroutine on this component, so StopAllCoroutines in either Show method cancels a
	/// pending hide.
	/// </summary>
	private IEnumerator HideInTime()
	{
		yield return new WaitForSeconds(5); // 5 sec
		
		HideAll();
	}
}
