using System.Windows.Controls;

namespace EvtaTix.Views
{
    public partial class SplashView : UserControl
    {
        public SplashView()
        {
            InitializeComponent();
        }
    }
}
