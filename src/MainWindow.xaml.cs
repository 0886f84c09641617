using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using OfficeOpenXml;

namespace SecondInternalAttendance
{
    public partial class MainWindow : Window
    {
        private const string FolderPath = @"C:\Users\Rennevan\Documents\z_attendance";

        public MainWindow()
        {
            // EPPlus needs its license context set before any ExcelPackage is created, so it is
            // set here before any button handler can run.
            ExcelPackage.LicenseContext = LicenseContext.NonCommercial;
            InitializeComponent();
        }

        private void GenerateNames_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first makes a new count replace the list instead of adding to it.
            NamesContainer.Items.Clear();
            if (int.TryParse(NumberInput.Text, out int count) && count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    // Names are letters counted up from 'A', so a count of 3 gives A, B and C.
                    string name = ((char)('A' + i)).ToString();
                    var checkBox = new CheckBox { Content = name, IsChecked = true };
                    NamesContainer.Items.Add(checkBox);
                }

                ExportButton.IsEnabled = true; // Enable Export button after generating names
            }
            else
            {
                MessageBox.Show("Please enter a valid number.");
            }
        }

        private void ExportToExcel_Click(object sender, RoutedEventArgs e)
        {
            var attendanceList = new List<Attendance>();

            // Extract ticked names and their presence status
            foreach (CheckBox checkBox in NamesContainer.Items)
            {
                string name = checkBox.Content.ToString();
                // IsChecked is nullable, so an indeterminate box is written as NO too.
                string present = checkBox.IsChecked == true ? "YES" : "NO"; // Checked = YES, Unchecked = NO
                attendanceList.Add(new Attendance { Name = name, Present = present });
            }

            // The caller owns the package Create returns, and this using disposes it even when the
            // save dialog is cancelled.
            using (ExcelPackage package = AttendanceWorkbook.Create(attendanceList))
            {
                // Generate default file name with course and date
                string selectedCourse = (CourseComboBox.SelectedItem as ComboBoxItem)?.Content.ToString();
                // The date falls back to today, and yyyy-MM-dd makes saved names sort by date.
                string selectedDate = DatePicker.SelectedDate?.ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd");
                // With no course selected the course part is empty, so the name starts with the
                // dash.
                string defaultFileName = $"{selectedCourse}-{selectedDate}";

                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    FileName = defaultFileName,
                    DefaultExt = ".xlsx",
                    Filter = "Excel Documents (.xlsx)|*.xlsx"
                };

                if (saveFileDialog.ShowDialog() == true)
                {
                    FileInfo excelFile = new FileInfo(saveFileDialog.FileName);
                    try
                    {
                        package.SaveAs(excelFile);
                        MessageBox.Show("Attendance exported successfully!");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show($"Could not save the file: {ex.Message}");
                    }
                }
            }
        }

        private void CountAttendance_Click(object sender, RoutedEventArgs e)
        {
            // Check if the folder exists
            if (Directory.Exists(FolderPath))
            {
                var attendanceCounts = AttendanceWorkbook.Count(FolderPath);

                // Clear TextBox before displaying results
                ResultsTextBox.Clear();

                // Display results in TextBox
                foreach (var item in attendanceCounts)
                {
                    ResultsTextBox.AppendText($"{item.Key}: YES = {item.Value.YesCount}, NO = {item.Value.NoCount}\n");
                }
            }
            else
            {
                MessageBox.Show("The specified folder does not exist.");
            }
        }

        private void Window_Scroll(object sender, ScrollEventArgs e)
        {
        }
    }

    public class Attendance
    {
        public string Name { get; set; }
        public string Present { get; set; }
    }

    public static class AttendanceWorkbook
    {
        /// <summary>
        /// Row 1 holds the headers, so entry i lands on row i + 2; the caller must dispose the
        /// returned package.
        /// </summary>
        public static ExcelPackage Create(List<Attendance> attendanceList)
        {
            ExcelPackage package = new ExcelPackage();
            var worksheet = package.Workbook.Worksheets.Add("Attendance");
            worksheet.Cells[1, 1].Value = "Name";
            worksheet.Cells[1, 2].Value = "Present";

            for (int i = 0; i < attendanceList.Count; i++)
            {
                worksheet.Cells[i + 2, 1].Value = attendanceList[i].Name;
                worksheet.Cells[i + 2, 2].Value = attendanceList[i].Present;
            }

            return package;
        }

        /// <summary>
        /// Totals are per name across every workbook in the folder, so the same name in two files
        /// adds up.
        /// </summary>
        public static Dictionary<string, (int YesCount, int NoCount)> Count(string folderPath)
        {
            var attendanceCounts = new Dictionary<string, (int YesCount, int NoCount)>();

            // Get all Excel files in the folder
            string[] excelFiles = Directory.GetFiles(folderPath, "*.xlsx");

            foreach (string file in excelFiles)
            {
                // Skip the "~$" lock file that Excel leaves beside an open workbook
                if (Path.GetFileName(file).StartsWith("~$")) continue;

                using (ExcelPackage package = new ExcelPackage(new FileInfo(file)))
                {
                    // Only the first sheet is read, which is the single sheet Create writes.
                    var worksheet = package.Workbook.Worksheets[0]; // Assuming the first worksheet
                    int rowCount = worksheet.Dimension.Rows;

                    for (int row = 2; row <= rowCount; row++) // Starting from 2 to skip header
                    {
                        string name = worksheet.Cells[row, 1].Value.ToString();
                        string present = worksheet.Cells[row, 2].Value.ToString();

                        // The entry is made before the value is checked, so a name whose cell is
                        // neither YES nor NO still shows as 0 and 0.
                        if (!attendanceCounts.ContainsKey(name))
                        {
                            attendanceCounts[name] = (0, 0); // Initialize if not present
                        }

                        // The match ignores case, so a hand-typed "yes" counts.
                        if (present.Equals("YES", StringComparison.OrdinalIgnoreCase))
                        {
                            // Tuples are values, so the whole entry is reassigned; (2, 1) becomes
                            // (3, 1).
                            attendanceCounts[name] = (attendanceCounts[name].YesCount + 1, attendanceCounts[name].NoCount);
                        }
                        else if (present.Equals("NO", StringComparison.OrdinalIgnoreCase))
                        {
                            attendanceCounts[name] = (attendanceCounts[name].YesCount, attendanceCounts[name].NoCount + 1);
                        }
                    }
                }
            }

            return attendanceCounts;
        }
    }
}
