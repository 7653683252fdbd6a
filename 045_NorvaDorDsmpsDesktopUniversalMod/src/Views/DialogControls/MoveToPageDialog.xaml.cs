/*
 * Hosts the move-to-page dialog layout and makes the supplied MoveToPageDialogViewModel the
 * DataContext that its XAML bindings resolve against.
 */
using System.Windows.Controls;
using NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Views.DialogControls
{
    /// <summary>
    /// Interaction logic for MoveToPageDialog.xaml
    /// </summary>
    public partial class MoveToPageDialog : UserControl
    {
        public MoveToPageDialog(MoveToPageDialogViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }
    }
}
