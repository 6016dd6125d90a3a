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
		
		// Each call starts its own timer; an earlier timer can still hide a newer result before
		// its full 5 seconds.
		StartCoroutine(HideInTime());
	}
	
	public void ShowMiss()
	{
		HitGameObject.SetActive(false);
		MissGameObject.SetActive(true);
		
		StartCoroutine(HideInTime());
	}
	
	public void HideAll()
	{
		HitGameObject.SetActive(false);
		MissGameObject.SetActive(false);
	}
	
	private IEnumerator HideInTime()
	{
		yield return new WaitForSeconds(5); // 5 sec
		
		HideAll();
	}
}
