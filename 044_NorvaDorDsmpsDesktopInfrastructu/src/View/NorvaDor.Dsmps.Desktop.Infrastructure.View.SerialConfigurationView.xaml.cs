/*
 * Code-behind for the serial configuration control, which loads its XAML and then uses the
 * injected view model as its data context.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.View {
    using System.Windows;
    using System.Windows.Controls;
    using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
    
    
    /// <summary>
    /// Interaction logic for SerialConfigurationView.xaml
    /// </summary>
    public partial class SerialConfigurationView : UserControl, ISerialConfigurationView {
        
        public SerialConfigurationView(SerialConfigurationViewModel vm) {
            this.InitializeComponent();
            this.DataContext = vm;
        }
    }
}
