using System;
using SharpDX;
using System.Windows;
using SharpDX.Mathematics.Interop;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Annotations;
using System.Windows.Controls;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Titles
{
    /// <summary>
    /// Series3D title base class. It's a base class for all 3D-series titles.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Series3D title base class. It's a base class for all 3D-series titles.")]
    public class SeriesTitle3DBase : BorderedFilledTitle
    {
        #region Construction
        /// <summary>
        /// Constructor
        /// </summary>
        public SeriesTitle3DBase()
            : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SeriesTitle3DBase(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Freezable cloning needs an instance of the exact derived type, so each subclass
        /// overrides this.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new SeriesTitle3DBase();
        }

        /// <summary>The measured text rectangle (empty until measured; emptied when the text must be measured again).</summary>
        internal System.Drawing.RectangleF m_rect = System.Drawing.RectangleF.Empty;

        /// <summary>The font as the rendering engine takes it.</summary>
        internal Arction.RenderingDefinitions.SharedFont cjkkm
        {
            get
            {
                if (m_font == null)
                    return null;
                if (m_font.m_fontWinforms == null)
                    m_font.RecreateWinformsFont();
                return m_font.m_fontWinforms;
            }
        }

        /// <summary>The text colour as the rendering engine takes it.</summary>
        internal Arction.RenderingDefinitions.ColorRD cjkkl
        {
            get { return Arction.RenderingDefinitions.ColorRD.FromArgb(m_color.ToArgb()); }
        }

        /// <summary>The text style as the pie legend drawing reads it (its fill is the text colour).</summary>
        internal TitleTextStyle m_textStyle
        {
            get { return new TitleTextStyle(cjkkl); }
        }

        /// <summary>
        /// Allow move by mouse.
        /// </summary>
        [Browsable(false)]
        [Description("Allow move by mouse.")]
        public bool MoveByMouse
        {
            // Read-only here, so the mouse-move setting cannot be changed through this title type.
            get { return m_bMoveByMouse; }
        }
        #endregion
    }

    /// <summary>
    /// 3DBar value title class.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("3DBar value title class.")]
    public class ValueTitle3DBar : SeriesTitle3DBase
    {
        /// <summary>
        /// Cached copy of the WorldOffset dependency property value, used by WorldOffsetChanged to
        /// detect a repeated assignment.
        /// </summary>
        internal PointFloatXYZ m_worldOffset;

        /// <summary>The measured rectangle of the latest value label (empty until measured again).</summary>
        [NonSerialized]
        internal System.Drawing.RectangleF GC = System.Drawing.RectangleF.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public ValueTitle3DBar() : base() { }

        /// <summary>
        /// Constructor
        /// </summary>
        public ValueTitle3DBar(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The default is null, and Construct replaces it with a zero offset owned by this title.
        /// </summary>
        public static readonly DependencyProperty WorldOffsetProperty = DependencyProperty.Register("WorldOffset", typeof(PointFloatXYZ), typeof(ValueTitle3DBar), new PropertyMetadata(null,
          new PropertyChangedCallback(WorldOffsetChanged)));

        /// <summary>
        /// Title text. Not applicable with value title!
        /// </summary>
        [Browsable(false)]
        [Description("Title text. Not applicable with value title!")]
        public string Text
        {
            // Read-only, so value titles cannot take user text.
            get { return m_strTitleText; }
        }

        protected override void Construct()
        {
            base.Construct();
            // Runs after base construction so that this title is already set up when it becomes
            // the owner of the offset.
            InternalConstructWorldOffset();
        }

        private void InternalConstructWorldOffset()
        {
            m_worldOffset = new PointFloatXYZ(this, 0, 0, 0);
            // SetCurrentValue keeps any binding or local value on the property. Assigning the
            // field first makes the change callback return early.
            SetCurrentValue(WorldOffsetProperty, m_worldOffset);
        }

        private void InternalSetWorldOffset(PointFloatXYZ offset)
        {
            m_worldOffset = offset;
            // Assigning null never leaves the title without an offset: a new zero offset is
            // created instead.
            if (m_worldOffset != null)
                m_worldOffset.SetSubNodeOwners(this);
            else
                InternalConstructWorldOffset();
        }

        internal static void WorldOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValueTitle3DBar owner = (ValueTitle3DBar)d;
            PointFloatXYZ offset = (PointFloatXYZ)e.NewValue;
            // Returns when the new value is the cached one, so the change made by
            // InternalConstructWorldOffset does not repeat itself or call ChangesMade.
            if (owner.m_worldOffset == offset)
                return;
            owner.InternalSetWorldOffset(offset);
            owner.ChangesMade(0);
        }

        /// <summary>
        /// Gets or sets offset as world values. This is a dependency property.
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
        #region Construction
        protected override Freezable CreateInstanceCore()
        {
            return new ValueTitle3DBar();
        }
        #endregion
    }
}
