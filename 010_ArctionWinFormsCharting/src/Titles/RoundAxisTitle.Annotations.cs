// Written for this build from its callers: the round axes make their title and units text by kind.
namespace Arction.WinForms.Charting.Titles
{
    public partial class RoundAxisTitle
    {
        /// <summary>A title of the kind with that kind's default font: the axis title's (A.DB.T) or the units' (A.DB.U),
        /// as the 3D axes give theirs.</summary>
        internal RoundAxisTitle(IChartNode owner, TitleKind kind)
            : this(owner, kind == TitleKind.AxisUnits ? global::A.DB.U : global::A.DB.T)
        {
        }
    }
}
