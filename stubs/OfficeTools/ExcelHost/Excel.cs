// Stands in for Excel: implements the add-in's own Excel declarations (TIPExcel2007's
// Microsoft.Office.Interop.Excel) over a workbook held in memory, opened from a CSV file as Excel
// opens one: one sheet named after the file, A1 selected. SaveAs writes the cells as an .xlsx;
// a chart's Export draws the numbers of its source range as bars into a PNG.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    public class Application : Excel._Application
    {
        public readonly Workbook Workbook;
        public readonly Window Window = new Window();

        public Application(Workbook workbook)
        {
            Workbook = workbook;
            Window.RangeSelection = workbook.Sheets[0].get_Range("A1", Missing.Value);
        }

        public static Application Open(string csv)
        {
            Worksheet sheet = new Worksheet(Path.GetFileNameWithoutExtension(csv));
            string[] lines = File.ReadAllLines(csv);
            for (int row = 0; row < lines.Length; row++)
            {
                MatchCollection fields = Regex.Matches(lines[row], "(?<=^|,)(\"(?:[^\"]|\"\")*\"|[^,]*)");
                for (int column = 0; column < fields.Count; column++)
                {
                    string field = fields[column].Value;
                    if (field.StartsWith("\"")) field = field.Substring(1, field.Length - 2).Replace("\"\"", "\"");
                    // Every field is stored as a string, numbers included; Excel turns numeric CSV
                    // fields into numbers, so a cell read back here gives text where Excel would
                    // give a double.
                    if (field != "") sheet[row + 1, column + 1] = field;
                }
            }
            Workbook workbook = new Workbook(Path.GetFileName(csv));
            workbook.Sheets.Add(sheet);
            return new Application(workbook);
        }

        /// <summary>
        /// The first sheet is the active one.
        /// </summary>
        public object ActiveSheet { get { return Workbook.Sheets[0]; } }
        public Excel.Window ActiveWindow { get { return Window; } }
        public Excel.Workbook ActiveWorkbook { get { return Workbook; } }
        public Excel.Sheets Sheets { get { return new Items(Workbook.Sheets); } }
        // No window of its own.
        public int Hwnd { get { return 0; } }
    }

    public class Window : Excel.Window
    {
        /// <summary>
        /// Settable here so the host can choose a selection; in Excel RangeSelection is read-only
        /// and the selection changes through Select.
        /// </summary>
        public Excel.Range RangeSelection { get; set; }
    }

    /// <summary>
    /// The sheets of a workbook, or the charts of a sheet.
    /// </summary>
    public class Items : Excel.Sheets, Excel.ChartObjects
    {
        readonly IEnumerable items;
        public Items(IEnumerable items) { this.items = items; }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class Workbook : Excel.Workbook
    {
        public readonly List<Worksheet> Sheets = new List<Worksheet>();

        public Workbook(string name) { Name = name; }

        public string Name { get; private set; }

        /// <summary>
        /// Writes every sheet's cells, as text, into a SpreadsheetML package; other formats are
        /// not asked for.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, Excel.XlSaveAsAccessMode AccessMode)
        {
            const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            const string pkg = "http://schemas.openxmlformats.org/package/2006/";
            StringBuilder types = new StringBuilder(), sheets = new StringBuilder(), rels = new StringBuilder();
            // FileFormat, Password and the other options are ignored here; Excel would apply a
            // given password and pick the file format from FileFormat.
            using (ZipArchive zip = new ZipArchive(File.Create((string)Filename), ZipArchiveMode.Create))
            {
                for (int n = 1; n <= Sheets.Count; n++)
                {
                    types.Append("<Override PartName=\"/xl/worksheets/sheet" + n + ".xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>");
                    sheets.Append("<sheet name=\"" + SecurityElement.Escape(Sheets[n - 1].Name) + "\" sheetId=\"" + n + "\" r:id=\"rId" + n + "\"/>");
                    rels.Append("<Relationship Id=\"rId" + n + "\" Type=\"" + rel + "/worksheet\" Target=\"worksheets/sheet" + n + ".xml\"/>");
                    Write(zip, "xl/worksheets/sheet" + n + ".xml", "<worksheet xmlns=\"" + main + "\"><sheetData>" + Sheets[n - 1].RowsXml() + "</sheetData></worksheet>");
                }
                Write(zip, "[Content_Types].xml", "<Types xmlns=\"" + pkg + "content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" + types + "</Types>");
                Write(zip, "_rels/.rels", "<Relationships xmlns=\"" + pkg + "relationships\"><Relationship Id=\"rId0\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Write(zip, "xl/workbook.xml", "<workbook xmlns=\"" + main + "\" xmlns:r=\"" + rel + "\"><sheets>" + sheets + "</sheets></workbook>");
                Write(zip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"" + pkg + "relationships\">" + rels + "</Relationships>");
            }
            Name = Path.GetFileName((string)Filename);
        }

        static void Write(ZipArchive zip, string name, string xml)
        {
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
                writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
        }
    }

    public class Worksheet : Excel.Worksheet
    {
        readonly SortedDictionary<Tuple<int, int>, object> cells = new SortedDictionary<Tuple<int, int>, object>();
        readonly List<ChartObject> charts = new List<ChartObject>();

        public Worksheet(string name) { Name = name; }

        public string Name { get; private set; }

        public object this[int row, int column]
        {
            get { object value; cells.TryGetValue(Tuple.Create(row, column), out value); return value; }
            set { cells[Tuple.Create(row, column)] = value; }
        }

        public Excel.Range get_Range(object Cell1, object Cell2)
        {
            string[] corners = Cell1 is string ? ((string)Cell1).Split(':') : new string[0];
            Range from = corners.Length > 0 ? Cell(corners[0]) : (Range)Cell1;
            Range to = corners.Length > 1 ? Cell(corners[1]) : Cell2 is string ? Cell((string)Cell2) : Cell2 as Range ?? from;
            return new Range(this, from.Row, from.Column, to.Row - from.Row + 1, to.Column - from.Column + 1);
        }

        /// <summary>
        /// From the first row and column holding a value to the last; A1 when the sheet is empty.
        /// </summary>
        public Excel.Range UsedRange
        {
            get
            {
                var filled = cells.Keys.Where(cell => cells[cell] != null).ToList();
                if (filled.Count == 0) return new Range(this, 1, 1, 1, 1);
                int row = filled.Min(cell => cell.Item1), column = filled.Min(cell => cell.Item2);
                return new Range(this, row, column, filled.Max(cell => cell.Item1) - row + 1, filled.Max(cell => cell.Item2) - column + 1);
            }
        }

        public object ChartObjects(object Index)
        {
            // Index is ignored and the whole collection is returned; in Excel an index picks out a
            // single ChartObject.
            return new Items(charts);
        }

        /// <summary>
        /// Embeds a chart of the numbers in source; like Excel, its chart's name starts with the
        /// sheet's.
        /// </summary>
        public void AddChart(string name, Excel.Range source)
        {
            charts.Add(new ChartObject(new Chart(Name + " " + name, (Range)source)));
        }

        Range Cell(string address)
        {
            Match match = Regex.Match(address.Replace("$", ""), "^([A-Za-z]+)([0-9]+)$");
            int column = match.Groups[1].Value.ToUpper().Aggregate(0, (sum, letter) => sum * 26 + letter - 'A' + 1);
            return new Range(this, int.Parse(match.Groups[2].Value), column, 1, 1);
        }

        internal string RowsXml()
        {
            StringBuilder xml = new StringBuilder();
            foreach (var row in cells.GroupBy(cell => cell.Key.Item1))
            {
                xml.Append("<row r=\"" + row.Key + "\">");
                foreach (var cell in row)
                    xml.Append("<c r=\"" + ColumnName(cell.Key.Item2) + row.Key + "\" t=\"inlineStr\"><is><t>" + SecurityElement.Escape(Convert.ToString(cell.Value)) + "</t></is></c>");
                xml.Append("</row>");
            }
            return xml.ToString();
        }

        static string ColumnName(int column)
        {
            return column == 0 ? "" : ColumnName((column - 1) / 26) + (char)('A' + (column - 1) % 26);
        }
    }

    public class Range : Excel.Range
    {
        readonly Worksheet sheet;
        readonly int rows, columns;

        public Range(Worksheet sheet, int row, int column, int rows, int columns)
        {
            this.sheet = sheet;
            Row = row;
            Column = column;
            this.rows = rows;
            this.columns = columns;
        }

        public int Row { get; private set; }
        public int Column { get; private set; }
        public int Count { get { return rows * columns; } }

        // The add-in does not copy ranges.
        public object Copy(object Destination) { throw new NotSupportedException(); }

        /// <summary>
        /// Without arguments the value of the first cell; with a row and a column the cell at
        /// that offset (from 1); with one index the cell counted along the rows.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                if (RowIndex is Missing) return sheet[Row, Column];
                int row = Convert.ToInt32(RowIndex), column;
                if (ColumnIndex is Missing)
                {
                    column = (row - 1) % columns + 1;
                    row = (row - 1) / columns + 1;
                }
                else column = Convert.ToInt32(ColumnIndex);
                return new Range(sheet, Row + row - 1, Column + column - 1, 1, 1);
            }
            set
            {
                // The indices are ignored and the value goes into the range's first cell; in Excel
                // the indices choose the cell at that offset, which then takes the value.
                sheet[Row, Column] = value;
            }
        }

        // The add-in takes a sheet's extent from its UsedRange.
        public Excel.Range get_End(Excel.XlDirection Direction) { throw new NotSupportedException(); }
    }

    public class ChartObject : Excel.ChartObject
    {
        public ChartObject(Excel.Chart chart) { Chart = chart; }
        public Excel.Chart Chart { get; private set; }
    }

    public class Chart : Excel.Chart
    {
        readonly Range source;

        public Chart(string name, Range source)
        {
            Name = name;
            this.source = source;
        }

        public string Name { get; set; }

        /// <summary>
        /// Draws one bar per number in the source range and writes the picture as a PNG, the
        /// filter the add-in asks for.
        /// </summary>
        public bool Export(string Filename, object FilterName, object Interactive)
        {
            List<double> values = new List<double>();
            for (int n = 1; n <= source.Count; n++)
            {
                double value;
                if (double.TryParse(Convert.ToString(((Excel.Range)source[n, Missing.Value])[Missing.Value, Missing.Value]), out value))
                    values.Add(Math.Abs(value));
            }
            double max = values.Count > 0 && values.Max() > 0 ? values.Max() : 1;
            using (Bitmap image = new Bitmap(400, 300))
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.White);
                for (int n = 0; n < values.Count; n++)
                {
                    int height = (int)(280 * values[n] / max);
                    graphics.FillRectangle(Brushes.SteelBlue, 10 + n * 380 / values.Count, 290 - height, Math.Max(1, 380 / values.Count - 4), height);
                }
                // Through a managed stream, which follows MONO_IOMAP, as libgdiplus does not.
                using (Stream file = File.Create(Filename))
                    image.Save(file, ImageFormat.Png);
            }
            return true;
        }
    }
}
