using System.Windows.Controls;

namespace EvtaTix.Views
{
    public partial class ConnectionView : UserControl
    {
        public ConnectionView()
        {
            InitializeComponent();
        }
    }
}
