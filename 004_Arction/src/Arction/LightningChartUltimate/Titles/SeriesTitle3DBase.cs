/*
 * Shared base for the 3D series and value titles. Over BorderedFilledTitle it adds only
 * MoveByMouse, a flag hidden from the property grid that reads m_bMoveByMouse and has no setter.
 */
using Arction.WinForms.Charting.TypeConverters;
using System;
using System.ComponentModel;

namespace Arction.WinForms.Charting.Titles
{
    [Description("Series3D title base class. It's a base class for all 3D-series titles.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Serializable]
    public partial class SeriesTitle3DBase : BorderedFilledTitle
    {
        [Browsable(false)]
        [Description("Allow move by mouse.")]
        public bool MoveByMouse
        {
            get
            {
                return this.m_bMoveByMouse;
            }
        }
        public SeriesTitle3DBase()
        {
        }
        public SeriesTitle3DBase(IChartNode owner) : base(owner)
        {
        }
    }
}
