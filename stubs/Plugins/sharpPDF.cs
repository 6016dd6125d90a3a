// Replacement for the sharpPDF library: pages with text, rectangles and tables, written as a real PDF through iTextSharp.LGPLv2.Core.
using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using sharpPDF.Enumerators;

namespace sharpPDF.Enumerators
{
    public enum predefinedAlignment { csLEFT, csCENTER }

    public enum predefinedColor { csBLACK, csWHITE, csLIGHTGREY }

    public enum predefinedFont { csCOURIER, csHELVETICA_BOLDOBLIQUE }
}

namespace sharpPDF
{
    /// <summary>A document of pages, written out by createPDF. Coordinates count from the page's bottom-left corner.</summary>
    public class pdfDocument
    {
        private readonly string _title;
        private readonly string _author;
        private readonly List<pdfPage> _pages = new List<pdfPage>();

        public pdfDocument(string title, string author)
        {
            _title = title;
            _author = author;
        }

        public pdfPage addPage(int height, int width)
        {
            var page = new pdfPage(height, width);
            _pages.Add(page);
            return page;
        }

        /// <summary>
        /// Writes the pages in order. A table that runs below the foot of its page goes on over
        /// extra pages inserted after it, each starting again with the table's header row.
        /// </summary>
        public void createPDF(string fileName)
        {
            var document = new Document();
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                PdfWriter writer = PdfWriter.GetInstance(document, stream);
                document.AddTitle(_title);
                document.AddAuthor(_author);
                if (_pages.Count > 0)
                {
                    document.SetPageSize(new Rectangle(_pages[0].width, _pages[0].height));
                }
                document.Open();
                writer.PageEmpty = false;
                for (int p = 0; p < _pages.Count; p++)
                {
                    pdfPage page = _pages[p];
                    if (p > 0) StartPage(document, writer, page);
                    var unfinished = new List<KeyValuePair<pdfPage.TableBlock, int>>();
                    foreach (var element in page.elements)
                    {
                        var table = element as pdfPage.TableBlock;
                        if (table == null)
                        {
                            ((Action<PdfWriter>)element)(writer);
                            continue;
                        }
                        int next = table.Write(1, table.y, page.footY, false, writer.DirectContent);
                        if (next < table.rowCount) unfinished.Add(new KeyValuePair<pdfPage.TableBlock, int>(table, next));
                    }
                    foreach (var pair in unfinished)
                    {
                        int next = pair.Value;
                        while (next < pair.Key.rowCount)
                        {
                            StartPage(document, writer, page);
                            next = pair.Key.Write(next, page.height * 0.95f, page.footY, true, writer.DirectContent);
                        }
                    }
                }
                document.Close();
            }
        }

        private static void StartPage(Document document, PdfWriter writer, pdfPage page)
        {
            document.SetPageSize(new Rectangle(page.width, page.height));
            document.NewPage();
            writer.PageEmpty = false;
        }

        internal static BaseColor ToColor(predefinedColor color)
        {
            switch (color)
            {
                case predefinedColor.csWHITE: return new BaseColor(255, 255, 255);
                case predefinedColor.csLIGHTGREY: return new BaseColor(211, 211, 211);
                default: return new BaseColor(0, 0, 0);
            }
        }

        internal static Font ToFont(predefinedFont font, float size, predefinedColor color)
        {
            string name = font == predefinedFont.csHELVETICA_BOLDOBLIQUE ? BaseFont.HELVETICA_BOLDOBLIQUE : BaseFont.COURIER;
            return new Font(BaseFont.CreateFont(name, BaseFont.CP1252, BaseFont.NOT_EMBEDDED), size, Font.NORMAL, ToColor(color));
        }

