/*
 * Acts as the shared controller for the connection setup screens, which reach it through the
 * static instance set in Awake. It keeps the screen list and progress dots in step:
 * SetScreenActive turns every screen off, turns on the requested one and lights dots up to its
 * position. It also routes away from setup, to the main UI or the registration screens, depending
 * on whether ActivateFromRegistration or ActivateFromDashboard started the flow. It forwards
 * network submission and connection queries to the security service.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConnectionScreens : MonoBehaviour
{
    public UILabel networkName;
    public UIPopupList securityPopup;
    public UIInput ssidPassInput;
    public UILabel networkNamePlaceholder;
    public GameObject MainUI;

    public GameObject ScreenOne;
    public GameObject ScreenTwo;
    public GameObject ScreenThree;
    public GameObject ScreenFive;
    List<GameObject> listScreens;

    enum SCREENS
    {
        NONE = 0,
        ONE,
        TWO,
        THREE,
        FOUR,
        FIVE
    }

    public bool closedSetup;

    bool fromRegisterDevice = false;
	
    public bool isFromRegisterDevice
    {
        get { return fromRegisterDevice; }
    }

    public GameObject Login;

    public GameObject ChoseRegisterDeviceScreen;
    public GameObject RegisterDeviceScreen;
    public UIRegistration registration;
    public GameObject registrationScreens;

    public UISprite screenDots;
    List<GameObject> listDots;
    static int numConnectionScreens = 4;

    bool _isDebugWithoutDevice;
    public bool isDebugWithoutDevice
    {
        get { return _isDebugWithoutDevice; }
    }
	
    static ConnectionScreens _instance;

    public static ConnectionScreens instance
    {
        get { return _instance; }
    }

    private void Initialize()
    {
        // The first instance to wake keeps the singleton; later ones leave it unchanged.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void Awake()
    {
        Initialize();

        if (listDots == null)
        {
            listDots = new List<GameObject>();
        }

        // The list is built in Awake so it exists before Start calls ResetSequence, which turns
        // every listed screen off.
        if (listScreens == null)
        {
            listScreens = new List<GameObject>();
            listScreens.Add(ScreenOne);
            listScreens.Add(ScreenTwo);
            listScreens.Add(ScreenThree);
            listScreens.Add(ScreenFive);
        }
    }

    void Start()
    {
        SpawnDots();
        ResetSequence();
    }

    /// <summary>
    /// Maps the popup label to an encryption type, unmatched labels falling back to none, then asks
    /// the service to connect. ripeError is always set to success, so a failed attempt on screen
    /// three can only end as a timeout.
    /// </summary>
    public void Submit(string networkName, string securityType, string networkPassword, out DalviRelWrapper.RIPEErrType ripeError)
    {
        int secValue;

        if (securityType.Equals("None"))
        {
            secValue = (int)DalviRelWrapper.RIPEEncryptionType.RIPE_ENC_NONE;
        }
        else if (securityType.Equals("WEP"))
        {
            secValue = (int)DalviRelWrapper.RIPEEncryptionType.RIPE_ENC_WEP;
        }
        else if (securityType.Equals("WEP Open"))
        {
            secValue = (int)DalviRelWrapper.RIPEEncryptionType.RIPE_ENC_WEP_OPEN;
        }
        else if (securityType.Equals("WPA"))
        {
            secValue = (int)DalviRelWrapper.RIPEEncryptionType.RIPE_ENC_WPA;
        }
        else if (securityType.Equals("WPA2 (recommended)"))
        {
            secValue = (int)DalviRelWrapper.RIPEEncryptionType.RIPE_ENC_WPA2;
        }
        else
        {
            secValue = (int)DalviRelWrapper.RIPEEncryptionType.RIPE_ENC_NONE;
        }

        Security.SecurityWrapperService.Instance.ForceNetworkConnect();
        ripeError = DalviRelWrapper.RIPEErrType.RIPE_ERR_SUCCESS;
    }

    public bool checkDiscoveringState()
    {
        return Security.SecurityWrapperService.Instance.IsDiscovering;
    }

    public void ResetSequence()
    {
        SetScreenActive((int)SCREENS.ONE);
    }

    public void SkipToMain()
    {
        ResetSequence();
        gameObject.SetActive(false);
        MainUI.SetActive(true);
    }

    /// <summary>
    /// Leaves setup: from registration it reopens the registration choice screen, otherwise it
    /// falls back to the main UI.
    /// </summary>
    public void ReturnToQueryRegistration()
    {
        if (fromRegisterDevice)
        {

            registrationScreens.SetActive(true);
            ChoseRegisterDeviceScreen.SetActive(true);
            gameObject.SetActive(false);
            ResetSequence();
        }
        else
        {
            SkipToMain();
        }
    }

    public bool DeviceIsRegistered()
    {
        return false;
    }

    /// <summary>
    /// Opens the registration screens, then resets the sequence to screen one before hiding this
    /// object, so the next activation starts at the first screen.
    /// </summary>
    public void MoveToDeviceRegistration()
    {
        Debug.Log("[ConnectionScdreens - MoveToDeviceRegistration]");
        registrationScreens.SetActive(true);
        RegisterDeviceScreen.SetActive(true);

        UIRegistration.Instance().CanRegisterDevice();

        ResetSequence();
        gameObject.SetActive(false);
    }

    public bool IsConnected()
    {
        return Security.SecurityWrapperService.Instance.IsConnected;
    }

    /// <summary>
    /// Destroys any dots from an earlier call, clones the template once per connection screen and
    /// spreads the clones evenly across a span of 2n-1 dot widths centred on zero. Example: a
    /// 20-wide template with 4 screens gives a 140 span and a spacing of 140/3 ≈ 46.7, so the dots
    /// sit at x = -70, -23.3, 23.3 and 70.
    /// </summary>
    void SpawnDots()
    {
        if (listDots == null)
        {
            listDots = new List<GameObject>();
        }

        for (int i = 0; i < listDots.Count; ++i)
        {
            UnityEngine.Object.Destroy(listDots[i].gameObject);
        }

        listDots.Clear();

        for (int i = 0; i < numConnectionScreens; ++i)
        {

            // Each clone is activated, parented to the template's parent, centred and unit-scaled;
            // its x is set in the loop below.
            GameObject dot = UnityEngine.Object.Instantiate(screenDots.gameObject) as GameObject;
            dot.SetActive(true);
            dot.transform.parent = screenDots.transform.parent;
            dot.transform.localPosition = Vector3.zero;
            dot.transform.localScale = Vector3.one;

            listDots.Add(dot);
        }

        int dotWidth = screenDots.width;
        int totalWidth = dotWidth * (numConnectionScreens * 2 - 1);
        // An even spread needs at least two dots, since the divisor is the dot count minus one.
        float widthPer = totalWidth / (float)(listDots.Count - 1);
        for (int i = 0; i < listDots.Count; ++i)
        {
            float xPos = (totalWidth / 2f * -1) + (widthPer * i);
            listDots[i].transform.localPosition = new Vector3(xPos, screenDots.transform.localPosition.y, 0);
        }

        DotsOff();
    }

    void DotsOff()
    {
        if (listDots != null)
        {
            foreach (GameObject dot in listDots)
            {
                // Each dot needs at least two UISprite components; the second one is the sprite
                // toggled to show progress.
                dot.GetComponents<UISprite>()[1].enabled = false;
            }
        }
    }

    /// <summary>
    /// Clamps the count to the range 1 to 4 and lights that many dots from the left, so screen
    /// five, the fourth screen, lights all four.
    /// </summary>
    void DotsOn(int screenActive)
    {
        DotsOff();
        if (screenActive < 1)
        {
            screenActive = 1;
        }
        if (screenActive > numConnectionScreens)
        {
            screenActive = numConnectionScreens;
        }

        for (int i = 0; i < screenActive; ++i)
        {
            listDots[i].GetComponents<UISprite>()[1].enabled = true;
        }
    }

    void SetScreensOff()
    {
        foreach (GameObject screen in listScreens)
        {
            screen.SetActive(false);
        }
    }

    void SetScreenActive(int screen)
    {
        SetScreensOff();
        Debug.Log("[ConnectionScreens - SetScreenActive] Activating screen: " + screen);
        // Only 1, 2, 3 and 5 have cases; any other value, FOUR included, hits default and leaves
        // every screen off.
        switch (screen)
        {
            case 1:
                ScreenOne.SetActive(true);
                DotsOn(1);
                break;
            case 2:
                ScreenTwo.SetActive(true);
                DotsOn(2);
                break;
            case 3:
                ScreenThree.SetActive(true);
                DotsOn(3);
                break;
            case 5:
                ScreenFive.SetActive(true);
                DotsOn(4);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets the flag that ConnectionScreenFive and ReturnToQueryRegistration read to choose between
    /// registration and the main UI.
    /// </summary>
    public void ActivateFromRegistration()
    {
        Debug.Log("[ConnectionScreens - ActivateFromRegistration]");
        fromRegisterDevice = true;
        ScreenOne.GetComponent<ConnectionScreenOne>().SetConnectMessageFromRegistration(true);
        gameObject.SetActive(true);
    }

    public void ActivateFromDashboard()
    {
        Debug.Log("[ConnectionScreens - ActivateFromDashboard]");
        fromRegisterDevice = false;
        ScreenOne.GetComponent<ConnectionScreenOne>().SetConnectMessageFromRegistration(false);
        gameObject.SetActive(true);
    }

    public void SetScreen_01()
    {
        SetScreenActive((int)SCREENS.ONE);
    }

    public void SetScreen_02()
    {
        SetScreenActive((int)SCREENS.TWO);
    }

    public void SetScreen_03()
    {
        SetScreenActive((int)SCREENS.THREE);
    }

    public void SetScreen_05()
    {
        SetScreenActive((int)SCREENS.FIVE);
    }
}
