/*
 * Keeps a WPF font description as dependency properties (Family, Size in 1/96 inch, Bold, Italic
 * and Height) and mirrors it into a System.Drawing Font measured in points. Constructors assign
 * the backing fields before calling SetCurrentValue, so the change callbacks find equal values and
 * return early. They also call Construct, which fills in a family and builds the WinForms font.
 * Later property changes run through the callbacks, which store the value, rebuild the WinForms
 * font and call NotifyChanged; Size changes also reset cached values on the object in A. Base
 * fonts come from a static cache keyed by family name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Arction.WPF.LightningChartUltimate.CrossCutting;
using Arction.WPF.LightningChartUltimate.CrossCutting.Exceptions;
using Arction.WPF.LightningChartUltimate.MathTools;
using Arction.WPF.LightningChartUltimate.MathTools.Splines;

namespace Arction.WPF.LightningChartUltimate
{
	[Serializable]
	[Description("WPF font. Converts WPF font to Winforms font.")]
	[TypeConverter(typeof(global::A.BH))]
	public class WPFFont : ChartNode, IDisposable
	{
		/// <summary>
		/// Height becomes the 12.0 field default times 96/72, truncated, which is 16.
		/// </summary>
		public WPFFont()
		{
			this.Construct();
			this.Height = (int)(this.m_dFontSize * 96.0 / 72.0);
			base.SetCurrentValue(WPFFont.HeightProperty, this.Height);
		}

		/// <summary>
		/// fSize is read as points, so 9 gives m_dFontSize 12, while Height takes the unconverted
		/// 9.
		/// </summary>
		internal WPFFont(FontFamily ffWinforms, double fSize)
		{
			this.m_ffWinforms = ffWinforms;
			this.m_dFontSize = fSize * 96.0 / 72.0;
			base.SetCurrentValue(WPFFont.SizeProperty, this.m_dFontSize);
			this.Construct();
			this.Height = (int)fSize;
			base.SetCurrentValue(WPFFont.HeightProperty, this.Height);
		}

		/// <summary>
		/// Only an exact Bold, Italic or Regular value is handled. A combined value such as Bold |
		/// Italic matches no case and leaves both flags false.
		/// </summary>
		internal WPFFont(FontFamily ffWinforms, FontStyle fs)
		{
			this.m_ffWinforms = ffWinforms;
			switch (fs)
			{
			case FontStyle.Bold:
				this.m_bBold = true;
				break;
			case FontStyle.Italic:
				this.m_fontStyle = System.Windows.FontStyles.Italic;
				this.m_bItalic = true;
				break;
			case FontStyle.Regular:
				this.m_fontStyle = System.Windows.FontStyles.Normal;
				break;
			}
			this.Construct();
			base.SetCurrentValue(WPFFont.BoldProperty, this.m_bBold);
			base.SetCurrentValue(WPFFont.ItalicProperty, this.m_bItalic);
			this.Height = (int)(this.m_dFontSize * 96.0 / 72.0);
			base.SetCurrentValue(WPFFont.HeightProperty, this.Height);
			base.SetCurrentValue(WPFFont.FamilyProperty, this.m_ffWPFFontFamily);
		}

		public WPFFont(double size)
		{
			// Assigning the field first makes SizeChanged see an equal value, so the
			// SetCurrentValue below does not rebuild the font before Construct runs.
			this.m_dFontSize = size;
			base.SetCurrentValue(WPFFont.SizeProperty, this.m_dFontSize);
			this.Construct();
			this.Height = (int)(this.m_dFontSize * 96.0 / 72.0);
			base.SetCurrentValue(WPFFont.HeightProperty, this.Height);
		}

		public WPFFont(string family, double size)
		{
			this.m_ffWPFFontFamily = new System.Windows.Media.FontFamily(family);
			this.m_dFontSize = size;
			base.SetCurrentValue(WPFFont.FamilyProperty, this.m_ffWPFFontFamily);
			base.SetCurrentValue(WPFFont.SizeProperty, this.m_dFontSize);
			this.Construct();
			this.Height = (int)(this.m_dFontSize * 96.0 / 72.0);
			base.SetCurrentValue(WPFFont.HeightProperty, this.Height);
		}

		/// <summary>
		/// strSize is used only by ToString, which prints it in place of the numeric size.
		/// </summary>
		public WPFFont(string family, double size, string strSize, bool bold, bool italics)
		{
			this.m_ffWPFFontFamily = new System.Windows.Media.FontFamily(family);
			this.m_dFontSize = size;
			base.SetCurrentValue(WPFFont.FamilyProperty, this.m_ffWPFFontFamily);
			base.SetCurrentValue(WPFFont.SizeProperty, this.m_dFontSize);
			this.m_strSizeDescriptor = strSize;
			this.m_bBold = bold;
			this.m_bItalic = italics;
			base.SetCurrentValue(WPFFont.BoldProperty, this.m_bBold);
			base.SetCurrentValue(WPFFont.ItalicProperty, this.m_bItalic);
			this.Construct();
			base.SetCurrentValue(WPFFont.FamilyProperty, this.m_ffWPFFontFamily);
		}

		public WPFFont(string fontFamily)
		{
			this.m_ffWPFFontFamily = new System.Windows.Media.FontFamily(fontFamily);
			this.Construct();
			this.Height = (int)(this.m_dFontSize * 96.0 / 72.0);
			base.SetCurrentValue(WPFFont.HeightProperty, this.Height);
			base.SetCurrentValue(WPFFont.FamilyProperty, this.m_ffWPFFontFamily);
		}

		/// <summary>
		/// emSize is in points and becomes 1/96-inch units, so 12 gives 16. The style is read as
		/// flags, so Bold | Italic sets both. UpdateWinformsFont later rebuilds m_fontStyleWF from
		/// those flags alone, dropping bits such as Underline.
		/// </summary>
		public WPFFont(FontFamily family, double emSize, FontStyle fontStyle)
		{
			this.m_ffWinforms = family;
			this.m_dFontSize = emSize * 96.0 / 72.0;
			base.SetCurrentValue(WPFFont.SizeProperty, this.m_dFontSize);
			this.m_fontStyleWF = fontStyle;
			if (fontStyle == FontStyle.Regular)
			{
				this.m_fontStyle = System.Windows.FontStyles.Normal;
			}
			if ((fontStyle & FontStyle.Bold) != 0)
			{
				this.m_bBold = true;
			}
			if ((fontStyle & FontStyle.Italic) != 0)
			{
				this.m_fontStyle = System.Windows.FontStyles.Italic;
				this.m_bItalic = true;
			}
			this.Construct();
			base.SetCurrentValue(WPFFont.BoldProperty, this.m_bBold);
			base.SetCurrentValue(WPFFont.ItalicProperty, this.m_bItalic);
			this.Height = (int)emSize;
			base.SetCurrentValue(WPFFont.HeightProperty, this.Height);
			base.SetCurrentValue(WPFFont.FamilyProperty, this.m_ffWPFFontFamily);
		}

		public WPFFont(IChartNode owner) : base(owner)
		{
			this.Construct();
			this.Height = (int)(this.m_dFontSize * 96.0 / 72.0);
			base.SetCurrentValue(WPFFont.HeightProperty, this.Height);
		}

		public static readonly System.Windows.DependencyProperty FamilyProperty = System.Windows.DependencyProperty.Register("Family", typeof(System.Windows.Media.FontFamily), typeof(WPFFont), new System.Windows.PropertyMetadata(null, new System.Windows.PropertyChangedCallback(global::Arction.WPF.LightningChartUltimate.WPFFont.FamilyChanged)));

		/// <summary>
		/// The 12.0 default equals the m_dFontSize field default, so a new instance's field and
		/// property agree.
		/// </summary>
		public static readonly System.Windows.DependencyProperty SizeProperty = System.Windows.DependencyProperty.Register("Size", typeof(double), typeof(WPFFont), new System.Windows.PropertyMetadata(12.0, new System.Windows.PropertyChangedCallback(global::Arction.WPF.LightningChartUltimate.WPFFont.SizeChanged)));

		public static readonly System.Windows.DependencyProperty BoldProperty = System.Windows.DependencyProperty.Register("Bold", typeof(bool), typeof(WPFFont), new System.Windows.PropertyMetadata(false, new System.Windows.PropertyChangedCallback(global::Arction.WPF.LightningChartUltimate.WPFFont.BoldChanged)));

		public static readonly System.Windows.DependencyProperty ItalicProperty = System.Windows.DependencyProperty.Register("Italic", typeof(bool), typeof(WPFFont), new System.Windows.PropertyMetadata(false, new System.Windows.PropertyChangedCallback(global::Arction.WPF.LightningChartUltimate.WPFFont.ItalicChanged)));

		/// <summary>
		/// ReadOnlyChanged does nothing. Code pushes the Height field into this property, and
		/// setting the property from outside never reaches the field.
		/// </summary>
		public static readonly System.Windows.DependencyProperty HeightProperty = System.Windows.DependencyProperty.Register("Height", typeof(int), typeof(WPFFont), new System.Windows.PropertyMetadata(1, new System.Windows.PropertyChangedCallback(global::Arction.WPF.LightningChartUltimate.WPFFont.ReadOnlyChanged)));

		/// <summary>
		/// Returns early when the same non-null family object arrives again, which is what
		/// constructors and EnsureWpfFontFamily cause by assigning the field first. A non-null
		/// family clears m_ffWinforms, so UpdateWinformsFont takes the name from the WPF family. A
		/// null family lets EnsureWpfFontFamily rebuild one from m_ffWinforms or from the fallback
		/// name; its SetCurrentValue re-enters here and returns early.
		/// </summary>
		internal static void FamilyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			WPFFont font = (WPFFont)d;
			System.Windows.Media.FontFamily newFamily = (System.Windows.Media.FontFamily)e.NewValue;
			bool flag = object.ReferenceEquals(font.m_ffWPFFontFamily, newFamily) && newFamily != null;
			if (!flag)
			{
				if (newFamily != null)
				{
					font.m_ffWinforms = null;
				}
				font.m_ffWPFFontFamily = newFamily;
				bool flag2 = font.m_ffWPFFontFamily == null;
				if (flag2)
				{
					font.EnsureWpfFontFamily();
				}
				font.UpdateWinformsFont();
				font.NotifyChanged(0u);
			}
		}

		internal static void SizeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			WPFFont font = (WPFFont)d;
			double newSize = (double)e.NewValue;
			bool flag = font.m_dFontSize == newSize;
			if (!flag)
			{
				font.m_dFontSize = newSize;
				// Height follows as size × 96/72, truncated, so 12 gives 16.
				font.Height = (int)(font.m_dFontSize * 96.0 / 72.0);
				font.UpdateWinformsFont();
				// Only Size changes reset these cached values, to -1 or RectangleF.Empty, or call
				// the view methods below, depending on the runtime type of A. Bold, Italic and
				// Family changes do not.
				if (font.A is Titles.TitleBase)
				{
					Titles.TitleBase title = font.A as Titles.TitleBase;
					title.EC = -1f;
					title.GC = RectangleF.Empty;
					if (title.A is SeriesXY.BarSeries)
					{
						SeriesXY.BarSeries barSeries = title.A as SeriesXY.BarSeries;
						if (barSeries.m_aValues != null)
						{
							int count = barSeries.m_aValues.Length;
							for (int i = 0; i < count; i++)
							{
								barSeries.m_aValues[i].A = RectangleF.Empty;
							}
						}
					}
					else if (title is Titles.ChartTitle)
					{
						Titles.ChartTitle chartTitle = title as Titles.ChartTitle;
						if (chartTitle.A is LightningChartUltimate)
						{
							LightningChartUltimate chart = chartTitle.A as LightningChartUltimate;
							chart.TAB = null;
						}
					}
				}
				else if (font.A is Axes.AxisBase)
				{
					Axes.AxisBase axis = font.A as Axes.AxisBase;
					axis.CD = -1f;
				}
				else if (font.A is Axes.AxisPolarBase)
				{
					Axes.AxisPolarBase axisPolar = font.A as Axes.AxisPolarBase;
					if (axisPolar.A is Views.ViewPolar.ViewPolar)
					{
						Views.ViewPolar.ViewPolar viewPolar = axisPolar.A as Views.ViewPolar.ViewPolar;
						viewPolar.IAC();
						viewPolar.MOB();
						viewPolar.UZB();
						viewPolar.GED();
					}
				}
				else if (font.A is Annotations.AnnotationTextStyle)
				{
					Annotations.AnnotationTextStyle textStyle = font.A as Annotations.AnnotationTextStyle;
					if (textStyle.A is Annotations.AnnotationBase)
					{
						(textStyle.A as Annotations.AnnotationBase).XOB();
					}
				}
				else if (font.A is Views.LegendBoxBase)
				{
					Views.LegendBoxBase legendBox = font.A as Views.LegendBoxBase;
					if (legendBox.A is Views.ViewBase)
					{
						Views.ViewBase view = legendBox.A as Views.ViewBase;
						view.MOB();
					}
				}
				font.NotifyChanged(0u);
			}
		}

		/// <summary>
		/// Bold and Italic rebuild the WinForms font and notify only when the new value differs
		/// from the field.
		/// </summary>
		internal static void BoldChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			WPFFont font = (WPFFont)d;
			bool newBold = (bool)e.NewValue;
			bool flag = font.m_bBold == newBold;
			if (!flag)
			{
				font.m_bBold = newBold;
				font.UpdateWinformsFont();
				font.NotifyChanged(0u);
			}
		}

		internal static void ItalicChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			WPFFont font = (WPFFont)d;
			bool newItalic = (bool)e.NewValue;
			bool flag = font.m_bItalic == newItalic;
			if (!flag)
			{
				font.m_bItalic = newItalic;
				font.UpdateWinformsFont();
				font.NotifyChanged(0u);
			}
		}

		internal static void ReadOnlyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Does nothing when EQB finds no chart. ACB counts notifications in progress and is
		/// changed under a lock on CBB. A nested notification raised inside ChildPropertyChanged
		/// leaves the count above zero and skips InvalidateVisual. Only the outermost one, which
		/// brings the count back to zero, invalidates the chart.
		/// </summary>
		internal void NotifyChanged(uint flags)
		{
			LightningChartUltimate chart = ChartNode.EQB(this);
			bool flag = chart != null;
			if (flag)
			{
				lock (chart.CBB)
				{
					chart.ACB++;
				}
				base.ChildPropertyChanged(this, this, flags, "");
				lock (chart.CBB)
				{
					chart.ACB--;
				}
				bool flag2 = chart.ACB == 0;
				if (flag2)
				{
					chart.InvalidateVisual();
				}
			}
		}

		[TypeConverter(typeof(System.Windows.Media.FontFamilyConverter))]
		[Description("Gets or sets font family. This is a dependency property.")]
		public System.Windows.Media.FontFamily Family
		{
			get
			{
				return (System.Windows.Media.FontFamily)base.GetValue(WPFFont.FamilyProperty);
			}
			set
			{
				base.SetValue(WPFFont.FamilyProperty, value);
			}
		}

		/// <summary>
		/// The WinForms font gets this value times 72/96 in points, so 16 becomes 12 pt.
		/// </summary>
		[DefaultValue(typeof(double), "12")]
		[Description("Gets or sets font size in inch/96 units. This is a dependency property.")]
		public double Size
		{
			get
			{
				return (double)base.GetValue(WPFFont.SizeProperty);
			}
			set
			{
				base.SetValue(WPFFont.SizeProperty, value);
			}
		}

		[Description("Gets or sets bold. This is a dependency property.")]
		[DefaultValue(false)]
		public bool Bold
		{
			get
			{
				return (bool)base.GetValue(WPFFont.BoldProperty);
			}
			set
			{
				base.SetValue(WPFFont.BoldProperty, value);
			}
		}

		[DefaultValue(false)]
		[Description("Gets or sets italic. This is a dependency property.")]
		public bool Italic
		{
			get
			{
				return (bool)base.GetValue(WPFFont.ItalicProperty);
			}
			set
			{
				base.SetValue(WPFFont.ItalicProperty, value);
			}
		}

		/// <summary>
		/// Does nothing when a WPF family is already set. A WinForms family is converted by name,
		/// and an ArgumentException is thrown when the resulting family's string differs from that
		/// name. With neither family present, the name from DK.B(48926) is used.
		/// </summary>
		private void EnsureWpfFontFamily()
		{
			bool flag = this.m_ffWPFFontFamily == null;
			if (flag)
			{
				bool flag2 = this.m_ffWinforms != null;
				if (flag2)
				{
					this.m_ffWPFFontFamily = new System.Windows.Media.FontFamily(this.m_ffWinforms.Name);
					bool flag3 = this.m_ffWPFFontFamily.ToString() != this.m_ffWinforms.Name;
					if (flag3)
					{
						throw new ArgumentException(global::A.DK.B(62630) + this.m_ffWinforms.Name + global::A.DK.B(62677));
					}
				}
				else
				{
					this.m_ffWPFFontFamily = new System.Windows.Media.FontFamily(global::A.DK.B(48926));
				}
				base.SetCurrentValue(WPFFont.FamilyProperty, this.m_ffWPFFontFamily);
			}
		}

		/// <summary>
		/// Disposes only this instance's WinForms font; the base fonts in s_fontCache are shared
		/// and stay alive. Repeated calls do nothing because the field is set to null.
		/// </summary>
		public void Dispose()
		{
			bool flag = this.m_fontWinforms != null;
			if (flag)
			{
				this.m_fontWinforms.Dispose();
				this.m_fontWinforms = null;
			}
		}

		~WPFFont()
		{
			this.Dispose();
		}

		/// <summary>
		/// EnsureWpfFontFamily must run first, because UpdateWinformsFont reads
		/// m_ffWPFFontFamily.Source when no WinForms family is set.
		/// </summary>
		protected virtual void Construct()
		{
			this.EnsureWpfFontFamily();
			this.UpdateWinformsFont();
		}

		/// <summary>
		/// The name comes from the WinForms family when there is one, otherwise from the WPF
		/// family's Source. The previous font is disposed, and the style is rebuilt only from
		/// m_bBold and m_bItalic.
		/// </summary>
		internal void UpdateWinformsFont()
		{
			string familyName;
			bool flag = this.m_ffWinforms != null;
			if (flag)
			{
				familyName = this.m_ffWinforms.Name;
			}
			else
			{
				familyName = this.m_ffWPFFontFamily.Source;
			}
			bool flag2 = this.m_fontWinforms != null;
			if (flag2)
			{
				this.m_fontWinforms.Dispose();
				this.m_fontWinforms = null;
			}
			FontConverter fontConverter = new FontConverter();
			this.m_fontStyleWF = FontStyle.Regular;
			if (this.m_bBold)
			{
				this.m_fontStyleWF |= FontStyle.Bold;
			}
			if (this.m_bItalic)
			{
				this.m_fontStyleWF |= FontStyle.Italic;
			}
			Font baseFont = null;
			// Only the FontFamily of a cached font is used, so one entry per name serves every
			// size and style. On a miss, the name is tried with FontConverter, then the Font
			// constructor, then the fallback name. Whatever results is stored under the requested
			// name, so a failing name is not tried again.
			bool flag3 = WPFFont.s_fontCache.ContainsKey(familyName);
			if (flag3)
			{
				baseFont = WPFFont.s_fontCache[familyName];
			}
			else
			{
				try
				{
					baseFont = (Font)fontConverter.ConvertFromString(familyName);
				}
				catch
				{
					try
					{
						baseFont = new Font(familyName, (float)(this.m_dFontSize * 72.0 / 96.0), this.m_fontStyleWF, GraphicsUnit.Point);
					}
					catch
					{
						baseFont = new Font(global::A.DK.B(48926), (float)(this.m_dFontSize * 72.0 / 96.0), this.m_fontStyleWF, GraphicsUnit.Point);
					}
				}
				WPFFont.s_fontCache.Add(familyName, baseFont);
			}
			bool flag4 = baseFont != null;
			if (flag4)
			{
				// Converts from 1/96-inch units to points, so 16 gives 12 pt.
				this.m_fontWinforms = new Font(baseFont.FontFamily, (float)(this.m_dFontSize * 72.0 / 96.0), this.m_fontStyleWF, GraphicsUnit.Point);
			}
		}

		public override string ToString()
		{
			bool flag = this.m_strSizeDescriptor != null;
			string result;
			if (flag)
			{
				// The family string, a separator from DK.B, then either the size descriptor or the
				// numeric size formatted with the invariant culture.
				result = this.m_ffWPFFontFamily.ToString() + global::A.DK.B(62712) + this.m_strSizeDescriptor;
			}
			else
			{
				result = this.m_ffWPFFontFamily.ToString() + global::A.DK.B(62712) + this.m_dFontSize.ToString(global::A.DK.B(28779), CultureInfo.InvariantCulture);
			}
			return result;
		}

		/// <summary>
		/// Freezable needs this factory for cloning; it returns a default-constructed font.
		/// </summary>
		protected override System.Windows.Freezable CreateInstanceCore()
		{
			return new WPFFont();
		}

		private System.Windows.Media.FontFamily m_ffWPFFontFamily;

		internal bool m_bBold;

		internal bool m_bItalic;

		/// <summary>
		/// A static cache shared by every instance; entries are never removed or disposed.
		/// </summary>
		private static Dictionary<string, Font> s_fontCache = new Dictionary<string, Font>();

		/// <summary>
		/// When this is non-null, its name wins over the WPF family in UpdateWinformsFont.
		/// FamilyChanged clears it when a non-null family is set.
		/// </summary>
		private FontFamily m_ffWinforms;

		/// <summary>
		/// Set only by the five-argument constructor. When it is non-null, ToString prints it in
		/// place of m_dFontSize.
		/// </summary>
		private string m_strSizeDescriptor;

		internal System.Windows.FontStyle m_fontStyle = System.Windows.FontStyles.Normal;

		internal FontStyle m_fontStyleWF;

		internal int Height;

		/// <summary>
		/// This initial font is disposed and replaced by the first UpdateWinformsFont call in
		/// Construct.
		/// </summary>
		internal Font m_fontWinforms = new Font(FontFamily.GenericSansSerif, 12f);

		internal double m_dFontSize = 12.0;
	}
}
