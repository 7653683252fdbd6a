using System.Windows.Forms;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The native window the chart keeps beside its control (written for this build from the chart's constructor,
    /// which makes one): it has no handle of its own until one is assigned.
    /// </summary>
    internal class ChartNativeWindow : NativeWindow
    {
    }
}
