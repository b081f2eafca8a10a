using System.Windows.Forms;

namespace Launcher
{
    /// <summary>
    ///  The application configuration that the .NET Windows Forms SDK generates for .NET 6 and later, written out for net48.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
