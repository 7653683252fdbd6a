/*
 * Holds a 3D world-space offset for a bar value title as a WPF dependency property, mirrored in a
 * field, and hides the inherited title text behind a read-only property. Construction makes a zero
 * offset owned by the title and writes it to the property. Later assignments go through the change
 * callback, which swaps the field, disposes the replaced offset, re-owns the new one and
 * invalidates the chart. A null assignment is replaced by a new zero offset.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.SemibindableCharting.Designer;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.TypeConverters;
using Arction.Wpf.SemibindableCharting.Views.View3D;

namespace Arction.Wpf.SemibindableCharting.Titles
{
    /// <summary>
    /// Value 3D bar title.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("3DBar value title.")]
    public class ValueTitle3DBar : SeriesTitle3DBase
    {
        #region Declarations

        /// <summary>
        /// Mirror of the WorldOffset value, disposed by this class when it is replaced or when the
        /// title is disposed.
        /// </summary>
        internal PointFloatXYZ m_worldOffset;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public ValueTitle3DBar()
            : base()
        {

        }

        /// <summary>
        /// Constructor with owner.
        /// </summary>
        /// <param name="owner"></param>
        public ValueTitle3DBar(IChartNode owner)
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
            typeof(ValueTitle3DBar), new PropertyMetadata(null, new PropertyChangedCallback(WorldOffsetChanged)));

        #endregion

        #region Get Set Properties
        #region Text

        /// <summary>
        /// Title text. Not applicable with value title!
        /// </summary>
        [Description("Title text. Not applicable with value title!")]
        [Browsable(false)]
        public new string Text
        {
            // This read-only member returns the stored base text; a reference typed as the base
            // class still reaches the base Text, and Browsable(false) keeps this one out of
            // property grids.
            get { return m_strTitleText; }
        }

        #endregion

        #endregion

        #region System

        /// <summary>
        /// Constructor for base class
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            // Runs after base setup, so the offset is attached to an already constructed title.
            ValueTitle3D_Construct();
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

            // The field is cleared even when disposing is false; it is disposed only on the
            // disposing path.
            base.Dispose(disposing);
        }
        #endregion

        #region ValueTitle3D_Construct

        /// <summary>
        /// ValueTitle3D_Construct
        /// </summary>
        private void ValueTitle3D_Construct()
        {
            //dependency properties
            if (m_worldOffset != null)
                m_worldOffset.Dispose();
            // Any earlier offset was disposed above; the new one starts at (0, 0, 0) with this
            // title as owner.
            m_worldOffset = new PointFloatXYZ((IChartNode)this, 0.0f, 0.0f, 0.0f);
            // SetCurrentValue leaves any binding in place; if the callback fires, it finds the
            // field already equal and returns.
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
            // The old offset is disposed only when a different instance arrives, so reassigning
            // the same object keeps it usable.
            if (m_worldOffset != null)
                if (m_worldOffset != val)
                    m_worldOffset.Dispose();

            m_worldOffset = val;

            // A null value is not kept: the construct helper builds a zero offset and writes it
            // back to the property.
            if (m_worldOffset != null)
                m_worldOffset.UpdateOwner(this);
            else
                ValueTitle3D_Construct();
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
                // The field is updated by WorldOffsetChanged, not here.
                SetValue(WorldOffsetProperty, value);
            }
        }
        #endregion

        #endregion

        #region WorldOffset Callback

        /// <summary>
        /// WorldOffsetChanged
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        internal static void WorldOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValueTitle3DBar instance = (ValueTitle3DBar)d;

            PointFloatXYZ newValue = (PointFloatXYZ)e.NewValue;
            // This return keeps the construct helper's own SetCurrentValue from running the swap
            // and invalidation a second time.
            if (instance.m_worldOffset == newValue)
                return;

            instance.SetInternalWorldOffset((PointFloatXYZ)e.NewValue);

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
            // Freezable cloning calls this; returning this type keeps clones as value titles.
            return new ValueTitle3DBar();
        }

        #endregion
    }
}
