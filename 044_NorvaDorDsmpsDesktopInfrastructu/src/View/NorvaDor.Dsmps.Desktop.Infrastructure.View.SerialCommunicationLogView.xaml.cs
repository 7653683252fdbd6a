namespace NorvaDor.Dsmps.Desktop.Infrastructure.View {
    using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SerialCommunicationLogView.xaml
    /// </summary>
    public partial class SerialCommunicationLogView : UserControl {
        public SerialCommunicationLogView(SerialCommunicationLogViewModel vm) {
            InitializeComponent();
            DataContext = vm;
        }

        /// <summary>
        /// Runs after a binding pushes new text to LogText, so the log trims itself instead of
        /// growing past the visible area.
        /// </summary>
        private void LogText_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e) {
            // Remove the old paragraphs
            // Check to see if the height of the text is greater than the actual heigth of the Border
            if (LogText.ActualHeight > LogTextBorder.ActualHeight) {
                // If so, clear everything but the last entry
                (DataContext as SerialCommunicationLogViewModel).Model.ClearAllButLast(1);
            }
        }
    }
}
