namespace NorvaDor.Dsmps.Desktop.Infrastructure.View {
    using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SerialMappingView.xaml
    /// </summary>
    public partial class SerialMappingView : UserControl {
        /// <summary>
        /// The injected view model, holding the mapping being edited, becomes the binding source.
        /// </summary>
        public SerialMappingView(SerialMappingViewModel vm) {
            InitializeComponent();
            DataContext = vm;
        }
    }
}
