// Written for this build from its callers (the 3D point line series makes its title with the default font).
using System.Drawing;

namespace Arction.WinForms.Charting.Titles
{
    public partial class SeriesTitle3D
    {
        /// <summary>A title of the given owner drawn with the given font (a missing font keeps the title's own).</summary>
        internal SeriesTitle3D(IChartNode owner, Font font) : this(owner)
        {
            if (font != null)
                m_font = font;
        }
    }
}
