/*
 * The main window, which shows the running assembly's version. Minimizing it hides it entirely,
 * and the tray icon's double-click in App brings it back.
 */
using System.Windows;
using System.Windows.Forms;

namespace DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Windows
{
    public partial class MainWindow
    {
        private NotifyIcon nIcon = new NotifyIcon();

        public MainWindow()
        {
            InitializeComponent();
            StateChanged += OnStateChanged;

            VersionLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            VersionLabel.Content = "Wersja aplikacji:";

            VersionNumberLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            // The same assembly version that the checkVersion endpoint returns.
            VersionNumberLabel.Content = GetType().Assembly.GetName().Version;
        }

        private void OnStateChanged(object sender, System.EventArgs eventArgs)
        {
            if (WindowState == WindowState.Minimized)
            {
                // Hiding removes the window from the taskbar. After that, only the tray icon can
                // show it again.
                Hide();
            }
        }
    }
}
