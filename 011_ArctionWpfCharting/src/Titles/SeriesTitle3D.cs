// Written from its callers (012's 3D series and pie slices create it with their own node as owner): the title of
// a 3D series or pie slice, the plain form of the 3D series titles.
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
        public SeriesTitle3D()
        {
        }

        public SeriesTitle3D(IChartNode owner)
            : base(owner)
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return new SeriesTitle3D();
        }
    }
}
