// Written for this build from its callers (the polar legend layout): the headings of the series type categories.
// The chart's headings are hidden strings (the XY legend's come from HM.C); the string table is not part of the
// source, so these give none.
namespace Arction.WinForms.Charting.Views.ViewPolar
{
    public partial class LegendBoxPolar
    {
        /// <summary>The headings of the area, line and sector series categories.</summary>
        internal string NV
        {
            get { return null; }
        }

        internal string OV
        {
            get { return null; }
        }

        internal string PV
        {
            get { return null; }
        }
    }
}
