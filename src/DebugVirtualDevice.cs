using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Debug virtual device. This class will give a ESN to a device if it is in debug mode. 
/// </summary>
public class DebugVirtualDevice
{
	//test ESN's
	const string testESN1 = "REE20QGZK57A";
	const string testESN2 = "REE20QGZK57B";


	/// <summary>
	/// Custom type with a user name and ESN where the Unity editor home user name is stored along with an ESN.
	/// </summary>
	private struct VIRTUAL_DEVICE {
		public string userName; //user name from selvizo server
		public string device_ESN;   //pseudo ESN/user the same ESN until log in is done again

		/// <summary>
		/// Copies both strings into the struct.
		/// </summary>
		public VIRTUAL_DEVICE (string userName, string ESN) {
			this.userName = string.Copy (userName);
			this.device_ESN = string.Copy (ESN);
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DebugVirtualDevice"/> class and automatically creates the list of
	/// user names (from the selvizo server) and the ESN (gerenrated by the app for the device). Give a username from
	/// the selvizo server at construction and return the ESN the user as a virtual device. This way the other debugger
	/// users will not get the same ESN as the other users.
	/// </summary>
	private DebugVirtualDevice() {
		// The table is built once, when the singleton is first created.
		CreateVirtualESNs ();
	}

	/// <summary>
	/// Reference to the singleton instance of DebugVirtualDevice
	/// </summary>
	private static DebugVirtualDevice _instance = null;
	public static DebugVirtualDevice instance {
		//if the _instance is null then create a new DebugVirtualDevice object otherwise return the previous.
		get {
			// Lazy creation with no locking; the first access builds the table.
			if (_instance == null) {
				_instance = new DebugVirtualDevice ();
			}
			return _instance;
		}
	}

	//set in debug function in ApplicationDataManager when the console prompt is runned the
	//first time. 
	private bool isInDebugOn = false;
	public bool isActive {
		get {
			return isInDebugOn;
		}
	}

	/// <summary>
	/// Activates the debug virtual device. When ActivateDebugVirtualDevice is called then a debugging
	/// session is activated as long as the app is running. isInDebugOn is reset to false every start of the app.
	/// </summary>
	public void ActivateDebugVirtualDevice() {
		// Only ever set to true here; nothing in this class turns it off, so it stays on until the
		// app restarts.
		isInDebugOn = true;
	}


	/// <summary>
	/// Gets the random esn when not logged in.
	/// </summary>
	/// <returns>The random esn.</returns>
	public string GetRandomESN() {
		// Twelve distinct characters, independent of the user; each call produces a new value.
		return GenerateRandomString(12);
	}

	/// <summary>
	/// Gets a specific test the esn which if user name is testuser2 or tester@mail.example.
	/// Else return same ESN for a users and log in every time.
	/// </summary>
	/// <returns>The test or virtal esn object ESN string.</returns>
	public string GetTestESN () {
		// Logged-in users get a fixed ESN so they keep the same one across logins: two hard-coded
		// names are checked first, then the table. Users who are not logged in get a new random
		// 12-character ESN on each call, so repeated calls differ.
		string virtualESN = string.Empty;
		//test first for testuser2 user and tester@mail.example - just for testing.
		if (ApplicationDataManager.instance.isUserLoggedIn) {
			if (ApplicationDataManager.instance.currentPlayerProfile.selviZoUserName == "testuser2") {
				virtualESN = testESN1;
			} else if (ApplicationDataManager.instance.currentPlayerProfile.selviZoUserName == "tester@mail.example") {
				virtualESN = testESN2;
			} else { //now search the list and see if any name is there on the server.
				// May be null when the name is not in the table.
				virtualESN = GetVESNFromList(ApplicationDataManager.instance.currentPlayerProfile.selviZoUserName);
			}
		} else {
			//return a unique ESN for the user on that device - not correlated with the user name
			virtualESN = GetRandomESN();
		}
		return virtualESN;
	}


	///<summary> 
	///Simple list of the string user names and their fixed pseudo ESNs.
	///</summary>
	private List<VIRTUAL_DEVICE> virtualESNs; 
	/// <summary>
	/// Linear scan that returns the ESN of the first entry whose name matches exactly (ordinal,
	/// case-sensitive). Later entries with the same name are never returned. Returns null when the
	/// name is absent, so GetTestESN can return null for a logged-in user.
	/// </summary>
	private string GetVESNFromList(string userName) {
		foreach (VIRTUAL_DEVICE vd in virtualESNs) {
			if (string.Compare(userName, vd.userName) == 0) {
				return (vd.device_ESN);
			}
		}
		return null;
	}

	/// <summary>
	/// Fills the fixed name-to-ESN table used for logged-in users. Order matters: for a repeated
	/// name only the earliest entry is reachable through GetVESNFromList.
	/// </summary>
	private void CreateVirtualESNs () {
		//creates the list of user names and their fixed esn's
		virtualESNs = new List<VIRTUAL_DEVICE> ();

		virtualESNs.Add (new VIRTUAL_DEVICE ("testuser3", "REE20QHZO56E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("testuser4", "REE20RAGN57B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("testuser5", "REE20RAGP36B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("testuser6", "REE20RAGR34C"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("testuser7", "REE20RAIR26D"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("testuser8", "REE20RAIR59B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("testuser9", "REE20RAKJ37B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("testuser10@mail.example", "REE20RAKK22B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("tester_a", "REE20RAKL38B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("tester_b", "REE20RAKH58B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("tester_c", "REE20RAXQ28G"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("tester_d", "REE20RBDS04A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("testuser11@mail.example", "REE20RAXQ45G"));
		// Every entry from here on shares this name, so a lookup for it always yields this first
		// ESN.
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYJ54E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBDS22A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAXP10G"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYR51E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYL17E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAKI17B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA0S56A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAJN11D"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYS30E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAOL34A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAXO28G"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAJK38D"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAJP05B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYQ29E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYR57E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAKK08B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYN28E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAIN24B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAIO40A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAY053E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAXR25E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAY016E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYJ00E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAOP02A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAXP02G"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1K05A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBC054A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAI045A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYL27E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYK15E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAIP33D"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAY039E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYQ51E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYR33E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYS18E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA0S58A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1L32A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA2M37A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1I55A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYJ06E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBDR23A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBDR12A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBDR08A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBDR59A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBDR57A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAH019B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBDS49A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAIR41D"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAIS25D"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA0Q43A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAOQ27A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYL52E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1M52A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA0Q37A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAII20B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1M55A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA0P52A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1N03A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1N37A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1P08A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1N55A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA2O08A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA2L28A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYR10E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAH058B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1N24A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA2M41A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1L15A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1016A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAJL25B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYJ59E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1L09A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYO10E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBCP29A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYL34E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYJ39E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBC047A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBCO44A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1O22A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA2L52A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAYK29E"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RAKN16B"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBCP55A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1N15A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1L36A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RA1P18A"));
		virtualESNs.Add (new VIRTUAL_DEVICE ("username", "REE20RBCP53A"));
	}

	// One generator for all calls: generators made within the same tick would share a seed.
	private static readonly System.Random random = new System.Random ();

	/// <summary>
	/// Builds a string of distinct characters from the table, retrying any draw already used.
	/// Next(1, chars.Length) never returns index 0, so only the 61 characters after the first can
	/// appear. Precondition: length must not exceed 61, or the loop never finishes; GetRandomESN
	/// asks for 12.
	/// </summary>
	private static string GenerateRandomString(int length){
		char[] chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz".ToCharArray();
		string stringChars = string.Empty;

		//select length random characters and add to a resulting string
		for (int i = 0; i < length; i++) {
			int charIndex = random.Next (1, chars.Length);
			if (!stringChars.Contains (chars.GetValue (charIndex).ToString ())) {
				stringChars += chars.GetValue (charIndex);
			} else {
				// Undoing the increment repeats this slot, so the result always has exactly length
				// characters, none repeated.
				i--; //restart loop since we did not add the chars because they are already in the string
			}
		}
		return stringChars;
	}
}
