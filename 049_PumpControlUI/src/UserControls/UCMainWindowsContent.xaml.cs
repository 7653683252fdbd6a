/*
 * Fills a window's main area with one UCPumpControlField2 per enabled device assigned to that
 * window, shows one device in the detail panel, and opens the settings, data logger and diagnostic
 * windows. ReloadView rebuilds the field list from MultiPumpControl, which comes from the public
 * field or, on first use, from the DataContext. The first listed device fills the detail panel at
 * once, or when its settings finish loading, with that event posted back through the
 * SynchronizationContext captured at construction. Windows other than index 0 hide the button
 * strip and the menu.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using PumpControl;
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;
namespace PumpControl_UI.UserControls;
//===============================================================================
public partial class UCMainWindowsContent : UserControl
    {
    //-------------------------------------------------------------------------------

    public MultiPumpControl? multiPumpControl;

    /// <summary>
    /// Captured when the control is built, so Device_DeviceSettingsLoaded can post detail updates
    /// back to that context.
    /// </summary>
    private readonly SynchronizationContext? syncContext = SynchronizationContext.Current;

    //-------------------------------------------------------------------------------

    private MultiPumpControl? MultiPumpControl => multiPumpControl ??= DataContext as MultiPumpControl;

    //-------------------------------------------------------------------------------

    public UCMainWindowsContent () { InitializeComponent(); }

    //-------------------------------------------------------------------------------

    private void UserControl_SizeChanged (object sender, SizeChangedEventArgs e)
        {
        // Only while the bottom panel is visible: below 1520 units of width the first diagnostics
        // border shows, and at 1520 or more the second one does.
        if (spBottomPanel.Visibility == Visibility.Visible)
            {
            if (ActualWidth < 1520)
                {
                BrDiagnostics1.Visibility = Visibility.Visible;
                BrDiagnostics2.Visibility = Visibility.Collapsed;
                }
            else
                {
                BrDiagnostics1.Visibility = Visibility.Collapsed;
                BrDiagnostics2.Visibility = Visibility.Visible;
                }
            }
        }

    //-------------------------------------------------------------------------------

    private void UserControl_Loaded (object sender, RoutedEventArgs e)
        {
        // Only the window with index 0 keeps the buttons and the menu.
        if (Helper.GetWindowIndex (this) != 0)
            {
            SpButtons.Visibility = Visibility.Collapsed;
            CmMenu.Visibility = Visibility.Collapsed;
            }
        }

    //-------------------------------------------------------------------------------

    public void ReloadView()
        {
        if (MultiPumpControl is null) return;

        // Each old UCPumpControlField2 gets Stop before the panel is cleared and refilled.
        foreach (var element in wpPumpControlFields.Children)
            {
            if (element is UCPumpControlField2 field) field.Stop();
            }
        wpPumpControlFields.Children.Clear();

        var first = true;
        for (var i = 0; i < MultiPumpControl.Devices.Length; i++)
            {
            var dev = MultiPumpControl.Devices[i];

            var windowIndex = Helper.GetWindowIndex (this);

            // Disabled devices and devices assigned to another window get no field; the field
            // receives the loop index i, the device's position in Devices.
            if (!dev.DeviceSettings.Enabled || dev.DeviceSettings.WindowIndex != windowIndex) continue;
            
            var pumpControlField2 = new UCPumpControlField2(MultiPumpControl, i, MultiPumpControl.Settings.DeviceBoxStyle, false);
            pumpControlField2.ShowInDetailBox += Dev_ShowInDetailBox;
            wpPumpControlFields.Children.Add(pumpControlField2);

            // Only the first device that passes the filter reaches the detail setup; later ones
            // skip it.
            if (!first) continue;
            if (dev.DeviceData.DeviceSettingsLoaded)
                UcDeviceDetails.ChangeDevice(dev);
            else
                dev.DeviceSettingsLoaded += Device_DeviceSettingsLoaded;
            first = false;
            }
        }

    private void Device_DeviceSettingsLoaded (object sender)
        {
        // Posting runs ChangeDevice on the context captured at construction rather than on the
        // thread that raised the event.
        syncContext.Post(state => {
            UcDeviceDetails.ChangeDevice((Device)sender);
        }, null);
        }

    private void Dev_ShowInDetailBox (Device device)
        {
        UcDeviceDetails.ChangeDevice(device);
        }
    
    /// <summary>
    /// This handler casts sender to Button, so it fails for any other sender type, whereas
    /// BtnSettings_Click passes any object on.
    /// </summary>
    private void BtnSettings_Click1(object sender, RoutedEventArgs e) => GoToSettings((Button) sender);
    
    private void BtnSettings_Click(object sender, RoutedEventArgs e) => GoToSettings(sender);

    private void GoToSettings (object sender)
        {
        // Settings opens modally, owned by the window that contains the clicked element.
        var s = new PumpControl_UI.Views.Settings(MultiPumpControl);
        var parentWindow = Window.GetWindow((DependencyObject) sender);
        s.Owner = parentWindow;
        s.ShowDialog();
        }

    private void BtnDataLogger_Click(object sender, RoutedEventArgs e)
        {
        ShowDataLoggerWindow();
        }

    private void BtnFile_Click(object sender, RoutedEventArgs e)
        {
        ShowDataLoggerWindow();
        }

    private void BtnDB_Click(object sender, RoutedEventArgs e)
        {
        ShowDataLoggerWindow();
        }

    private void BtnCloud_Click(object sender, RoutedEventArgs e)
        {
        ShowDataLoggerWindow();
        }

    private void BtnDiagnostic_Click(object sender, RoutedEventArgs e)
        {
        ShowDiagnosticWindow(sender);
        }

    private void ShowDiagnosticWindow(object sender)
        {
        var name = "DiagnosticWindow";

        // A DiagnosticWindow with this name is reused and only restored if minimized; otherwise a
        // new modeless one is created, named so the next call finds it.
        if (Helper.IsWindowOpen<Views.DiagnosticWindow>(name))
            {
            var fWindow = Application.Current.Windows.OfType<Views.DiagnosticWindow>().
                Where(w => w.Name.Equals(name)).FirstOrDefault();

            if (fWindow.WindowState == WindowState.Minimized)
                fWindow.WindowState = WindowState.Normal;
            }
        else
            {
            var diagWindow = new Views.DiagnosticWindow(this.MultiPumpControl);
            diagWindow.Name = name;
            var parentWindow = Window.GetWindow((DependencyObject) sender);
            diagWindow.Owner = parentWindow;
            diagWindow.Show();
            }
        }
        
        private void ShowDataLoggerWindow()
        {
        // Each call creates a new modal data logger window owned by this control's window; the
        // four data logger buttons and the menu item all end here.
        var datalWindow = new Views.DataLoggerWindow(this.MultiPumpControl);
        //The calling window is now the owner of the new window .
        datalWindow.Owner = Window.GetWindow(this);
        datalWindow.ShowDialog();
        }

    private void MiDataLogger_Click(object sender, RoutedEventArgs e)
        {
        ShowDataLoggerWindow();
        }

    private void MiDiagnosticMessages_Click(object sender, RoutedEventArgs e)
        {
        ShowDiagnosticWindow(sender);
        }

    private void MiSettings_Click(object sender, RoutedEventArgs e)
        {
        GoToSettings(sender);
        }
    }
