// Written from its callers (012's 3D series and pie slices create it with their own node as owner): the title of
// a 3D series or pie slice, the plain form of the 3D series titles. The chart's 3D frame places it at its world offset
// (its measured text rectangle is kept by SeriesTitle3DBase).
using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Titles
{
    /// <summary>
    /// Title of a 3D series.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Series3D title class.")]
    public class SeriesTitle3D : SeriesTitle3DBase
    {
        /// <summary>Where the title is drawn, in 3D world units (not pixels).</summary>
        internal PointFloatXYZ m_worldOffset;

        public SeriesTitle3D()
        {
            m_worldOffset = new PointFloatXYZ(this, 0f, 0f, 0f);
        }

        public SeriesTitle3D(IChartNode owner)
            : base(owner)
        {
            m_worldOffset = new PointFloatXYZ(this, 0f, 0f, 0f);
        }

        protected override Freezable CreateInstanceCore()
        {
            // WPF's factory for clones of a Freezable: an empty title of this type, which Clone then fills.
            return new SeriesTitle3D();
        }
    }
}
