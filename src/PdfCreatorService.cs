using System.Collections.Generic;

/// <summary>
/// Writer of a report PDF laid out page by page: header, tables of rows and images.
/// </summary>
public interface PdfCreatorService
{
    void CreateNewDocument(string title, string author);
    void AddPage(int width, int height);
    void AddHeader(string header, string userName, int size);
    void AddImage(string imagePath, float xInPercent, float yInPercent, float textureWidth, float textureHeight);
    void CreateTable(string date, string clubName, List<string> headers = null);
    void AddRow(List<string> data);
    void AddTableToCurrentPage();
    bool IsTableCanFitOnCurrentPage();
    bool IsRowCanFitOnCurrentPage();
    string SaveDocument(string path, string docName);
}
