using PumpControl;

namespace PumpControl_UI.Views
{
    public partial class DetailsWindow
    {
        public DetailsWindow(Device device)
        {
            InitializeComponent();
            DataContext = device;
        }
    }
}
