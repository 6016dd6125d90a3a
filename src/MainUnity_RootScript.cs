/*
 * Keeps references to the login screen and main UI, and exposes the component as a static
 * instance, which stays null until Awake runs and then points at the most recently awakened copy.
 */
using UnityEngine;


using System.Xml.Serialization;



public class MainUnity_RootScript : MonoBehaviour {
	
	public GameObject LoginScreen;
	
	
	
	public GameObject MainUI;
	
	
	private static MainUnity_RootScript _instance = null;
	

	public static MainUnity_RootScript instance {
		get {
				return _instance;
			
		}
	}

	
	 private void Awake() 
		
		{
				
			_instance = this;

		}
	
	// Use this for initialization
	void Start () {		
		
	}
	
	void FixedUpdate()
	{
		
		
	}
	
}
