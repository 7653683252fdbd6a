// Written from its callers (025's series title drawing, LightningChartUltimate.ChartAndSeriesTitles): a locked auto-placed title's
// position in axis values (011's m_customPosition) as 025 reads it, A the X value and C the Y value.
namespace Arction.Wpf.Charting.Titles
{
    public partial class BorderedFilledTitle
    {
        internal struct LockedPosition
        {
            internal double A;
            internal double C;
        }

        internal LockedPosition WSB
        {
            get { return new LockedPosition { A = cjklp.X, C = cjklp.Y }; }
        }
    }
}
