/*
 * Wraps a monitoring chart declared in XAML. The constructor sets its renderer device type,
 * ClearMonitoringBuffer empties its line series, and gaining focus refreshes a label with
 * rendering-device details.
 */
using System.Windows;
using System.Windows.Controls;

using Arction.Wpf.BindableCharting;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Views
{
    /// <summary>
    /// Interaction logic for MonitoringTab.xaml
    /// </summary>
    public partial class MonitoringTab : UserControl
    {
        #region Constructor
        public MonitoringTab()
        {
            InitializeComponent();
            // This runs after InitializeComponent because the chart control only exists once the
            // XAML has loaded.
            lightningChartMonitoring.ChartRenderOptions.DeviceType = (RendererDeviceType)2;
        }
        #endregion

        public void ClearMonitoringBuffer()
        {
            // BeginUpdate and EndUpdate bracket the clearing so the chart redraws once after every
            // series is emptied, not once per series.
            lightningChartMonitoring.BeginUpdate();
            lightningChartMonitoring.ViewXY.PointLineSeries.ForEach(p => p.Clear());
            lightningChartMonitoring.EndUpdate();
        }

        private void UserControl_GotFocus(object sender, RoutedEventArgs e)
        {
            // This is re-read on each focus gain, so the label shows the device the chart is
            // currently using.
            RenderDeviceInfo rdi = lightningChartMonitoring.GetRenderDeviceInfo();
            renderDeviceInfoLabel.Content = $"AntiAliasing: {rdi.AntiAliasingSupported}" +
                $"   D2Dv11: {rdi.D2Dv11Supported}" +
                $"   FastVertexFormat: {rdi.FastVertexFormat}" +
                $"   IsUsingHardwareRendering: {lightningChartMonitoring.IsUsingHardwareRendering()}";
            renderDeviceInfoLabel.ToolTip = rdi.ToString();
        }
    }
}
