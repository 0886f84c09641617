// Stand-in for EPPlus: only the members that MainWindow.xaml.cs calls, handing the work on to ClosedXML.
using System;
using System.IO;
using ClosedXML.Excel;

namespace OfficeOpenXml
{
    public enum LicenseContext
    {
        NonCommercial
    }

    public class ExcelPackage : IDisposable
    {
        public static LicenseContext? LicenseContext { get; set; }

        private readonly XLWorkbook _workbook;

        public ExcelPackage() : this(null)
        {
        }

        public ExcelPackage(FileInfo file)
        {
            if (LicenseContext == null)
            {
                // EPPlus throws its own LicenseException when no license context is set, whereas
                // this stub throws InvalidOperationException.
                throw new InvalidOperationException("Set ExcelPackage.LicenseContext before opening or creating a package.");
            }

            _workbook = file == null ? new XLWorkbook() : new XLWorkbook(file.FullName);
            Workbook = new ExcelWorkbook(_workbook);
        }

        public ExcelWorkbook Workbook { get; }

        public void SaveAs(FileInfo file)
        {
            _workbook.SaveAs(file.FullName);
        }

        public void Dispose()
        {
            _workbook.Dispose();
        }
    }

    public class ExcelWorkbook
    {
        internal ExcelWorkbook(XLWorkbook workbook)
        {
            Worksheets = new ExcelWorksheets(workbook);
        }

        public ExcelWorksheets Worksheets { get; }
    }

    public class ExcelWorksheets
    {
        private readonly XLWorkbook _workbook;

        internal ExcelWorksheets(XLWorkbook workbook)
        {
            _workbook = workbook;
        }

        // Zero-based: [0] is the first sheet.
        public ExcelWorksheet this[int index] => new ExcelWorksheet(_workbook.Worksheet(index + 1));

        public ExcelWorksheet Add(string name) => new ExcelWorksheet(_workbook.Worksheets.Add(name));
    }

    public class ExcelWorksheet
    {
        private readonly IXLWorksheet _sheet;

        internal ExcelWorksheet(IXLWorksheet sheet)
        {
            _sheet = sheet;
            Cells = new ExcelRange(sheet, 0, 0);
        }

        public ExcelRange Cells { get; }

        // The used range; null on an empty sheet.
        public ExcelAddress Dimension
        {
            get
            {
                IXLRange used = _sheet.RangeUsed();
                return used == null ? null : new ExcelAddress(used.RowCount());
            }
        }
    }

    public class ExcelAddress
    {
        internal ExcelAddress(int rows)
        {
            Rows = rows;
        }

        public int Rows { get; }
    }

    public class ExcelRange
    {
        private readonly IXLWorksheet _sheet;
        private readonly int _row;
        private readonly int _column;

        internal ExcelRange(IXLWorksheet sheet, int row, int column)
        {
            _sheet = sheet;
            _row = row;
            _column = column;
        }

        // Rows and columns from 1.
        public ExcelRange this[int row, int column] => new ExcelRange(_sheet, row, column);

        // An empty cell reads as null.
        public object Value
        {
            get
            {
                XLCellValue value = _sheet.Cell(_row, _column).Value;
                // Every non-blank cell comes back as text here, so a stored number 2 reads as "2",
                // whereas EPPlus returns numbers as double and dates as DateTime.
                return value.IsBlank ? null : value.ToString();
            }
            set => _sheet.Cell(_row, _column).Value = XLCellValue.FromObject(value);
        }
    }
}
