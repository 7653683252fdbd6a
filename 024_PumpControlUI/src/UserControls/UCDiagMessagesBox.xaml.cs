using System.Windows.Controls;
using PumpControl_UI.ViewModels;
using System.Windows;

namespace PumpControl_UI.UserControls
{
    public partial class UCDiagMessagesBox : UserControl
    {
    }
}
