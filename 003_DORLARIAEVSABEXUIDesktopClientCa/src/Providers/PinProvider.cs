/*
 * Gets a PIN from the user through the modal AskPinWindow. Requests run on web host threads, so
 * Provide uses Dispatcher.Invoke to run the dialog on the WPF UI thread and blocks until it
 * closes. If the dialog closes without a PIN, NoPinGivenException is thrown.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Windows;

namespace DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Providers
{
    public class PinProvider : IPinProvider
    {
        public string Provide()
        {
            return System.Windows.Application.Current.Dispatcher.Invoke(ProvideMethod);
        }

        private static string ProvideMethod()
        {
            var pinWindow = new AskPinWindow();

            if (pinWindow.ShowDialog() == true)
            {
                return pinWindow.Pin;
            }

            throw new NoPinGivenException();
        }
    }
}
