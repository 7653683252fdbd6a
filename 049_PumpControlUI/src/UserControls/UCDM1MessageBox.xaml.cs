/*
 * Code-behind for a WPF user control; its constructor only loads the content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PumpControl_UI.UserControls
{
    /// <summary>
    /// Interaction logic for UCDM1MessageBox.xaml
    /// </summary>
    public partial class UCDM1MessageBox : UserControl
    {
        public UCDM1MessageBox()
        {
            // Named elements from the markup stay null until this call has run.
            InitializeComponent();
        }
    }
}
