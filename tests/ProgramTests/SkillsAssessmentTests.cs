using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using iTextSharp.text.pdf;
using Xunit;

public class SkillsAssessmentTests : TestGame
{
    [Fact]
    public void TableReportLaysRowsThatDontFitOnAFurtherPage()
    {
        PdfCreatorService report = new SharpPdfService();
        var headers = new List<string> { "#", "CLUB", "CARRY" };
        report.CreateNewDocument("Session report", "Tester");
        report.AddPage(595, 842);
        report.AddHeader("SESSION REPORT", "Jane Doe", 24);
        report.CreateTable("MARCH 5", "7 IRON", headers);
        int row = 0;
        // As a caller does: rows go on while the page has room, then a new page carries on the table.
        while (report.IsRowCanFitOnCurrentPage())
        {
            report.AddRow(new List<string> { "R" + ++row, "7 IRON", (100 + row).ToString() });
        }
        int firstPageRows = row;
        report.AddTableToCurrentPage();
        report.AddPage(595, 842);
        report.CreateTable(null, "7 IRON", headers);
        for (int i = 0; i < 5; i++)
        {
            report.AddRow(new List<string> { "R" + ++row, "7 IRON", (100 + row).ToString() });
        }
        report.AddTableToCurrentPage();
        string path = report.SaveDocument(DataFolder, "Report.pdf");

        var reader = new PdfReader(path);
        Assert.Equal(2, reader.NumberOfPages);
        string first = PageText(reader, 1), second = PageText(reader, 2);
        Assert.Contains("SESSION REPORT", first);
        Assert.Contains("User: Jane Doe", first);
        Assert.Contains("MARCH 5", first);
        Assert.True(firstPageRows > 5);
        Assert.All(Enumerable.Range(1, firstPageRows), r => Assert.Contains("R" + r + "\n", first));
        Assert.All(Enumerable.Range(firstPageRows + 1, 5), r => Assert.Contains("R" + r + "\n", second));
        Assert.DoesNotContain("R" + (firstPageRows + 1) + "\n", first);
    }

    /// <summary>The strings a page shows, one a line: its content and the forms (flattened fields) it draws.</summary>
    static string PageText(PdfReader reader, int page)
    {
        var text = new StringBuilder();
        Strings(reader.GetPageContent(page), text);
        Forms(reader.GetPageN(page).GetAsDict(PdfName.Resources), text);
        return text.ToString();
    }

    static void Forms(PdfDictionary resources, StringBuilder text)
    {
        PdfDictionary xObjects = resources == null ? null : resources.GetAsDict(PdfName.Xobject);
        if (xObjects == null) return;
        foreach (PdfName name in xObjects.Keys)
        {
            if (PdfReader.GetPdfObject(xObjects.Get(name)) is PrStream form && PdfName.Form.Equals(form.GetAsName(PdfName.Subtype)))
            {
                Strings(PdfReader.GetStreamBytes(form), text);
                Forms(form.GetAsDict(PdfName.Resources), text);
            }
        }
    }

    static void Strings(byte[] content, StringBuilder text)
    {
        var parser = new PdfContentParser(new PrTokeniser(content));
        var operands = new List<PdfObject>();
        while (parser.Parse(operands).Count > 0)
        {
            foreach (PdfObject operand in operands)
            {
                if (operand is PdfString s) text.Append(s.ToUnicodeString()).Append('\n');
            }
        }
    }
}
