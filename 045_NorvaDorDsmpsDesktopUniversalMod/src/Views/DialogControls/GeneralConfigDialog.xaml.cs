/*
 * Hosts the general configuration dialog layout and binds it to the supplied
 * GeneralConfigDialogViewModel by making it the DataContext.
 */
using System.Windows.Controls;
using NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Views.DialogControls;

/// <summary>
/// Interaction logic for GeneralConfigDialog.xaml
/// </summary>
public partial class GeneralConfigDialog : UserControl
{
    public GeneralConfigDialog(GeneralConfigDialogViewModel vm)
    {
        InitializeComponent();
        DataContext = vm;
    }
}
