/*
 * Tests that AttendanceWorkbook.Count tallies YES and NO answers per student across workbooks
 * written by AttendanceWorkbook.Create into a temporary folder. xUnit builds a new instance for
 * each test, so each test gets its own empty folder, which is deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;
using SecondInternalAttendance;
using Xunit;

public class AttendanceWorkbookTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    public AttendanceWorkbookTests()
    {
        // This must be set before any package is built, because the ExcelPackage constructor
        // throws while it is null.
        ExcelPackage.LicenseContext = LicenseContext.NonCommercial;
    }

    /// <summary>
    /// The recursive delete also removes the text and lock files that CountRules writes.
    /// </summary>
    public void Dispose() => Directory.Delete(_folder, true);

    /// <summary>
    /// Each tuple becomes one Attendance row; the package from Create is saved under the given file
    /// name and disposed.
    /// </summary>
    private void Export(string fileName, params (string Name, string Present)[] day)
    {
        var attendanceList = new List<Attendance>();
        foreach (var (name, present) in day)
        {
            attendanceList.Add(new Attendance { Name = name, Present = present });
        }

        using (ExcelPackage package = AttendanceWorkbook.Create(attendanceList))
        {
            package.SaveAs(new FileInfo(Path.Combine(_folder, fileName)));
        }
    }

    [Fact]
    public void ExportedDaysAreCountedPerStudent()
    {
        Export("Course 1-2026-12-10.xlsx", ("A", "YES"), ("B", "NO"), ("C", "YES"));
        Export("Course 1-2026-12-11.xlsx", ("A", "YES"), ("B", "YES"), ("C", "NO"));

        // The totals add up over both days: A is YES twice, giving (2, 0), and B is NO then YES,
        // giving (1, 1).
        var expected = new Dictionary<string, (int YesCount, int NoCount)>
        {
            ["A"] = (2, 0),
            ["B"] = (1, 1),
            ["C"] = (1, 1),
        };
        Assert.Equal(expected, AttendanceWorkbook.Count(_folder));
    }

    [Fact]
    public void CountRules()
    {
        Export("day.xlsx", ("A", "yes"), ("B", "LATE"), ("C", "no"));
        File.WriteAllText(Path.Combine(_folder, "notes.txt"), "A,YES");
        File.WriteAllText(Path.Combine(_folder, "~$day.xlsx"), "owner"); // lock file left while day.xlsx is open

        var expected = new Dictionary<string, (int YesCount, int NoCount)>
        {
            ["A"] = (1, 0), // lowercase yes counts as YES
            ["B"] = (0, 0), // neither YES nor NO: listed, counted in neither
            ["C"] = (0, 1),
        };
        // The header row is not counted; notes.txt and the lock file are not read.
        Assert.Equal(expected, AttendanceWorkbook.Count(_folder));
    }
}
