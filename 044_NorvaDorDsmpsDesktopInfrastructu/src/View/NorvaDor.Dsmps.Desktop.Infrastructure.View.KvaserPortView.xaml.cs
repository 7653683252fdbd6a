/*
 * Code-behind for the Kvaser port control, which binds to the injected view model and lets only
 * digits through typed text input.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.View {
    using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
    using System.Text.RegularExpressions;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for KvaserPortView.xaml
    /// </summary>
    public partial class KvaserPortView : UserControl, IPCANPortView {
        public KvaserPortView(KvaserPortViewModel vm) {
            InitializeComponent();
            DataContext = vm;
        }

        /// <summary>
        /// If the text contains any non-digit, for example "a" or "-", the regex matches and
        /// Handled stops the input; "7" does not match and passes.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e) {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
