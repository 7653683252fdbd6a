using System;
using System.ComponentModel;
using System.Windows.Media;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.Views
{
    /// <summary>
    /// ThinBorder class to draw border around graph area
    /// This can be connected to viewXY for example by setting GraphBackground.Border =...
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Border rendered around graph area.")]
    public partial class ThinBorder : ChartNode
    {
        #region fields

        /// <summary>
        /// Stored as a System.Drawing colour and converted to and from WPF Color in the property.
        /// </summary>
        internal System.Drawing.Color m_Color = DefaultColors.BorderColor;
        internal Boolean m_Visible = true;
        #endregion fields

        #region ctor

        public ThinBorder() : base()
        {
        }
        /// <summary>
        /// Constructor with owner define
        /// </summary>
        /// <param name="Owner">
        /// Owner to attach the border drawing definition to. </param>
        /// <param name="Visible">
        /// Visible. </param>
        public ThinBorder(IChartNode Owner, Boolean Visible=true) : base(Owner)
        {
            this.m_Visible = Visible;
        }
        #endregion ctor

        #region methods

        internal virtual Boolean ContainsDefaultValues()
        {
            // Always false, so callers never treat this border as holding only default values.
            return false;
        }

        internal virtual Boolean ShouldSerialize()
        {
            // The border is always serialized, so a hidden state is kept after reload.
            return true;
        }

        public override string ToString()
        {
            return "ThinBorder";
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion methods

        #region properties

        public Boolean Visible
        {
            get
            {
                return this.m_Visible;
            }
            set
            {
                this.m_Visible = value;
                PerformAction(this, this, ChartModificationFlags.PropertyModified, "");
            }
        }

        public Color Color
        {
            get
            {
                return this.m_Color.ToCurrentPlat();
            }
            set
            {
                this.m_Color = value.ToWinFormsColor();
                PerformAction(this, this, ChartModificationFlags.PropertyModified, "");
            }
        }

        /// <summary>The border is drawn behind the series (the XY view's border overrides it); false here.</summary>
        internal virtual bool WGC()
        {
            // Only the XY view's border can be drawn behind the series (ThinBorderXY overrides this).
            return false;
        }

        internal bool IsRenderedBehindSeries()
        {
            return WGC();
        }

        /// <summary>The border has a colour that shows (not fully transparent).</summary>
        internal bool HasColor()
        {
            return m_Color.A != 0;
        }

        #endregion properties
    }
}
