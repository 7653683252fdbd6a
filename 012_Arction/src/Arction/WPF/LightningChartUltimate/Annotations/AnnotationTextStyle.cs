/*
 * Holds the text appearance settings of an annotation (visibility, font, alignments, color,
 * shadow, multiline alignment) as WPF dependency properties. Each property's change callback
 * copies the new value into an internal field, skips values equal to the cached one, and raises
 * one change notification through the parent chart. That notification triggers a redraw once no
 * notifications remain in progress. The font and shadow are child nodes owned by this style, and
 * they are replaced by fresh defaults whenever null is assigned. The cached fields are always
 * written before the dependency property, so the callbacks fired by that write see an unchanged
 * value and raise nothing.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Annotations
{
	[System.ComponentModel.TypeConverterAttribute(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	[Description("Annotation text style")]
	[Serializable]
	public partial class AnnotationTextStyle : ChartNode, IDisposable
    {
        /// <summary>
        /// Builds a style with no owner, a 12-point regular generic sans-serif font, a default
        /// shadow and black text; CreateInstanceCore uses this overload.
        /// </summary>
        public AnnotationTextStyle():base()
        {
            CreateNewWPFFont();
            CreateNewShadow();

            // The cache is set before the property, so ColorChanged finds the converted value
            // equal to m_color and returns without raising a change notification.
            m_color = ConversionRoutines.ToDrawingColor(Colors.Black);
            this.SetCurrentValue(ColorProperty, ConversionRoutines.ToMediaColor(m_color));
        }

        /// <summary>
        /// Same defaults as the parameterless constructor, but the base node is linked to the given
        /// annotation.
        /// </summary>
        public AnnotationTextStyle(AnnotationBase owner): base(owner)
        {
            CreateNewWPFFont();
            CreateNewShadow();
            
            m_color = ConversionRoutines.ToDrawingColor(Colors.Black);
            this.SetCurrentValue(ColorProperty, ConversionRoutines.ToMediaColor(m_color));
        }

		#region Dependency properites

		/* Visible */
		public static readonly DependencyProperty VisibleProperty =
			DependencyProperty.Register("Visible", typeof(bool), typeof(AnnotationTextStyle), new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));
		/// <summary>
		/// The internal fields mirror the dependency property values as set by the change
		/// callbacks, so internal code can read them without calling GetValue.
		/// </summary>
		internal bool m_bVisible = true;

		/* Font */
		public static readonly DependencyProperty FontProperty =
			DependencyProperty.Register("Font", typeof(WpfFont), typeof(AnnotationTextStyle), new PropertyMetadata(null, new PropertyChangedCallback(FontChanged)));
		internal WpfFont m_font;

		/* VertAlign */
		public static readonly DependencyProperty VerticalAlignProperty =
			DependencyProperty.Register("VerticalAlign", typeof(AlignmentVertical), typeof(AnnotationTextStyle), new PropertyMetadata(AlignmentVertical.Center, new PropertyChangedCallback(VerticalAlignChanged)));
		internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;

		/* HorizAlign */
		public static readonly DependencyProperty HorizAlignProperty =
			DependencyProperty.Register("HorizAlign", typeof(AlignmentHorizontal), typeof(AnnotationTextStyle), new PropertyMetadata(AlignmentHorizontal.Center, new PropertyChangedCallback(HorizAlignChanged)));
		internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Center;

		/* Color */
		public static readonly DependencyProperty ColorProperty =
			DependencyProperty.Register("Color", typeof(Color), typeof(AnnotationTextStyle), new PropertyMetadata(Colors.Black, new PropertyChangedCallback(ColorChanged)));
		internal System.Drawing.Color m_color;

		/* Shadow */
		public static readonly DependencyProperty ShadowProperty =
			DependencyProperty.Register("Shadow", typeof(TextShadow), typeof(AnnotationTextStyle), new PropertyMetadata(null, new PropertyChangedCallback(ShadowChanged)));
		internal TextShadow m_shadow;


		/* textAlignment amltiline */
		public static readonly DependencyProperty MultiLineTextHorizontalAlignProperty =
			DependencyProperty.Register("MultiLineTextHorizontalAlign", typeof(AlignmentHorizontal), typeof(AnnotationTextStyle), new PropertyMetadata(AlignmentHorizontal.Left, new PropertyChangedCallback(MultiLineTextHorizontalAlignChanged)));
		internal AlignmentHorizontal m_textAlignmentMultiLine;

		#endregion

		#region Destructor / Dispose

		/// <summary>
		/// Finalizes an instance of the AnnotationTextStyle class.
		/// Allows an object to try to free resources and perform other cleanup operations before it is reclaimed by garbage collection.
		/// </summary>
		~AnnotationTextStyle()
		{
			Dispose();
		}
		/// <summary>
		/// Disposes instance of this class.
		/// </summary>
		public virtual void Dispose()
		{
		}
		#endregion

		#region Memory handling

		/// <summary>
		/// Replaces the font with the default one and takes ownership of it. m_font is assigned
		/// before SetCurrentValue, so the nested FontChanged sees the same non-null instance and
		/// returns early.
		/// </summary>
		private void CreateNewWPFFont()
		{
			m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 12, System.Drawing.FontStyle.Regular);
			m_font.SetSubNodeOwners(this);
			this.SetCurrentValue(FontProperty, m_font);
		}
		/// <summary>
		/// Creates a shadow owned by this style. Caching it first makes ShadowChanged return at its
		/// equality check.
		/// </summary>
		private void CreateNewShadow()
		{
			m_shadow = new TextShadow(this);
			this.SetCurrentValue(ShadowProperty, m_shadow);
		}
		/// <summary>
		/// Null is never kept. For example, assigning Font = null stores null briefly and then
		/// installs a fresh 12-point default font.
		/// </summary>
		private void SetFont(WpfFont newVal)
		{
			m_font = newVal;
			if (m_font == null)
			{
				CreateNewWPFFont();
			}
		}

		/// <summary>
		/// A supplied shadow is re-parented to this style; null is replaced by a new default
		/// shadow. This keeps m_shadow non-null, which SetSubNodeOwners relies on.
		/// </summary>
		private void SetShadow(TextShadow newVal)
		{
			m_shadow = newVal;
			if (m_shadow != null)
			{
				m_shadow.SetSubNodeOwners(this);
			}
			else
			{

				CreateNewShadow();
			}
		}

		#endregion

		/// <summary>
		/// Runs after runtime deserialization to re-link the child nodes to this instance.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			this.SetSubNodeOwners(this);
		}

		#region XML serialization

		#region SetSubNodeOwners functions

		/// <summary>
		/// Sets property values to subnodes of this note.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// The base result and the shadow's result are OR-ed, so the method reports true if
			// either level changed anything.
			bool bChanges = base.SetSubNodeOwners(ownerNode);
			bChanges |= m_shadow.SetSubNodeOwners(this);
			return bChanges;
		}

		#endregion

		/// <summary>
		/// Returns an empty string, so property grids or lists show no text for this node.
		/// </summary>
		public override string ToString()
		{
			return "";
		}

		#endregion

		#region PropertyChanged event raiser
		/// <summary>
		/// Does nothing when the style is not attached to a chart.
		/// </summary>
		internal void RaisePropertyChangedEvent(uint updateFlags)
		{
			if (ParentChart != null)
			{
				lock (ParentChart.mutex_PropertyChanged)
				{
					// The shared counter counts notifications in progress. Nested notifications
					// raised while ChildPropertyChanged propagates keep it above zero.
					ParentChart.PropertyChangedEventsSent++;
				}
				ChildPropertyChanged(this, this, updateFlags, "");

				lock (ParentChart.mutex_PropertyChanged)
				{
					ParentChart.PropertyChangedEventsSent--;
				}

				// Only the outermost notification, the one that brings the counter back to zero,
				// asks the chart to redraw. Nested changes therefore cause a single invalidation.
				if (ParentChart.PropertyChangedEventsSent == 0)
				{
					ParentChart.InvalidateVisual();
				}
			}
		}
		#endregion

		/* property changed -handlers */
		internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationTextStyle obj = (AnnotationTextStyle)d;
			bool value = (bool)e.NewValue;
			// Repeating the cached value raises nothing, which avoids redundant redraws.
			if (obj.m_bVisible == value) { return; }
			obj.m_bVisible = value;
			obj.RaisePropertyChangedEvent(0);
		}

		internal static void FontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationTextStyle obj = (AnnotationTextStyle)d;
			WpfFont value = (WpfFont)e.NewValue;
			// A cached font without a family is re-linked to this style before the comparison.
			if (obj.m_font != null && obj.m_font.m_fontFamily == null)
			{
				obj.m_font.SetSubNodeOwners(obj);
			}
			// Only a non-null value counts as a repeat. Any other value goes on to be owned and
			// cached, with null replaced by a new default font.
			if ((obj.m_font == value) && value != null)
			{
				// Same assigned again -> do not raise property changed events.
				return;
			}
			// A new font without a family is given this style as owner before it is stored.
			if (value != null && value.m_fontFamily == null)
			{
				value.SetSubNodeOwners(obj);
			}

			// For a null value, SetFont assigns a default font through SetCurrentValue; that
			// nested callback returns early, and this call raises the single notification.
			obj.SetFont(value);
			obj.RaisePropertyChangedEvent(0);
		}

		internal static void VerticalAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationTextStyle obj = (AnnotationTextStyle)d;
			AlignmentVertical value = (AlignmentVertical)e.NewValue;
			if (obj.m_enumVertAlign == value) { return; }
			obj.m_enumVertAlign = value;
			obj.RaisePropertyChangedEvent(0);
		}

		internal static void HorizAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationTextStyle obj = (AnnotationTextStyle)d;
			AlignmentHorizontal value = (AlignmentHorizontal)e.NewValue;
			if (obj.m_enumHorizAlign == value) { return; }
			obj.m_enumHorizAlign = value;
			obj.RaisePropertyChangedEvent(0);
		}

		internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationTextStyle obj = (AnnotationTextStyle)d;
			// WPF colors are compared after conversion to System.Drawing colors, the form kept in
			// m_color.
			System.Drawing.Color value = ConversionRoutines.ToDrawingColor((Color)e.NewValue);
			if (obj.m_color == value) { return; }
			obj.m_color = value;
			obj.RaisePropertyChangedEvent(0);
		}

		internal static void ShadowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationTextStyle obj = (AnnotationTextStyle)d;
			TextShadow value = (TextShadow)e.NewValue;
			// Reference comparison: assigning the same shadow instance again raises nothing.
			// Assigning null while a shadow exists leads SetShadow to create a default one.
			if (obj.m_shadow == value) { return; }
			obj.SetShadow(value);
			obj.RaisePropertyChangedEvent(0);
		}

		internal static void MultiLineTextHorizontalAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationTextStyle obj = (AnnotationTextStyle)d;
			AlignmentHorizontal value = (AlignmentHorizontal)e.NewValue;
			if (obj.m_textAlignmentMultiLine == value) { return; }
			obj.m_textAlignmentMultiLine = value;
			obj.RaisePropertyChangedEvent(0);
		}

		#region Properties
		/// <summary>Gets or sets text visibility. This is a dependency property. </summary>
		[Description("Gets or sets text visibility. This is a dependency property.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return (bool)GetValue(VisibleProperty); }
			set { SetValue(VisibleProperty, value); }
		}

		/// <summary>Gets or sets title font. This is a dependency property. </summary>
		[Description("Gets or sets title font. This is a dependency property.")]
		public WpfFont Font
		{
			get { return (WpfFont)GetValue(FontProperty); }
			set { SetValue(FontProperty, value); }
		}

		/// <summary>Gets or sets vertical alignment. This is a dependency property. </summary>
		[Description("Gets or sets vertical alignment. This is a dependency property.")]
		[DefaultValue(AlignmentVertical.Center)]
		public AlignmentVertical VerticalAlign
		{
			get { return (AlignmentVertical)GetValue(VerticalAlignProperty); }
			set { SetValue(VerticalAlignProperty, value); }
		}

		/// <summary>Gets or sets horizontal alignment. This is a dependency property. </summary>
		[Description("Gets or sets horizontal alignment. This is a dependency property.")]
		[DefaultValue(AlignmentHorizontal.Center)]
		public AlignmentHorizontal HorizAlign
		{
			get { return (AlignmentHorizontal)GetValue(HorizAlignProperty); }
			set { SetValue(HorizAlignProperty, value); }
		}

		/// <summary>Gets or sets color. This is a dependency property. </summary>
		[Description("Gets or sets color. This is a dependency property.")]
		[DefaultValue(typeof(System.Windows.Media.Color), "Black")]
		public System.Windows.Media.Color Color
		{
			get { return (System.Windows.Media.Color)GetValue(ColorProperty); }
			set { SetValue(ColorProperty, value); }
		}

		/// <summary>Gets or sets shadow below the text.  This is a dependency property. </summary>
		[Description("Gets or sets shadow below the text.  This is a dependency property.")]
		public TextShadow Shadow
		{
			get { return (TextShadow)GetValue(ShadowProperty); }
			set { SetValue(ShadowProperty, value); }
		}

		/// <summary>Gets or sets multiline text horizontal alignment. This is a dependency property. </summary>
		[Description("Gets or sets multiline text horizontal alignment. This is a dependency property.")]
		[DefaultValue(AlignmentHorizontal.Left)]
		public AlignmentHorizontal MultiLineTextHorizontalAlign
		{
			get { return (AlignmentHorizontal)GetValue(MultiLineTextHorizontalAlignProperty); }
			set { SetValue(MultiLineTextHorizontalAlignProperty, value); }
		}

		#endregion

		/// <summary>
		/// Freezable cloning needs a fresh instance; it is built by the parameterless constructor
		/// and so has no owner.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new AnnotationTextStyle();
		}
	}
}
