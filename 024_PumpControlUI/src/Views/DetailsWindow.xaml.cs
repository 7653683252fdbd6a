using System.Windows;

using PumpControl_UI.UserControls;

namespace PumpControl_UI.Views
{
    public partial class DetailsWindow : Window
    {
    }
}
