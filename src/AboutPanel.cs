/*
 * Fills an about screen with the software version and, while the security service reports a
 * connection, the device serial, firmware version, shot count and registered name, otherwise NOT
 * CONNECTED. Labels refresh on enable and on each connect or MMS-update event. Handlers are
 * attached in OnEnable and removed in OnDisable, so a hidden panel gets no updates. Public methods
 * toggle a window and email current or previous logs.
 */
using UnityEngine;
using Security;

public class AboutPanel : MonoBehaviour
{
	[SerializeField]
	private UILabel softwareVersionLabel;

	[SerializeField]
	private UILabel unitSerialNumberLabel;

	[SerializeField]
	private UILabel firmwareVersionLabel;

	[SerializeField]
	private UILabel registeredToLabel;

	[SerializeField]
	private UILabel shotCounterLabel;

	[SerializeField]
	private GameObject registerDeviceButton;
	
	[SerializeField]
	private GameObject _loginWindow;

	public AboutPanel () {}

	/// <summary>
	/// Refreshes before subscribing so the labels are right at once, even if no event fires while
	/// the panel is open.
	/// </summary>
	void OnEnable()
	{
		UpdateValues();
		SecurityWrapperService.Instance.OnConnected += OnDeviceConnected;
		SecurityWrapperService.Instance.OnMMSUpdated += UpdateValues;
	}

	void OnDisable()
	{
		SecurityWrapperService.Instance.OnConnected -= OnDeviceConnected;
		SecurityWrapperService.Instance.OnMMSUpdated -= UpdateValues;
	}

	void OnDeviceConnected() 
	{
		UpdateValues();
	}

	void UpdateValues()
	{
		softwareVersionLabel.text = SoftwareVersion.ShortVersion;
		unitSerialNumberLabel.text = SecurityWrapperService.Instance.IsConnected ? SecurityWrapperService.Instance.ESN : "NOT CONNECTED";
		firmwareVersionLabel.text = SecurityWrapperService.Instance.IsConnected ? SecurityWrapperService.Instance.FWVersion : "NOT CONNECTED";
		shotCounterLabel.text = SecurityWrapperService.Instance.IsConnected ? SecurityWrapperService.Instance.TotalShotsTaken.ToString() : "NOT CONNECTED";

		// Stays NOT CONNECTED unless connected; the register button is shown only when connected
		// and logged in, and a logged-out user sees PLEASE LOG IN.
		string registeredTo = "NOT CONNECTED";
		if(SecurityWrapperService.Instance.IsConnected) 
		{
			if(ApplicationDataManager.instance.isUserLoggedIn)
			{
				AppLog.Log(string.Format("First name {0}", SecurityWrapperService.Instance.MMSData.MemberFirstName), true);
				AppLog.Log(string.Format("Last name {0}", SecurityWrapperService.Instance.MMSData.MemberLastName), true);

				string fullName = SecurityWrapperService.Instance.MMSData.MemberFirstName;
				fullName += " ";
				fullName += SecurityWrapperService.Instance.MMSData.MemberLastName;

				// If either stored name equals FFFFFFFFFFFF in any letter case, the label keeps
				// NOT CONNECTED instead of the joined name.
				if(SecurityWrapperService.Instance.MMSData.MemberFirstName.ToUpper().Equals("FFFFFFFFFFFF") == false
					&& SecurityWrapperService.Instance.MMSData.MemberLastName.ToUpper().Equals("FFFFFFFFFFFF") == false)
				{
					registeredTo = fullName;
				}

				ShowRegisterButton(true);
			}
			else
			{
				ShowRegisterButton(false);
				registeredTo = "PLEASE LOG IN";
			}
		}
		else 
		{
			ShowRegisterButton(false);
		}

		registeredToLabel.text = registeredTo;
	}

	void ShowRegisterButton(bool show)
	{
		NGUITools.SetActive(registerDeviceButton, show);
	}

	public void ShowLogsWindow()
	{
		_loginWindow.SetActive(true);
	}

	public void HideLogsWindow()
	{
		_loginWindow.SetActive(false);
	}

	public void SendCurrentLogs()
	{
		AppLog.SendToEmail(true);
	}

	public void SendPreviousLogs()
	{
		AppLog.SendToEmail(false);
	}
}
