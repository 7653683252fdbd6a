/*
 * Base for event markers placed on a polar view. Each marker is given as an angle in degrees, with
 * a radian copy for calculations, and an amplitude, and it is tied to one polar axis by its index
 * in the owner view's axis list. Property callbacks keep these fields in step with the dependency
 * properties and invalidate the chart with flag values. A change of angle also raises
 * PositionChanged, whose handlers may ask for rendering to be cancelled. During mouse dragging,
 * pixel coordinates are turned back into angle and amplitude through the assigned axis. The angle
 * in radians is not serialized and is computed again from the degrees after deserialization.
 */
using A;
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.ContentTree;

namespace Arction.WPF.LightningChartUltimate.EventMarkers
{
    /// <summary>
    /// Polar event marker base class.
    /// </summary>
    [Serializable()]
    [Description("Polar event marker base class.")]
    public abstract class PolarAxisEventMarkerBase : EventMarkerCommonBase
    {
        internal const float CM = 1;

        /// <summary>
        /// Radian form of the angle. It is kept in step by AngleValueChanged and OnDeserialized,
        /// and a drag writes it directly.
        /// </summary>
        [NonSerialized]
        internal double m_dAngleRadian;
        /// <summary>
        /// Index into the owner view's polar axis list, or -1 for no axis.
        /// </summary>
        internal int m_iAssignPolarAxisIndex;

        /// <summary>
        /// Angle value in degrees.
        /// </summary>
        double m_dAngleUI;

        /// <summary>
        /// Amplitude value.
        /// </summary>
        internal double m_dAmplitude;

        // Event
        [field: NonSerialized()]
        private PositionChangedHandler onPositionChanged;




        /// <summary>
        /// The axis is stored directly. Its index is then looked up in the owner's list and written
        /// to the property. An axis missing from that list gives -1, and the callback then treats
        /// the marker as having no axis.
        /// </summary>
        public PolarAxisEventMarkerBase(Views.ViewPolar.ViewPolar owner, AxisPolar axis)
            : base(owner)
        {
            this.m_axisPolar = axis;

            if (axis != null && owner != null)
            {
                m_iAssignPolarAxisIndex = owner.m_listAxesPolar.IndexOf(axis);
                // SetCurrentValue runs AssignPolarAxisIndexChanged only when the index differs
                // from the default 0. For index 0 the axis set above stays as it is.
                SetCurrentValue(AssignPolarAxisIndexProperty, m_iAssignPolarAxisIndex);
            }

        }





        #region Dependency properties

        /// <summary>
        /// Gets or sets index of polar axis assigned to this series. Give -1 when you don't want to assign it yet to any axis. This is a dependency property.
        /// </summary>
        [DefaultValue(0)]
        [Description("Gets or sets index of polar axis assigned to this series. Give -1 when you don't want to assign it yet to any axis. This is a dependency property.")]
        public int AssignPolarAxisIndex
        {
            get { return (int)GetValue(AssignPolarAxisIndexProperty); }
            set { SetValue(AssignPolarAxisIndexProperty, value); }
        }
        public static readonly DependencyProperty AssignPolarAxisIndexProperty = DependencyProperty.Register(DK.B(31213), typeof(int), typeof(PolarAxisEventMarkerBase), new PropertyMetadata(0, new PropertyChangedCallback(AssignPolarAxisIndexChanged)));



        /// <summary>
        /// Acts only when the marker has an owner view; otherwise nothing, not even the index
        /// field, is updated. -1 detaches the axis, an index inside the list selects that axis, and
        /// anything else throws.
        /// </summary>
        internal static void AssignPolarAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolarAxisEventMarkerBase series = (PolarAxisEventMarkerBase)d;
            int iNewIndex = (int)e.NewValue;

