using System.Windows;

namespace DRASATRA.Client
{
    /// <summary>
    /// MicroTax.exe: starts the host window DRASATRA.Client.Page.MainWindow (StartupUri).
    /// </summary>
    public partial class App : Application
    {
    }
}
