/*
 * Exposes TurnOn, which activates the GameObject this component sits on.
 */
using UnityEngine;

public class TurnOnObject : MonoBehaviour 
{
	public void TurnOn()
	{
		transform.gameObject.SetActive(true);
	}
}
