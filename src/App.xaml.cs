using System.Windows;

namespace SecondInternalAttendance
{
    public partial class App : Application
    {
    }
}
