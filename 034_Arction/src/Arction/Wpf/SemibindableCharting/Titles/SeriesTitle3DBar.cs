/*
 * Holds a 3D world-space offset for a bar series title as a WPF dependency property, mirrored in a
 * field that painting and disposal use directly. Construction makes a zero offset owned by the
 * title and writes it to the property. Later assignments go through the change callback, which
 * swaps the field, disposes the replaced offset, re-owns the new one and invalidates the chart. A
 * null assignment, or an empty field at paint time, is replaced by a new zero offset.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Arction.Wpf.SemibindableCharting.TypeConverters;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Arction.Wpf.SemibindableCharting.Collections;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views.View3D;

namespace Arction.Wpf.SemibindableCharting.Titles
{
    /// <summary>
    /// Series 3D bar title.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Series3DBar title.")]

    public class SeriesTitle3DBar : SeriesTitle3DBase
    {
        #region Declarations

        /// <summary>
        /// Mirror of the WorldOffset value; the change callback compares against it to skip
        /// repeated assignments.
        /// </summary>
        internal PointFloatXYZ m_worldOffset;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public SeriesTitle3DBar()
            : base()
        {

        }

        /// <summary>
        /// Constructor with owner.
        /// </summary>
        /// <param name="owner"></param>
        public SeriesTitle3DBar(IChartNode owner)
            : base(owner)
        {

        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Identifies the WorldOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty WorldOffsetProperty =
            DependencyProperty.Register("WorldOffset", typeof(PointFloatXYZ),
            typeof(SeriesTitle3DBar), new PropertyMetadata(null, new PropertyChangedCallback(WorldOffsetChanged)));

        #endregion

        #region System

        /// <summary>
        /// Constructor for base class
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            SeriesTitle3DBar_Construct();
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            //dispose
            if (disposing)
                if (m_worldOffset != null)
                    m_worldOffset.Dispose();

            //cleanup
            m_worldOffset = null;

            // The field is cleared even when disposing is false, so a later paint builds a new
            // zero offset.
            base.Dispose(disposing);
        }

        #endregion

        #region SeriesTitle3DBar_Construct

        /// <summary>
        /// SeriesTitle3DBar_Construct
        /// </summary>
        private void SeriesTitle3DBar_Construct()
        {
            //dependency properties
            if (m_worldOffset != null)
                m_worldOffset.Dispose();
            // The old offset was disposed just above; the new one starts at (0, 0, 0) with this
            // title as owner.
            m_worldOffset = new PointFloatXYZ((IChartNode)this, 0.0f, 0.0f, 0.0f);
            // SetCurrentValue keeps any binding on the property; the callback then finds the value
            // equal to the field and returns.
            SetCurrentValue(WorldOffsetProperty, m_worldOffset);

        }

        #endregion

        #region Get Set Properties

        #region SetInternalWorldOffset

        /// <summary>
        /// SetInternalWorldOffset.
        /// </summary>
        /// <param name="val"></param>
        private void SetInternalWorldOffset(PointFloatXYZ val)
        {
            // Disposes the old offset only if a different instance arrives, so reassigning the
            // same object keeps it usable.
            if (m_worldOffset != null)
                if (m_worldOffset != val)
                    m_worldOffset.Dispose();

            m_worldOffset = val;

            // Null is not kept: the construct helper replaces it with a zero offset and writes
            // that back to the property.
            if (m_worldOffset != null)
                m_worldOffset.UpdateOwner(this);
            else
                SeriesTitle3DBar_Construct();
        }

        #endregion

        #region WorldOffset

        /// <summary>
        /// Gets or sets offset as world values.
        /// 
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets offset as world values. This is a dependency property.")]
        public PointFloatXYZ WorldOffset
        {
            get
            {
                return (PointFloatXYZ)GetValue(WorldOffsetProperty);
            }
            set
            {
                SetValue(WorldOffsetProperty, value);
            }
        }

        #endregion

        #endregion

        #region OnPaint

        /// <summary>
        /// OnPaint.
        /// </summary>
        /// <returns></returns>
        internal override bool OnPaint(PaintArgs args)
        {
            bool needUpdate = base.OnPaint(args);

            if (m_worldOffset == null)
            {
                // Only the field is refilled here, not the dependency property.
                m_worldOffset = new PointFloatXYZ((IChartNode)this, 0.0f, 0.0f, 0.0f);
                needUpdate = true;
            }
            else
            {
                // UpdateOwner's result is OR-ed in, so an owner change also requests an update.
                needUpdate |= m_worldOffset.UpdateOwner(this);
            }

            return needUpdate;
        }

        #endregion

        #region WorldOffset Callback

        /// <summary>
        /// WorldOffsetChanged
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        internal static void WorldOffsetChanged(DependencyObject d,  DependencyPropertyChangedEventArgs e)
        {
            SeriesTitle3DBar instance = (SeriesTitle3DBar)d;

            PointFloatXYZ newValue = (PointFloatXYZ)e.NewValue;
            // The construct helper stores the field before its own SetCurrentValue, so this early
            // return stops that call from running the swap and chart invalidation a second time.
            if (instance.m_worldOffset == newValue)
                return;
            
            instance.SetInternalWorldOffset((PointFloatXYZ)e.NewValue);

            // Invalidation follows the swap so the chart sees the new offset.
            instance.InvalidateChart(0, null);
        }

        #endregion

        #region CreateInstanceCore

        /// <summary>
        /// CreateInstanceCore
        /// </summary>
        /// <returns></returns>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // Freezable cloning calls this; returning this type keeps clones as bar series titles.
            return new SeriesTitle3DBar();
        }

        #endregion
    }
}
