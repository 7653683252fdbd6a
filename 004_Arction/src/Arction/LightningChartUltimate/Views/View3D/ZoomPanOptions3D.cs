using System;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Series3D;
using SharpDX;
using System.ComponentModel;
using System.Collections.Generic;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// Mouse, wheel and multitouch settings for a 3D view, plus the auto-fit range search over its
    /// series. Only AutoFit notifies the owner when set; the other setters just store the value.
    /// </summary>
    [Description("Zoom, pan and rotation options for View3D")]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Serializable]
    public class ZoomPanOptions3D : ZoomPanOptions3DBase
    {
        /// <summary>
        /// Excluded from serialization, so it is null after deserialization until an owner is set
        /// again.
        /// </summary>
        [NonSerialized]
        internal View3DBase m_view;

        internal bool m_bAutoFit = false;
        internal MouseButtonAction3D m_mouseButtonActionLeft = MouseButtonAction3D.Rotate;
        internal MouseButtonAction3D m_mouseButtonActionRight = MouseButtonAction3D.Pan;
        internal bool m_bAllowZoom = true;

        // Settings the 3D view's mouse code reads (written for this build from its uses).
        internal MouseButtonAction3D m_mouseButtonActionMiddle = MouseButtonAction3D.Pan;
        /// <summary>Zooming and panning keep the mouse inside the graph.</summary>
        internal bool m_bLimitZoomInsideGraph = true;
        /// <summary>What a zoom rectangle drawn from right to left does.</summary>
        internal RightToLeftZoomAction3D m_rightToLeftZoomAction;
        /// <summary>The zoom box: its colour, its edge lines when zooming in and out, the cross drawn when zooming out.</summary>
        internal System.Drawing.Color m_colorZoomBox = System.Drawing.Color.FromArgb(40, 0, 128, 255);
        internal LineStyle m_lineStyleEdgeZoomIn;
        internal LineStyle m_lineStyleEdgeZoomOut;
        internal bool m_bDrawFrontCrossWhenZoomingOut = true;
        /// <summary>How far (in pixels) the mouse must move before a zoom rectangle starts.</summary>
        internal PointIntXY m_rectangleZoomingThreshold;

        internal AxisMouseWheelAction m_mouseWheelAction = AxisMouseWheelAction.Pan;
        internal float m_fWheelAreaThickness = 2.0f;

        /// <summary>
        /// Leaves the owner and m_view unset. GetAutoFitRange then returns false with an inverted
        /// range.
        /// </summary>
        public ZoomPanOptions3D()
        {
        }

        [Description("Constructor.")]
        public ZoomPanOptions3D(View3DBase owner)
            : base(owner)
        {
            m_view = owner;
            m_lineStyleEdgeZoomIn = new LineStyle(this);
            m_lineStyleEdgeZoomOut = new LineStyle(this);
            m_rectangleZoomingThreshold = new PointIntXY(this, 4, 4);
        }

        ~ZoomPanOptions3D()
        {
            Dispose();
        }

        /// <summary>
        /// Release allocated resources.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Return minimum and maximum values for all axes. This may differ from the currently viewed range if
        /// axes do not use automatic ranging.
        /// Returns a boolean value indicating if valid ranges were found (true is returned if series exist and
        /// range can be calculated).
        /// </summary>
        public bool GetAutoFitRange(out PointDouble3D minimum, out PointDouble3D maximum)
        {
            //Not yet initialized.
            if (this._owner == null)
            {
                // Without an owner, the outputs form an inverted range, with minimum at MaxValue
                // and maximum at MinValue, so any real value would replace them.
                minimum = new PointDouble3D(Double.MaxValue, Double.MaxValue, Double.MaxValue);
                maximum = new PointDouble3D(Double.MinValue, Double.MinValue, Double.MinValue);

                return false;
            }

            minimum = new PointDouble3D();
            maximum = new PointDouble3D();



            //Check series.
            List<SeriesBase3D> seriesList = m_view.GetSeriesList();
            // With no series, this returns false and leaves the outputs as freshly constructed
            // points.
            if (seriesList.Count > 0)
            {
                //Calculate ranges.
                double min_X = double.MaxValue;
                // The seeds are inverted so that the first reported series range replaces them.
                double min_Y = double.MaxValue;
                double min_Z = double.MaxValue;

                double max_X = double.MinValue;
                double max_Y = double.MinValue;
                double max_Z = double.MinValue;


                int listCount = seriesList.Count;
                // Stays false unless some series reports a range. In that case an axis no series
                // touched keeps its inverted seed.
                bool rangeCalculated = false;

                for (int t = 0; t < listCount; t++)
                {
                    SeriesBase3D series = seriesList[t];

                    //Get data ranges from this series.
                    if (series.GetMinMaxValues(out minimum, out maximum))
                    {
                        if (minimum.X < min_X)
                            min_X = minimum.X;

                        if (minimum.Y < min_Y)
                            min_Y = minimum.Y;

                        if (minimum.Z < min_Z)
                            min_Z = minimum.Z;

                        if (max_X < maximum.X)
                            max_X = maximum.X;

                        if (max_Y < maximum.Y)
                            max_Y = maximum.Y;

                        if (max_Z < maximum.Z)
                            max_Z = maximum.Z;

                        rangeCalculated = true;
                    }

                    //BarSeries has a base level which might exceed the data ranges.
                    if (series as Series3D.BarSeries3D != null)
                    {
                        Series3D.BarSeries3D barSeries = series as Series3D.BarSeries3D;
                        double baseline = barSeries.m_dBaseLevel;

                        //Modify ranges.
                        if (baseline < min_Y)
                            min_Y = baseline;
                        else if (max_Y < baseline)
                            max_Y = baseline;
                    }
                }

                //Calculate final min & max.
                minimum.X = min_X;
                minimum.Y = min_Y;
                minimum.Z = min_Z;

                maximum.X = max_X;
                maximum.Y = max_Y;
                maximum.Z = max_Z;


                // True only if some series reported a range. Bar base levels alone do not make the
                // result true.
                return rangeCalculated;
            }

            return false;
        }

        /// <summary>
        /// Returns an empty string, so no text is shown wherever the object's string form is
        /// displayed.
        /// </summary>
        public override String ToString()
        {
            return "";
        }

        #region Properties
        /// <summary>
        /// Left mouse button action. Default is MouseButtonAction3D.Rotate
        /// </summary>
        [Description("Left mouse button action.")]
        [DefaultValue(MouseButtonAction3D.Rotate)]
        public MouseButtonAction3D LeftMouseButtonAction
        {
            get
            {
                return m_mouseButtonActionLeft;
            }
            set
            {
                m_mouseButtonActionLeft = value;
            }
        }

        /// <summary>
        /// Right mouse button action. Default is MouseButtonAction3D.Pan
        /// </summary>
        [Description("Right mouse button action.")]
        [DefaultValue(MouseButtonAction3D.Pan)]
        public MouseButtonAction3D RightMouseButtonAction
        {
            get
            {
                return m_mouseButtonActionRight;
            }
            set
            {
                m_mouseButtonActionRight = value;
            }
        }

        /// <summary>
        /// Pan sensitivity. Default is 1.0
        /// </summary>
        [Description("Pan sensitivity")]
        [DefaultValue(typeof(double), "1")]
        public double PanSensitivity
        {
            get
            {
                return m_dPanSensitivity;
            }
            set
            {
                // Negative values clamp to 0, and 0 itself is accepted.
                if (value < 0.0)
                {
                    value = 0.0;
                }

                m_dPanSensitivity = value;
            }
        }

        /// <summary>
        /// Rotation sensitivity. Default is 1.0
        /// </summary>
        [Description("Rotation sensitivity")]
        [DefaultValue(typeof(double), "1")]
        public double RotationSensitivity
        {
            get
            {
                return m_dRotationSensitivity;
            }
            set
            {
                // Negative values clamp to 0, and 0 itself is accepted.
                if (value < 0.0)
                {
                    value = 0.0;
                }

                m_dRotationSensitivity = value;
            }
        }

        /// <summary>
        /// Zoom factor. Default is 1.1
        /// </summary>
        [Description("Zoom factor for zoom in / out")]
        [DefaultValue(typeof(double), "1.1")]
        public double ZoomFactor
        {
            get
            {
                return m_dZoomFactor;
            }
            set
            {
                // Clamped to at least 0.001 so the factor stays positive. Values below 1 are
                // accepted.
                if (value < 0.001)
                {
                    value = 0.001;
                }

                m_dZoomFactor = value;
            }
        }

        /// <summary>
        /// Allow zoom. Default is true.
        /// </summary>
        [Description("Allow zoom operations")]
        [DefaultValue(true)]
        public bool AllowZoom
        {
            get
            {
                return m_bAllowZoom;
            }
            set
            {
                m_bAllowZoom = value;
            }
        }

        /// <summary>
        /// Auto fit ranges to series. Default is false.
        /// </summary>
        [Description("Auto fit axis ranges to set series.")]
        [DefaultValue(false)]
        public bool AutoFit
        {
            get
            {
                return m_bAutoFit;
            }
            set
            {
                bool previous = m_bAutoFit;
                m_bAutoFit = value;

                // Passes 1 when the value actually changed and 0 when it was set to the same
                // value.
                ChildPropertyChanged(this, this, previous != m_bAutoFit ? 1u : 0u, "");
            }
        }

        /// <summary>
        /// Mouse wheel action on axis. Default is AxisMouseWheelAction.Pan
        /// </summary>
        [Description("Mouse wheel action on axis.")]
        [DefaultValue(AxisMouseWheelAction.Pan)]
        public AxisMouseWheelAction AxisMouseWheelAction
        {
            get
            {
                return m_mouseWheelAction;
            }
            set
            {
                m_mouseWheelAction = value;
            }
        }

        /// <summary>
        /// Mouse wheel reactive axis thickness. Default is 2.0f
        /// </summary>
        [Description("Mouse wheel reactive axis thickness.")]
        [DefaultValue(typeof(float), "2")]
        public float WheelAreaThickness
        {
            get
            {
                return m_fWheelAreaThickness;
            }
            set
            {
                m_fWheelAreaThickness = value;
            }
        }

        /// <summary>
        /// Enable multitouch zooming.
        /// </summary>
        [Description("Enable multitouch zooming.")]
        [DefaultValue(true)]
        public bool MultiTouchZoomEnabled
        {
            get
            {
                return m_bMultiTouchZoomEnabled;
            }
            set
            {
                m_bMultiTouchZoomEnabled = value;
            }
        }

        /// <summary>
        /// Enable multitouch panning.
        /// </summary>
        [Description("Enable multitouch panning.")]
        [DefaultValue(true)]
        public bool MultiTouchPanEnabled
        {
            get
            {
                return m_bMultiTouchPanEnabled;
            }
            set
            {
                m_bMultiTouchPanEnabled = value;
            }
        }

        #endregion
    }
}
