/*
 * Stores booleans in PlayerPrefs as the integers 1 and 0.
 */
using UnityEngine;

public class PlayerPrefsX
{
	public static void SetBool(string name, bool booleanValue)
	{
		PlayerPrefs.SetInt (name, booleanValue ? 1 : 0);
	}


	public static bool GetBool(string name)
	{
		// A missing key reads as 0 and so returns false, and only a stored 1 reads as true.
		return PlayerPrefs.GetInt (name) == 1;
	}


	public static bool GetBool(string name, bool defaultValue)
	{
		if (PlayerPrefs.HasKey (name))
		{
			return GetBool (name);
		}

		return defaultValue;
	}	
}
