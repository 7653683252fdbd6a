/*
 * Code-behind for the confirmation dialog control. The constructor loads the XAML first and then
 * sets the injected view model as the data context.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.View {
    using System.Windows;
    using System.Windows.Controls;
    using NorvaDor.Dsmps.Desktop.Infrastructure;
    using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
    
    
    /// <summary>
    /// Interaction logic for ConfirmationDialogView.xaml
    /// </summary>
    public partial class ConfirmationDialogView : UserControl, IConfirmationDialogView {
        
        public ConfirmationDialogView(IConfirmationDialogViewModel viewModel) {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }
        
        /// <summary>
        /// Hides the base property only for callers typed as this view. Reading it throws
        /// InvalidCastException when the context holds another type; null reads back as null.
        /// </summary>
        public new IConfirmationDialogViewModel DataContext {
            get {
                return ((IConfirmationDialogViewModel)(base.DataContext));
            }
            set {
                base.DataContext = value;
            }
        }
    }
}
