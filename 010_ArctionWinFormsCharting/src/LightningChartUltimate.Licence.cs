using System;
using System.ComponentModel;
using Arction.Licensing;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The chart's calls into its licence check that the tree leaves undeclared, written for this build from their
    /// callers: the check itself is CheckAlfLibraryCompatibility (Arction.WinForms.Charting_.cs), which asks 026's
    /// LicenseChecker and keeps the licence object (DJ) and the error level (ZD).
    /// </summary>
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// The licence error level for the frame about to be drawn (0 when licensed).
        /// </summary>
        private void RLC(out int lic)
        {
            CheckAlfLibraryCompatibility(out lic);
        }

        /// <summary>
        /// The first licence check, when the chart is constructed.
        /// </summary>
        private void InternalBeginLicenseFileValidityCheck()
        {
            CheckAlfLibraryCompatibility(out int errorCode);
        }

        /// <summary>
        /// The licence timer: one tick checks the licence again and asks for a new frame.
        /// </summary>
        private void ConfigurationTimer_Tick(object sender, EventArgs e)
        {
            m_downloadLicenceTimer.Stop();
            CheckAlfLibraryCompatibility(out int errorCode);
            Invalidate();
        }

        /// <summary>
        /// A message from the licence side (its error code), under the name Construct subscribes it by.
        /// </summary>
        private void OnApplicationMessageFromLicense(object sender, CustomDataEventArgs args)
        {
            OnAlfCustomData(sender, args);
        }

        /// <summary>
        /// Shows the licence state: the chart is drawn again (a frame without a licence shows the no-licence state).
        /// </summary>
        private void ShowLicenseError()
        {
            OnAlfErrorMessage();
        }

        /// <summary>
        /// Whether the chart runs in a designer.
        /// </summary>
        internal bool IsDesignTime()
        {
            return LicenseManager.UsageMode == LicenseUsageMode.Designtime || (Site != null && Site.DesignMode);
        }
    }
}
