using System.Windows.Controls;
using PumpControl_UI.ViewModels;

namespace PumpControl_UI.UserControls
{
    /// <summary>
    /// Interaction logic for UCDM1MessageBox.xaml
    /// </summary>
    public partial class UCDM1MessageBox : UserControl
    {
    }
}
