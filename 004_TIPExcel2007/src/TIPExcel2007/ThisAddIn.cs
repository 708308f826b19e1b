using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

using Caldelin;

using Excel = Microsoft.Office.Interop.Excel;

namespace TIPExcel2007
{
    /// <summary>
    /// The add-in Excel starts. It gives the ribbon what to publish as HTML: cells as a table,
    /// and each chart exported as an image under Paths.InstantPubPath + "ExcelImages", which the
    /// publisher removes once the editor has taken the images in.
    /// </summary>
    public partial class ThisAddIn
    {
        private Excel._Application Application;

        public ThisAddIn(Microsoft.Office.Tools.Factory factory, Excel._Application application)
        {
            Application = application;
            Globals.Factory = factory;
            Globals.ThisAddIn = this;
        }

        /// <summary>
        /// The active workbook's name, the title of the entry.
        /// </summary>
        public string Name
        {
            get { return Application.ActiveWorkbook.Name; }
        }

        /// <summary>
        /// Where SaveForAttachment saved the copy, without its ".xlsx".
        /// </summary>
        public string SaveOrigPath { get; private set; }

        public string GetWorkBook()
        {
            StringBuilder html = new StringBuilder();
            // Chart sheets have no cells and are left out.
            foreach (Excel.Worksheet sheet in Application.Sheets.OfType<Excel.Worksheet>())
                html.Append("<h2>" + WebUtility.HtmlEncode(sheet.Name) + "</h2>" + SheetHtml(sheet));
            return html.ToString();
        }

        /// <summary>
        /// Empty when the active sheet is a chart sheet.
        /// </summary>
        public string GetSheet()
        {
            Excel.Worksheet sheet = Application.ActiveSheet as Excel.Worksheet;
            return sheet == null ? "" : SheetHtml(sheet);
        }

        public string GetSelection()
        {
            Excel.Range selection = Application.ActiveWindow.RangeSelection;
            // With one index, a range's cells are counted along its rows, so the last is its
            // bottom right cell.
            Excel.Range last = (Excel.Range)selection[selection.Count, Type.Missing];
            return TableHtml(selection, last.Row - selection.Row + 1, last.Column - selection.Column + 1);
        }

        /// <summary>
        /// Saves the workbook as an .xlsx named after it in the publisher's folder; the workbook
        /// goes on under that name.
        /// </summary>
        public void SaveForAttachment()
        {
            Directory.CreateDirectory(Paths.InstantPubPath);
            SaveOrigPath = Paths.InstantPubPath + Path.GetFileNameWithoutExtension(Application.ActiveWorkbook.Name);
            Application.ActiveWorkbook.SaveAs(SaveOrigPath + ".xlsx", Excel.XlFileFormat.xlOpenXMLWorkbook);
        }

        /// <summary>
        /// The cells in use on the sheet, then the sheet's charts.
        /// </summary>
        private string SheetHtml(Excel.Worksheet sheet)
        {
            Excel.Range used = sheet.UsedRange;
            Excel.Range last = (Excel.Range)used[used.Count, Type.Missing];
            StringBuilder html = new StringBuilder(TableHtml(used, last.Row - used.Row + 1, last.Column - used.Column + 1));
            string folder = Paths.InstantPubPath + "ExcelImages";
            foreach (Excel.ChartObject chartObject in (IEnumerable)sheet.ChartObjects(Type.Missing))
            {
                // An embedded chart's name starts with its sheet's, so names do not clash.
                string image = folder + "\\" + chartObject.Chart.Name + ".png";
                Directory.CreateDirectory(folder);
                chartObject.Chart.Export(image, "PNG", false);
                // The editor's cleaning takes the file path back out of a file URL.
                html.Append("<p><img src=\"file:///" + image.Replace(" ", "%20") + "\"></p>");
            }
            return html.ToString();
        }

        private static string TableHtml(Excel.Range first, int rows, int columns)
        {
            StringBuilder html = new StringBuilder("<table border=\"1\">");
            for (int row = 1; row <= rows; row++)
            {
                html.Append("<tr>");
                for (int column = 1; column <= columns; column++)
                {
                    // A cell's default member, given no arguments, is its value.
                    object value = ((Excel.Range)first[row, column])[Type.Missing, Type.Missing];
                    html.Append("<td>" + WebUtility.HtmlEncode(Convert.ToString(value)) + "</td>");
                }
                html.Append("</tr>");
            }
            return html.Append("</table>").ToString();
        }
    }

    /// <summary>
    /// What the add-in's classes reach through its host: the add-in, and the factory its ribbon
    /// builds its controls with.
    /// </summary>
    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn;
        internal static Microsoft.Office.Tools.Factory Factory;
    }
}
