/*
 * Lays out a paged PDF report with the sharpPDF library behind the PdfCreatorService interface,
 * tracking a vertical cursor (_currentHeight) that starts near the top of each page and drops as
 * content is placed. Calls depend on each other in order: CreateNewDocument, then AddPage,
 * optionally AddHeader and AddImage, then CreateTable, AddRow per row, AddTableToCurrentPage, and
 * finally SaveDocument. Every position is a fraction of the current page's size, rounded to a
 * 16-bit integer. The two fit checks let the caller decide when to start a new page; nothing here
 * breaks pages on its own.
 */
using System;
using System.Collections.Generic;

using sharpPDF;
using sharpPDF.Enumerators;

public class SharpPdfService : PdfCreatorService
{
    private pdfDocument _pdfDocument;
    private List<pdfPage> _pdfPages;
    
    private pdfTable _table;

    /// <summary>
    /// Index into _pdfPages of the page being written; it is -1 until the first AddPage.
    /// </summary>
    private int _currentPageIndex;
    private int _pageWidth;
    private int _pageHeight;
    private int _tableX;
    /// <summary>
    /// Vertical cursor that starts at 95% of the page height on each new page and decreases as
    /// content is placed.
    /// </summary>
    private int _currentHeight;
    /// <summary>
    /// Cursor value saved by CreateTable; AddTableToCurrentPage places the table here, not at the
    /// cursor left after the rows.
    /// </summary>
    private int _tableCreationHeight;

    /// <summary>
    /// Five percent of the page height; Convert.ToInt16 rounds to the nearest integer (595 gives
    /// 29.75, then 30) and throws OverflowException above 32767.
    /// </summary>
    private int _heightRequiredForTable
    {
        get { return Convert.ToInt16(_pageHeight * 0.05f); }
    }

    private int _heightRequiredForTableRow
    {
        get { return Convert.ToInt16(_pageHeight * 0.03f); }
    }

