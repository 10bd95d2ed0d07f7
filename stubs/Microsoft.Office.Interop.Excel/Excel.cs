// Stand-in for the Excel interop assembly: Excel and its interop can't be had here. It holds only
// the members that the activity, movement and report exports call, and writes a real .xlsx file
// through ClosedXML: cell values, header font and fill colours, bold, column auto-fit, SaveAs,
// Close and Quit.
namespace Microsoft.Office.Interop.Excel {
    using System;
    using System.Drawing;
    using ClosedXML.Excel;

    public enum XlSaveAsAccessMode : int {
        xlExclusive = 3,
        xlNoChange = 1,
        xlShared = 2,
    }

    public class Application {
        public Application() {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; }

        public Workbook ActiveWorkbook { get; internal set; }

        public Worksheet ActiveSheet => ActiveWorkbook?.ActiveSheet;

        public void Quit() {
            ActiveWorkbook?.Close();
            ActiveWorkbook = null;
        }
    }

    public class Workbooks {
        private readonly Application application;

        internal Workbooks(Application application) {
            this.application = application;
        }

        /// <summary>A new workbook with one sheet, which becomes the active workbook.</summary>
        public Workbook Add(object Template = null) {
            // The Template argument is ignored, and the workbook always starts with one blank
            // sheet. Excel instead bases the new workbook on the template when one is given.
            application.ActiveWorkbook = new Workbook();
            return application.ActiveWorkbook;
        }
    }

    public class Workbook {
        internal readonly XLWorkbook book = new XLWorkbook();

        internal Workbook() {
            Worksheets = new Sheets(this);
            Worksheets.Add();
        }

        public Sheets Worksheets { get; }

        public Worksheet ActiveSheet { get; internal set; }

        public void SaveAs(object Filename, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange,
            object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null) {
            // Only Filename is used. FileFormat, Password, WriteResPassword and AccessMode are
            // ignored here, whereas Excel applies them.
            book.SaveAs((string)Filename);
        }

        /// <summary>Closes the workbook; what was not saved with SaveAs is dropped.</summary>
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null) {
            // SaveChanges and Filename are ignored, so nothing is ever saved here. Excel saves to
            // Filename when SaveChanges is true.
            book.Dispose();
        }
    }

    public class Sheets {
        private readonly Workbook workbook;

        internal Sheets(Workbook workbook) {
            this.workbook = workbook;
        }

        /// <summary>Adds a sheet before the active one and makes it the active sheet.</summary>
        public Worksheet Add() {
            int position = workbook.ActiveSheet == null ? 1 : workbook.ActiveSheet.sheet.Position;
            var sheet = workbook.book.Worksheets.Add("Sheet" + (workbook.book.Worksheets.Count + 1), position);
            workbook.ActiveSheet = new Worksheet(sheet);
            return workbook.ActiveSheet;
        }
    }

    public class Worksheet {
        internal readonly IXLWorksheet sheet;

        internal Worksheet(IXLWorksheet sheet) {
            this.sheet = sheet;
        }

        public string Name {
            get { return sheet.Name; }
            set { sheet.Name = value; }
        }

        /// <summary>The whole sheet: Cells[row, column] is one cell.</summary>
        public Range Cells => new Range(sheet.Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber));

        /// <summary>The whole sheet: Range["A1:G1"] is an address, Range[cell, cell] the block between two cells.</summary>
        public Range Range => Cells;
    }

    public class Range {
        internal readonly IXLRange range;

        internal Range(IXLRange range) {
            this.range = range;
        }

        /// <summary>Read as a Range; written with a value for the cell it names.</summary>
        public dynamic this[object RowIndex, object ColumnIndex = null] {
            get { return Select(RowIndex, ColumnIndex); }
            set { Select(RowIndex, ColumnIndex).range.FirstCell().Value = XLCellValue.FromObject((object)value); }
        }

        private Range Select(object first, object second) {
            if (first is string address)
                return new Range(range.Range(address));
            if (first is Range from && second is Range to)
                return new Range(range.Worksheet.Range(from.range.FirstCell().Address, to.range.LastCell().Address));
            return new Range(range.Cell(Convert.ToInt32(first), Convert.ToInt32(second)).AsRange());
        }

        public Range EntireColumn =>
            new Range(range.Worksheet.Range(1, range.RangeAddress.FirstAddress.ColumnNumber,
                XLHelper.MaxRowNumber, range.RangeAddress.LastAddress.ColumnNumber));

        /// <summary>Fits the width of the range's columns to their contents.</summary>
        public object AutoFit() {
            range.Worksheet.Columns(range.RangeAddress.FirstAddress.ColumnNumber, range.RangeAddress.LastAddress.ColumnNumber).AdjustToContents();
            return true;
        }

        public Font Font => new Font(range.Style.Font);

        public Interior Interior => new Interior(range.Style.Fill);
    }

    /// <summary>Colours are OLE (BGR) integers, as ColorTranslator.ToOle makes them.</summary>
    public class Font {
        private readonly IXLFont font;

        internal Font(IXLFont font) {
            this.font = font;
        }

        public object Bold {
            get { return font.Bold; }
            set { font.Bold = Convert.ToBoolean(value); }
        }

        public object Color {
            get { return ColorTranslator.ToOle(font.FontColor.Color); }
            set { font.FontColor = XLColor.FromColor(ColorTranslator.FromOle(Convert.ToInt32(value))); }
        }
    }

    public class Interior {
        private readonly IXLFill fill;

        internal Interior(IXLFill fill) {
            this.fill = fill;
        }

        public object Color {
            get { return ColorTranslator.ToOle(fill.BackgroundColor.Color); }
            set { fill.BackgroundColor = XLColor.FromColor(ColorTranslator.FromOle(Convert.ToInt32(value))); }
        }
    }
}
