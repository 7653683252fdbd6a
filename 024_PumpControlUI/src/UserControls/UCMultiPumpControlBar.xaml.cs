using System.Windows.Controls;

using PumpControl;
using PumpControl_UI.Views;
using PumpControl_UI.ViewModels;

namespace PumpControl_UI.UserControls
{
    /// <summary>
    /// Interaction logic for UCMultiPumpControlBar.xaml
    /// </summary>
    public partial class UCMultiPumpControlBar : UserControl
    {
    }
}
