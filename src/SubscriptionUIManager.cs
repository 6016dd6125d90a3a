/*
 * On Start, enables or disables the Collider of every object in toggleObjects according to the
 * isPro flag, which defaults to true.
 */
using UnityEngine;

public class SubscriptionUIManager : MonoBehaviour {

	public GameObject[] toggleObjects;

	public bool isPro = true;

	void Start () {
		
		GetSubscription();
	}

	public void GetSubscription()
	{
		bool pro = isPro;
		Toggle( pro );
	}

	public void ChangeSubscriptionr()
	{

	}

	void Toggle( bool pro )
	{
		foreach( GameObject go in toggleObjects )
		{
			go.GetComponent<Collider>().enabled = pro;
		}
	}

}
