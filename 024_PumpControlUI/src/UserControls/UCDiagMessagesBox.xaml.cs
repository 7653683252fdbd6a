using System.Windows.Controls;
using System.Windows;

namespace PumpControl_UI.UserControls
{
    public partial class UCDiagMessagesBox : UserControl
    {
    }
}
