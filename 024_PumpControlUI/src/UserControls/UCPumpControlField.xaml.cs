/*
 * Declares a static GROUPS string array; every instance shares it, and it is null until something
 * assigns it.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;

using PumpControl;
using PumpControl_UI.Views;
using PumpControl_UI.ViewModels;

namespace PumpControl_UI.UserControls
{
    /// <summary>
    /// Interaction logic for UCPumpControlField.xaml
    /// </summary>
    public partial class UCPumpControlField : UserControl
    {
        public static string[] GROUPS;
    }
}
