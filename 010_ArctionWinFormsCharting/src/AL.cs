using Arction.WinForms.Charting;

namespace A
{
    internal partial class AL
    {
        /// <summary>
        /// Links a ZK item to its chart, with an optional text in F.
        /// </summary>
        public AL(LightningChartUltimate chart, ZK item)
        {
            this.A = item;
            this.C = chart;
        }

        public AL(LightningChartUltimate chart, ZK item, string text)
        {
            this.A = item;
            this.C = chart;
            this.F = text;
        }

        internal string F;

        internal ZK A;

        /// <summary>The item kind under the name the map drawing compares it with (written for this build from that
        /// caller); an output kind is never ZK.FullLicense, so the map takes its GDI+ branch.</summary>
        internal ZK m_enumLicenseState
        {
            get { return A; }
        }

        internal LightningChartUltimate C;
    }
}
