using System.Windows;

using PumpControl_UI.UserControls;
using PumpControl_UI.ViewModels;

namespace PumpControl_UI.Views
{
    public partial class DetailsWindow : Window
    {
    }
}
