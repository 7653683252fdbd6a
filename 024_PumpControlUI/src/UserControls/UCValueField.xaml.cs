using System.Windows;
using System.Windows.Controls;



namespace PumpControl_UI.UserControls
{
    public partial class UCValueField : UserControl
    {

    }
}
