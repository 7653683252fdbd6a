/*
 * Code-behind for the serial handler selector control, which initialises its XAML and binds to the
 * view model handed in by the container.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.View {
    using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
    using NorvaDor.Dsmps.SerialCommunication.Contract;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SerialHandlerSelectorView.xaml
    /// </summary>
    public partial class SerialHandlerSelectorView : UserControl {
        public SerialHandlerSelectorView(SerialHandlerSelectorViewModel vm) {
            InitializeComponent();
            DataContext = vm;
        }
    }
}
