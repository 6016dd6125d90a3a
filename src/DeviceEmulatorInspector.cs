/*
 * Holds the inspector-set emulation switches, an ESN number and an MmsDataStruct in one surviving
 * instance. Awake runs when Unity calls it and again from OnEnable. It initializes the singleton
 * once, may keep it across scene loads, and copies the serialized MmsDataStruct fields into
 * SMembershipExpireDate, SMembershipPackDate and FeatureFlags.
 */
using UnityEngine;

public class DeviceEmulatorInspector : MonoSingleton<DeviceEmulatorInspector>
{
	[SerializeField]
	public bool useDeviceEmulation = false;
	
    [SerializeField]
	private bool useMMSService     = false;

	[SerializeField]
	public string ESNNumber;
	[SerializeField]
	public MMSDataStructForInspector MmsDataStruct;
	void OnEnable()
	{
		Awake();
	}
	
	// Use this for initialization
	public override void Awake()
	{
		if(!MonoSingleton<DeviceEmulatorInspector>.IsSingletonInitialized)
		{
			base.Awake();
			if (mDontDestroy)
			{
				DontDestroyOnLoad (gameObject);
			}
			InitializeStaticData();
		}
		else
		{
			// This destroys the whole game object, not just this component, unless that object
			// hosts the existing singleton, so repeated Awake calls on the singleton itself do
			// nothing here.
			if(this.gameObject!=MonoSingleton<DeviceEmulatorInspector>.GetSingleton().gameObject)
			{
				GameObject.Destroy( this.gameObject);
			}
		}
	}

    void OnLevelWasLoaded (int level)
    {

    }

    // Update is called once per frame
	public void Update ()
	{
		UpdateNonstaticData();
	}



	public void InitializeStaticData()
	{
		MmsDataStruct.SMembershipExpireDate = MmsDataStruct.mMembershipExpireDate;
		MmsDataStruct.SMembershipPackDate   = MmsDataStruct.mMembershipPackDate;
		MmsDataStruct.FeatureFlags          = MmsDataStruct.mFeatureFlags.GetBitArray();
	}

	void UpdateNonstaticData()
	{

	}


	public bool UseDeviceEmulation
	{
		get
		{
			return useDeviceEmulation;
		}
	}
	public bool UseMMSService
	{
		get
		{
			return useMMSService;
		}
	}	
}
