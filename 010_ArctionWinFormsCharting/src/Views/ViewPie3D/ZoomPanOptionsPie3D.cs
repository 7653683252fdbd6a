/*
 * Holds the mouse button actions for a 3D pie view and computes the world range covered by the
 * data of that view's series. GetAutoFitRange asks each series for its minimum and maximum and
 * merges them into one box. The base level of each BarSeries3D is included in the Y range. The
 * result is false when there is no render engine, no series, or no series that reports data. The
 * action setters only store the value and raise no change notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.TypeConverters;

using A;
using Arction.WinForms.Charting.Series3D;
using Arction.RenderingDefinitions;


namespace Arction.WinForms.Charting.Views.ViewPie3D
{
    /// <summary>
    /// Zoom, pan and rotation options for View3D.
    /// 
    /// <para>
    /// See more from demo application.
    /// </para>
    /// </summary>
    [Serializable]
    [Description("Zoom, pan and rotation options for View3D")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class ZoomPanOptionsPie3D : ZoomPanOptions3DBase
    {
        #region Constructor, destructor.

        /// <summary>
        /// Constructor.
        /// </summary>
        public ZoomPanOptionsPie3D() : base()
        {
            // The parameterless constructor leaves chartViewOwner unset. GetAutoFitRange reads
            // that field through a ViewPie3D cast.
            zoomPanOptions_init();
        }



        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner"></param>
        [Description("Constructor.")]
        public ZoomPanOptionsPie3D(ViewPie3D owner) : base(owner)
        {
            // The owning pie view is stored here, and GetAutoFitRange later takes its series list
            // from it.
            chartViewOwner = owner;
            zoomPanOptions_init();
        }



        /// <summary>
        /// Destructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The view reference is cleared before base disposal, so the series list is no longer
            // reachable afterwards.
            chartViewOwner = null;
            base.Dispose(disposing);
        }



        private void zoomPanOptions_init()
        {
        }

        #endregion





        #region Variables and properties.

        internal MouseButtonAction3DPie m_mouseButtonActionLeft = MouseButtonAction3DPie.Rotate;
        /// <summary>
        /// Left mouse button action.
        /// </summary>
        [DefaultValue(MouseButtonAction3DPie.Rotate)]
        [Description("Left mouse button action.")]
        public MouseButtonAction3DPie LeftMouseButtonAction
        {
            get
            {
                return m_mouseButtonActionLeft;
            }
            set
            {
                // Stored without any change notification, as in the middle and right setters.
                m_mouseButtonActionLeft = value;
            }
        }

        internal MouseButtonAction3DPie m_mouseButtonActionMiddle = MouseButtonAction3DPie.Pan;
        /// <summary>
        /// Middle mouse button action.
        /// </summary>
        [DefaultValue(MouseButtonAction3DPie.Pan)]
        [Description("Middle mouse button action.")]
        public MouseButtonAction3DPie MiddleMouseButtonAction
        {
            get
            {
                return m_mouseButtonActionMiddle;
            }
            set
            {
                m_mouseButtonActionMiddle = value;
            }
        }

        internal MouseButtonAction3DPie m_mouseButtonActionRight = MouseButtonAction3DPie.Pan;
        /// <summary>
        /// Right mouse button action.
        /// </summary>
        [DefaultValue(MouseButtonAction3DPie.Pan)]
        [Description("Right mouse button action.")]
        public MouseButtonAction3DPie RightMouseButtonAction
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
        #endregion





        #region Public methods.

        /// <summary>
        /// Returns the min and max data values of the series in world.
        /// </summary>
        /// <returns></returns>
        public bool GetAutoFitRange(out PointDouble3D minimum, out PointDouble3D maximum)
        {
            // Without a render engine, the outputs are set to an inverted box (minimum at
            // MaxValue, maximum at MinValue) that no merge would treat as containing data.
            if (renderEngine == null)
            {
                minimum = new PointDouble3D(Double.MaxValue, Double.MaxValue, Double.MaxValue);
                maximum = new PointDouble3D(Double.MinValue, Double.MinValue, Double.MinValue);
                return false;
            }

            // These placeholders are overwritten by each series call, and on a non-empty list by
            // the merged result at the end.
            minimum = new PointDouble3D();
            maximum = new PointDouble3D();

            List<SeriesBase3D> list = ((ViewPie3D)chartViewOwner).getSeriesList();
            if (0 < list.Count)
            {
                // The accumulators start inverted, so the first series that reports data sets them
                // directly. The names starting with minimumMax hold the maxima.
                Double minimumMinX = Double.MaxValue;
                Double minimumMinY = Double.MaxValue;
                Double minimumMinZ = Double.MaxValue;
                Double minimumMaxX = Double.MinValue;
                Double minimumMaxY = Double.MinValue;
                Double minimumMaxZ = Double.MinValue;

                Int32 cntCount = list.Count;
                Boolean bDataExist = false;
                for (Int32 cnt = 0; cnt < cntCount; cnt++)
                {
                    SeriesBase3D series = list[cnt];
                    // A series that reports no data is left out of the X/Y/Z merge, but its bar
                    // base level below is still applied.
                    if (series.GetMinMaxValues(out minimum, out maximum))
                    {
                        if (minimum.X < minimumMinX)
                        {
                            minimumMinX = minimum.X;
                        }
                        if (minimum.Y < minimumMinY)
                        {
                            minimumMinY = minimum.Y;
                        }
                        if (minimum.Z < minimumMinZ)
                        {
                            minimumMinZ = minimum.Z;
                        }
                        if (minimumMaxX < maximum.X)
                        {
                            minimumMaxX = maximum.X;
                        }
                        if (minimumMaxY < maximum.Y)
                        {
                            minimumMaxY = maximum.Y;
                        }
                        if (minimumMaxZ < maximum.Z)
                        {
                            minimumMaxZ = maximum.Z;
                        }
                        bDataExist = true;
                    }

                    // bar extend y-values.
                    if (series is BarSeries3D)
                    {
                        Double dBarMinimum = (series as BarSeries3D).m_dBaseLevel;
                        if (dBarMinimum < minimumMinY)
                        {
                            minimumMinY = dBarMinimum;
                        }
                        else if (minimumMaxY < dBarMinimum)
                        {
                            minimumMaxY = dBarMinimum;
                        }
                    }
                }

                // The merged box is written over whatever the last series call left in the out
                // parameters.
                minimum.X = minimumMinX;
                minimum.Y = minimumMinY;
                minimum.Z = minimumMinZ;
                maximum.X = minimumMaxX;
                maximum.Y = minimumMaxY;
                maximum.Z = minimumMaxZ;

                // True only if at least one series reported data. Otherwise X and Z stay inverted,
                // and Y holds only base levels, if any.
                return bDataExist;
            }

            // An empty series list returns false, and the outputs keep the values from new
            // PointDouble3D().
            return false;
        }

        #endregion





        #region Base methods.

        /// <summary>
        /// ToString method.
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // Returns an empty string whatever the options hold.
            return "";
        }

        #endregion
    }
}
