/*
 * Code-behind for the serial port control, which loads its XAML and binds the injected view model.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.View {
    using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SerialPortView.xaml
    /// </summary>
    public partial class SerialPortView : UserControl, ISerialPortView {
        public SerialPortView(SerialPortViewModel vm) {
            InitializeComponent();
            DataContext = vm;
        }
    }
}
