using System.Windows;
using System.Windows.Forms;

using PumpControl;

namespace PumpControl_UI.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
    }
}
