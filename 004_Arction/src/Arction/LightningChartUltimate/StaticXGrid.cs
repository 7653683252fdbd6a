/*
 * Grid options for a static X grid. It adds two settings to GridOptions: a division count, and
 * whether the grid sits behind or in front. Each setter stores its value and then reports the
 * change through ChildPropertyChanged.
 */
using System;
using global::System.Drawing;
using Arction.WinForms.Charting.TypeConverters;
using System.ComponentModel;
using global::System.Drawing.Drawing2D;
using global::System.Drawing.Imaging;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Static X Grid.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Static X Grid.")]
    public class StaticXGrid : GridOptions
    {
        /// <summary>
        /// Defaults to false, the in-front setting, which matches the DefaultValue attribute.
        /// </summary>
        internal bool m_bBehind = false;
        /// <summary>
        /// The description defines line count as the division count plus one, so the default of 10
        /// gives 11 lines. The setter accepts any uint, including 0.
        /// </summary>
        internal uint m_uiDivCount = 10;

        public StaticXGrid()
            : base()
        {
        }

        public StaticXGrid(IChartNode owner)
            : base(owner)
        {
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Division count (grid line count - 1). 
        /// </summary>
        [DefaultValue(typeof(uint), "10")]
        [Description("Division count (grid line count - 1).")]
        public uint DivCount
        {
            get
            {
                return m_uiDivCount;
            }
            set
            {
                m_uiDivCount = value;
                ChildPropertyChanged(this, this);
            }
        }

        /// <summary>
        /// Is the grid behind or in front.
        /// </summary>
        [DefaultValue(false)]
        [Description("Is the grid behind or in front.")]
        public bool Behind
        {
            get
            {
                return m_bBehind;
            }
            set
            {
                m_bBehind = value;
                ChildPropertyChanged(this, this);
            }
        }
    }
}
