/*
 * Hosts the dialog for managing output elements and makes the supplied
 * ManageOutputElementsDialogViewModel the DataContext its XAML bindings read from.
 */
using System.Windows.Controls;
using NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Views.DialogControls;

/// <summary>
/// Interaction logic for ManageOutputElementsDialog.xaml
/// </summary>
public partial class ManageOutputElementsDialog : UserControl
{
    public ManageOutputElementsDialog(ManageOutputElementsDialogViewModel vm)
    {
        InitializeComponent();
        DataContext = vm;
    }
}