            Views.ViewPolar.ViewPolar owner = (Views.ViewPolar.ViewPolar)series.m_owner;
            if (owner != null)
            {
                AxisPolar axisPrev = series.m_axisPolar;
                if (iNewIndex == -1)
                {
                    series.m_axisPolar = null;
                }
                else if (iNewIndex >= 0 && iNewIndex < owner.m_listAxesPolar.Count)
                {
                    series.m_axisPolar = owner.m_listAxesPolar[iNewIndex];
                }
                else
                    throw new Exception(DK.B(31164));

                // The index is stored even when it selects the same axis; a redraw with flags 96
                // follows only when the axis object actually changes.
                series.m_iAssignPolarAxisIndex = iNewIndex;

                if (series.m_axisPolar != axisPrev)
                {
                    series.InternalInvalidate(96);
                }
            }
        }




        /// <summary>
        /// Gets or sets angle value of event. This is a dependency property.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Gets or sets angle value of event. This is a dependency property.")]
        public double AngleValue
        {
            get { return (double)GetValue(AngleValueProperty); }
            set { SetValue(AngleValueProperty, value); }
        }
        public static readonly DependencyProperty AngleValueProperty = DependencyProperty.Register(DK.B(34475), typeof(double), typeof(PolarAxisEventMarkerBase), new PropertyMetadata((double)0, new PropertyChangedCallback(AngleValueChanged)));



        /// <summary>
        /// Example: 90 degrees is stored in m_dAngleUI, and m_dAngleRadian becomes about 1.5708.
        /// </summary>
        internal static void AngleValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolarAxisEventMarkerBase series = (PolarAxisEventMarkerBase)d;
            double dVal = (double)e.NewValue;

            if (series.m_dAngleUI == dVal)
                return;

            series.m_dAngleUI = dVal;
            series.m_dAngleRadian = MathRoutines.DegreesAsRadians(dVal);

            uint invalidateProperties = 32;
            bool bCancelRendering = false;

