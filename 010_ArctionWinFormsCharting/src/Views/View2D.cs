/*
 * Shared base for two-dimensional chart views. It owns the graph background fill, a cached form
 * bitmap and two draw-data objects, and it tracks the zoom/pan state. Both constructors run
 * CreateModel and then the derived CreateZoomPanOptions, so the background fill exists before
 * subclasses set up their options. The zoom draw data is released when the state leaves F, in
 * Dispose and in QEC. Margin rectangles come from the margin fields and O's size, either in pixels
 * or divided by O.GF for DIPs.
 */
using System;


using System.Windows.Forms;
using System.ComponentModel; // DesignModeProperty
using System.Drawing;

using Arction.WinForms.Charting.Axes;


using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewSmith;
using Arction.RenderingDefinitions;



namespace Arction.WinForms.Charting.Views
{
    #region View2D classes

    #region View 2D class

    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    [Serializable]
    [DescriptionAttribute("XY graph view. Allows super-fast data visualization in XY graph.")]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public abstract partial class View2D : ViewBase
    {
        #region Private variables
        /// <summary>
        /// States held by ZoomPanState. The setter treats F specially, and OFC returns K to A.
        /// </summary>
        internal enum YE
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
            J = 5,
            K = 6,
            L = 7,
            /// <summary>No zoom or pan (A), under the name the XY view's mouse code uses.</summary>
            None = A
        }

        public enum ObjectType
        {
            Axis = 0,
            Series = 1,
            LegendBox = 2,
            Sectors = 3,
        }

        // Current chart zooming and panning state
        private YE m_ZoomPanStateInternal;

        // Graph background
        internal Fill m_fillGraph;

        // Bitmap for zooming in/out without new data.
        internal System.Drawing.Bitmap m_bitmapForm;

        // Help variable to determine when FormSize() function has been called
        internal bool m_bResizing;

        internal bool m_bLastRenderGDI;

        /// <summary>
        /// Marked NonSerialized so these rectangles and draw-data objects are not written when the
        /// view is serialized.
        /// </summary>
        [NonSerialized]
        internal System.Drawing.RectangleF VR;

        [NonSerialized]
        internal System.Drawing.RectangleF WR;

        [NonSerialized]
        internal Arction.RenderingEngine.DrawData XR;

        [NonSerialized]
        internal Arction.RenderingEngine.DrawData YR;
        #endregion

        #region Zoom/Pan state setting method
        /// <summary>
        /// Assigning the current value does nothing. Leaving F calls FreeZoomDrawData before the
        /// new value is stored, so that draw data does not outlive the F state.
        /// </summary>
        internal YE ZoomPanState
        {
            get
            {
                return m_ZoomPanStateInternal;
            }
            set
            {
                if (m_ZoomPanStateInternal != value)
                {
                    if (m_ZoomPanStateInternal == YE.F)
                    {
                        FreeZoomDrawData();
                    }

                    m_ZoomPanStateInternal = value;
                }
            }
        }
        #endregion //  Zoom/Pan state setting method

        #region Constructor / destructor

        /// <summary>
        /// Called from both constructors after CreateModel. Implementations therefore run before
        /// the derived constructor body, and m_fillGraph already exists when they do.
        /// </summary>
        protected abstract void CreateZoomPanOptions();

        void InitializeView()
        {
            CreateModel();
            CreateZoomPanOptions();
        }

        public View2D()
        {
            InitializeView();
        }

        public View2D(Arction.WinForms.Charting.LightningChartUltimate owner)
            : base(owner)
        {
            InitializeView();
        }

        /// <summary>
        /// Disposes any existing fill first. It then builds a linear gradient fill from the default
        /// graph background colours.
        /// </summary>
        void CreateModel()
        {
            // Graph background
            if (m_fillGraph != null) m_fillGraph.Dispose();
            m_fillGraph = new Fill(this);
            m_fillGraph.m_color = DefaultColors.GraphBackground;
            m_fillGraph.m_colorGradient = DefaultColors.GraphBackgroundGradient;
            m_fillGraph.m_enumGradientFillType = GradientFill.Linear;
        }

        /// <summary>
        /// Destructor or Dispose function.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Dispose / free managed resources.
            if (disposing)
            {
                if (m_bitmapForm != null) m_bitmapForm.Dispose();
                if (m_fillGraph != null) m_fillGraph.Dispose();
                FreeZoomDrawData();
            }

            // Dispose / free unmanaged resources.
            m_bitmapForm = null;
            // The references are cleared whether or not disposing is true. The managed objects
            // themselves are disposed only on the disposing path.
            m_fillGraph = null;

