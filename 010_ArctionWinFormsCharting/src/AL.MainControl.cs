// Written for this build from its callers: the chart's licence state (A) under the name the main control's map and
// annotation drawing (LightningChartUltimate.ExportMapsTitleAndIntensity.cs) compares with ZK.FullLicense.
namespace A
{
    internal partial class AL
    {
        internal ZK m_enumLicenseState
        {
            get { return A; }
        }
    }
}
