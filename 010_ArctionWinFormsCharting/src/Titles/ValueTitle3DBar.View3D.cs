// Written for this build from its callers (the 3D bar series builds its titles with their use and releases them).
namespace Arction.WinForms.Charting.Titles
{
    public partial class ValueTitle3DBar
    {
        /// <summary>A title of the given owner for the given use (the bar series' value labels).</summary>
        internal ValueTitle3DBar(IChartNode owner, CustomUsage usage) : this(owner)
        {
        }

        /// <summary>The screen rectangle of the last value label (emptied before the labels are laid out).</summary>
        internal System.Drawing.RectangleF m_boundingBox;
    }
}
