/*
 * Hosts the add-page dialog layout and makes the supplied AddPageDialogViewModel its DataContext,
 * so the XAML bindings resolve against that view model.
 */
using NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels;
using System.Windows.Controls;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Views.DialogControls
{
    /// <summary>
    /// Interaction logic for AddPageDialog.xaml
    /// </summary>
    public partial class AddPageDialog : UserControl
    {
        public AddPageDialog(AddPageDialogViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }
    }
}
