/// <summary>
/// Hands a file on to the user by mail (or the platform's nearest equivalent).
/// </summary>
public interface IEmailSender
{
    void SendMail(string toAddress, string subject, string body, string pathToAttach);
}
