using System.Windows;
using System.Windows.Controls;

using PumpControl_UI.ViewModels;


namespace PumpControl_UI.UserControls
{
    public partial class UCValueField : UserControl
    {

    }
}
