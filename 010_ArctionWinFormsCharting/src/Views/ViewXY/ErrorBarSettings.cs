using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Drawing;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary> Error bar settings. </summary>
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Serializable]
    [Description("Error bar settings.")]
    public class ErrorBarSettings : ChartNode
    {
        // Serialize.
        internal bool m_bShowXError = false;
        /// <summary>
        /// Both directions are hidden by default; each one is switched on separately.
        /// </summary>
        internal bool m_bShowYError = false;

        internal Color m_colorX = DefaultColors.ErrorBars;
        internal Color m_colorY = DefaultColors.ErrorBars;

        /// <summary>
        /// The setters clamp thickness to at least 1 pixel, so a zero-width bar is never drawn.
        /// </summary>
        internal int m_iXThickness = 2;
        internal int m_iYThickness = 2;
        /// <summary>
        /// Clamped to at least 1 by EndLength; every property change raises a change with code 0.
        /// </summary>
        internal int m_iEndLength = 10;

        #region Constructors and base methods.

        /// <summary> Constructor. </summary>
        public ErrorBarSettings()
        {
        }

        /// <summary> Constructor. </summary>
        public ErrorBarSettings(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Nothing of its own to free; colors and ints hold no resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary> OnDeserialized method. </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
        }

        /// <summary> Serializable node shouldn't return strings like this since such string could contain ',' character
	    /// and thus result in invalid serialization. </summary>
        public override string ToString()
        {
            // An empty string keeps commas out of the serialized form.
            return "";
        }
        #endregion Constructors and base methods.

        #region Properties

        /// <summary> Show X error. </summary>
        [DefaultValue(false)]
        [Description("Show X error.")]
        public bool ShowXError
        { get { return m_bShowXError; } set { m_bShowXError = value; Change_(this, this, 0u, ""); } }

        /// <summary> Show Y error. </summary>
        [DefaultValue(false)]
        [Description("Show Y error.")]
        public bool ShowYError
        { get { return m_bShowYError; } set { m_bShowYError = value; Change_(this, this, 0u, ""); } }


        /// <summary> X color. </summary>
        [Description("X color")]
        [DefaultValue(typeof(Color), "Silver")]
        public Color XColor
        { get { return m_colorX; } set { m_colorX = value; Change_(this, this, 0u, ""); } }

        /// <summary> Y color. </summary>
        [DefaultValue(typeof(Color), "Silver")]
        [Description("Y color")]
        public Color YColor
        { get { return m_colorY; } set { m_colorY = value; Change_(this, this, 0u, ""); } }


        /// <summary> X thickness. </summary>
        [DefaultValue(2)]
        [Description("X thickness")]
        public int XThickness
        { get { return m_iXThickness; } set { m_iXThickness = (1 < value ? value : 1); Change_(this, this, 0u, ""); } }

        /// <summary> Y thickness. </summary>
        [DefaultValue(2)]
        [Description("Y thickness")]
        public int YThickness
        { get { return m_iYThickness; } set { m_iYThickness = (1 < value ? value : 1); Change_(this, this, 0u, ""); } }

        /// <summary> End length. </summary>
        [DefaultValue(10)]
        [Description("End length")]
        public int EndLength
        { get { return m_iEndLength; } set { m_iEndLength = (1 < value ? value : 1); Change_(this, this, 0u, ""); } }

        #endregion Properties
    }
}
