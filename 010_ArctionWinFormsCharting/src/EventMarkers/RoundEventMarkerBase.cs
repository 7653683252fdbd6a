using System;
using Arction.WinForms.Charting.Views.ViewRound;
using System.Drawing;
using Arction.WinForms.Charting.Titles;
using System.Windows.Forms;
using System.ComponentModel;
using Arction.WinForms.Charting.SeriesRound;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Extensions;

namespace Arction.WinForms.Charting.EventMarkers
{
    /// <summary>
    /// Polar event marker base class.
    /// </summary>
    [Serializable()]
    [Description("Polar event marker base class.")]
    public abstract partial class RoundEventMarkerBase : EventMarkerCommonBase<PointShapeStyle>
    {
        #region Fields
        internal const float BUB = 1;
        #endregion

        #region Constructor/Finalizer
        /// <summary>
        /// Constructor
        /// </summary>
        public RoundEventMarkerBase(ViewRoundBase owner)
            :
            base(owner)
        {
            Initialize();
        }


        /// <summary>
        /// Common routines here for constructors.
        /// </summary>
        void Initialize()
        {

        }

        #endregion 

        #region protected methods
        /// <summary>
        /// Without a symbol it reports Rectangle, the same shape CreateSymbol sets.
        /// </summary>
        internal override Shape YHC()
        {
            if (m_symbol != null)
                return m_symbol.m_enumShape;

            return Shape.Rectangle;
        }
        /// <summary>
        /// The data object is created once and refilled from the symbol on every read. Callers get
        /// the same instance holding current values.
        /// </summary>
        internal override A.IE SymbolData
        {
            get
            {
                if (VTB == null)
                    VTB = new A.IE();

                m_symbol.SC(ref VTB);
                return VTB;
            }
        }
        /// <summary>
        /// -1 is returned when there is no symbol. Setting a value without a symbol has no effect.
        /// </summary>
        internal override int SymbolTextureID
        {
            get
            {
                if (m_symbol != null)
                    return m_symbol.J;

                return -1;
            }
            set
            {
                if (m_symbol != null)
                    m_symbol.J = value;
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Any earlier symbol is disposed before it is replaced. The new one is a 10 by 10
        /// rectangle.
        /// </summary>
        protected override void CreateSymbol()
        {
            base.CreateSymbol();
            if (this.m_symbol != null)
                this.m_symbol.Dispose();
            this.m_symbol = new PointShapeStyle(this);
            this.m_symbol.m_color1 = Color.Red;
            this.m_symbol.m_color2 = Color.Black;
            this.m_symbol.m_color3 = Color.Yellow;
            this.m_symbol.m_enumLinearGradientDirection = Direction.Right;
            this.m_symbol.m_enumShape = Shape.Rectangle;
            this.m_symbol.m_fHeight = 10;
            this.m_symbol.m_fWidth = 10;
        }
        /// <summary>
        /// True only for the two flag shapes.
        /// </summary>
        internal override bool ZHC()
        {
            return m_symbol.m_enumShape == Shape.Flag ||
                m_symbol.m_enumShape == Shape.FlagLightning;
        }
        internal override float AIC()
        {
            return m_symbol.m_fWidth;
        }
        internal override float BIC()
        {
            return m_symbol.m_fHeight;
        }
        internal override bool YEC(A.JE data)
        {

            return base.YEC(data);
        }

        /// <summary>
        /// Defines if marker is snapping to series that is currently mouse over it.
        /// </summary>
        public enum MarkerSnapToType
        {
            /// <summary>
            /// Don't snap to anything.
            /// </summary>
            None,
            /// <summary>
            /// Snap to selected series.
            /// </summary>
            Selected,
            /// <summary>
            /// Snap to anything it finds.
            /// </summary>
            All,
        }
        private void SetSnapMode(MarkerSnapToType snapMode)
        {
            m_snapMode = snapMode;
        }
        /// <summary>
        /// Sets snap series explicitly for this marker. Use <see cref="RoundEventMarkerBase.SnapToClosestPoint"/> for _automatic_ snapping.
        /// </summary>
        /// <param name="snapSeries">Series to snap to.</param>
        public void SetSnapSeries(SeriesBaseRound snapSeries)
        {
            // Unlike the protected SnapSeries setter, this does not check which view the series
            // belongs to.
            this.m_snapeSeries.Target = snapSeries;
        }
        /// <summary>
        /// Gets snap series previously set by <see cref="RoundEventMarkerBase.SetSnapSeries"/>.
        /// </summary>
        /// <returns></returns>
        public SeriesBaseRound GetSnapSeries()
        {
            return this.SnapSeries;
        }


        /// <summary>
        /// Gets or sets the snapping series.
        /// </summary>
        protected SeriesBaseRound SnapSeries
        {
            // The series is held weakly, so the marker does not keep it alive. Once it is
            // collected, this returns null and Selected snapping does nothing.
            get { return this.m_snapeSeries.IsAlive ? this.m_snapeSeries.Target as SeriesBaseRound : null; }
            set
            {
                // Only a series of the marker's own view is accepted. Any other series is ignored.
                if (value.OwnerView == this.M)
                    this.m_snapeSeries.Target = value;
            }
        }
        /// <summary>
        /// Gets and sets the snap mode.
        /// </summary>
        private MarkerSnapToType m_snapMode = MarkerSnapToType.None;
        private WeakReference m_snapeSeries = new WeakReference(null);
        /// <summary>
        /// Event raiser for PositionChanged -event.
        /// </summary>
        protected virtual bool EmitPositionChanged()
        {
            return false;
        }
        #endregion

        #region Internal Methods



        /// <summary>
        /// Should be called when marker position has changed graphically.
        /// </summary>

        internal void FHE(bool raiseEvent = true)
        {
            // The base update level is always sent. The 32768 bit is added only when a
            // PositionChanged handler set CancelRendering. With no O, or when raiseEvent is false,
            // no event is raised but the update is still sent.
            uint updateLevel = 32u;
            if (this.O != null & raiseEvent)
            {
                if (this.EmitPositionChanged())
                {
                    updateLevel |= 32768u;
                }
            }
            this.WEC(this, this, updateLevel, "");
        }
        internal override bool EFC(MouseEventArgs e, MouseEventType eventType, A.MB state, bool flagA, bool flagB, bool flagC)
        {
            return base.EFC(e, eventType, state, flagA, flagB, flagC);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="RoundEventMarkerBase"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="RoundEventMarkerBase"/>.</returns>
        public override string ToString()
        {
            return "";
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Defines if marker is snapping to series that is hovered on it.
        /// </summary>
        public MarkerSnapToType SnapToClosestPoint
        {

            get { return this.m_snapMode; }
            set
            {
                this.SetSnapMode(value);
            }
        }
        #endregion

    }
}
