// Written for this build from its callers: the measured size of a round axis title under the name the main
// control's polar drawing (LightningChartUltimate.PieLegendItemAndPolarFrame.cs) uses (empty: to be measured again).
using System.Drawing;

namespace Arction.WinForms.Charting.Titles
{
    public partial class RoundAxisTitle
    {
        internal Rectangle m_rectCalculatedSize
        {
            get { return Rectangle.Round(ICB); }
            set { ICB = value; }
        }
    }
}