    /// <summary>
    /// A new table needs the cursor above five table heights: on a 595-unit page that means above
    /// 150, and exactly 150 already fails.
    /// </summary>
    bool PdfCreatorService.IsTableCanFitOnCurrentPage()
    {
        if(_currentHeight <= _heightRequiredForTable * 5)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A row needs the cursor above four row heights: 595 × 0.03 = 17.85 rounds to 18, so the
    /// cursor must be above 72.
    /// </summary>
    bool PdfCreatorService.IsRowCanFitOnCurrentPage()
    {
        if (_currentHeight <= _heightRequiredForTableRow * 4)
        {
            return false;
        }

        return true;
    }

    void PdfCreatorService.CreateNewDocument(string title, string author)
    {
        _pdfDocument = new pdfDocument(title, author);
        _pdfPages = new List<pdfPage>();
        // Starts at -1 so that the first AddPage makes it 0.
        _currentPageIndex = -1;
    }

    void PdfCreatorService.AddPage(int width, int height)
    {
        var page = _pdfDocument.addPage(height, width);
        _pdfPages.Add(page);

        // The new page is always appended last, so the index points at it.
        _currentPageIndex++;

        _pageWidth = page.width;
        _pageHeight = page.height;

        var pageHeaderHeight = Convert.ToInt16(_pageHeight * 0.05f);

        // Writes the 1-based page number, centred, at 5% of the page height.
        _pdfPages[_currentPageIndex].addParagraph(string.Format("{0}", _currentPageIndex + 1), 0, pageHeaderHeight, predefinedFont.csCOURIER, 12, _pageWidth, 1, predefinedAlignment.csCENTER);

        // Each new page resets the table's left margin to 10% of the width and the cursor to 95%
        // of the height; for 842 × 595 that gives 84 and 565.
        _tableX = Convert.ToInt16(_pageWidth * 0.1f);
        _currentHeight = Convert.ToInt16(_pageHeight * 0.95f);

        UnityEngine.Debug.Log(string.Format("Page width: {0}, height: {1}", _pageWidth, _pageHeight));
    }

    string PdfCreatorService.SaveDocument(string path, string docName)
    {
        var fullPath = string.Format("{0}/{1}", path, docName);
        
        // An existing file at the path is deleted before writing.
        if(System.IO.File.Exists(fullPath))
        {
            System.IO.File.Delete(fullPath);
        }

        _pdfDocument.createPDF(fullPath);
        // The document is dropped after writing, so CreateNewDocument must run again before
        // another AddPage.
        _pdfDocument = null;

        return fullPath;
    }

    void PdfCreatorService.AddHeader(string header, string userName, int size)
    {
        var headerX = 0;
        // The grey band begins at 67.5% of the height, and the title (at 75%) and the user line
        // (at 70%) are placed over it.
        var headerY = Convert.ToInt16(_pageHeight * 0.675f);
        var headerWidth = _pageWidth;
        var headerHeight = headerY + Convert.ToInt16(_pageHeight * 0.125f);

        _pdfPages[_currentPageIndex].drawRectangle(headerX, headerY, headerWidth, headerHeight, predefinedColor.csLIGHTGREY, predefinedColor.csLIGHTGREY);

        var headerTitleX = Convert.ToInt16(_pageWidth * 0.375f);
        var headerTitleY = Convert.ToInt16(_pageHeight * 0.75f);

        _pdfPages[_currentPageIndex].addParagraph(header, 0, headerTitleY, predefinedFont.csCOURIER, size, _pageWidth, 1, predefinedAlignment.csCENTER);

        headerTitleX = Convert.ToInt16(_pageWidth * 0.41f);
        headerTitleY = Convert.ToInt16(_pageHeight * 0.70f);

        // The user line uses 70% of the title size, so size 20 gives 14.
        _pdfPages[_currentPageIndex].addParagraph("User: " + userName, 0, headerTitleY, predefinedFont.csCOURIER, Convert.ToInt16(size * 0.7f), _pageWidth, 1, predefinedAlignment.csCENTER);

        // Leaves the cursor at 65% of the height, just under the band; on a 595-unit page that is
        // 387.
        _currentHeight = Convert.ToInt16(_pageHeight * 0.65f);
    }

    void PdfCreatorService.AddImage(string imagePath, float xInPercent, float yInPercent, float textureWidth, float textureHeight)
    {
        // Writes a fixed 48-point centred title at 90% of the height and a 15-point mark,
        // left-aligned from 63.5% of the width, slightly higher at 92.5%.
        var appNameX = Convert.ToInt16(_pageWidth * 0.635f);
        var appNameY = Convert.ToInt16(_pageHeight * 0.9f);
        var tmY = Convert.ToInt16(_pageHeight * 0.925f);

        _pdfPages[_currentPageIndex].addParagraph("DALVIREL", 0, appNameY, predefinedFont.csCOURIER, 48, _pageWidth, 1, predefinedAlignment.csCENTER);
        _pdfPages[_currentPageIndex].addParagraph("TM", appNameX, tmY, predefinedFont.csCOURIER, 15, _pageWidth, 1, predefinedAlignment.csLEFT);
    }

    void PdfCreatorService.CreateTable(string date, string clubName, List<string> headers = null)
    {
        _table = new pdfTable();
        _table.borderSize = 1;
        _table.borderColor = predefinedColor.csBLACK;

        // The cursor drops 10% for the date line, 2.5% for the club line and 2.5% more for the
        // table top; from 387 on a 595-unit page that gives 327, 312 and 297.
        var dateYoffset = Convert.ToInt16(_pageHeight * 0.1f);

        _currentHeight = _currentHeight - dateYoffset;

        // A null or empty date or club name leaves a blank gap, because the cursor has already
        // moved.
        if (!string.IsNullOrEmpty(date))
        {
            _pdfPages[_currentPageIndex].addParagraph(date, _tableX, _currentHeight, predefinedFont.csCOURIER, 18, _pageWidth, 1, predefinedAlignment.csLEFT);
        }

        var titleYoffset = Convert.ToInt16(_pageHeight * 0.025f);

        _currentHeight = _currentHeight - titleYoffset;

        if (!string.IsNullOrEmpty(clubName))
        {
            _pdfPages[_currentPageIndex].addParagraph(clubName, _tableX, _currentHeight, predefinedFont.csCOURIER, 18, _pageWidth, 1, predefinedAlignment.csLEFT);
        }

        _currentHeight = _currentHeight - titleYoffset;

        if (headers != null)
        {
            foreach (var header in headers)
            {
                // Each column is 62 units wide, so the table's width grows with the number of
                // headers.
                _table.tableHeader.addColumn(new pdfTableColumn(header, predefinedAlignment.csCENTER, 62));
            }
        }
        else
        {
            // The throw comes after the cursor has moved and _table has been replaced, so a failed
            // call still changes both.
            throw new Exception("Table headers null");
        }

        _tableCreationHeight = _currentHeight;
    }

    void PdfCreatorService.AddRow(List<string> data)
    {
        var row = _table.createRow();

        // data must hold at least as many entries as there are header columns, or the indexer
        // throws; extra entries are ignored.
        for (int i = 0; i < _table.tableHeader.columnsCount; i++)
        {
            row[i].columnValue = data[i];
        }

        _table.addRow(row);

        // Moves the cursor down one row height without checking fit; fit is checked only through
        // IsRowCanFitOnCurrentPage.
        _currentHeight = _currentHeight - _heightRequiredForTableRow;
    }

    void PdfCreatorService.AddTableToCurrentPage()
    {
        UnityEngine.Debug.Log(string.Format("Add table x:{0} y:{1}", _tableX, _tableCreationHeight));

        // Styles are set just before placement, so rows alternate white and light grey in 8-point
        // bold oblique Helvetica.
        _table.rowStyle = new pdfTableRowStyle(predefinedFont.csHELVETICA_BOLDOBLIQUE, 8, predefinedColor.csBLACK, predefinedColor.csWHITE);
        _table.alternateRowStyle = new pdfTableRowStyle(predefinedFont.csHELVETICA_BOLDOBLIQUE, 8, predefinedColor.csBLACK, predefinedColor.csLIGHTGREY);
        _table.cellpadding = 10;

        _pdfPages[_currentPageIndex].addTable(_table, _tableX, _tableCreationHeight);
    }
}
