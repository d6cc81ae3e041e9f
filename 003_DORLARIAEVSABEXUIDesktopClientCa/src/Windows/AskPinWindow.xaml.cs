/*
 * Code-behind for the modal PIN dialog. IsOkEnabled follows whether the password box has any text,
 * and the OK button binds to it. Clicking OK or pressing Enter sets Pin and DialogResult to true.
 * Closing the window any other way leaves DialogResult not true, and PinProvider then throws.
 */
using System.Windows;
using System.Windows.Input;

namespace DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Windows
{
    public partial class AskPinWindow
    {
        public AskPinWindow()
        {
            InitializeComponent();
            // Lets the XAML bindings find IsOkEnabled on the window itself.
            DataContext = this;
            IsOkEnabled = false;
            // Puts the cursor in the password box so the user can start typing at once.
            FocusManager.SetFocusedElement(this, TextBoxPin);
        }
        
        public string Pin { get; private set; }

        /// <summary>
        /// A dependency property, so the OK button's binding sees each change.
        /// </summary>
        public static readonly DependencyProperty IsOkEnabledProperty =
            DependencyProperty.Register(nameof(IsOkEnabled), typeof(bool), typeof(AskPinWindow));

        public bool IsOkEnabled
        {
            get => (bool)GetValue(IsOkEnabledProperty);
            private set => SetValue(IsOkEnabledProperty, value);
        }

        private void TryClose()
        {
            // The Enter key bypasses the disabled OK button, so an empty PIN is refused here as
            // well.
            if (TextBoxPin.Password.Length > 0)
            {
                Pin = TextBoxPin.Password;
                DialogResult = true;
                Close();
            }
        }

        private void ButtonOkClick(object sender, RoutedEventArgs e)
        {
            TryClose();
        }

        private void TextBoxPinKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TryClose();
            }
        }

        private void PinChanged(object sender, RoutedEventArgs e)
        {
            // Called on each password change, so clearing the box disables OK again.
            IsOkEnabled = TextBoxPin.Password.Length > 0;
        }
    }
}
