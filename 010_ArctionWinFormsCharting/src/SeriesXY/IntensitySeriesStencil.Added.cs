// Written for this build from its caller (the stencil area): the stencil's series under the name it reads it by.
namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class IntensitySeriesStencil
    {
        internal IntensitySeriesBase TGB
        {
            get { return m_ownerSeries; }
        }
    }
}
