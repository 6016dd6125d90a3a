/*
 * Offers two IEmailSender implementations. One logs the attachment path and its file name. The
 * other opens Windows Explorer with the attachment selected.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class EtceteraMailWriter :IEmailSender
{


    public EtceteraMailWriter()
    {

    }
    /// <summary>
    /// Writes the mail.
    /// </summary>
    /// <param name="toAddress">To address.</param>
    /// <param name="subject">Subject.</param>
    /// <param name="body">Body.</param>
    /// <param name="pathToAttach">Path to attach.</param>
    public void  SendMail(string toAddress, string subject, string body, string pathToAttach)
    {
        // Keeps the text after the last '/'; with no slash, the index is -1 + 1 = 0 and the whole
        // path is kept.
        string fileName = pathToAttach.Substring (pathToAttach.LastIndexOf ('/') + 1);

        UnityEngine.Debug.Log (pathToAttach);
        UnityEngine.Debug.Log (fileName);
    }
}

public class PCMailWriter :IEmailSender
{

    public PCMailWriter()
    {

    }

    public void SendMail(string toAddress, string subject, string body, string pathToAttach)
    {
        // Explorer expects backslashes, and the quotes keep a path containing spaces as one
        // /select argument.
        pathToAttach = pathToAttach.Replace ("/", "\\");
        Process.Start("explorer.exe", "/select,\"" + pathToAttach + "\"");

    }

}
