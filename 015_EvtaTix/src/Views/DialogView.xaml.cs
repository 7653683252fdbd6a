using System.Windows.Controls;

namespace EvtaTix.Views
{
    public partial class DialogView : UserControl
    {
        public DialogView()
        {
            InitializeComponent();
        }
    }
}
