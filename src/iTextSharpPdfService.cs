/*
 * Builds a PDF from form templates. Each AddAndFillTemplate call copies a template out of
 * streaming assets on first use, fills and flattens its fields into a numbered temporary file, and
 * appends that file's path to _pathList. AddImage then rewrites one of those files with a picture
 * stamped on it, addressed by its 1-based position in the list. SaveFinalDocument merges the files
 * in list order into the target path and deletes them, so list order is page order.
 * AddAndFillTemplate is a coroutine, so it must finish before AddImage or SaveFinalDocument
 * touches its file.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;

using iTextSharp.text;
using iTextSharp.text.pdf;

public class iTextSharpPdfService
{
    private const string PdfFolder = "TemplatePDFs";

    private Document _pdfDoc;
    private MemoryStream _stream;
    private PdfWriter _pdfWriter;

    /// <summary>
    /// Numbers the temporary files; it keeps growing across documents, because ClearTempFiles
    /// empties the list but does not reset it.
    /// </summary>
    private int _lastActivePage;
    private List<string> _pathList = new List<string>();

    public iTextSharpPdfService()
    {
        _lastActivePage = 0;
    }

    public void ChangeMetaData(string title, string author)
    {
        // Creates an opened, in-memory landscape A4 document, on which AddPage can then call
        // NewPage.
        _pdfDoc = new Document(new Rectangle(PageSize.A4.Rotate()));
        _stream = new MemoryStream();
        _pdfWriter = PdfWriter.GetInstance(_pdfDoc, _stream);
        _pdfDoc.Open();
        _pdfDoc.AddTitle(title);
        _pdfDoc.AddAuthor(author);
    }

    public string SaveFinalDocument(string fullPath)
    {
        // Temp files are deleted even if the merge fails; the path is returned only when every
        // file was merged, else the empty string.
        bool merged = MergePDFs(_pathList, fullPath);
        ClearTempFiles();

        return merged ? fullPath : string.Empty;
    }

    public static bool MergePDFs(IEnumerable<string> fileNames, string targetPdf)
    {
        bool merged = true;

        // FileMode.Create overwrites any existing target; on failure, the partly written file is
        // left in place.
        using (FileStream stream = new FileStream(targetPdf, FileMode.Create))
        {
            var document = new Document();

            PdfCopy writer = new PdfCopy(document, stream);
            PdfReader reader = null;

            try
            {
                document.Open();
                foreach (string fileName in fileNames)
                {
                    reader = new PdfReader(fileName);
                    // PDF pages are numbered from 1, so the loop runs from 1 through NumberOfPages
                    // and copies every page of each file in turn.
                    for (int page = 1; page <= reader.NumberOfPages; page++) writer.AddPage(writer.GetImportedPage(reader, page));
                    reader.Close();
                }
            }
            catch (System.Exception)
            {
                // Any failure stops the loop and reports false; the reader of the file being
                // copied is closed, and the document is still closed in finally.
                merged = false;
                if (reader != null)
                {
                    reader.Close();
                }
            }
            finally
            {
                if (document != null)
                {
                    document.Close();
                }
            }
        }

        return merged;
    }
    
    public void AddPage(int width, int height)
    {
        // Does nothing until ChangeMetaData has created the document.
        if (_pdfDoc == null)
        {
            return;
        }
        _pdfDoc.NewPage();
    }

    public void AddImage(int pageNumber, UnityEngine.Texture2D texture, float xInPercent, float yInPercent, float textureWidthInPercent, float textureHeightInPercent)
    {
        // pageNumber is 1-based; a value outside the list throws here, outside the try, so that
        // error reaches the caller instead of being logged.
        var srcFilePath = _pathList[pageNumber-1];
        // The stamped copy goes to a fixed scratch file and then replaces the source.
        var destFilePath = Path.Combine(UnityEngine.Application.persistentDataPath, "Tmp.pdf");

        try
        {
            using (var reader = new PdfReader(srcFilePath))
            {
                using (var fs = new FileStream(destFilePath, FileMode.Create))
                {
                    // Only the first page of the source is read and copied, so the rewritten file
                    // holds a single page of that page's size.
                    var pageSize = reader.GetPageSizeWithRotation(1);
                    var pdfDoc = new Document(pageSize);
                    var writer = PdfWriter.GetInstance(pdfDoc, fs);

                    pdfDoc.Open();

                    var bytes = texture.EncodeToJPG();
                    var img = iTextSharp.text.Image.GetInstance(bytes);
                    // Height is set to its share of the page and width follows the aspect ratio,
                    // then ScaleToFit bounds both shares while keeping that ratio; on an 842 × 595
                    // page with both shares at 0.5, an 800 × 400 image ends at 421 × 210.5.
                    var ratio = img.Width / img.Height; 
                    img.ScaleAbsoluteHeight(pdfDoc.PageSize.Height * textureHeightInPercent);
                    img.ScaleAbsoluteWidth(pdfDoc.PageSize.Height * textureHeightInPercent * ratio);
                    img.ScaleToFit(pdfDoc.PageSize.Width * textureWidthInPercent, pdfDoc.PageSize.Height * textureHeightInPercent);
                    // The position is the image's lower-left corner, given as shares of page width
                    // and height from the page's bottom-left origin.
                    img.SetAbsolutePosition(pdfDoc.PageSize.Width * xInPercent, pdfDoc.PageSize.Height * yInPercent);
                    // 15 combines iTextSharp's top, bottom, left and right border flags, so the
                    // 3-point white frame runs on all sides.
                    img.Border = 15;
                    img.BorderColor = iTextSharp.text.BaseColor.White;
                    img.BorderWidth = 3f;

                    var content = writer.DirectContent;
                    var pageImp = writer.GetImportedPage(reader, 1);
                   
                    // The imported page is drawn first so the image lands on top of it.
                    content.AddTemplate(pageImp, 0, 0);
                    content.AddImage(img);

                    pdfDoc.Close();
                    writer.Close();
                }
            }

            File.Copy(destFilePath, srcFilePath, true);
            File.Delete(destFilePath);
        }
        catch (System.Exception e)
        {
            // Errors are logged, not rethrown, so the caller cannot tell a failed stamp from a
            // successful one.
            AppLog.LogError("Exception during AddImage: " + e.Message, true);
        }
    }

    private IEnumerator ReadPdfFromResources(string name, System.Action<string> callbackAction)
    {
        // A copy already saved under this name in persistent data is reused, so each template name
        // is fetched from streaming assets once.
        var filePath = string.Format("{0}/{1}", UnityEngine.Application.persistentDataPath, name);

        if (File.Exists(filePath))
        {
            callbackAction.Invoke(filePath);
            yield break;
        }

        byte[] bytes = null;
        
        // Where the streaming assets path is already a URL (inside an archive), it takes no scheme.
        var streamingAssetsPath = UnityEngine.Application.streamingAssetsPath;
        var templatePath = (streamingAssetsPath.Contains("://") ? "" : "file://") + streamingAssetsPath + "/" + PdfFolder + "/" + name;

        // Yielding on the request makes the coroutine resume once the download has finished.
        var www = new UnityEngine.WWW(templatePath);
        yield return www;

        // A failed request writes and caches nothing, so a later call reads the template again.
        if (!string.IsNullOrEmpty(www.error))
        {
            AppLog.LogError("PDF template " + name + " could not be read: " + www.error, true);
            yield break;
        }

        bytes = www.bytes;

        try
        {
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                fs.Write(bytes, 0, bytes.Length);
            }
        }
        catch (System.Exception e)
        {
            // A write failure is logged and rethrown, and the callback never runs.
            AppLog.LogException(e, true);
            throw;
        }
      
        callbackAction.Invoke(filePath);
    }

    private void ClearTempFiles()
    {
        foreach (var path in _pathList)
        {
            try
            {
                // A file that fails to delete is logged and skipped; the list is cleared anyway,
                // so that file is no longer tracked.
                File.Delete(path);
            }
            catch (System.Exception)
            {
                AppLog.LogError(string.Format("File {0} has not been deleted!", path), true);
            }
        }
        _pathList.Clear();
    }

    public IEnumerator AddAndFillTemplate(string templateName, Dictionary<string, string> values)
    {
        // The path is reserved and listed before the template is read; if reading fails, the
        // callback never runs, the file is never written, the later merge fails on it, and
        // SaveFinalDocument returns the empty string.
        var destinationPath = Path.Combine(UnityEngine.Application.persistentDataPath, string.Format("Temp{0}.pdf", _lastActivePage));
        _lastActivePage++;
        _pathList.Add(destinationPath);

        var hostObject = new UnityEngine.GameObject();
        // A temporary host object is needed to run the coroutine, since this class is not a
        // MonoBehaviour; GuageAnimations has nothing of its own (the bare MonoBehaviour can't be
        // added).
        var behaviour = hostObject.AddComponent<GuageAnimations>();

        yield return behaviour.StartCoroutine(ReadPdfFromResources(templateName, (pathToTemplate) =>
        {
            using (var reader = new PdfReader(pathToTemplate))
            using (var output = new FileStream(destinationPath, FileMode.Create))
            {
                var stamper = new PdfStamper(reader, output);
                var fields = stamper.AcroFields;

                foreach(var pair in values)
                {
                    // The result of SetField is not checked, so a key with no matching field is
                    // skipped without notice.
                    fields.SetField(pair.Key, pair.Value);
                }

                // Flattening turns the filled fields into fixed page content, so the merged output
                // has no editable form.
                stamper.FormFlattening = true;
                stamper.Close();
                output.Close();
                reader.Close();
            }
        }));

        // Destroy's delay argument removes the host object one second after this point rather than
        // at once.
        UnityEngine.Object.Destroy(hostObject, 1);
    }
}