            // PositionChanged handlers run only when the marker has an owner. They receive the
            // angle in degrees and may set cancelRendering.
            if (series.Owner != null)
            {
                if (series.onPositionChanged != null)
                {
                    series.onPositionChanged(series, series.m_dAngleUI, ref bCancelRendering);
                }


                if (bCancelRendering)
                {
                    // When a handler asks to cancel, the flags passed on become 32 | 32768 = 32800
                    // instead of 32.
                    invalidateProperties |= 32768;
                }
            }
            series.InternalInvalidate(invalidateProperties);
        }



        /// <summary>
        /// Gets or sets amplitude of event. This is a dependency property.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Gets or sets amplitude of event. This is a dependency property.")]
        public double Amplitude
        {
            get { return (double)GetValue(AmplitudeProperty); }
            set { SetValue(AmplitudeProperty, value); }
        }
        public static readonly DependencyProperty AmplitudeProperty = DependencyProperty.Register(DK.B(31145), typeof(double), typeof(PolarAxisEventMarkerBase), new PropertyMetadata((double)0, new PropertyChangedCallback(AmplitudeChanged)));


        /// <summary>
        /// Amplitude changes invalidate with the same flag value 32 as angle changes, but raise no
        /// event.
        /// </summary>
        internal static void AmplitudeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolarAxisEventMarkerBase series = (PolarAxisEventMarkerBase)d;
            double dVal = (double)e.NewValue;

            if (series.m_dAmplitude == dVal)
                return;

            series.m_dAmplitude = dVal;
            series.InternalInvalidate(32);
        }



        #endregion




        /// <summary>
        /// m_dAngleRadian is not serialized, so it is computed again from the restored degree
        /// value.
        /// </summary>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            m_dAngleRadian = MathRoutines.DegreesAsRadians(m_dAngleUI);
        }




        /// <summary>
        /// Declared with new, so this runs only when called through this type or a derived type,
        /// not through a base-class reference.
        /// </summary>
        public new bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bOwnerChanged = base.SetSubNodeOwners(ownerNode);

            // Does nothing when there is no owner or the polar view has no axes.
            if (Owner != null && Owner.m_viewPolar.m_listAxesPolar.Count > 0)
            {
                // Example: with 3 axes and a stored index of 5, the index falls back to 0, the
                // first axis. Only the field changes, not the dependency property. An index of -1
                // is kept, and the axis is then left as it was.
                if (Owner.m_viewPolar.m_listAxesPolar.Count <= m_iAssignPolarAxisIndex)
                    m_iAssignPolarAxisIndex = 0;

                // Attach this series to the assigned axis.
                if (m_iAssignPolarAxisIndex >= 0)
                    this.m_axisPolar = Owner.m_viewPolar.m_listAxesPolar[m_iAssignPolarAxisIndex];
            }

            return bOwnerChanged;
        }





        /// <summary>
        /// Hit test with inclusive edges against two symbol rectangles; a point inside either one
        /// counts. Example: with a rectangle at X 10 and width 20, both x = 10 and x = 30 count as
        /// a hit.
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            return ((x >= m_rectSymbolPage0.X && x <= m_rectSymbolPage0.Right && y >= m_rectSymbolPage0.Y && y <= m_rectSymbolPage0.Bottom) ||
                (x >= m_rectSymbolPage1.X && x <= m_rectSymbolPage1.Right && y >= m_rectSymbolPage1.Y && y <= m_rectSymbolPage1.Bottom));
        }





        /// <summary>
        /// Event marker position on axis has been changed.
        /// </summary>
        [Description("Event marker position on axis has been changed.")]
        public event PositionChangedHandler PositionChanged
        {
            // Lock-free add: a new combined delegate is built from the value just read and swapped
            // in with CompareExchange. If another thread changed the field in between, the loop
            // retries with that newer value.
            add
            {
                PositionChangedHandler presentValue = onPositionChanged;
                PositionChangedHandler comparand;
                PositionChangedHandler handler3;
                do
                {
                    comparand = presentValue;
                    handler3 = (PositionChangedHandler)System.Delegate.Combine(comparand, value);
                    presentValue = System.Threading.Interlocked.CompareExchange<PositionChangedHandler>(ref onPositionChanged, handler3, comparand);
                }
                while (presentValue != comparand);
            }
            // Removal uses the same compare-and-swap retry loop as add.
            remove
            {
                PositionChangedHandler presentValue = onPositionChanged;
                PositionChangedHandler comparand;
                PositionChangedHandler handler3;
                do
                {
                    comparand = presentValue;
                    handler3 = (PositionChangedHandler)System.Delegate.Remove(comparand, value);
                    presentValue = System.Threading.Interlocked.CompareExchange<PositionChangedHandler>(ref onPositionChanged, handler3, comparand);
                }
                while (presentValue != comparand);
            }
        }
        /// <summary>
        /// Delegate for event OnPositionChanged.
        /// </summary>
        [Description("Delegate for event OnPositionChanged.")]
        public delegate void PositionChangedHandler(PolarAxisEventMarkerBase sender, double newValue, ref bool cancelRendering);






        /// <summary>
        /// A drag needs an assigned axis to turn pixels into polar values; without one the drag is
        /// ignored.
        /// </summary>
        protected override void SetItemDragPosition(int x, int y)
        {
            if (m_axisPolar == null)
                return;

            m_bSetBindingPositionOnDrag = true;

            try
            {
                // The pixel position is the drag offset plus the start position. Half of the
                // axis's m_width goes in as the third argument. The result is written directly
                // into the angle and amplitude fields, bypassing the dependency properties.
                m_axisPolar.GetAngleAmplitudeFromPixelCoordinates(m_iMouseX + m_iMouseStartX, m_iMouseY + m_iMouseStartY, m_axisPolar.m_width / 2d, out m_dAngleRadian, out m_dAmplitude);
                // The new angle and amplitude also become the stored drag start point.
                m_nodeDragStart = new PointDouble2D(m_dAngleRadian, m_dAmplitude);
            }
            catch
            {
            }
        }








        /// <summary>
        /// Returns an empty string for every instance.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