            base.Dispose(disposing);
        }
        #endregion

        #region Events

        /// <summary>
        /// Only state K is reset, to A. Every other state is left unchanged.
        /// </summary>
        internal override void OFC()
        {
            if (ZoomPanState == YE.K) ZoomPanState = YE.A;
        }
        #endregion

        #region Set model
        /// <summary>
        /// Assigning the same instance returns early, so the current fill is not disposed while it
        /// is still in use. Otherwise the old fill is disposed before the new one is stored, and a
        /// non-null new fill gets YEC(this).
        /// </summary>
        protected void SetGraphBackground(Fill value)
        {
            if (value == m_fillGraph) return;

            if (m_fillGraph != null) m_fillGraph.Dispose();

            // Go
            m_fillGraph = value;

            if (m_fillGraph != null) m_fillGraph.YEC(this);
        }
        #endregion

        #region GetMarginsRect
        /// <summary>
        /// Retrieves the rectangle defining the area inside margins in DIPs.
        /// </summary>
        /// <returns>A structure containing dimensions of the margins rectangle.
        /// </returns>
        ///
        [Description("Gets a rectangle defining the area inside margins in DIPs.")]
        public Rectangle GetMarginsRect()
        {
            // X and Y are the left and top margins divided by O.GF. For example, a left margin of
            // 60 with O.GF 1.5 gives X 40. Width and height stay 0 unless ExtensionsClass.SB(O,
            // false) is true. With O.WB 600 and margins 60 and 30, Width is (600 - 90) / 1.5 =
            // 340. A negative result is clamped to 0.
            Rectangle rcDips = new Rectangle();
            rcDips.X = (int)(m_iMarginLeft / O.GF);
            rcDips.Y = (int)(m_iMarginTop / O.GF);

            if(ExtensionsClass.SB(O, false))
            {
                rcDips.Height = Math.Max((int)((O.XB - m_iMarginTop - m_iMarginBottom) / O.GF), 0);
                rcDips.Width = Math.Max((int)((O.WB - m_iMarginLeft - m_iMarginRight) / O.GF), 0);
            }

            return rcDips;
        }
        #endregion

        #region GetMarginsRectPixels USEE
        internal Rectangle GetMarginsRectPixels()
        {
            // Same calculation as GetMarginsRect, but with no division by O.GF, so the values stay
            // in pixels.
            Rectangle rcPixels = new Rectangle();
            rcPixels.X = m_iMarginLeft;
            rcPixels.Y = m_iMarginTop;
            if (ExtensionsClass.SB(O, false))
            {
                rcPixels.Height = Math.Max((O.XB - m_iMarginTop - m_iMarginBottom), 0);
                rcPixels.Width = Math.Max((O.WB - m_iMarginLeft - m_iMarginRight), 0);
            }

            return rcPixels;
        }
        #endregion

        #region Unsafe methods
        /// <summary>
        /// Releases the fill's resources first, then SFC(false) and RFC, then the zoom draw data.
        /// The base QEC runs last, after this view's own state is cleared.
        /// </summary>
        internal override void QEC()
        {
            if (m_fillGraph != null) m_fillGraph.QEC();
            
            SFC(false);
            RFC();
            FreeZoomDrawData();
            base.QEC();
        }
        #endregion

        #region FreeZoomDrawData
        protected virtual void FreeZoomDrawData()
        {
            // Each object gets TB and is then set to null. Callers such as the ZoomPanState setter
            // and Dispose rely on that release.
            XR.TB();
            XR = null;
            YR.TB();
            YR = null;
        }
        #endregion

        #region FormSize
        /// <summary>
        /// Drops the cached bitmap, which matches the old size. The flag records that a resize took
        /// place.
        /// </summary>
        internal virtual void PFC()
        {
            if (m_bitmapForm != null)
            {
                m_bitmapForm.Dispose();
                m_bitmapForm = null;
            }
            m_bResizing = true;
        }
        #endregion

        #region FreezeChart
        internal override bool YEC(A.JE A)
        {
            // The OR-assignment still calls YEC on the fill when the base already returned true.
            // The result is true if either call reports true.
            bool b = base.YEC(A);
            if (m_fillGraph != null) b |= m_fillGraph.YEC(this);
            return b;
        }
        #endregion

        #region CleanUpForRender
        internal virtual void QFC()
        {
            // Runs AJC on the background's bitmap fill, but only when the fill has one.
            if (m_fillGraph != null && m_fillGraph.m_bitmapFill != null)
                m_fillGraph.m_bitmapFill.AJC();

        }
        #endregion

        #region Model properties

        #region GraphBackground
        [Category("Chart")]
        [Description("Graph background")]
        public Fill GraphBackground
        {
            get
            {
                return m_fillGraph;
            }
            set
            {
                // SetGraphBackground handles disposal of the old fill. WEC is then called with
                // this view as both arguments, 0 and an empty string.
                SetGraphBackground(value);
                WEC(this, this, 0, "");
            }
        }
        #endregion
        #endregion
    }
    #endregion
    #endregion
}
