// Written for this build from its callers: the stencil's owner series under the name the stencil areas use.
namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class IntensitySeriesStencil
    {
        /// <summary>The series the stencil belongs to (null until it is given one).</summary>
        internal IntensitySeriesBase TGB
        {
            get { return m_ownerSeries; }
        }
    }
}
