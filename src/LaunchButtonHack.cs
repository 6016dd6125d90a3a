using UnityEngine;

public class LaunchButtonHack : MonoBehaviour {

    private static LaunchButtonHack  instance;

// Use this for initialization
	void Start () {
        instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public static LaunchButtonHack Instance()
    {
        return instance;

    }

    public static void SetActive(bool isactive)
    {
        // Throws if called before Start has run, since instance is still null.
        instance.gameObject.SetActive(isactive);

    }
}
