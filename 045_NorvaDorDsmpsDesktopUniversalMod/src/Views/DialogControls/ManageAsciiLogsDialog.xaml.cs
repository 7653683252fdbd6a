/*
 * Hosts the dialog for managing ASCII logs and uses the supplied ManageAsciiLogsDialogViewModel as
 * the DataContext for its bindings.
 */
using NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels;
using System.Windows.Controls;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Views.DialogControls;

/// <summary>
/// Interaction logic for ManageAsciiLogsDialog.xaml
/// </summary>
public partial class ManageAsciiLogsDialog : UserControl
{
    public ManageAsciiLogsDialog(ManageAsciiLogsDialogViewModel vm)
    {
        InitializeComponent();
        DataContext = vm;
    }
}