        internal static int ToAlignment(predefinedAlignment alignment)
        {
            return alignment == predefinedAlignment.csCENTER ? Element.ALIGN_CENTER : Element.ALIGN_LEFT;
        }
    }

    public class pdfPage
    {
        internal readonly List<object> elements = new List<object>();

        internal pdfPage(int height, int width)
        {
            this.height = height;
            this.width = width;
        }

        public int height { get; private set; }

        public int width { get; private set; }

        /// <summary>Table rows stay above this line, clear of a page number set at 5% of the height.</summary>
        internal float footY { get { return height * 0.07f; } }

        /// <summary>
        /// Text wrapped to parWidth from x; y is the baseline of the first line and each further
        /// line sits fontSize + lineSpacing lower.
        /// </summary>
        public void addParagraph(string text, int x, int y, predefinedFont font, int fontSize, int parWidth, int lineSpacing, predefinedAlignment alignment)
        {
            Action<PdfWriter> draw = writer =>
            {
                float leading = fontSize + lineSpacing;
                var column = new ColumnText(writer.DirectContent);
                column.SetSimpleColumn(new Phrase(text ?? string.Empty, pdfDocument.ToFont(font, fontSize, predefinedColor.csBLACK)),
                    x, 0, x + parWidth, y + leading, leading, pdfDocument.ToAlignment(alignment));
                column.Go();
            };
            elements.Add(draw);
        }

        /// <summary>A rectangle from (x, y) up and right; shapes lie beneath the page's text and tables.</summary>
        public void drawRectangle(int x, int y, int width, int height, predefinedColor strokeColor, predefinedColor fillColor)
        {
            Action<PdfWriter> draw = writer =>
            {
                PdfContentByte canvas = writer.DirectContentUnder;
                canvas.SaveState();
                canvas.SetColorStroke(pdfDocument.ToColor(strokeColor));
                canvas.SetColorFill(pdfDocument.ToColor(fillColor));
                canvas.Rectangle(x, y, width, height);
                canvas.FillStroke();
                canvas.RestoreState();
            };
            elements.Add(draw);
        }

        /// <summary>Places the table with its top-left corner at (x, y), with the rows it holds now.</summary>
        public void addTable(pdfTable table, int x, int y)
        {
            elements.Add(new TableBlock(table, x, y));
        }

        /// <summary>A table as it stood when added: row 0 is the header, then the data rows.</summary>
        internal class TableBlock
        {
            private readonly PdfPTable _table;
            private readonly float _x;
            internal readonly float y;

            internal TableBlock(pdfTable source, float x, float y)
            {
                _x = x;
                this.y = y;
                List<pdfTableColumn> columns = source.tableHeader.columns;
                _table = new PdfPTable(Math.Max(1, columns.Count));
                if (columns.Count > 0)
                {
                    var widths = new float[columns.Count];
                    float total = 0;
                    for (int c = 0; c < columns.Count; c++) { widths[c] = columns[c].width; total += widths[c]; }
                    _table.SetWidths(widths);
                    _table.TotalWidth = total;
                    _table.LockedWidth = true;
                }
                pdfTableRowStyle rowStyle = source.rowStyle ?? new pdfTableRowStyle(predefinedFont.csHELVETICA_BOLDOBLIQUE, 8, predefinedColor.csBLACK, predefinedColor.csWHITE);
                pdfTableRowStyle alternateStyle = source.alternateRowStyle ?? rowStyle;
                AddRow(source, columns, c => columns[c].text, rowStyle);
                for (int r = 0; r < source.rows.Count; r++)
                {
                    pdfTableRow row = source.rows[r];
                    AddRow(source, columns, c => row[c].columnValue, r % 2 == 0 ? rowStyle : alternateStyle);
                }
            }

            internal int rowCount { get { return _table.Size; } }

            private void AddRow(pdfTable source, List<pdfTableColumn> columns, Func<int, string> text, pdfTableRowStyle style)
            {
                Font font = pdfDocument.ToFont(style.font, style.fontSize, style.fontColor);
                for (int c = 0; c < Math.Max(1, columns.Count); c++)
                {
                    var cell = new PdfPCell(new Phrase(columns.Count == 0 ? string.Empty : text(c) ?? string.Empty, font));
                    // cellpadding is the room around the text in all, half above and half below: a row
                    // of 8 pt text with padding 10 keeps within the 3% of an A4 page that callers allow a row.
                    cell.Padding = source.cellpadding / 2f;
                    cell.BackgroundColor = pdfDocument.ToColor(style.bgColor);
                    cell.BorderWidth = source.borderSize;
                    cell.BorderColor = pdfDocument.ToColor(source.borderColor);
                    if (columns.Count > 0) cell.HorizontalAlignment = pdfDocument.ToAlignment(columns[c].alignment);
                    _table.AddCell(cell);
                }
            }

            /// <summary>
            /// Writes the header row at top, then data rows from firstRow while they stay above
            /// footY; with mustWrite at least one data row goes down. Returns the first row not
            /// written (nothing is written when no data row fits and mustWrite is false).
            /// </summary>
            internal int Write(int firstRow, float top, float footY, bool mustWrite, PdfContentByte canvas)
            {
                float headerHeight = _table.GetRowHeight(0);
                float bottom = top - headerHeight;
                int end = firstRow;
                while (end < _table.Size && bottom - _table.GetRowHeight(end) >= footY)
                {
                    bottom -= _table.GetRowHeight(end);
                    end++;
                }
                if (end == firstRow && end < _table.Size)
                {
                    if (!mustWrite) return firstRow;
                    end++;
                }
                _table.WriteSelectedRows(0, 1, _x, top, canvas);
                if (end > firstRow) _table.WriteSelectedRows(firstRow, end, _x, top - headerHeight, canvas);
                return end;
            }
        }
    }

    public class pdfTable
    {
        internal readonly List<pdfTableRow> rows = new List<pdfTableRow>();

        public pdfTable()
        {
            tableHeader = new pdfTableHeader();
            borderColor = predefinedColor.csBLACK;
        }

        public pdfTableHeader tableHeader { get; private set; }

        public int borderSize { get; set; }

        public predefinedColor borderColor { get; set; }

        public int cellpadding { get; set; }

        public pdfTableRowStyle rowStyle { get; set; }

        public pdfTableRowStyle alternateRowStyle { get; set; }

        /// <summary>A new empty row with one cell for each header column; it joins the table by addRow.</summary>
        public pdfTableRow createRow()
        {
            var row = new pdfTableRow();
            foreach (var column in tableHeader.columns)
            {
                row.columns.Add(new pdfTableColumn(string.Empty, column.alignment, column.width));
            }
            return row;
        }

        public void addRow(pdfTableRow row)
        {
            rows.Add(row);
        }
    }

    public class pdfTableHeader
    {
        internal readonly List<pdfTableColumn> columns = new List<pdfTableColumn>();

        public int columnsCount { get { return columns.Count; } }

        public void addColumn(pdfTableColumn column)
        {
            columns.Add(column);
        }
    }

    /// <summary>A header column (its text, alignment and width in points) or a row's cell (columnValue).</summary>
    public class pdfTableColumn
    {
        internal readonly string text;
        internal readonly predefinedAlignment alignment;
        internal readonly int width;

        public pdfTableColumn(string text, predefinedAlignment alignment, int width)
        {
            this.text = text;
            this.alignment = alignment;
            this.width = width;
        }

        public string columnValue { get; set; }
    }

    public class pdfTableRow
    {
        internal readonly List<pdfTableColumn> columns = new List<pdfTableColumn>();

        public pdfTableColumn this[int index]
        {
            get { return columns[index]; }
        }
    }

    public class pdfTableRowStyle
    {
        internal readonly predefinedFont font;
        internal readonly int fontSize;
        internal readonly predefinedColor fontColor;
        internal readonly predefinedColor bgColor;

        public pdfTableRowStyle(predefinedFont font, int fontSize, predefinedColor fontColor, predefinedColor bgColor)
        {
            this.font = font;
            this.fontSize = fontSize;
            this.fontColor = fontColor;
            this.bgColor = bgColor;
        }
    }
}
