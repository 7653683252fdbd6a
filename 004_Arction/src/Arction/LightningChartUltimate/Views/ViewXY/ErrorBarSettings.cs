/*
 * Holds how error bars are drawn in an XY view: whether X and Y errors are shown, their colors and
 * line thicknesses, and the end length. Fields start from their initializers, and each setter
 * writes its field and then calls ChildPropertyChanged with code 0 and an empty string. The two
 * thickness setters and the end-length setter raise any value below 1 to 1. OnDeserialized
 * restores owner links after binary deserialization, because the formatter runs no constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;


using Arction.LightningChartUltimate;

namespace Arction.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// Error bar settings.
    /// </summary>
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Serializable()]
    [Description("Error bar settings.")]
    public class ErrorBarSettings : ChartNode
    {
        /// <summary>
        /// Show X error.
        /// </summary>
        internal bool m_bShowXError = false;

        /// <summary>
        /// Show Y error.
        /// </summary>
        internal bool m_bShowYError = false;

        /// <summary>
        /// X color.
        /// </summary>
        internal System.Drawing.Color m_colorX = DefaultColors.ErrorBars;

        /// <summary>
        /// Y color.
        /// </summary>
        internal System.Drawing.Color m_colorY = DefaultColors.ErrorBars;


        /// <summary>
        /// X thickness.
        /// </summary>
        internal int m_iXThickness = 2;

        /// <summary>
        /// Y thickness.
        /// </summary>
        internal int m_iYThickness = 2;

        /// <summary>
        /// End length.
        /// </summary>
        internal int m_iEndLength = 10;

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public ErrorBarSettings()
        {
            // Leaves all values at their field initializers: both error directions hidden, both
            // colors set to DefaultColors.ErrorBars, thicknesses of 2 and an end length of 10.
            return;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ErrorBarSettings(IChartNode owner)
            :
            base(owner)
        {
            // Passes the owner to the ChartNode base; the settings themselves come from the field
            // initializers.
            return;
        }

        /// <summary>
        /// Handle serialization.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // No constructor ran during deserialization, so the owner links are rebuilt here by
            // passing this node to SetSubNodeOwners.
            SetSubNodeOwners(this);
        }

        #endregion

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            // Empty text, so the node shows no string of its own.
            return ("");
        }

        #region Auto-Properties

        /// <summary>
        /// Show X error.
        /// </summary>
        [DefaultValue(false)]
        [Description("Show X error.")]
        public bool ShowXError
        {
            get
            {
                return m_bShowXError;
            }
            set
            {
                m_bShowXError = value;
                // Showing or hiding the X error is reported through ChildPropertyChanged right
                // after the flag is stored.
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Show Y error.
        /// </summary>
        [DefaultValue(false)]
        [Description("Show Y error.")]
        public bool ShowYError
        {
            get
            {
                return m_bShowYError;
            }
            set
            {
                m_bShowYError = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// X color.
        /// </summary>
        [DefaultValue(typeof(Color),"Silver")]
        [Description("X color")]
        public System.Drawing.Color XColor
        {
            get
            {
                return m_colorX;
            }
            set
            {
                // Any Color value is accepted as given; no check is made.
                m_colorX = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Y color.
        /// </summary>
        [DefaultValue(typeof(Color), "Silver")]
        [Description("Y color")]
        public System.Drawing.Color YColor
        {
            get
            {
                return m_colorY;
            }
            set
            {
                m_colorY = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// X thickness.
        /// </summary>
        [DefaultValue(2)]
        [Description("X thickness")]
        public int XThickness
        {
            get
            {
                return m_iXThickness;
            }
            set
            {
                // Keeps the thickness at 1 or more. The expression 1 < value ? value : 1 maps 0
                // and -3 to 1, keeps 1 as 1 and 4 as 4, so a zero or negative width never reaches
                // the field.
                m_iXThickness = 1 < value ? value : 1;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Y thickness.
        /// </summary>
        [DefaultValue(2)]
        [Description("Y thickness")]
        public int YThickness
        {
            get
            {
                return m_iYThickness;
            }
            set
            {
                // Applies the same floor of 1 as XThickness, here for the Y error bar.
                m_iYThickness = 1 < value ? value : 1;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// End length.
        /// </summary>
        [DefaultValue(10)]
        [Description("End length")]
        public int EndLength
        {
            get
            {
                return m_iEndLength;
            }
            set
            {
                // The end length uses the same floor: a request of 0 becomes 1, and 10 stays 10.
                m_iEndLength = 1 < value ? value : 1;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        #endregion
    }
}
