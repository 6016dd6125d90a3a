/// <summary>
/// Keys of the Messenger event tables.
/// </summary>
public enum MESSAGE_EVENTS
{
    CREATE_ACCOUNT,
    GET_SESSION_GUI,
    REGISTER_DALVIREL,
    RESET_PASSWORD
}
