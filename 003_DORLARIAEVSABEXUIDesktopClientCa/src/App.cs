/*
 * Runs a WPF tray application whose real work is a self-hosted OWIN Web API. Startup sets the
 * working directory, starts the web host at the configured address and then adds a tray icon. Exit
 * disposes both. If the host fails to start, _applicationError is set and startup asks the
 * application to shut down. Unhandled dispatcher exceptions are shown, logged and marked handled.
 * _host and _notifyIcon are each released both by OnExit and by Dispose, and each field is nulled
 * so that a second release does nothing.
 */
using System;
using System.Configuration;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using NLog;
using DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.WebHost;

namespace DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector
{
    public sealed partial class App : System.Windows.Application, System.IDisposable
    {
        private readonly Logger _logger;
        private NotifyIcon _notifyIcon;
        
        /// <summary>
        /// Disposing this object stops the web host that WebApp.Start created. It is null until the
        /// host starts and again after disposal.
        /// </summary>
        private IDisposable _host;
        /// <summary>
        /// Set only when the host fails to start. OnStartup reads it right after InitializeWebHost
        /// returns.
        /// </summary>
        private bool _applicationError;

        public App()
        {
            _logger = LogManager.GetCurrentClassLogger();
            
            DispatcherUnhandledException += OnDispatcherUnhandledException;
            Startup += OnStartup;
            Exit += OnExit;
        }

        private void OnStartup(object sender, StartupEventArgs startupEventArgs)
        {
            // Runs first so that relative file paths used later in startup resolve against the
            // executable's folder rather than the folder it was launched from.
            SetWorkingDirectory();
            InitializeWebHost();
            if (_applicationError)
            {
                Current.Shutdown();
            }
            ShowTrayIcon();
        }

        private void OnExit(object sender, ExitEventArgs exitEventArgs)
        {
            DisposeWebHost();
            RemoveTrayIcon();
        }

        private void InitializeWebHost()
        {
            try
            {
                // Read from the appSettings section of the application config. The Start<T>
                // overload that takes a URL builds the request pipeline through
                // ClientCardConnectorWebHostStartup.Configuration.
                var baseAddress = ConfigurationManager.AppSettings.Get("BaseAddress");
                _host = Microsoft.Owin.Hosting.WebApp.Start<ClientCardConnectorWebHostStartup>(baseAddress);
            }
            catch (Exception ex)
            {
                // Any start failure, for example the port already being taken by another running
                // copy, is logged and reported to the user the same way.
                _logger.Error(ex);
                // OnStartup checks this flag and calls Shutdown.
                _applicationError = true;
                System.Windows.MessageBox.Show(global::DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Properties.Resources.ApplicationWorking, global::DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Properties.Resources.Error);
            }
        }

        private void DisposeWebHost()
        {
            // The null check is needed because a failed start leaves _host null.
            _host?.Dispose();
            _host = null;
        }
        
        private static void SetWorkingDirectory()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        private void ShowTrayIcon()
        {
            _notifyIcon = new NotifyIcon
            {
                Icon = global::DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Properties.Resources.DorlariaIcon,
                Visible = true,
                Text = "Beldario Card Connector"
            };

            // Show undoes the Hide that MainWindow does on minimize. Switching Topmost on and then
            // off brings the window to the front without pinning it above other windows.
            _notifyIcon.DoubleClick += (e, t) =>
            {
                if (Current.MainWindow != null)
                {
                    Current.MainWindow.Show();
                    Current.MainWindow.WindowState = WindowState.Normal;
                    Current.MainWindow.Topmost = true;
                    Current.MainWindow.Topmost = false;
                }
            };
        }

        private void RemoveTrayIcon()
        {
            _notifyIcon?.Dispose();
            _notifyIcon = null;
        }

        private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            System.Windows.MessageBox.Show(
                e.Exception.Message,
                string.Empty,
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                MessageBoxResult.Cancel,
                System.Windows.MessageBoxOptions.DefaultDesktopOnly);
            _logger.Error(e.Exception);
            // Marking the exception handled keeps WPF from ending the process. The message is
            // shown on the default desktop with an empty caption.
            e.Handled = true;
        }

        /// <summary>
        /// Repeats OnExit's cleanup. Both fields are nulled after disposal, so running both paths
        /// is harmless.
        /// </summary>
        public void Dispose()
        {
            _notifyIcon?.Dispose();
            _notifyIcon = null;
            _host?.Dispose();
            _host = null;
        }
    }
}
