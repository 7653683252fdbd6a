/*
 * Abstract WPF window base that, once loaded, hooks its native window procedure to track
 * non-client activation and to move the window back into the working area when a move or resize
 * ends. The constructor wires Loaded and Unloaded to the virtual OnLoaded and OnUnloaded, so a
 * subclass that overrides OnLoaded without calling the base never installs the hook. The hook
 * feeds the IsNcActive dependency property, and NotifyPropertyChanged lets subclasses raise
 * PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using EvtaTix.Ascent.Common.Wpf.Utility;

namespace EvtaTix.Ascent.Common.Wpf.Controls
{
    [TemplatePart(Name = "PART_TitleBarGrid", Type = typeof (FrameworkElement))]
    [TemplatePart(Name = "PART_WindowBorder", Type = typeof (FrameworkElement))]
    public abstract class WindowBase : Window, INotifyPropertyChanged
    {
        public static readonly DependencyProperty IsNcActiveProperty = DependencyProperty.Register("IsNcActive", typeof(bool), typeof(WindowBase), new PropertyMetadata(false));
        private const uint WM_NCACTIVATE = 134;
        private const uint WM_EXITSIZEMOVE = 562;

        [DllImport("user32.dll", EntryPoint = "DefWindowProc")]
        private static extern System.IntPtr DefWindowProc(System.IntPtr hWnd, uint uMsg, System.IntPtr wParam, System.IntPtr lParam);
        
        protected WindowBase()
        {
            Loaded += LoadedHandler;
            Unloaded += UnloadedHandler;
        }
        
        public bool IsNcActive
        {
            get { return (bool)GetValue(IsNcActiveProperty); }
            set { SetValue(IsNcActiveProperty, value); }
        }

        protected virtual void OnLoaded()
        {
            // This runs from Loaded, when the window handle exists; a null source means no hook is
            // added.
            var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            source?.AddHook(WndProc);
        }

        protected virtual void OnUnloaded()
        {
        }

        private static void LoadedHandler(object sender, System.EventArgs args)
        {
            ((WindowBase)sender).OnLoaded();
        }
        
        private static void UnloadedHandler(object sender, System.EventArgs args)
        {
            ((WindowBase)sender).OnUnloaded();
        }


        private System.IntPtr WndProc(System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled)
        {
            System.IntPtr rc = System.IntPtr.Zero;
            if (msg == WM_NCACTIVATE)
            {
                // Default processing always gets wParam 1 and lParam -1, whatever the real
                // activation state.
                rc = DefWindowProc(hwnd, WM_NCACTIVATE, new System.IntPtr(1), new System.IntPtr(-1));
                // The real state comes from wParam: 1 sets IsNcActive true, and any other value
                // sets it false.
                IsNcActive = ((int) wParam == 1);
                // With handled false, the message goes on to WPF's own handling and rc is not used
                // as its result.
                handled = false;
            }
            if (msg == WM_EXITSIZEMOVE)
            {
                // This runs once the user finishes dragging or resizing.
                WindowPositionHelper.KeepWindowInWorkingArea(this);
            }

            return rc;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name when no argument is given.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
