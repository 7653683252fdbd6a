using System.Windows.Controls;

namespace PumpControl_UI.UserControls
{
    public partial class UCTransmissionData : UserControl
    {
  
    }
}
