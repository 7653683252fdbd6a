/*
 * Settings window that ShowWindow opens modally and whose dialog result it returns as a bool.
 */
using System.Windows;
using PumpControl_UI.ViewModels;

namespace PumpControl_UI.Views
{
    public partial class Settings : Window
    {
        public bool ShowWindow()
        {
            return ((bool)base.ShowDialog());    
        }

    }
}
