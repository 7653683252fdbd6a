/*
 * Code-behind for the input-value dialog control. After InitializeComponent it takes the injected
 * view model as its data context.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.View {
    using System.Windows;
    using System.Windows.Controls;
    using NorvaDor.Dsmps.Desktop.Infrastructure;
    using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
    
    
    /// <summary>
    /// Interaction logic for InputValueDialogView.xaml
    /// </summary>
    public partial class InputValueDialogView : UserControl, IInputValueDialogView {
        
        public InputValueDialogView(IInputValueDialogViewModel viewModel) {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }
        
        /// <summary>
        /// Only code that sees the static type of this view gets the typed property. The getter
        /// cast fails with InvalidCastException for a context of any other type.
        /// </summary>
        public new IInputValueDialogViewModel DataContext {
            get {
                return ((IInputValueDialogViewModel)(base.DataContext));
            }
            set {
                base.DataContext = value;
            }
        }
    }
}
