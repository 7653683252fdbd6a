/*
 * Hosts the ASCII log dialog layout and sets the injected AsciiLogDialogViewModel as its
 * DataContext for all bindings in the XAML.
 */
using System.Windows.Controls;
using NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Views.DialogControls;

/// <summary>
/// Interaction logic for AsciiLogDialog.xaml
/// </summary>
public partial class AsciiLogDialog : UserControl
{
    public AsciiLogDialog(AsciiLogDialogViewModel vm)
    {
        InitializeComponent();
        DataContext = vm;
    }
}
