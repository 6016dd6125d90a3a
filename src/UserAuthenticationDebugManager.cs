/// <summary>
/// Debug sign-in: when DoNotUseWebAuthentication is set, the login form uses UserName and UserPassword and
/// skips the online service. Off unless a developer sets it.
/// </summary>
public class UserAuthenticationDebugManager
{
	private static UserAuthenticationDebugManager _instance;

	public static UserAuthenticationDebugManager Instance
	{
		get { return _instance ?? (_instance = new UserAuthenticationDebugManager()); }
	}

	public bool DoNotUseWebAuthentication = false;
	public string UserName = string.Empty;
	public string UserPassword = string.Empty;
}
