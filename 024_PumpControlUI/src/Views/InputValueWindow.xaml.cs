/*
 * Input window that declares two modes, OverpressureSetpointLimit (0) and OverpressureSetpoint
 * (1).
 */
using System.Windows;


namespace PumpControl_UI.Views
{
    public partial class InputValueWindow : Window
    {
        public enum Mode
        {
            OverpressureSetpointLimit,
            OverpressureSetpoint
        }

    }
}
