// Written for this build from its callers: the text measuring the annotations use, under their name.
namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>Measures a text in a font (the chart's text measuring, BG).</summary>
        internal CC m_getMeasuredStrSize
        {
            get { return BG; }
        }
    }
}
