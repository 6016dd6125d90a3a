/// <summary>
/// The requests of the online account service; each is sent to the service address followed by its name.
/// </summary>
public enum ServerRequest
{
	CreateAccount,
	GetUserInfo,
	UpdateUser,
	GetCustomerEsns,
	GetSessionGuid,
	ResetPassword,
	RegisterDalvirel
}
