/*
 * Partial user control class that adds a write-only ID property and a parameterless Save method.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using PumpControl_UI.Views;

namespace PumpControl_UI.UserControls
{
    public partial class UCDeviceParamsField : UserControl
    {
        public string ID { set { } }
        public void Save()
        {
            
        }

    }
}
