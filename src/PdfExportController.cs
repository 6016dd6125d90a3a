using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the PDF exports: holds the PDF service that builds the document, names the output file
/// and, once it is written, hands it on to the user through the platform's mail writer.
/// </summary>
public class PdfExportController
{
    private readonly IEmailSender _emailSender;

    public iTextSharpPdfService Service { get; private set; }

    public PdfExportController()
    {
        Service = new iTextSharpPdfService();
        // On a desktop PC the file is shown in Explorer; elsewhere the mail plugin's writer is used.
        _emailSender = Environment.OSVersion.Platform == PlatformID.Win32NT
            ? (IEmailSender)new PCMailWriter()
            : new EtceteraMailWriter();
    }

    /// <summary>
    /// A new file under persistentDataPath per export, e.g. "SA_20240305_141500.pdf".
    /// </summary>
    protected string GenerateDocumentPath(string prefix)
    {
        return Path.Combine(Application.persistentDataPath, string.Format("{0}_{1:yyyyMMdd_HHmmss}.pdf", prefix, DateTime.Now));
    }

    protected void FinalizeExport(string documentPath)
    {
        _emailSender.SendMail(string.Empty, Path.GetFileNameWithoutExtension(documentPath), string.Empty, documentPath);
    }
}
