/*
 * Holds the zoom and pan settings of an XY view as WPF dependency properties, and mirrors each one
 * into an internal field that chart code can read without a property lookup. Every property has a
 * static changed callback, and some have a coerce callback that runs before it. Simple values are
 * copied straight into their field. Object values (line styles, fills, auto Y fit, aspect ratio,
 * threshold point) go through a _Changed method, which reparents the object with SetSubNodeOwners
 * or builds a fresh default when the value is null. The constructors call Open, which builds those
 * default objects.
 */
using System;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using System.Windows;

using Arction.DirectX;


using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// Zoom and pan options.
    /// </summary>
    [
    Serializable,
    TypeConverter (typeof(GeneralTypeConverter)),
    Description ("Zoom, pan options for ViewXY")
    ]
    public class ZoomPanOptions : ChartNode
    {

        /// <summary>
        /// Mirror of LeftMouseButtonAction. LeftMouseButtonAction_Changed also uses it as the value
        /// to fall back to when a change to Zoom is refused.
        /// </summary>
        internal MouseButtonAction  m_mouseButtonActionLeft = MouseButtonAction.Zoom;
        /// <summary>
        /// Mirror of RightToLeftZoomAction. Its initializer equals the registration default, so the
        /// field and the property agree before any change.
        /// </summary>
        internal RightToLeftZoomAction m_rightToLeftZoomAction = RightToLeftZoomAction.FitView;
        /// <summary>
        /// Mirror of RightMouseButtonAction, and the fallback value when
        /// RightMouseButtonAction_Changed refuses Zoom.
        /// </summary>
        internal MouseButtonAction  m_mouseButtonActionRight = MouseButtonAction.Pan;
        /// <summary>
        /// Zoom rectangle line style. It is null until Open builds it in the constructor, and it is
        /// rebuilt whenever the property is set to null.
        /// </summary>
        internal LineStyle      m_zoomRectLine;
        /// <summary>
        /// Mouse pan threshold in pixels. The coerce callback runs before the changed callback, so
        /// this field never receives a negative value.
        /// </summary>
        internal int        m_iMousePanThreshold = 5;
        /// <summary>
        /// Zoom factor. Coercion keeps it at 0.001 or above, so it is never zero or negative.
        /// </summary>
        internal double     m_dZoomFactor = 2;
        /// <summary>
        /// Mirror of MouseWheelZooming, copied as given by its changed callback.
        /// </summary>
        internal MouseWheelZooming  m_mouseWheelZooming = MouseWheelZooming.HorizontalAndVertical;
        /// <summary>
        /// Mirror of PanDirection. As with the other enum fields, its initializer equals the
        /// registered default.
        /// </summary>
        internal PanDirection   m_panDirection = PanDirection.Both;
        /// <summary>
        /// Mirror of RectangleZoomDirection.
        /// </summary>
        internal RectangleZoomDirection m_rectangleZoomDirection = RectangleZoomDirection.Both;
        /// <summary>
        /// This field and the next two mirror AltEnabled, CtrlEnabled and ShiftEnabled, and all
        /// three start as true.
        /// </summary>
        internal bool           m_bAltEnabled = true;
        internal bool           m_bCtrlEnabled = true;
        internal bool           m_bShiftEnabled = true;
        /// <summary>
        /// Auto Y fit sub-node. SetSubNodeOwners treats null here as the sign that the default
        /// sub-nodes are missing and calls Open. This includes the state after Dispose.
        /// </summary>
        internal AutoYFit       m_autoYFit;
        /// <summary>
        /// View fit margin. Coercion keeps it within 0 to 200.
        /// </summary>
        internal int            m_iViewFitYMarginPixels = 0;
        /// <summary>
        /// Mirror of IgnoreZerosInLogFit, false by default.
        /// </summary>
        internal bool           m_bIgnoreZerosInLogFit = false;

        /// <summary>
        /// Aspect ratio sub-node, built by AspectRatioOptions_Open and replaced by a new default
        /// when the property is set to null.
        /// </summary>
        internal AspectRatioOptions m_aspectRatio;
        /// <summary>
        /// Mirror of MultiTouchZoomEnabled. This field and the next start as true.
        /// </summary>
        internal bool           m_bMultiTouchZoomEnabled = true;
        internal bool           m_bMultiTouchPanEnabled = true;
        /// <summary>
        /// Fill of the zoom rectangle. It is a separate instance from the zoom-out fill even though
        /// both start with the same colour.
        /// </summary>
        internal Fill           m_zoomRectFill;
        /// <summary>
        /// Fill of the zoom-out rectangle, built by ZoomOutRectFill_Open.
        /// </summary>
        internal Fill           m_zoomOutRectFill;
        /// <summary>
        /// Mirror of AxisMouseWheelAction, Pan by default.
        /// </summary>
        internal AxisMouseWheelAction m_mouseWheelAction = AxisMouseWheelAction.Pan;
        /// <summary>
        /// Mirror of MultiTouchSensitivity. It has no coerce callback, so the value is stored as
        /// given.
        /// </summary>
        internal double         m_dMultiTouchSensitivity = 2;
        /// <summary>
        /// Mirror of MultiTouchZoomDirection, Rails by default.
        /// </summary>
        internal MultiTouchZoomDirection m_multiTouchZoomDirection = MultiTouchZoomDirection.Rails;
        /// <summary>
        /// Mirror of RailAngle, default 20.0, stored as given.
        /// </summary>
        internal double         m_dRailAngle = 20.0;
        /// <summary>
        /// Rectangle zooming threshold point, built as (4, 4) by RectangleZoomingThreshold_Open.
        /// </summary>
        internal PointIntXY     m_rectangleZoomingThreshold;
        /// <summary>
        /// Zoom-out rectangle line style. It differs from the zoom rectangle line by a solid
        /// pattern and an explicit anti-aliasing setting.
        /// </summary>
        internal LineStyle      m_zoomOutRectLine;
        /// <summary>
        /// This field and the next two mirror the three rectangle zoom flags, all false by default.
        /// </summary>
        internal bool           m_bRectangleZoomLimitInsideGraph = false;
        internal bool           m_bRectangleZoomUnitsLinkYAxes = false;
        internal bool           m_bRectangleZoomAboutOrigin = false;


        #region Constructors

        /// <summary>
        /// The default constructor.
        /// </summary>
        public ZoomPanOptions() : base ()
        {
            // Open must run here so that every sub-node field and its dependency property start
            // non-null. The registrations give these object properties a null default.
            Open();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description ("Constructor.")]
        public ZoomPanOptions (ViewXY owner) : base (owner)
        {
            // Builds the same default sub-nodes as the parameterless constructor. Only the base
            // call differs, because it receives the owning view.
            Open();
        }

        #endregion

        /// <summary>
        /// The callback routes through LeftMouseButtonAction_Changed, which can refuse Zoom while
        /// an X axis is sweeping.
        /// </summary>
        static public readonly DependencyProperty LeftMouseButtonActionProperty 
             = DependencyProperty.Register ("LeftMouseButtonAction", 
             typeof (MouseButtonAction),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (MouseButtonAction.Zoom, LeftMouseButtonActionChanged));


        /// <summary>
        /// Plain mirror property: its callback only copies the new value into
        /// m_rightToLeftZoomAction.
        /// </summary>
        static public readonly DependencyProperty RightToLeftZoomActionProperty 
             = DependencyProperty.Register ("RightToLeftZoomAction", 
             typeof (RightToLeftZoomAction),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (RightToLeftZoomAction.FitView, RightToLeftZoomActionChanged));


        /// <summary>
        /// The right-button counterpart of LeftMouseButtonActionProperty, with the same
        /// sweeping-axis check on Zoom.
        /// </summary>
        static public readonly DependencyProperty RightMouseButtonActionProperty 
             = DependencyProperty.Register ("RightMouseButtonAction", 
             typeof (MouseButtonAction),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (MouseButtonAction.Pan, RightMouseButtonActionChanged));


        /// <summary>
        /// The default is null because a reference-type default in metadata would be shared by
        /// every instance. Each instance gets its own LineStyle from Open through SetCurrentValue
        /// instead.
        /// </summary>
        static public readonly DependencyProperty ZoomRectLineProperty 
             = DependencyProperty.Register ("ZoomRectLine", 
             typeof (LineStyle),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (null, ZoomRectLineChanged));


        /// <summary>
        /// Null default for the same reason as ZoomRectLineProperty. AutoYFit_Open supplies the
        /// per-instance object.
        /// </summary>
        static public readonly DependencyProperty AutoYFitProperty 
             = DependencyProperty.Register ("AutoYFit", 
             typeof (AutoYFit),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (null, AutoYFitChanged));


        /// <summary>
        /// MousePanThresholdValidate clamps the value before MousePanThresholdChanged sees it.
        /// </summary>
        static public readonly DependencyProperty MousePanThresholdProperty 
             = DependencyProperty.Register ("MousePanThreshold", 
             typeof (int),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (5, MousePanThresholdChanged, 
                new CoerceValueCallback(MousePanThresholdValidate)));


        /// <summary>
        /// ViewFitYMarginPixelsValidate clamps the value to 0..200 before it is stored.
        /// </summary>
        static public readonly DependencyProperty ViewFitYMarginPixelsProperty 
             = DependencyProperty.Register ("ViewFitYMarginPixels", 
             typeof (int),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (0, ViewFitYMarginPixelsChanged, 
                new CoerceValueCallback(ViewFitYMarginPixelsValidate)));


        /// <summary>
        /// Plain boolean property mirrored into m_bIgnoreZerosInLogFit.
        /// </summary>
        static public readonly DependencyProperty IgnoreZerosInLogFitProperty 
             = DependencyProperty.Register ("IgnoreZerosInLogFit", 
             typeof (bool),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (false, IgnoreZerosInLogFitChanged));


        /// <summary>
        /// ZoomFactorValidate raises any value below 0.001 to 0.001. The default 2.0 is written as
        /// a double literal to match the registered type.
        /// </summary>
        static public readonly DependencyProperty ZoomFactorProperty 
             = DependencyProperty.Register ("ZoomFactor", 
             typeof (double),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (2.0, ZoomFactorChanged, 
                new CoerceValueCallback(ZoomFactorValidate)));


        /// <summary>
        /// Plain enum property mirrored into m_mouseWheelZooming.
        /// </summary>
        static public readonly DependencyProperty MouseWheelZoomingProperty 
             = DependencyProperty.Register ("MouseWheelZooming", 
             typeof (MouseWheelZooming),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (MouseWheelZooming.HorizontalAndVertical, MouseWheelZoomingChanged));


        /// <summary>
        /// Plain enum property mirrored into m_panDirection.
        /// </summary>
        static public readonly DependencyProperty PanDirectionProperty 
             = DependencyProperty.Register ("PanDirection", 
             typeof (PanDirection),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (PanDirection.Both, PanDirectionChanged));


        /// <summary>
        /// Plain enum property mirrored into m_rectangleZoomDirection.
        /// </summary>
        static public readonly DependencyProperty RectangleZoomDirectionProperty 
             = DependencyProperty.Register ("RectangleZoomDirection", 
             typeof (RectangleZoomDirection),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (RectangleZoomDirection.Both, RectangleZoomDirectionChanged));


        /// <summary>
        /// The three modifier-key properties below are plain booleans. Each callback only updates
        /// its field.
        /// </summary>
        static public readonly DependencyProperty AltEnabledProperty 
             = DependencyProperty.Register ("AltEnabled", 
             typeof (bool),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (true, AltEnabledChanged));


        static public readonly DependencyProperty CtrlEnabledProperty 
             = DependencyProperty.Register ("CtrlEnabled", 
             typeof (bool),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (true, CtrlEnabledChanged));


        static public readonly DependencyProperty ShiftEnabledProperty 
             = DependencyProperty.Register ("ShiftEnabled", 
             typeof (bool),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (true, ShiftEnabledChanged));


        /// <summary>
        /// AspectRatioOptionsChanged skips work when the incoming object is already held. Otherwise
        /// it swaps the object and redraws through Invalidate.
        /// </summary>
        static public readonly DependencyProperty AspectRatioOptionsProperty 
             = DependencyProperty.Register ("AspectRatioOptions", 
             typeof (AspectRatioOptions),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (null, AspectRatioOptionsChanged));


        /// <summary>
        /// Plain boolean mirrored into m_bMultiTouchZoomEnabled.
        /// </summary>
        static public readonly DependencyProperty MultiTouchZoomEnabledProperty 
             = DependencyProperty.Register ("MultiTouchZoomEnabled", 
             typeof (bool),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (true, MultiTouchZoomEnabledChanged));


        /// <summary>
        /// Plain boolean mirrored into m_bMultiTouchPanEnabled.
        /// </summary>
        static public readonly DependencyProperty MultiTouchPanEnabledProperty 
             = DependencyProperty.Register ("MultiTouchPanEnabled", 
             typeof (bool),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (true, MultiTouchPanEnabledChanged));


        /// <summary>
        /// Like the aspect ratio property, a change to a different Fill object triggers a redraw.
        /// </summary>
        static public readonly DependencyProperty ZoomRectFillProperty 
             = DependencyProperty.Register ("ZoomRectFill", 
             typeof (Fill),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (null, ZoomRectFillChanged));


        /// <summary>
        /// Same handling as ZoomRectFillProperty, but for the zoom-out fill.
        /// </summary>
        static public readonly DependencyProperty ZoomOutRectFillProperty 
             = DependencyProperty.Register ("ZoomOutRectFill", 
             typeof (Fill),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (null, ZoomOutRectFillChanged));


        /// <summary>
        /// Plain enum property mirrored into m_mouseWheelAction.
        /// </summary>
        static public readonly DependencyProperty AxisMouseWheelActionProperty 
             = DependencyProperty.Register ("AxisMouseWheelAction", 
             typeof (AxisMouseWheelAction),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (AxisMouseWheelAction.Pan, AxisMouseWheelActionChanged));


        /// <summary>
        /// No coerce callback, unlike ZoomFactor. Any double is copied into the field.
        /// </summary>
        static public readonly DependencyProperty MultiTouchSensitivityProperty 
             = DependencyProperty.Register ("MultiTouchSensitivity", 
             typeof (double),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (2.0, MultiTouchSensitivityChanged));


        /// <summary>
        /// Plain enum property mirrored into m_multiTouchZoomDirection.
        /// </summary>
        static public readonly DependencyProperty MultiTouchZoomDirectionProperty 
             = DependencyProperty.Register ("MultiTouchZoomDirection", 
             typeof (MultiTouchZoomDirection),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (MultiTouchZoomDirection.Rails, MultiTouchZoomDirectionChanged));


        /// <summary>
        /// Plain double property, no coercion, mirrored into m_dRailAngle.
        /// </summary>
        static public readonly DependencyProperty RailAngleProperty 
             = DependencyProperty.Register ("RailAngle", 
             typeof (double),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (20.0, RailAngleChanged));


        /// <summary>
        /// Its callback reparents or rebuilds the point but does not call Invalidate, so no redraw
        /// is requested here.
        /// </summary>
        static public readonly DependencyProperty RectangleZoomingThresholdProperty 
             = DependencyProperty.Register ("RectangleZoomingThreshold", 
             typeof (PointIntXY),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (null, RectangleZoomingThresholdChanged));


        /// <summary>
        /// Like the threshold, a new zoom-out line is reparented or rebuilt without a redraw
        /// request.
        /// </summary>
        static public readonly DependencyProperty ZoomOutRectLineProperty 
             = DependencyProperty.Register ("ZoomOutRectLine", 
             typeof (LineStyle),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (null, ZoomOutRectLineChanged));


        /// <summary>
        /// This flag and the two below are plain booleans copied into their fields.
        /// </summary>
        static public readonly DependencyProperty RectangleZoomLimitInsideGraphProperty 
             = DependencyProperty.Register ("RectangleZoomLimitInsideGraph", 
             typeof (bool),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (false, RectangleZoomLimitInsideGraphChanged));


        static public readonly DependencyProperty RectangleZoomUnitsLinkYAxesProperty 
             = DependencyProperty.Register ("RectangleZoomUnitsLinkYAxes", 
             typeof (bool),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (false, RectangleZoomUnitsLinkYAxesChanged));


        static public readonly DependencyProperty RectangleZoomAboutOriginProperty 
             = DependencyProperty.Register ("RectangleZoomAboutOrigin", 
             typeof (bool),
             typeof (ZoomPanOptions), 
             new PropertyMetadata (false, RectangleZoomAboutOriginChanged));


        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -


        // Creates all default sub nodes.
        private void Open()
        {
            // Each helper assigns its field and then pushes the same object into the property with
            // SetCurrentValue. That fires the changed callback, which either returns early on its
            // equality guard or reassigns the same object and reparents it.
            AutoYFit_Open();
            RecreateDefaultValueZoomRectLine();
            AspectRatioOptions_Open();
            ZoomRectFill_Open();
            ZoomOutRectFill_Open();
            RectangleZoomingThreshold_Open();
            ZoomOutRectLine_Open();
        }


        // Creates default auto Y fit options.
        private void AutoYFit_Open()
        {
            // The new AutoYFit receives this instance as its owner node.
            m_autoYFit = new AutoYFit(this);
            // The fields are set first and then mirrored into the sub-node's own properties, so
            // field and property agree: disabled, not targeting all Y axes, update interval 100.
            m_autoYFit.m_bEnabled = false;
            m_autoYFit.m_bTargetAllYAxes = false;
            m_autoYFit.m_uiUpdateIntervalMS = 100;
            // SetCurrentValue changes the effective value without replacing the value source, so a
            // binding set up later by the caller is not overwritten.
            m_autoYFit.SetCurrentValue(AutoYFit.EnabledProperty, m_autoYFit.m_bEnabled);
            m_autoYFit.SetCurrentValue(AutoYFit.TargetAllYAxesProperty, m_autoYFit.m_bTargetAllYAxes);
            m_autoYFit.SetCurrentValue(AutoYFit.UpdateIntervalProperty, m_autoYFit.m_uiUpdateIntervalMS);
            // Fires AutoYFitChanged, which calls AutoYFit_Changed with this same object. That
            // reassigns it and calls its SetSubNodeOwners.
            this.SetCurrentValue(AutoYFitProperty, m_autoYFit);
        }


        // Creates default zoom rectangle line style.
        private void RecreateDefaultValueZoomRectLine()
        {
            // Built as a dotted line of width 1.5 with pattern scale 1. The field is set first,
            // then each value is copied into the line's dependency properties.
            m_zoomRectLine = new LineStyle(this);
            m_zoomRectLine.m_color = DefaultColors.ZoomRectLineColor;
            m_zoomRectLine.m_enumPattern = LinePattern.SmallDot;
            m_zoomRectLine.m_fWidth = 1.5f;
            m_zoomRectLine.m_iPatternScale = 1;
            // The colour property takes the result of ConversionRoutines.ToMediaColor, while the
            // field keeps the unconverted colour.
            m_zoomRectLine.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ToMediaColor(m_zoomRectLine.m_color));
            m_zoomRectLine.SetCurrentValue(LineStyle.PatternProperty, m_zoomRectLine.m_enumPattern);
            m_zoomRectLine.SetCurrentValue(LineStyle.WidthProperty, m_zoomRectLine.m_fWidth);
            m_zoomRectLine.SetCurrentValue(LineStyle.PatternScaleProperty, m_zoomRectLine.m_iPatternScale);
            // Fires ZoomRectLine_Changed, which reassigns this same LineStyle and reparents it.
            this.SetCurrentValue(ZoomRectLineProperty, m_zoomRectLine);
        }


        // Creates default aspect ratio options.
        private void AspectRatioOptions_Open()
        {
            // The aspect ratio options use their own constructor defaults; nothing is overridden
            // here.
            m_aspectRatio = new AspectRatioOptions(this);
            // AspectRatioOptionsChanged finds the field already holding this object and returns,
            // so no redraw is requested during construction.
            this.SetCurrentValue(AspectRatioOptionsProperty, m_aspectRatio);
        }


        // Creates default zoom rectangle fill.
        private void ZoomRectFill_Open()
        {
            // Solid fill in the default zoom rectangle colour, with field and properties kept in
            // step.
            m_zoomRectFill = new Fill(this);
            m_zoomRectFill.m_color = DefaultColors.ZoomRectFillColor;
            m_zoomRectFill.m_enumGradientFillType = GradientFill.Solid;
            m_zoomRectFill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ToMediaColor(m_zoomRectFill.m_color));
            m_zoomRectFill.SetCurrentValue(Fill.GradientFillProperty, m_zoomRectFill.m_enumGradientFillType);
            // ZoomRectFillChanged sees the same object already in the field and returns before
            // Invalidate.
            this.SetCurrentValue(ZoomRectFillProperty, m_zoomRectFill);
        }


        // Creates default zoom out rectangle fill.
        private void ZoomOutRectFill_Open()
        {
            // Same colour and solid fill as the zoom fill, but a separate instance, so editing one
            // fill does not change the other.
            m_zoomOutRectFill = new Fill(this);
            m_zoomOutRectFill.m_color = DefaultColors.ZoomRectFillColor;
            m_zoomOutRectFill.m_enumGradientFillType = GradientFill.Solid;
            m_zoomOutRectFill.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ToMediaColor(m_zoomOutRectFill.m_color));
            m_zoomOutRectFill.SetCurrentValue(Fill.GradientFillProperty, m_zoomOutRectFill.m_enumGradientFillType);
            // The equality guard in ZoomOutRectFillChanged returns early here.
            this.SetCurrentValue(ZoomOutRectFillProperty, m_zoomOutRectFill);
        }


        // Creates default rectangle zooming threshold.
        private void RectangleZoomingThreshold_Open()
        {
            // Default threshold of 4 in X and 4 in Y, with this instance as the owner.
            m_rectangleZoomingThreshold = new PointIntXY(this, 4, 4);
            // The equality guard in RectangleZoomingThresholdChanged returns early, so no
            // reparenting happens here.
            this.SetCurrentValue(RectangleZoomingThresholdProperty, m_rectangleZoomingThreshold);
        }


        // Creates default zoom out rectangle line style.
        private void ZoomOutRectLine_Open()
        {
            // Solid line of width 1.5 with normal anti-aliasing. Unlike the zoom rectangle line,
            // no pattern scale is set.
            m_zoomOutRectLine = new LineStyle(this);
            m_zoomOutRectLine.m_color = DefaultColors.ZoomRectLineColor;
            m_zoomOutRectLine.m_enumPattern = LinePattern.Solid;
            m_zoomOutRectLine.m_enumAntiAliasing = LineAntialias.Normal;
            m_zoomOutRectLine.m_fWidth = 1.5f;
            m_zoomOutRectLine.SetCurrentValue(LineStyle.ColorProperty, ConversionRoutines.ToMediaColor(m_zoomOutRectLine.m_color));
            m_zoomOutRectLine.SetCurrentValue(LineStyle.PatternProperty, m_zoomOutRectLine.m_enumPattern);
            m_zoomOutRectLine.SetCurrentValue(LineStyle.AntiAliasingProperty, m_zoomOutRectLine.m_enumAntiAliasing);
            m_zoomOutRectLine.SetCurrentValue(LineStyle.WidthProperty, m_zoomOutRectLine.m_fWidth);
            // The equality guard in ZoomOutRectLineChanged returns early during construction.
            this.SetCurrentValue(ZoomOutRectLineProperty, m_zoomOutRectLine);
        }




        /// <summary>
        /// Gets or sets left mouse button action. This is a dependency property.
        /// </summary>
        [
        DefaultValue (MouseButtonAction.Zoom),
        Description ("Gets or sets left mouse button action. This is a dependency property.")
        ]
        public MouseButtonAction LeftMouseButtonAction {
            // Reads the property store. After a refused Zoom, LeftMouseButtonAction_Changed resets
            // the property to the previous action, so the getter returns that action.
            get { return (MouseButtonAction) GetValue (LeftMouseButtonActionProperty);  }
            // SetValue fires LeftMouseButtonActionChanged only when the value actually changes.
            // Setting Zoom while it is already Zoom runs no check.
            set { this.SetValue (LeftMouseButtonActionProperty, value); }
        }


        static internal void LeftMouseButtonActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered only on ZoomPanOptions.
            var zoomPanOptions = (ZoomPanOptions)d;

            // The instance method decides whether the new action is accepted and updates
            // m_mouseButtonActionLeft.
            zoomPanOptions.LeftMouseButtonAction_Changed((MouseButtonAction)e.NewValue);
        }




        /// <summary>
        /// Gets or sets right-to-left zoom action. This is a dependency property.
        /// </summary>
        [
        DefaultValue (RightToLeftZoomAction.FitView),
        Description ("Gets or sets right-to-left zoom action. This is a dependency property.")
        ]
        public RightToLeftZoomAction RightToLeftZoomAction {
            get { return (RightToLeftZoomAction) GetValue (RightToLeftZoomActionProperty);  }
            set { this.SetValue (RightToLeftZoomActionProperty, value); }
        }


        static internal void RightToLeftZoomActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Stored as given; there is no validation for this property.
            zoomPanOptions.m_rightToLeftZoomAction = (RightToLeftZoomAction)e.NewValue;
        }




        /// <summary>
        /// Gets or sets right mouse button action. This is a dependency property.
        /// </summary>
        [
        DefaultValue (MouseButtonAction.Pan),
        Description ("Gets or sets right mouse button action. This is a dependency property.")
        ]
        public MouseButtonAction RightMouseButtonAction {
            get { return (MouseButtonAction) GetValue (RightMouseButtonActionProperty);  }
            set { this.SetValue (RightMouseButtonActionProperty, value); }
        }


        static internal void RightMouseButtonActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Delegates to RightMouseButtonAction_Changed, which can keep the previous action in
            // the field.
            zoomPanOptions.RightMouseButtonAction_Changed((MouseButtonAction)e.NewValue);
        }




        /// <summary>
        /// Gets or sets zoom rectangle line style. This is a dependency property.
        /// </summary>
        [
        Description ("Gets or sets zoom rectangle line style. This is a dependency property.")
        ]
        public LineStyle ZoomRectLine {
            get { return (LineStyle) GetValue (ZoomRectLineProperty);  }
            set { this.SetValue (ZoomRectLineProperty, value); }
        }


        static internal void ZoomRectLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // A null value is replaced inside ZoomRectLine_Changed by a freshly built default
            // line.
            zoomPanOptions.ZoomRectLine_Changed((LineStyle)e.NewValue);
        }




        /// <summary>
        /// Gets or sets auto Y fit options. This is a dependency property.
        /// </summary>
        [
        Description ("Gets or sets auto Y fit options. This is a dependency property.")
        ]
        public AutoYFit AutoYFit {
            get { return (AutoYFit) GetValue (AutoYFitProperty);  }
            set { this.SetValue (AutoYFitProperty, value); }
        }


        static internal void AutoYFitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // A null value is replaced inside AutoYFit_Changed by a new default AutoYFit.
            zoomPanOptions.AutoYFit_Changed((AutoYFit)e.NewValue);
        }




        /// <summary>
        /// Gets or sets mouse panning threshold in pixels. This is a dependency property.
        /// </summary>
        [
        DefaultValue (5),
        Description ("Gets or sets mouse panning threshold in pixels. This is a dependency property.")
        ]
        public int MousePanThreshold {
            get { return (int) GetValue (MousePanThresholdProperty);  }
            set { this.SetValue (MousePanThresholdProperty, value); }
        }


        static internal void MousePanThresholdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Already clamped to zero or more by MousePanThresholdValidate.
            zoomPanOptions.m_iMousePanThreshold = (int)e.NewValue;
        }




        /// <summary>
        /// Gets or sets view fitting margin in pixels, gap left into top and bottom of Y axes. This is a dependency property.
        /// </summary>
        [
        DefaultValue (0),
        Description ("Gets or sets view fitting margin in pixels, gap left into top and bottom of Y axes. This is a dependency property.")
        ]
        public int ViewFitYMarginPixels {
            get { return (int) GetValue (ViewFitYMarginPixelsProperty);  }
            set { this.SetValue (ViewFitYMarginPixelsProperty, value); }
        }


        static internal void ViewFitYMarginPixelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Already clamped to 0..200 by ViewFitYMarginPixelsValidate.
            zoomPanOptions.m_iViewFitYMarginPixels = (int)e.NewValue;
        }




        /// <summary>
        /// Gets or sets if ignore zero Y values in auto-fitting, when using logarithmic Y axis. This is a dependency property.
        /// </summary>
        [
        DefaultValue (false),
        Description ("Gets or sets if ignore zero Y values in auto-fitting, when using logarithmic Y axis. This is a dependency property.")
        ]
        public bool IgnoreZerosInLogFit {
            get { return (bool) GetValue (IgnoreZerosInLogFitProperty);  }
            set { this.SetValue (IgnoreZerosInLogFitProperty, value); }
        }


        static internal void IgnoreZerosInLogFitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Plain copy into the field.
            zoomPanOptions.m_bIgnoreZerosInLogFit = (bool)e.NewValue;
        }




        /// <summary>
        /// Gets or sets zoom factor. This is a dependency property.
        /// </summary>
        [
        DefaultValue (2.0),
        Description ("Gets or sets zoom factor. This is a dependency property.")
        ]
        public double ZoomFactor {
            get { return (double) GetValue (ZoomFactorProperty);  }
            set { this.SetValue (ZoomFactorProperty, value); }
        }


        static internal void ZoomFactorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Already raised to at least 0.001 by ZoomFactorValidate.
            zoomPanOptions.m_dZoomFactor = (double)e.NewValue;
        }




        /// <summary>
        /// Gets or sets if mouse wheel zooming. This is a dependency property.
        /// </summary>
        [
        DefaultValue (MouseWheelZooming.HorizontalAndVertical),
        Description ("Gets or sets if mouse wheel zooming. This is a dependency property.")
        ]
        public MouseWheelZooming MouseWheelZooming {
            get { return (MouseWheelZooming) GetValue (MouseWheelZoomingProperty);  }
            set { this.SetValue (MouseWheelZoomingProperty, value); }
        }


        static internal void MouseWheelZoomingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Plain copy; no other settings are touched.
            zoomPanOptions.m_mouseWheelZooming = (MouseWheelZooming)e.NewValue;
        }




        /// <summary>
        /// Gets or sets pan direction. This is a dependency property.
        /// </summary>
        [
        DefaultValue (PanDirection.Both),
        Description ("Gets or sets pan direction. This is a dependency property.")
        ]
        public PanDirection PanDirection {
            get { return (PanDirection) GetValue (PanDirectionProperty);  }
            set { this.SetValue (PanDirectionProperty, value); }
        }


        static internal void PanDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Plain copy into m_panDirection.
            zoomPanOptions.m_panDirection = (PanDirection)e.NewValue;
        }




        /// <summary>
        /// Gets or sets layered y-axis zoom direction. This is a dependency property.
        /// </summary>
        [
        DefaultValue (RectangleZoomDirection.Both),
        Description ("Gets or sets layered y-axis zoom direction. This is a dependency property.")
        ]
        public RectangleZoomDirection RectangleZoomDirection {
            get { return (RectangleZoomDirection) GetValue (RectangleZoomDirectionProperty);  }
            set { this.SetValue (RectangleZoomDirectionProperty, value); }
        }


        static internal void RectangleZoomDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Plain copy into m_rectangleZoomDirection.
            zoomPanOptions.m_rectangleZoomDirection = (RectangleZoomDirection)e.NewValue;
        }




        /// <summary>
        /// Gets or sets if alt-key is enabled. This is a dependency property.
        /// </summary>
        [
        DefaultValue (true),
        Description ("Gets or sets if alt-key is enabled. This is a dependency property.")
        ]
        public bool AltEnabled {
            get { return (bool) GetValue (AltEnabledProperty);  }
            set { this.SetValue (AltEnabledProperty, value); }
        }


        static internal void AltEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Each modifier-key callback, here and in the next two, copies only its own flag.
            zoomPanOptions.m_bAltEnabled = (bool)e.NewValue;
        }




        /// <summary>
        /// Gets or sets if Ctrl-key is enabled. This is a dependency property.
        /// </summary>
        [
        DefaultValue (true),
        Description ("Gets or sets if Ctrl-key is enabled. This is a dependency property.")
        ]
        public bool CtrlEnabled {
            get { return (bool) GetValue (CtrlEnabledProperty);  }
            set { this.SetValue (CtrlEnabledProperty, value); }
        }


        static internal void CtrlEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            zoomPanOptions.m_bCtrlEnabled = (bool)e.NewValue;
        }




        /// <summary>
        /// Gets or sets if shift-key is enabled. This is a dependency property.
        /// </summary>
        [
        DefaultValue (true),
        Description ("Gets or sets if shift-key is enabled. This is a dependency property.")
        ]
        public bool ShiftEnabled {
            get { return (bool) GetValue (ShiftEnabledProperty);  }
            set { this.SetValue (ShiftEnabledProperty, value); }
        }


        static internal void ShiftEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            zoomPanOptions.m_bShiftEnabled = (bool)e.NewValue;
        }




        /// <summary>
        /// Gets or sets aspect ratio options. This is a dependency property.
        /// </summary>
        [
        Description ("Gets or sets aspect ratio options. This is a dependency property.")
        ]
        public AspectRatioOptions AspectRatioOptions {
            get { return (AspectRatioOptions) GetValue (AspectRatioOptionsProperty);  }
            set { this.SetValue (AspectRatioOptionsProperty, value); }
        }


        static internal void AspectRatioOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Setting null takes this path too. AspectRatioOptions_Changed(null) builds a new
            // default and pushes it back, the nested callback returns on this guard, and then the
            // outer call redraws.
            AspectRatioOptions newvalue = (AspectRatioOptions)e.NewValue;
            // Returns when the object is already held, which is the case for the nested call made
            // by AspectRatioOptions_Open.
            if (zoomPanOptions.m_aspectRatio == newvalue) return;

            zoomPanOptions.AspectRatioOptions_Changed(newvalue);
            // Requests a redraw with flags 0 once the new options are in place.
            zoomPanOptions.Invalidate(0);
        }




        /// <summary>
        /// Gets or sets if enable multitouch zooming. This is a dependency property.
        /// </summary>
        [
        DefaultValue (true),
        Description ("Gets or sets if enable multitouch zooming. This is a dependency property.")
        ]
        public bool MultiTouchZoomEnabled {
            get { return (bool) GetValue (MultiTouchZoomEnabledProperty);  }
            set { this.SetValue (MultiTouchZoomEnabledProperty, value); }
        }


        static internal void MultiTouchZoomEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Plain copy into the field.
            zoomPanOptions.m_bMultiTouchZoomEnabled = (bool)e.NewValue;
        }




        /// <summary>
        /// Gets or sets if enable multitouch panning. This is a dependency property.
        /// </summary>
        [
        DefaultValue (true),
        Description ("Gets or sets if enable multitouch panning. This is a dependency property.")
        ]
        public bool MultiTouchPanEnabled {
            get { return (bool) GetValue (MultiTouchPanEnabledProperty);  }
            set { this.SetValue (MultiTouchPanEnabledProperty, value); }
        }


        static internal void MultiTouchPanEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Plain copy into the field.
            zoomPanOptions.m_bMultiTouchPanEnabled = (bool)e.NewValue;
        }




        /// <summary>
        /// Gets or sets zoom rectangle fill. This is a dependency property.
        /// </summary>
        [
        Description ("Gets or sets zoom rectangle fill. This is a dependency property.")
        ]
        public Fill ZoomRectFill {
            get { return (Fill) GetValue (ZoomRectFillProperty);  }
            set { this.SetValue (ZoomRectFillProperty, value); }
        }


        static internal void ZoomRectFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            Fill newvalue = (Fill)e.NewValue;
            // Guards against re-entry from ZoomRectFill_Open, which pushes the object it has just
            // stored.
            if (zoomPanOptions.m_zoomRectFill == newvalue) return;

            zoomPanOptions.ZoomRectFill_Changed(newvalue);
            // Only a real replacement of the fill object reaches this redraw request.
            zoomPanOptions.Invalidate(0);
        }




        /// <summary>
        /// Gets or sets zoom out rectangle fill. This is a dependency property.
        /// </summary>
        [
        Description ("Gets or sets zoom out rectangle fill. This is a dependency property.")
        ]
        public Fill ZoomOutRectFill {
            get { return (Fill) GetValue (ZoomOutRectFillProperty);  }
            set { this.SetValue (ZoomOutRectFillProperty, value); }
        }


        static internal void ZoomOutRectFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            Fill newvalue = (Fill)e.NewValue;
            // Same guard as for the zoom fill, here for the zoom-out fill.
            if (zoomPanOptions.m_zoomOutRectFill == newvalue) return;

            zoomPanOptions.ZoomOutRectFill_Changed(newvalue);
            // A replacement of the zoom-out fill requests a redraw with flags 0.
            zoomPanOptions.Invalidate(0);
        }




        /// <summary>
        /// Gets or sets mouse wheel action on axis. This is a dependency property.
        /// </summary>
        [
        DefaultValue (AxisMouseWheelAction.Pan),
        Description ("Gets or sets mouse wheel action on axis. This is a dependency property.")
        ]
        public AxisMouseWheelAction AxisMouseWheelAction {
            get { return (AxisMouseWheelAction) GetValue (AxisMouseWheelActionProperty);  }
            set { this.SetValue (AxisMouseWheelActionProperty, value); }
        }


        static internal void AxisMouseWheelActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Plain copy into m_mouseWheelAction.
            zoomPanOptions.m_mouseWheelAction = (AxisMouseWheelAction)e.NewValue;
        }




        /// <summary>
        /// Gets or sets touch sensitivity. This is a dependency property.
        /// </summary>
        [
        DefaultValue (2.0),
        Description ("Gets or sets touch sensitivity. This is a dependency property.")
        ]
        public double MultiTouchSensitivity {
            get { return (double) GetValue (MultiTouchSensitivityProperty);  }
            set { this.SetValue (MultiTouchSensitivityProperty, value); }
        }


        static internal void MultiTouchSensitivityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Stored unclamped, for example a negative value stays negative.
            zoomPanOptions.m_dMultiTouchSensitivity = (double)e.NewValue;
        }




        /// <summary>
        /// Gets or sets multitouch zoom direction. This is a dependency property.
        /// </summary>
        [
        DefaultValue (MultiTouchZoomDirection.Rails),
        Description ("Gets or sets multitouch zoom direction. This is a dependency property.")
        ]
        public MultiTouchZoomDirection MultiTouchZoomDirection {
            get { return (MultiTouchZoomDirection) GetValue (MultiTouchZoomDirectionProperty);  }
            set { this.SetValue (MultiTouchZoomDirectionProperty, value); }
        }


        static internal void MultiTouchZoomDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Plain copy into the field.
            zoomPanOptions.m_multiTouchZoomDirection = (MultiTouchZoomDirection)e.NewValue;
        }




        /// <summary>
        /// Gets or sets multitouch rail angle. This is a dependency property.
        /// </summary>
        [
        DefaultValue (20.0),
        Description ("Gets or sets multitouch rail angle. This is a dependency property.")
        ]
        public double RailAngle {
            get { return (double) GetValue (RailAngleProperty);  }
            set { this.SetValue (RailAngleProperty, value); }
        }


        static internal void RailAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Plain copy, no range applied.
            zoomPanOptions.m_dRailAngle = (double)e.NewValue;
        }




        /// <summary>
        /// Gets or sets rectangle zooming threshold. This is a dependency property.
        /// </summary>
        [
        Description ("Gets or sets rectangle zooming threshold. This is a dependency property.")
        ]
        public PointIntXY RectangleZoomingThreshold {
            get { return (PointIntXY) GetValue (RectangleZoomingThresholdProperty);  }
            set { this.SetValue (RectangleZoomingThresholdProperty, value); }
        }


        static internal void RectangleZoomingThresholdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            PointIntXY newvalue = (PointIntXY)e.NewValue;
            // When the point is set to null, RectangleZoomingThreshold_Changed builds a (4, 4)
            // default whose own callback stops here.
            if (zoomPanOptions.m_rectangleZoomingThreshold == newvalue) return;

            // Unlike the fill callbacks, no Invalidate follows.
            zoomPanOptions.RectangleZoomingThreshold_Changed(newvalue);
        }




        /// <summary>
        /// Gets or sets zoom out rectangle line style. This is a dependency property.
        /// </summary>
        [
        Description ("Gets or sets zoom out rectangle line style. This is a dependency property.")
        ]
        public LineStyle ZoomOutRectLine {
            get { return (LineStyle) GetValue (ZoomOutRectLineProperty);  }
            set { this.SetValue (ZoomOutRectLineProperty, value); }
        }


        static internal void ZoomOutRectLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            LineStyle newvalue = (LineStyle)e.NewValue;
            // Stops the nested callback made when ZoomOutRectLine_Open pushes a rebuilt default.
            if (zoomPanOptions.m_zoomOutRectLine == newvalue) return;

            // Reparents the new line or rebuilds the default on null, without a redraw request.
            zoomPanOptions.ZoomOutRectLine_Changed(newvalue);
        }




        /// <summary>
        /// Gets or sets, if limit rectangle zoom inside graph. This is a dependency property.
        /// </summary>
        [
        Category ("Chart"),
        DefaultValue (false),
        Description ("Gets or sets, if limit rectangle zoom inside graph. This is a dependency property.")
        ]
        public bool RectangleZoomLimitInsideGraph {
            get { return (bool) GetValue (RectangleZoomLimitInsideGraphProperty);  }
            set { this.SetValue (RectangleZoomLimitInsideGraphProperty, value); }
        }


        static internal void RectangleZoomLimitInsideGraphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Plain copy into the field.
            zoomPanOptions.m_bRectangleZoomLimitInsideGraph = (bool)e.NewValue;
        }




        /// <summary>
        /// Gets or sets link zooming if possible based on Units texts. This is a dependency property.
        /// </summary>
        [
        Category ("Chart"),
        DefaultValue (false),
        Description ("Gets or sets link zooming if possible based on Units texts. This is a dependency property.")
        ]
        public bool RectangleZoomUnitsLinkYAxes {
            get { return (bool) GetValue (RectangleZoomUnitsLinkYAxesProperty);  }
            set { this.SetValue (RectangleZoomUnitsLinkYAxesProperty, value); }
        }


        static internal void RectangleZoomUnitsLinkYAxesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Plain copy into the field.
            zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes = (bool)e.NewValue;
        }




        /// <summary>
        /// Gets or sets if enable zooming around axis values.
        /// </summary>
        [
        DefaultValue (false),
        Category ("Chart"),
        Description ("Gets or sets if enable zooming around axis values.")
        ]
        public bool RectangleZoomAboutOrigin {
            get { return (bool) GetValue (RectangleZoomAboutOriginProperty);  }
            set { this.SetValue (RectangleZoomAboutOriginProperty, value); }
        }


        static internal void RectangleZoomAboutOriginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomPanOptions = (ZoomPanOptions)d;

            // Plain copy into the field.
            zoomPanOptions.m_bRectangleZoomAboutOrigin = (bool)e.NewValue;
        }




        static internal object MousePanThresholdValidate(DependencyObject target, object newvalue)
        {
            // The cast requires a boxed int, which the int-typed registration enforces.
            int value = (int)newvalue;
            // Negative thresholds become 0, for example -3 gives 0 and 7 stays 7.
            if (value < 0) value = 0;
            return value;
        }




        static internal object ViewFitYMarginPixelsValidate(DependencyObject target, object newvalue)
        {
            // Clamps to 0..200, for example -10 gives 0, 350 gives 200 and 40 stays 40.
            int value = (int)newvalue;
            if (value < 0) value = 0;
            else if (200 < value) value = 200;
            return value;
        }




        static internal object ZoomFactorValidate(DependencyObject target, object newvalue)
        {
            // Any value below 0.001 is raised to 0.001, for example 0 or -2 gives 0.001 while 0.5
            // stays 0.5.
            double value = (double)newvalue;
            if (value < 0.001) value = 0.001;
            return value;
        }




        // Notifies the chart of a changed property and redraws it when no update is pending.
        internal void Invalidate(uint flags)
        {
            // When the node is not attached to a chart, nothing happens, not even the
            // ChildPropertyChanged notice.
            LightningChartUltimate chart = ChartNode.GetChart(this);
            if (chart != null)
            {
                // The counter is changed only under the chart's update lock, so concurrent
                // updaters do not lose increments.
                lock (chart.m_updateLock)
                {
                    // Raising the counter marks an update in progress around the notification
                    // below.
                    chart.m_iUpdateCounter++;
                }

                // Passes this node as both the sender and the changed node, together with the
                // given flags and an empty property name.
                ChildPropertyChanged(this, this, flags, "");

                lock (chart.m_updateLock)
                {
                    // Lowers the counter back to its value before this call.
                    chart.m_iUpdateCounter--;
                }

                // Redraws only when no other update is pending. If an enclosing batch already held
                // the counter at 1, it goes 1 to 2 and back to 1, and no InvalidateVisual happens
                // here.
                if (chart.m_iUpdateCounter == 0) chart.InvalidateVisual();
            }
        }


        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -


        // Called after AspectRatioOptions property has been changed.
        internal void AspectRatioOptions_Changed(AspectRatioOptions newvalue)
        {
            // The field is set before the null test, so on null AspectRatioOptions_Open overwrites
            // it and also updates the property.
            m_aspectRatio = newvalue;

            // A non-null object is adopted as a sub-node of this instance through
            // SetSubNodeOwners.
            if (m_aspectRatio != null) m_aspectRatio.SetSubNodeOwners(this);
            else AspectRatioOptions_Open();
        }


        // Called after ZoomRectFill property has been changed.
        internal void ZoomRectFill_Changed (Fill newvalue)
        {
            // Either reparents the supplied fill or, on null, builds a new solid default fill and
            // pushes it into the property.
            m_zoomRectFill = newvalue;

            if (m_zoomRectFill != null) m_zoomRectFill.SetSubNodeOwners(this);
            else ZoomRectFill_Open();
        }


        // Called after ZoomOutRectFill property has been changed.
        internal void ZoomOutRectFill_Changed (Fill newvalue)
        {
            // Same pattern as ZoomRectFill_Changed, for the zoom-out fill.
            m_zoomOutRectFill = newvalue;

            if (m_zoomOutRectFill != null) m_zoomOutRectFill.SetSubNodeOwners(this);
            else ZoomOutRectFill_Open();
        }


        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -




        ~ZoomPanOptions ()
        {
            // The finalizer reuses Dispose, which releases only the auto Y fit node.
            Dispose();
        }


        #region Dispose


        /// <summary>
        /// Releases the auto Y fit options.
        /// </summary>
        public void Dispose()
        {
            // The null check makes repeated calls do nothing. Because the field ends as null, a
            // later SetSubNodeOwners call runs Open and rebuilds all default sub-nodes.
            if (m_autoYFit!=null) {
                m_autoYFit.Dispose ();
                m_autoYFit = null;
            }
        }

        #endregion


        // Called after LeftMouseButtonAction property has been changed.
        internal void LeftMouseButtonAction_Changed (MouseButtonAction newvalue)
        {
            // The sweeping-axis check runs only when the owner is a ViewXY, a chart is set and the
            // X axis list exists. Otherwise the value is accepted as given.
            ViewXY viewxy = m_owner as ViewXY;
            if (viewxy != null && m_chart != null && viewxy.m_listXAxes != null)
            {
                // Only Zoom is checked. Any other action goes to the else branch and is stored at
                // once.
                if (newvalue == MouseButtonAction.Zoom)
                {
                    bool found = false;
                    // Scans every X axis without stopping early. One axis in Sweeping mode is
                    // enough to refuse Zoom.
                    foreach (Axes.AxisX axisX in viewxy.m_listXAxes)
                    {
                        if (axisX.m_enumScrollMode == XAxisScrollMode.Sweeping)
                        {
                            found = true;
                        }
                    }

                    if (found)
                    {
                        // Falls back to the previous action. For example, with Pan stored and a
                        // sweeping axis present, setting Zoom leaves Pan.
                        newvalue = m_mouseButtonActionLeft;
                        // Pushes the previous action back into the property. That re-enters this
                        // method with it through the else branch before the error is reported.
                        this.SetCurrentValue(LeftMouseButtonActionProperty, newvalue);
                        // Reports the refusal to the chart as an invalid property setting, with
                        // this node as the source.
                        m_chart.ReportError(ErrorType.InvalidPropertySetting, this, "info_sweeping_axis_not_supported_in_mouse_zoom", "", true);
                    }
                } else
                    m_mouseButtonActionLeft = newvalue;
            }

            // Covers every path, including the case where the check is skipped for lack of a
            // ViewXY owner, chart or axis list.
            m_mouseButtonActionLeft = newvalue;
        }


        // Called after RightMouseButtonAction property has been changed.
        internal void RightMouseButtonAction_Changed (MouseButtonAction newvalue)
        {
            // Same conditions as for the left button: the check needs a ViewXY owner, a chart and
            // an X axis list.
            ViewXY viewxy = m_owner as ViewXY;
            if (viewxy != null && m_chart != null && viewxy.m_listXAxes != null)
            {
                if (newvalue == MouseButtonAction.Zoom)
                {
                    bool found = false;
                    // Any X axis in Sweeping mode refuses Zoom for the right button.
                    foreach (Axes.AxisX axisX in viewxy.m_listXAxes)
                    {
                        if (axisX.m_enumScrollMode == XAxisScrollMode.Sweeping)
                        {
                            found = true;
                        }
                    }

                    if (found)
                    {
                        // Keeps the previous right-button action in the field and reports the same
                        // error as the left button.
                        newvalue = m_mouseButtonActionRight;
                        m_chart.ReportError(ErrorType.InvalidPropertySetting, this, "info_sweeping_axis_not_supported_in_mouse_zoom", "", true);
                    }
                } else
                    m_mouseButtonActionRight = newvalue;
            }

            // Final store of the accepted or fallback action.
            m_mouseButtonActionRight = newvalue;
        }


        // Called after ZoomRectLine property has been changed.
        internal void ZoomRectLine_Changed (LineStyle newvalue)
        {
            // A null line is replaced by RecreateDefaultValueZoomRectLine, which also writes the
            // new line back into ZoomRectLineProperty.
            m_zoomRectLine = newvalue;

            if (m_zoomRectLine != null) m_zoomRectLine.SetSubNodeOwners(this);
            else RecreateDefaultValueZoomRectLine();
        }


        // Called after AutoYFit property has been changed.
        internal void AutoYFit_Changed (AutoYFit newvalue)
        {
            // On null, AutoYFit_Open builds a disabled default and pushes it back, so the property
            // does not stay null.
            m_autoYFit = newvalue;

            if (m_autoYFit != null) m_autoYFit.SetSubNodeOwners(this);
            else AutoYFit_Open();
        }


        // Called after RectangleZoomingThreshold property has been changed.
        internal void RectangleZoomingThreshold_Changed (PointIntXY newvalue)
        {
            // On null, a new (4, 4) threshold point is built and pushed into the property.
            m_rectangleZoomingThreshold = newvalue;

            if (m_rectangleZoomingThreshold != null) m_rectangleZoomingThreshold.SetSubNodeOwners(this);
            else RectangleZoomingThreshold_Open();
        }


        // Called after ZoomOutRectLine property has been changed.
        internal void ZoomOutRectLine_Changed (LineStyle newvalue)
        {
            // On null, a new solid default zoom-out line is built and pushed into the property.
            m_zoomOutRectLine = newvalue;

            if (m_zoomOutRectLine != null) m_zoomOutRectLine.SetSubNodeOwners(this);
            else ZoomOutRectLine_Open();
        }


        /// <summary>
        /// Runs after the serializer has rebuilt the object, to reattach its sub-nodes to this
        /// instance.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Passes this node as the owner, so the missing-sub-node check in SetSubNodeOwners
            // also runs after deserialization.
            SetSubNodeOwners(this);
        }


        /// <summary>
        /// Set subnode owners.
        /// </summary>
        [Description ("Set subnode owners.")]
        public override bool SetSubNodeOwners (IChartNode ownerNode)
        {
            // The base class result is kept and combined with the results for the sub-nodes below.
            bool modified = base.SetSubNodeOwners (ownerNode);

            // A missing auto Y fit node is taken as a sign that the sub-nodes are absent. Open
            // rebuilds all seven defaults, and the result is reported as modified.
            if (m_autoYFit == null)
            {
                Open();
                modified = true;
            } else {

                // The |= operator evaluates its right side every time, so each of the three
                // sub-nodes is reparented even when an earlier one already reported a change.
                modified |= m_autoYFit.SetSubNodeOwners(this);
                modified |= m_zoomRectLine.SetSubNodeOwners(this);
                modified |= m_aspectRatio.SetSubNodeOwners(this);
            }

            return modified;
        }



        public override string ToString()
        {
            // Returns an empty string instead of the default type-name text.
            return "";
        }



        //===================   FREEZABLE   ==================


        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // Freezable clones start from this instance. The parameterless constructor gives the
            // new object its own default sub-nodes through Open.
            return new ZoomPanOptions();
        }
    }
}
