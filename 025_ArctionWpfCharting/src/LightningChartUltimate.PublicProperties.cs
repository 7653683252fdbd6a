/*
 * Exposes the chart control's public settings and WPF hooks and holds several drawing helpers.
 * Most property setters store or hand off the new value and then call YDC(this) or SDC with a
 * numeric argument; a few only store the value. Mouse presses and releases are re-raised as the
 * chart's own bubbling routed events. A size change either updates at once or is deferred through
 * a DispatcherTimer that restarts on every change. The private helpers draw an overlay label, copy
 * an X axis's intensity series onto the plot area through an off-screen texture, and compute where
 * the chart title goes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using RectangleF = System.Drawing.RectangleF;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IDisposable
    {
        #region Public properties

        #region ColorTheme ColorTheme

        /// <summary>
        /// Color theme. default=Dark
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.DefaultValue(ColorTheme.Dark),
        System.ComponentModel.Description("Color theme.")]
        public ColorTheme ColorTheme
        {
            get
            {
                return this.m_colorTheme;
            }
            set
            {
                // The field is written before IZC and SDC run, so both already see the new theme
                // through the getter. Unlike most setters here, this one ends with SDC and the
                // argument 1024u rather than with YDC.
                m_colorTheme = value;
                IZC(value);
                SDC(this, this, 1024u, "");
            }
        }

        #endregion

        #region List<HorizontalScrollBar> HorizontalScrollBars

        /// <summary>
        /// Setting the list replaces it as a whole. Every bar in the new list gets TDC(this). A
        /// null value is swapped for an empty list, so the getter returns null after this setter
        /// only if the field was null beforehand.
        /// </summary>
        [System.ComponentModel.Category("Chart")]
        [System.ComponentModel.Description("Scroll bars")]
        public List<HorizontalScrollBar> HorizontalScrollBars
        {
            get { return this.m_listHorizontalScrollBars; }
            set
            {
                this.m_listHorizontalScrollBars = value;
                // Example: assigning null leaves m_listHorizontalScrollBars as a new empty list,
                // with no bar passed to TDC, and YDC(this) still runs.
                if (this.m_listHorizontalScrollBars != null)
                {
                    foreach (HorizontalScrollBar bar in this.m_listHorizontalScrollBars)
                        bar.TDC(this);
                }
                else
                    this.m_listHorizontalScrollBars = new List<HorizontalScrollBar>();
                YDC(this);
            }
        }

        #endregion

        #region List<VerticalScrollBar> VerticalScrollBars

        /// <summary>
        /// Follows the same rules as HorizontalScrollBars: each bar gets TDC(this), and null is
        /// replaced by an empty list before YDC(this).
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("Scroll bars")]
        public List<VerticalScrollBar> VerticalScrollBars
        {
            get { return this.m_listVerticalScrollBars; }
            set
            {
                this.m_listVerticalScrollBars = value;
                if (this.m_listVerticalScrollBars != null)
                {
                    foreach (VerticalScrollBar bar in this.m_listVerticalScrollBars)
                        bar.TDC(this);
                }
                else
                    this.m_listVerticalScrollBars = new List<VerticalScrollBar>();
                YDC(this);
            }
        }

        #endregion

        #region ChartManager ChartManager

        /// <summary>
        /// Chart manager.
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("Manages charts cooperation and memory freeing")]
        public Arction.Wpf.Charting.ChartManager.ChartManager ChartManager
        {
            get
            {
                return this.m_chartManager;
            }
            set
            {
                // A non-null value replaces the field, and this chart is passed to the new
                // manager's T. Null first passes this chart to the current manager's U, if there
                // is one, and then clears the field. When one manager replaces another, the old
                // one's U is not called.
                if (value != null)
                {
                    this.m_chartManager = value;
                    if (this.m_chartManager != null)
                        this.m_chartManager.T(this);
                }
                else
                {
                    if (this.m_chartManager != null)
                        this.m_chartManager.U(this);
                    this.m_chartManager = null;
                }
            }
        }

        #endregion

        #region Background

        /// <summary>
        /// Background fill
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("Background fill")]
        public new System.Windows.Media.Brush Background
        {
            get
            {
                return m_backgroundBrush;
            }
            set
            {
                // The keyword new hides ContentControl.Background. Code that reaches the chart
                // through a base-class reference still reads and writes the base property, which
                // this setter never touches.
                m_backgroundBrush = value;
                // The brush is copied to VAB only when VAB exists at assignment time.
                // m_backgroundBrush keeps the value either way.
                if (VAB != null)
                    VAB.Background = value;
                YDC(this);
            }
        }

        #endregion

        #region ChartBackground

        /// <summary>
        /// Background fill
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("Background fill")]
        public Fill ChartBackground
        {
            get
            {
                return this.m_fillBackground;
            }
            set
            {
                // The value goes to GUC, and the getter reads m_fillBackground, which this setter
                // does not write itself.
                GUC(value);
                YDC(this);
            }
        }

        #endregion

        #region ChartTitle Title

        /// <summary>
        /// Title of the chart.
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("Title of the chart")]
        public Titles.ChartTitle Title
        {
            get
            {
                return this.m_title;
            }
            set
            {
                // A non-null title gets TDC(this), while null calls VLC instead. UUC and YDC(this)
                // run in both cases, after the field is already updated.
                this.m_title = value;
                if (this.m_title != null)
                    this.m_title.TDC(this);
                else
                    VLC();
                UUC();
                YDC(this);
            }
        }

        #endregion

        #region View3D View3D

        /// <summary>
        /// The 3D view.
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("3D chart view")]
        public Arction.Wpf.Charting.Views.View3D.View3D View3D
        {
            get
            {
                return this.m_view3D;
            }
            set
            {
                // The view is handed to KUC rather than written to m_view3D here. ViewXY,
                // ViewPolar, ViewSmith and ViewPie3D below follow the same pattern with HUC, IUC,
                // JUC and LUC, each followed by YDC(this).
                KUC(value);
                YDC(this);
            }
        }

        #endregion

        #region ViewXY ViewXY

        /// <summary>
        /// The XY view.
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("XY graph view")]
        public Arction.Wpf.Charting.Views.ViewXY.ViewXY ViewXY
        {
            get
            {
                return this.m_viewXY;
            }
            set
            {
                HUC(value);
                YDC(this);
            }
        }

        #endregion

        #region ViewPolar ViewPolar

        /// <summary>
        /// The Polar Chart...
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("Polar chart view")]
        public Arction.Wpf.Charting.Views.ViewPolar.ViewPolar ViewPolar
        {
            get
            {
                return this.m_viewPolar;
            }
            set
            {
                IUC(value);
                YDC(this);
            }
        }

        #endregion

        #region ViewSmith ViewSmith

        /// <summary>
        /// The Smith Chart...
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("Smith chart view")]
        public Arction.Wpf.Charting.Views.ViewSmith.ViewSmith ViewSmith
        {
            get
            {
                return this.m_viewSmith;
            }
            set
            {
                JUC(value);
                YDC(this);
            }
        }

        #endregion

        #region ViewPie3D ViewPie3D

        /// <summary>
        /// The 3D pie view.
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("3D pie chart view")]
        public Arction.Wpf.Charting.Views.ViewPie3D.ViewPie3D ViewPie3D
        {
            get
            {
                return this.m_viewPie3D;
            }
            set
            {
                LUC(value);
                YDC(this);
            }
        }

        #endregion

        #region m_chartType ActiveChart

        /// <summary>
        /// The active chart will be rendered.
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.DefaultValue(ActiveView.ViewXY),
        System.ComponentModel.Description("The active view selection")]
        public ActiveView ActiveView
        {
            get
            {
                return (m_chartType);
            }
            set
            {
                // The selection goes to MUC, and the getter returns m_chartType.
                // CalculateTitlePosition reads m_chartType directly to decide whether ViewXY
                // margins apply.
                MUC(value);
                YDC(this);
            }
        }

        #endregion

        #region DispatcherTimer EffectAnimator

        /// <summary>
        /// Effect animation controller.
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("Effect animation controller")]
        public DispatcherTimer EffectAnimator
        {
            get
            {
                return m_effectControllerTimer;
            }
            set
            {
                // Any timer, including null, is stored. Only null also triggers AUC. A non-null
                // timer is stored as given, with no handler attached here.
                m_effectControllerTimer = value;
                if (m_effectControllerTimer == null)
                    AUC();
            }
        }

        #endregion

        #region ChartOptions Options

        [System.ComponentModel.Category("Chart")]
        public ChartOptions Options
        {
            get
            {
                return m_chartOptions;
            }
            set
            {
                // The options are handed to NUC, followed by SDC with the argument 0u. No YDC call
                // is made.
                NUC(value);
                SDC(this, this, 0u, "");
            }
        }
        #endregion

        #region String ChartName

        /// <summary>
        /// Chart Name.
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("Gets or sets the name of this chart.")]
        public string ChartName
        {
            get
            {
                return m_strChartName;
            }
            set
            {
                // The name is stored and nothing else runs.
                m_strChartName = value;
            }
        }

        #endregion

        #region RenderOptionsCommon ChartRenderOptions

        /// <summary>
        /// Chart render options.
        /// </summary>
        [System.ComponentModel.Category("Chart")]
        public Arction.Wpf.Charting.Views.RenderOptionsCommon ChartRenderOptions
        {
            get
            {
                return this.m_renderOptions;
            }
            set
            {
                // Uses the same sequence as Options: OUC with the new value, then SDC with 0u.
                // OnRenderSizeChanged later reads m_bUpdateOnResize and
                // m_iUpdateOnResizeTimeInterval from this object.
                OUC(value);
                SDC(this, this, 0u, "");
            }
        }

        #endregion

        #region OutputStream

        /// <summary>
        /// Stream to write the rendered frame bitmaps to.
        /// </summary>
        [System.ComponentModel.Category("Chart"),
        System.ComponentModel.Description("Stream to write the rendered frame bitmaps to.")]
        public Stream OutputStream
        {
            get
            {
                return m_streamOutput;
            }

            set
            {
                // The stream is passed straight to UZC, with no YDC or SDC call after it.
                UZC(value);
            }
        }
        #endregion

        #region Public routed mouse events
        /// <summary>
        /// The chart's own press and release events, raised by _RaiseMouseDown and _RaiseMouseUp after the chart has
        /// handled the press or release (OnMouseDown and OnMouseUp mark WPF's own events handled).
        /// </summary>
        public static readonly new System.Windows.RoutedEvent MouseDownEvent = System.Windows.EventManager.RegisterRoutedEvent("MouseDown", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.Input.MouseButtonEventHandler), typeof(LightningChart));

        /// <summary>
        /// Registered with Bubble routing and owned by LightningChart, so handlers on ancestor
        /// elements receive it after handlers on the chart.
        /// </summary>
        public static readonly new System.Windows.RoutedEvent MouseUpEvent = System.Windows.EventManager.RegisterRoutedEvent("MouseUp", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.Input.MouseButtonEventHandler), typeof(LightningChart));

        /// <summary>
        /// The keyword new hides UIElement.MouseDown. Handlers subscribed through a LightningChart
        /// reference attach to the chart's own MouseDownEvent, not to WPF's input event.
        /// Subscribing through a UIElement reference still reaches WPF's event.
        /// </summary>
        public event System.Windows.Input.MouseButtonEventHandler MouseDown
        {
            add { AddHandler(LightningChart.MouseDownEvent, value); }
            remove { RemoveHandler(LightningChart.MouseDownEvent, value); }
        }

        public event System.Windows.Input.MouseButtonEventHandler MouseUp
        {
            add { AddHandler(LightningChart.MouseUpEvent, value); }
            remove { RemoveHandler(LightningChart.MouseUpEvent, value); }
        }

        private void _RaiseMouseDown(System.Windows.Input.MouseButtonEventArgs args)
        {
            // The arguments are rebuilt rather than reused: device, timestamp, changed button and
            // stylus are copied, while Handled starts false. Position queries on the new arguments
            // go through the same MouseDevice.
            System.Windows.Input.MouseButtonEventArgs newArgs = new System.Windows.Input.MouseButtonEventArgs(args.MouseDevice, args.Timestamp, args.ChangedButton, args.StylusDevice);
            newArgs.RoutedEvent = LightningChart.MouseDownEvent;
            this.RaiseEvent(newArgs);
        }

        private void _RaiseMouseUp(System.Windows.Input.MouseButtonEventArgs args)
        {
            // Mirrors _RaiseMouseDown for MouseUpEvent. The release is re-raised with fresh,
            // unhandled arguments.
            System.Windows.Input.MouseButtonEventArgs newArgs = new System.Windows.Input.MouseButtonEventArgs(args.MouseDevice, args.Timestamp, args.ChangedButton, args.StylusDevice);
            newArgs.RoutedEvent = LightningChart.MouseUpEvent;
            this.RaiseEvent(newArgs);
        }
        #endregion // Mouse routed events

        #endregion //Public properties

        #region Public overrides

        protected override Size MeasureOverride(Size availableSize)
        {
            // While OR is set, the desired size is KS by JS whatever availableSize holds.
            // Otherwise normal content measurement applies.
            if (this.OR)
                return new System.Windows.Size(KS, JS);
            else
                return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size availableSize)
        {
            return base.ArrangeOverride(availableSize);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // During disposal the method returns before base.OnRenderSizeChanged, so no size work
            // and no base handling happen.
            if (this.m_bDisposing)
                return;

            // Immediate path: runs when render options exist and ask for updates on resize. LYC
            // gets the new width and height directly, and a visual invalidate follows only when RU
            // equals GD.C or GD.F.
            if (this.m_renderOptions != null && this.m_renderOptions.m_bUpdateOnResize)
            {
                PYC();
                LYC(sizeInfo.NewSize.Width, sizeInfo.NewSize.Height, true);
                if (this.RU == GD.C || this.RU == GD.F)
                {
                    CVC();
                    InvalidateVisual();
                }
            }
            else
            {
                // Deferred path. bTakeLock records whether Monitor.Enter succeeded, so the finally
                // block exits only a lock that was actually taken, even if Enter throws.
                bool bTakeLock = false;
                object tmpLockObject = null;
                try
                {
                    // The lock object is captured in tmpLockObject. Exit then releases that same
                    // object even if NU is reassigned while the lock is held.
                    System.Threading.Monitor.Enter(tmpLockObject = this.NU, ref bTakeLock);
                    // LT acts as a one-shot flag: it is cleared before RUC runs, so a second size
                    // change in a row does not call RUC again.
                    if (this.LT)
                    {
                        this.LT = false;
                        RUC();
                    }
                    // MU is set to FD.F unless it already equals FD.C, which this step never
                    // overwrites.
                    if (this.MU != FD.C) this.MU = FD.F;
                }
                finally
                {
                    if (bTakeLock) System.Threading.Monitor.Exit(tmpLockObject);
                }

                // Only the latest SizeChangedInfo is kept. Earlier sizes from a burst of resizes
                // are overwritten.
                this.FBB = sizeInfo;
                // The timer and its Tick subscription are created once and reused for all later
                // resizes.
                if (this.NT == null)
                {
                    this.NT = new DispatcherTimer();
                    this.NT.Tick += new EventHandler(m_timerResizeUpdate_Tick);
                }
                // Stopping before setting the interval and starting again restarts the countdown.
                // Example: with a 200 ms interval and size changes every 50 ms, the tick fires
                // once, 200 ms after the last change.
                this.NT.Stop();
                // The TimeSpan arguments are days, hours, minutes, seconds and milliseconds, so
                // the interval is m_iUpdateOnResizeTimeInterval milliseconds, or 1000 ms when no
                // render options are set.
                if (this.m_renderOptions != null)
                    this.NT.Interval = new TimeSpan(0, 0, 0, 0, this.m_renderOptions.m_iUpdateOnResizeTimeInterval);
                else
                    this.NT.Interval = new TimeSpan(0, 0, 0, 0, 1000);
                this.NT.Start();
            }

            // Reached on both resize paths, but not when disposing.
            base.OnRenderSizeChanged(sizeInfo);
        }

        #endregion

        private void CanvasLoadedWPF(object sender, System.Windows.RoutedEventArgs e)
        {
            // Loaded handler. It runs DYC and ignores the sender and event arguments.
            DYC();
        }

        /// <summary>
        /// Draws a visible label in three layers: optional solid shadow box, bordered fill box,
        /// then text with an optional shadow. The box is centred on m_pnLocation, and all rotation
        /// is around m_pnAnchor. The measured text size is written back into label.m_size.
        /// </summary>
        private void DrawOverlayLabel(Arction.Wpf.Charting.OverlayElements.OverlayLabel label)
        {
            if (label.m_bVisible)
            {
                // The box takes its size from the rectangle that TV.Invoke returns for the label's
                // text and font, so the box follows the text size.
                System.Drawing.Rectangle rectangle = this.TV.Invoke(label.m_strText, label.m_textStyle.m_font.m_fontWinforms);
                float width = label.m_size.m_fWidth = rectangle.Width;
                float height = label.m_size.m_fHeight = rectangle.Height;
                // Holds QAB.XB()'s value when m_bLimitInsideGraphMargins is set, so the YB call at
                // the end can pass it back after the label is drawn.
                System.Drawing.RectangleF empty = System.Drawing.Rectangle.Empty;
                if (label.m_bLimitInsideGraphMargins)
                {
                    empty = this.QAB.XB();
                    this.QAB.YB((System.Drawing.RectangleF)this.m_viewXY.WCC);
                }
                PointFloat pointAnchorRotateAround = new PointFloat(label.m_pnAnchor.m_fX, label.m_pnAnchor.m_fY);
                int i;
                RectangleF rectangleF;
                // The shadow box is drawn first, so the main box paints over it. It uses a
                // temporary solid Fill in the shadow colour, which is disposed right after use.
                if (label.m_shadow.m_bVisible)
                {
                    Fill fillEffects = new Fill(null);
                    fillEffects.m_color = label.m_shadow.m_color;
                    fillEffects.m_enumGradientFillType = GradientFill.Solid;
                    // Centring plus offset. Example: location (100, 50), size 40 by 20 and shadow
                    // offset (3, 3) give a rectangle at (83, 43), 40 by 20.
                    rectangleF = new RectangleF(label.m_pnLocation.m_fX - width / 2f + label.m_shadow.m_offset.m_iX, label.m_pnLocation.m_fY - height / 2f + label.m_shadow.m_offset.m_iY, width, height);
                    this.ZKD(rectangleF, pointAnchorRotateAround, label.m_dAngle, fillEffects, true);
                    fillEffects.Dispose();
                }
                // Same centring without the offset. With the values above the box is at (80, 40).
                // Border style, width and both colours, the fill, the angle and XCC all go to SKD.
                rectangleF = new RectangleF(label.m_pnLocation.m_fX - width / 2f, label.m_pnLocation.m_fY - height / 2f, width, height);
                this.SKD(rectangleF, pointAnchorRotateAround, label.m_fill, label.m_bLimitInsideGraphMargins, (RectangleF)this.m_viewXY.XCC, label.m_dAngle, label.m_border.m_style, label.m_border.m_fWidth, label.m_border.m_color1, label.m_border.m_color2);
                PointFloat textLocation = default(PointFloat);
                PointFloat rotateCenter = default(PointFloat);
                // DK.F takes the box size, location, anchor, text alignments, angle and text
                // distance. It returns, through out parameters, the text location and the centre
                // that every text call below rotates around.
                global::A.DK.F(new SizeFloat(label.m_size.m_fWidth, label.m_size.m_fHeight), new PointFloat(label.m_pnLocation.m_fX, label.m_pnLocation.m_fY), pointAnchorRotateAround, label.m_textStyle.m_enumHorizAlign, label.m_textStyle.m_enumVertAlign, label.m_dAngle, label.m_textStyle.m_iDistance, out textLocation, out rotateCenter);
                Arction.RenderingDefinitions.PointFloat pointFloat3 = new Arction.RenderingDefinitions.PointFloat(rotateCenter.X, rotateCenter.Y);
                // Cut-on-edges only applies when the label angle is a whole multiple of 90
                // degrees. For example 0, 90 and -180 qualify, but 45 does not.
                bool cutOnEdges = label.m_textStyle.m_bCutOnEdges && label.m_dAngle % 90.0 == 0.0;
                if (label.m_textStyle.m_bVisible)
                {
                    RectangleF rectangleF2;
                    if (cutOnEdges)
                    {
                        // The rotated box's bounds become the value passed to YB. When margins are
                        // also limited, it is intersected with QAB.XB()'s current value, so both
                        // restrictions apply at once.
                        rectangleF2 = this.m_rd.CalcRotatedRectBoundsRect(new Arction.RenderingDefinitions.SizeFloat(width, height), label.m_dAngle, new Arction.RenderingDefinitions.PointFloat(pointAnchorRotateAround.X, pointAnchorRotateAround.Y), new Arction.RenderingDefinitions.PointFloat(label.m_pnLocation.m_fX, label.m_pnLocation.m_fY));
                        if (label.m_bLimitInsideGraphMargins)
                            this.QAB.YB(RectangleF.Intersect(this.QAB.XB(), rectangleF2));
                        else
                            this.QAB.YB(rectangleF2);
                    }
                    // A drop shadow is one extra pass at the text offset plus the shadow offset,
                    // in the shadow colour. Its result rectangle goes to a local that is then
                    // discarded.
                    if (label.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                    {
                        RectangleF rectangle2 = new RectangleF();
                        Arction.RenderingDefinitions.PointFloat p = new Arction.RenderingDefinitions.PointFloat(textLocation.X + label.m_textStyle.m_offset.m_iX + label.m_textStyle.m_shadow.m_offset.m_iX, textLocation.Y + label.m_textStyle.m_offset.m_iY + label.m_textStyle.m_shadow.m_offset.m_iY);
                        this.QAB.EC(label.m_strText, p, pointFloat3, label.m_textStyle.m_font.m_fontWinforms, label.m_textStyle.m_shadow.m_color, label.m_textStyle.m_dAngle + label.m_dAngle, ref rectangle2);
                    }
                    else if (label.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                    {
                        RectangleF rectangle4 = new RectangleF();
                        // Paired with array2, these give the eight one-pixel neighbour offsets,
                        // from (1, -1) round to (0, -1). The text is stamped in the contrast
                        // colour at each one, outlining it.
                        int[] array = new int[]
                        {
1,
1,
1,
0,
-1,
-1,
-1,
0
                        };
                        int[] array2 = new int[]
                        {
-1,
0,
1,
1,
1,
0,
-1,
-1
                        };
                        for (i = 0; i < 8; i++)
                        {
                            Arction.RenderingDefinitions.PointFloat p2 = new Arction.RenderingDefinitions.PointFloat(textLocation.X + label.m_textStyle.m_offset.m_iX + array[i], textLocation.Y + label.m_textStyle.m_offset.m_iY + array2[i]);
                            this.QAB.EC(label.m_strText, p2, pointFloat3, label.m_textStyle.m_font.m_fontWinforms, label.m_textStyle.m_shadow.m_contrastColor, label.m_textStyle.m_dAngle + label.m_dAngle, ref rectangle4);
                        }
                    }
                    // The main text is drawn last, so it sits above either shadow. Its angle is
                    // the text angle plus the label angle, and its result rectangle is stored in
                    // label.m_textStyle.XDB through ref.
                    Arction.RenderingDefinitions.PointFloat p3 = new Arction.RenderingDefinitions.PointFloat(textLocation.X + label.m_textStyle.m_offset.m_iX, textLocation.Y + label.m_textStyle.m_offset.m_iY);
                    this.QAB.EC(label.m_strText, p3, pointFloat3, label.m_textStyle.m_font.m_fontWinforms, label.m_textStyle.m_color, label.m_textStyle.m_dAngle + label.m_dAngle, ref label.m_textStyle.XDB);
                }
                // Whenever either step above called YB, the value saved in empty is passed back to
                // it.
                if (label.m_bLimitInsideGraphMargins || cutOnEdges)
                    this.QAB.YB(empty);
            }
        }

        /// <summary>
        /// Renders an axis's intensity series into a separate texture and copies that texture onto
        /// the current surface as a bitmap. Only passes 0 and 1 are accepted. Mouse highlights are
        /// switched off while drawing and restored afterwards, and the original render target is
        /// restored at the end.
        /// </summary>
        private void DrawIntensitySeriesOfAxisX(Arction.Wpf.Charting.Axes.AxisX axis, double minimum, double maximum, int pass, double position, int index, bool flag)
        {
            // Four early exits leave the render target untouched: no m_rd or m_viewXY, a pass
            // outside 0 to 1, no series on the axis, or no visible series.
            if (null == this.m_rd || null == this.m_viewXY)
                return;
            if (pass < 0 || pass > 1)
                return;
            IList<Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase> intensitySeriesOfAxisX = this.m_viewXY.GetIntensitySeriesOfAxisX(axis);
            if (intensitySeriesOfAxisX.Count < 1)
                return;
            bool anyVisible = false;
            foreach (Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase intensitySeriesBase in intensitySeriesOfAxisX)
            {
                if (intensitySeriesBase.m_bVisible)
                {
                    anyVisible = true;
                    break;
                }
            }
            if (!anyVisible)
            {
                return;
            }
            System.Drawing.Color transparentColor = System.Drawing.Color.Transparent;
            // The current target is saved first so it can be passed back to SetRenderTarget at the
            // end. The new texture matches that target's surface size and is cleared to
            // transparent before any series draws.
            int renderTarget = this.m_rd.GetRenderTarget();
            Arction.RenderingDefinitions.PointInt surfaceSize = this.m_rd.GetSurfaceSize(renderTarget);
            int textureTarget = this.m_rd.CreateRenderTargetTexture(surfaceSize.X, surfaceSize.Y);
            this.m_rd.SetRenderTarget(0, ref textureTarget, false);
            this.m_rd.Clear(transparentColor, 0f, 0);
            foreach (Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase series in intensitySeriesOfAxisX)
                series.GEC(false);
            int iWidth = this.KS;
            int iHeight = this.JS;
            int n = intensitySeriesOfAxisX.Count;
            // Each series' m_mouseHighlight is saved by index and forced to None for the CGD draw,
            // then restored in the second loop. NB.ZL is set false and is not restored.
            MouseOverHighlight[] array = new MouseOverHighlight[n];
            int num;
            for (num = 0; num < n; num++)
            {
                Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase series = intensitySeriesOfAxisX[num];
                array[num] = series.m_mouseHighlight;
                series.m_mouseHighlight = MouseOverHighlight.None;
                series.NB.ZL = false;
            }
            this.CGD(axis, minimum, maximum, pass, position, index, flag);
            for (num = 0; num < n; num++)
            {
                Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase series = intensitySeriesOfAxisX[num];
                series.m_mouseHighlight = array[num];
            }
            // The texture is read back into a System.Drawing bitmap. Pixels of the opaque colour
            // built from Transparent's R, G and B become transparent, so areas left clear do not
            // cover what is already drawn.
            System.Drawing.Bitmap bitmap = Arction.RenderingEngine.BitmapDataWinForms.GetImage(this.m_rd.CaptureRenderTargetToBitmap(textureTarget));
            bitmap.MakeTransparent(System.Drawing.Color.FromArgb(transparentColor.R, transparentColor.G, transparentColor.B));
            // After this call the bitmap is the only copy of the rendering that is used.
            ExtensionsClass.CC(this, ref textureTarget);
            // The plot area inside the margins, inset one pixel on each side. Example: KS 800,
            // left margin 60 and right margin 20 give x = 61 and width 800 - 60 - 20 - 2 = 718.
            // Height is computed the same way from JS.
            System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(this.m_viewXY.m_iMarginLeft + 1, this.m_viewXY.m_iMarginTop + 1, this.KS - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight - 2, this.JS - this.m_viewXY.m_iMarginTop - this.m_viewXY.m_iMarginBottom - 2);
            System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(this.m_viewXY.m_iMarginLeft + 1, this.m_viewXY.m_iMarginTop + 1, iWidth - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight - 2, iHeight - this.m_viewXY.m_iMarginTop - this.m_viewXY.m_iMarginBottom - 2);
            // When PAB.A equals NC.C, both rectangles start one pixel before the left margin
            // instead of one after it, and are wider and taller than the inset case.
            if (this.PAB.A == global::A.NC.C)
            {
                sourceRect = new System.Drawing.Rectangle(this.m_viewXY.m_iMarginLeft - 1, this.m_viewXY.m_iMarginTop - 1, this.KS - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight + 1, this.JS - this.m_viewXY.m_iMarginTop - this.m_viewXY.m_iMarginBottom + 1);
                destRect = new System.Drawing.Rectangle(this.m_viewXY.m_iMarginLeft - 1, this.m_viewXY.m_iMarginTop, iWidth - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight, iHeight - this.m_viewXY.m_iMarginTop - this.m_viewXY.m_iMarginBottom);
            }
            // PAB.A selects the drawing call. NC.J goes through QAB.F.RD, and any other value uses
            // Graphics.DrawImage in pixel units, which scales the source rectangle onto the
            // destination.
            if (this.PAB.A == global::A.NC.J)
                this.QAB.F.RD(bitmap, destRect, sourceRect);
            else
                this.QAB.C.DrawImage(bitmap, destRect, sourceRect, System.Drawing.GraphicsUnit.Pixel);
            bitmap.Dispose();
            // The bitmap is disposed first. The render target saved at the start is then
            // reinstated.
            this.m_rd.SetRenderTarget(0, ref renderTarget, true);
        }

        /// <summary>
        /// Returns the title's anchor point in F, with its alignments in A and C. When LB is set,
        /// PKD does the work. Otherwise the vertical position comes from the alignment group, the
        /// margins and axes of ViewXY, and the legend boxes, and is then shifted by the border and
        /// offset. Finally it is clamped to lie at least half the title height inside 0 and JS.
        /// </summary>
        private global::A.GH CalculateTitlePosition(Arction.Wpf.Charting.Views.ViewBase view)
        {
            global::A.GH result = new global::A.GH();
            // In this branch the title is measured first, and PKD fills A and C through ref and
            // returns the point.
            if (this.m_title.LB)
            {
                this.m_title.XDB = (System.Drawing.RectangleF)this.TV.Invoke(this.m_title.m_strTitleText, this.m_title.m_font.m_fontWinforms);
                result.F = this.PKD(this.m_title, ref result.A, ref result.C);
                return result;
            }
            // Only the non-LB path fixes A to Center. In the switch below, only C varies with the
            // alignment.
            result.A = Alignment.Center;
            float num = 0f;
            float num2 = 0f;
            float num3 = 0f;
            float num4 = 0f;
            bool flag = false;
            // Margins are read only when the active view is ViewXY. For every other view they stay
            // 0, and the axis and legend checks below are skipped.
            if (this.m_chartType == ActiveView.ViewXY)
            {
                flag = true;
                num = this.m_viewXY.m_iMarginTop;
                num2 = this.m_viewXY.m_iMarginBottom;
                num3 = this.m_viewXY.m_iMarginLeft;
                num4 = this.m_viewXY.m_iMarginRight;
                // HAB is taken off the top margin, so a top margin of 60 with HAB 10 leaves 50 as
                // the space the title is centred in.
                num -= this.HAB;
            }
            float num5 = 0f;
            int num6 = 0;
            int num7 = 0;
            this.m_title.XDB = (System.Drawing.RectangleF)this.TV.Invoke(this.m_title.m_strTitleText, this.m_title.m_font.m_fontWinforms);
            // Half the measured title height. It is the smallest distance the title's y may keep
            // from either edge in the final clamp.
            float num8 = this.m_title.XDB.Height / 2f;
            // Alignment values 0 to 4 measure y down from the top. Values 7 to 11 are handled
            // below from JS upward, and any other value starts at JS / 2.
            if ((int)this.m_title.m_enumAlign >= 0 && (int)this.m_title.m_enumAlign <= 4)
            {
                if (flag)
                {
                    if (view is Arction.Wpf.Charting.Views.ViewXY.ViewXY)
                    {
                        Arction.Wpf.Charting.Views.ViewXY.ViewXY viewXYA = view as Arction.Wpf.Charting.Views.ViewXY.ViewXY;

                        if (viewXYA.m_listXAxes != null)
                        {
                            // Only the first visible X axis placed at 0 percent counts, because
                            // every branch inside breaks out of the loop. Its thickness, outward
                            // ticks and labels add up in num6.
                            foreach (Arction.Wpf.Charting.Axes.AxisX axis in viewXYA.m_listXAxes)
                            {
                                if (axis.m_bVisible && axis.m_dPositionInPercents == 0.0)
                                {
                                    System.Drawing.Rectangle rectangle = this.TV.Invoke(global::A.DM.C(29003), axis.m_labelsFont.m_fontWinforms);
                                    int height = rectangle.Height;
                                    // Example: thickness 2, visible Near ticks of length 5, and
                                    // Near labels with gap 3 and height 14 give num6 = 2 + 5 + 3 +
                                    // 14 = 24.
                                    num6 += (int)axis.m_dAxisThickness;
                                    if (axis.m_majorTickStyle.m_bVisible && axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                                        num6 += axis.m_majorTickStyle.m_iLineLength;
                                    else if (axis.m_majorTickStyle.m_bVisible && axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                                        num6 += axis.m_majorTickStyle.m_iLineLength;
                                    // num7 keeps the extent up to the tick ends, which is later
                                    // compared with half of RF when the labels are centred.
                                    num7 = num6;
                                    if (axis.m_enumLabelsPos == Alignment.Near)
                                    {
                                        num6 += (int)axis.m_fLabelTickGap + height;
                                        break;
                                    }
                                    // Centred labels add only height / 2 - num7, and only when RF
                                    // / 2 exceeds num7.
                                    if (axis.m_enumLabelsPos == Alignment.Center && axis.RF / 2 > num7)
                                    {
                                        num6 += height / 2 - num7;
                                        break;
                                    }
                                    break;
                                }
                            }
                        }
                        // A visible legend box whose position value is 0 to 2 puts y at half of
                        // UDB. Otherwise y is half the top space minus the axis extent. With 50
                        // and 24 that gives 25 - 24 = 1, which the final clamp then raises.
                        if (viewXYA.m_listLegendBoxes != null && 0 < viewXYA.m_listLegendBoxes.Count)
                        {
                            bool flag2 = false;
                            foreach (Arction.Wpf.Charting.Views.ViewXY.LegendBoxXY legendBoxXY in viewXYA.m_listLegendBoxes)
                            {
                                if (legendBoxXY.m_bVisible && 0 <= (int)legendBoxXY.m_position && (int)legendBoxXY.m_position <= 2)
                                {
                                    num5 = this.m_title.UDB / 2f;
                                    flag2 = true;
                                    break;
                                }
                            }
                            if (!flag2)
                                num5 = num / 2f - num6;
                        }
                        else
                            num5 = num / 2f - num6;
                    }
                    else
                        num5 = num / 2f - num6;
                }
                else
                    num5 = this.m_title.XDB.Height / 2f;
            }
            else if ((int)this.m_title.m_enumAlign >= 7 && (int)this.m_title.m_enumAlign <= 11)
            {
                // Mirror of the group above for alignment values 7 to 11. It uses axes at 100
                // percent with Far ticks and labels, legend positions 5 to 7, and the bottom
                // margin, measuring from JS.
                if (flag)
                {
                    if (view is Arction.Wpf.Charting.Views.ViewXY.ViewXY)
                    {
                        Arction.Wpf.Charting.Views.ViewXY.ViewXY viewXYA = view as Arction.Wpf.Charting.Views.ViewXY.ViewXY;

                        if (viewXYA.m_listXAxes != null)
                        {
                            foreach (Arction.Wpf.Charting.Axes.AxisX axis in viewXYA.m_listXAxes)
                            {
                                if (axis.m_bVisible && axis.m_dPositionInPercents == 100.0)
                                {
                                    System.Drawing.Rectangle rectangle = this.TV.Invoke(global::A.DM.C(29003), axis.m_labelsFont.m_fontWinforms);
                                    int height = rectangle.Height;
                                    num6 += (int)axis.m_dAxisThickness;
                                    if (axis.m_majorTickStyle.m_bVisible && axis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                                        num6 += axis.m_majorTickStyle.m_iLineLength;
                                    else if (axis.m_majorTickStyle.m_bVisible && axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                                        num6 += axis.m_majorTickStyle.m_iLineLength;
                                    num7 = num6;
                                    if (axis.m_enumLabelsPos == Alignment.Far)
                                    {
                                        num6 += (int)axis.m_fLabelTickGap + height;
                                        break;
                                    }
                                    if (axis.m_enumLabelsPos == Alignment.Center && axis.RF / 2 > num7)
                                    {
                                        num6 += height / 2 - num7;
                                        break;
                                    }
                                    break;
                                }
                            }
                        }
                        if (viewXYA.m_listLegendBoxes != null && 0 < viewXYA.m_listLegendBoxes.Count)
                        {
                            bool flag3 = false;
                            foreach (Arction.Wpf.Charting.Views.ViewXY.LegendBoxXY legendBoxXY in viewXYA.m_listLegendBoxes)
                            {
                                if (legendBoxXY.m_bVisible && 5 <= (int)legendBoxXY.m_position && (int)legendBoxXY.m_position <= 7)
                                {
                                    // Example: JS 400 and UDB 30 give y = 400 - 15 = 385 before
                                    // offsets.
                                    num5 = JS - this.m_title.UDB / 2f;
                                    flag3 = true;
                                    break;
                                }
                            }
                            if (!flag3)
                                num5 = JS - num2 / 2f + num6;
                        }
                        else
                            num5 = JS - num2 / 2f + num6;
                    }
                    else
                        num5 = JS - num2 / 2f + num6;
                }
                else
                    num5 = JS - this.m_title.XDB.Height / 2f;
            }
            else
                num5 = JS / 2f;
            // The border width counts in num10 unless the style is Inner. An Outer border adds it
            // once more in the switch below, moving the title further from the edge it is aligned
            // to.
            float x = 0f;
            float num10 = 0f;
            BorderType style = this.m_title.m_border.m_style;
            if (style != BorderType.Inner)
                num10 = this.m_title.m_border.m_fWidth;
            // Each case sets x and shifts y, and C is set to Far for left positions, Center for
            // centred ones and Near for right ones. Top cases add num10 plus the offset, with one
            // more num10 if Outer. Bottom cases add the offset and subtract num10 only if Outer.
            switch (this.m_title.m_enumAlign)
            {
                case ChartTitleAlignment.TopLeft:
                    x = this.m_title.m_offset.m_iX + ((style == BorderType.Outer) ? num10 : 0f);
                    num5 += num10 + this.m_title.m_offset.m_iY + ((style == BorderType.Outer) ? num10 : 0f);
                    result.C = Alignment.Far;
                    break;
                case ChartTitleAlignment.BottomLeft:
                    x = this.m_title.m_offset.m_iX + ((style == BorderType.Outer) ? num10 : 0f);
                    num5 += this.m_title.m_offset.m_iY - ((style == BorderType.Outer) ? num10 : 0f);
                    result.C = Alignment.Far;
                    break;
                // Margin variants start x at the left margin, num3, instead of 0. Example: margin
                // 60, offset 5 and an Outer border of width 2 give x = 67.
                case ChartTitleAlignment.TopLeftMargin:
                    x = num3 + this.m_title.m_offset.m_iX + ((style == BorderType.Outer) ? num10 : 0f);
                    num5 += num10 + this.m_title.m_offset.m_iY + ((style == BorderType.Outer) ? num10 : 0f);
                    result.C = Alignment.Far;
                    break;
                case ChartTitleAlignment.BottomLeftMargin:
                    x = num3 + this.m_title.m_offset.m_iX + ((style == BorderType.Outer) ? num10 : 0f);
                    num5 += this.m_title.m_offset.m_iY - ((style == BorderType.Outer) ? num10 : 0f);
                    result.C = Alignment.Far;
                    break;
                case ChartTitleAlignment.TopCenter:
                    x = KS / 2f + this.m_title.m_offset.m_iX;
                    num5 += num10 + this.m_title.m_offset.m_iY + ((style == BorderType.Outer) ? num10 : 0f);
                    result.C = Alignment.Center;
                    break;
                case ChartTitleAlignment.BottomCenter:
                    x = KS / 2f + this.m_title.m_offset.m_iX;
                    num5 += this.m_title.m_offset.m_iY - ((style == BorderType.Outer) ? num10 : 0f);
                    result.C = Alignment.Center;
                    break;
                // Right margin variants start at KS minus the right margin, num4, and subtract
                // num10 for Outer. TopRight and BottomRight below start at KS itself.
                case ChartTitleAlignment.TopRightMargin:
                    x = KS - num4 + this.m_title.m_offset.m_iX - ((style == BorderType.Outer) ? num10 : 0f);
                    num5 += num10 + this.m_title.m_offset.m_iY + ((style == BorderType.Outer) ? num10 : 0f);
                    result.C = Alignment.Near;
                    break;
                case ChartTitleAlignment.BottomRightMargin:
                    x = KS - num4 + this.m_title.m_offset.m_iX - ((style == BorderType.Outer) ? num10 : 0f);
                    num5 += this.m_title.m_offset.m_iY - ((style == BorderType.Outer) ? num10 : 0f);
                    result.C = Alignment.Near;
                    break;
                case ChartTitleAlignment.TopRight:
                    x = (float)this.KS + this.m_title.m_offset.m_iX - ((style == BorderType.Outer) ? num10 : 0f);
                    num5 += num10 + this.m_title.m_offset.m_iY + ((style == BorderType.Outer) ? num10 : 0f);
                    result.C = Alignment.Near;
                    break;
                case ChartTitleAlignment.BottomRight:
                    x = (float)this.KS + this.m_title.m_offset.m_iX - ((style == BorderType.Outer) ? num10 : 0f);
                    num5 += this.m_title.m_offset.m_iY - ((style == BorderType.Outer) ? num10 : 0f);
                    result.C = Alignment.Near;
                    break;
                // The side-centred cases add only the y offset, with no border term, to the y
                // already set above.
                case ChartTitleAlignment.LeftCenter:
                    x = this.m_title.m_offset.m_iX + ((style == BorderType.Outer) ? num10 : 0f);
                    num5 += this.m_title.m_offset.m_iY;
                    result.C = Alignment.Far;
                    break;
                case ChartTitleAlignment.RightCenter:
                    x = (float)this.KS + this.m_title.m_offset.m_iX - ((style == BorderType.Outer) ? num10 : 0f);
                    num5 += this.m_title.m_offset.m_iY;
                    result.C = Alignment.Near;
                    break;
            }
            // Clamp into [num8, JS - num8]. Example: JS 400 and num8 10 turn y = 395 into 390 and
            // y = 1 into 10. If JS is under twice num8, the second bound wins.
            if (num5 < num8)
                num5 = num8;
            if (JS - num8 < num5)
                num5 = JS - num8;
            // Both coordinates are truncated toward zero by the int casts, so 12.9 becomes 12.
            result.F.X = (int)x;
            result.F.Y = (int)num5;
            return result;
        }

        private void InitializeCalculationRoutines()
        {
        }

        [System.Diagnostics.Conditional("DEBUG_LOG_PIX_ALIGN_OPERATIONS")]
        private void LogPixelAlignOperation(string message)
        {
        }
    }
}
