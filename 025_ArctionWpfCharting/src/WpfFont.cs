using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using WPFFontFamilyConverter = System.Windows.Media.FontFamilyConverter;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Keeps a WPF font family and size, in DIPs, in step with a System.Drawing font given in
	/// points. The conversion is points = DIP * 72 / 96, so a 12 DIP font is 9 pt.
	/// </summary>
	[Serializable]
	[Description("WPF font. Converts WPF font to Winforms font.")]
	[TypeConverter(typeof(WpfFontConverter))]
	public partial class WpfFont : ChartNode
	{
		/// <summary>
		/// Device capability constants. 
		/// </summary>
		public enum DeviceCap : int
		{
			DRIVERVERSION = 0,   /* Device driver version					*/
			TECHNOLOGY = 2,   /* Device classification						*/
			HORZSIZE = 4,   /* Horizontal size in millimeters				*/
			VERTSIZE = 6,   /* Vertical size in millimeters					*/
			HORZRES = 8,   /* Horizontal width in pixels					*/
			VERTRES = 10,  /* Vertical height in pixels					*/
			BITSPIXEL = 12,  /* Number of bits per pixel						*/
			PLANES = 14,  /* Number of planes								*/
			NUMBRUSHES = 16,  /* Number of brushes the device has				*/
			NUMPENS = 18,  /* Number of pens the device has				*/
			NUMMARKERS = 20,  /* Number of markers the device has			*/
			NUMFONTS = 22,  /* Number of fonts the device has				*/
			NUMCOLORS = 24,  /* Number of colors the device supports			*/
			PDEVICESIZE = 26,  /* Size required for device descriptor			*/
			CURVECAPS = 28,  /* Curve capabilities							*/
			LINECAPS = 30,  /* Line capabilities							*/
			POLYGONALCAPS = 32,  /* Polygonal capabilities						*/
			TEXTCAPS = 34,  /* Text capabilities							*/
			CLIPCAPS = 36,  /* Clipping capabilities						*/
			RASTERCAPS = 38,  /* Bitblt capabilities							*/
			ASPECTX = 40,  /* Length of the X leg							*/
			ASPECTY = 42,  /* Length of the Y leg							*/
			ASPECTXY = 44,  /* Length of the hypotenuse						*/
			SHADEBLENDCAPS = 45,   /* Shading and blending caps					*/
			LOGPIXELSX = 88,  /* Logical pixels/inch in X						*/
			LOGPIXELSY = 90,  /* Logical pixels/inch in Y						*/
			SIZEPALETTE = 104,			/* Number of entries in physical palette		*/
			NUMRESERVED = 106,			/* Number of reserved entries in palette		*/
			COLORRES = 108,			/* Actual color resolution						*/

			// Printing related DeviceCaps. These replace the appropriate Escapes
			PHYSICALWIDTH = 110,			/* Physical Width in device units				*/
			PHYSICALHEIGHT = 111,			/* Physical Height in device units				*/
			PHYSICALOFFSETX = 112,			/* Physical Printable Area x margin				*/
			PHYSICALOFFSETY = 113,			/* Physical Printable Area y margin				*/
			SCALINGFACTORX = 114,			/* Scaling factor x								*/
			SCALINGFACTORY = 115,			/* Scaling factor y								*/

			// Display driver specific
			VREFRESH = 116,			/* Current vertical refresh rate of the display device (for displays only) in Hz*/
			DESKTOPVERTRES = 117,			/* Vertical height of entire desktop in pixels*/
			DESKTOPHORZRES = 118,			/* Horizontal width of entire desktop in pixels*/
			BLTALIGNMENT = 119			/* Preferred blt alignment						*/
		}

		private System.Windows.Media.FontFamily m_ffWpfFontFamily;
		private double m_dFontSize = 12;
		private string m_strSizeDescriptor;
		internal System.Windows.FontStyle m_fontStyle = FontStyles.Normal;
		internal bool m_bBold = false;
		internal bool m_bItalic = false;
		internal System.Drawing.FontStyle m_fontStyleWF;
		internal Font m_fontWinforms = null;
		internal double m_dDPI = 96d;
		private System.Drawing.FontFamily m_ffWinforms = null;

		/// <summary>
		/// Each property callback copies the new value into a backing field and rebuilds the
		/// Winforms font. The backing fields are what the rest of the class reads.
		/// </summary>
		public static readonly DependencyProperty FamilyProperty =
			DependencyProperty.Register("Family", typeof(System.Windows.Media.FontFamily), typeof(WpfFont),
			   new PropertyMetadata(null, FamilyChanged));

		public static readonly DependencyProperty SizeProperty =
			DependencyProperty.Register("Size", typeof(double), typeof(WpfFont),
			  new PropertyMetadata(12.0d, SizeChanged));

		public static readonly DependencyProperty BoldProperty =
			DependencyProperty.Register("Bold", typeof(bool), typeof(WpfFont),
			  new PropertyMetadata(false, BoldChanged));

		public static readonly DependencyProperty ItalicProperty =
			DependencyProperty.Register("Italic", typeof(bool), typeof(WpfFont),
			  new PropertyMetadata(false, ItalicChanged));

		/// <summary>
		/// Height is derived from the Winforms font's integer pixel height. Any value pushed in
		/// from outside is overwritten by ReadOnlyChanged.
		/// </summary>
		public static readonly DependencyProperty HeightProperty =
			DependencyProperty.Register("Height", typeof(double), typeof(WpfFont),
			  new PropertyMetadata(1.0, ReadOnlyChanged));

		/// <summary>
		/// Process-wide cache of prototype fonts keyed by family name. It is not locked and entries
		/// are never removed; only the FontFamily of each entry is reused.
		/// </summary>
		private static Dictionary<string, Font> s_dictFont = new Dictionary<string, Font>();

		internal static void FamilyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WpfFont font = (WpfFont)d;
			System.Windows.Media.FontFamily ff = e.NewValue as System.Windows.Media.FontFamily;
			// A null family is never short-circuited, so it always falls through to CreateWpfFont,
			// which substitutes a default family.
			if (font.m_ffWpfFontFamily == ff && ff != null)
				return;
			if (ff != null)
				font.m_ffWinforms = null;
			font.m_ffWpfFontFamily = ff;
			if (font.m_ffWpfFontFamily == null)
			{
				font.CreateWpfFont();
			}
			font.RecreateWinformsFont();
			font.NodeChanged();
		}

		internal static void SizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WpfFont font = (WpfFont)d;
			double newSize = (double)e.NewValue;
			if (font.m_dFontSize == newSize)
				return;
			font.m_dFontSize = newSize;
			font.RecreateWinformsFont();

			// The "#" format turns 0 into an empty string, and 12.5 rounds to "13".
			font.m_strSizeDescriptor = newSize.ToString("#");
			//If this font belongs to a title then reset the title size cache also.
			if (font.Owner is TitleBase)
			{
				TitleBase tb = font.Owner as TitleBase;
				// -1 and an empty rectangle mark the owner's cached measurements as stale so they
				// are measured again with the new size.
				tb.m_fBoundsHeight = -1f;
				tb.m_rectBounds = System.Drawing.Rectangle.Empty;
				if (tb.Owner is BarSeries)
				{
					BarSeries bs = tb.Owner as BarSeries;
					if (bs.m_aValues != null)
					{
						for (int i = 0, iStop = bs.m_aValues.Length; i < iStop; i++)
						{
							bs.m_aValues[i].TextBounds = System.Drawing.Rectangle.Empty;	//Reset the text size cache also
						}
					}
				}
				else if (tb is ChartTitle)
				{
					ChartTitle ctitle = tb as ChartTitle;
					if (ctitle.Owner is LightningChart)
					{
						LightningChart chart = ctitle.Owner as LightningChart;
						// Clearing the chart's settings forces them to be rebuilt so the title's
						// new size is taken into account.
						chart.m_settings = null;
					}
				}
			}

			//If this font belongs to an axis title then reset the size cache also.
			else if (font.Owner is AxisBase)
			{
				AxisBase axis = font.Owner as AxisBase;
				axis.m_fThicknessPix = -1f;
			}
			else if (font.Owner is AxisPolarBase)
			{
				AxisPolarBase axis = font.Owner as AxisPolarBase;
				if (axis.Owner is ViewPolar)
				{
					ViewPolar view = axis.Owner as ViewPolar;

					// The order matters: style first, then layout, then backbuffers, then repaint,
					// so each step sees the previous one's result.
					view.UpdateStyle();
					view.InvalidateLayout();
					view.CreateBackbuffers(false);
					view.Invalidate();
				}
			}
			else if (font.Owner is AnnotationTextStyle)
			{
				AnnotationTextStyle style = font.Owner as AnnotationTextStyle;
				if (style.Owner is AnnotationBase)
				{
					(style.Owner as AnnotationBase).Invalidate();
				}
			}
			else if (font.Owner is LegendBoxBase)
			{
				LegendBoxBase legend = font.Owner as LegendBoxBase;
				if (legend.Owner is ViewBase)
				{
					ViewBase viewbase = legend.Owner as ViewBase;
					viewbase.InvalidateLayout();
				}
			}
			

			font.NodeChanged();
		}

		internal static void BoldChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WpfFont font = (WpfFont)d;
			bool newBold = (bool)e.NewValue;
			if (font.m_bBold == newBold)
				return;
			font.m_bBold = newBold;
			font.RecreateWinformsFont();
			font.NodeChanged();
		}

		internal static void ItalicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WpfFont font = (WpfFont)d;
			bool newItalic = (bool)e.NewValue;
			if (font.m_bItalic == newItalic)
				return;
			font.m_bItalic = newItalic;
			font.RecreateWinformsFont();
			font.NodeChanged();
		}
		
		/// <summary>
		/// Keeps Height read-only in effect: a bound value that differs from the real font height
		/// is reset to it.
		/// </summary>
		internal static void ReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WpfFont font = d as WpfFont;
			if (e.Property == HeightProperty)
			{
				double val = (double)e.NewValue;
				if (val != font.Height)
				{
					// SetCurrentValue is used instead of SetValue so an existing binding is kept.
					font.SetCurrentValue(HeightProperty, (double)font.Height);//Reflect changes back to XAML binding.
				}
			}
		}


		/// <summary>
		/// Gets or sets font family. This is a dependency property.
		/// </summary>
		[Description("Gets or sets font family. This is a dependency property.")]
		[TypeConverter(typeof(WPFFontFamilyConverter))]
		public System.Windows.Media.FontFamily Family
		{
			get { return (System.Windows.Media.FontFamily)GetValue(FamilyProperty); }
			set { SetValue(FamilyProperty, value); }
		}

		/// <summary>
		/// Gets or sets font size in inch/96 units (DIP). This is a dependency property.
		/// </summary>
		[Description("Gets or sets font size in inch/96 units (DIP). This is a dependency property.")]
		[DefaultValue(typeof(double), "12")]
		public double Size
		{
			get
			{
				return (double)GetValue(SizeProperty);
			}
			set
			{
				SetValue(SizeProperty, value);
			}
		}

		/// <summary>
		/// The internal setter bypasses the property callbacks. It only drops the cached Winforms
		/// font, and Height rebuilds it lazily on its next read.
		/// </summary>
		internal double FontSize
		{
			get
			{
				return m_dFontSize;
			}
			set
			{
				// This early return also keeps the SetCurrentValue below from re-entering
				// SizeChanged with an unchanged value.
				if (value == m_dFontSize)
				{
					return;
				}
				m_dFontSize = value;
				m_strSizeDescriptor = m_dFontSize.ToString("#");
				if (m_fontWinforms != null)
					m_fontWinforms.Dispose();
				m_fontWinforms = null;
				SetCurrentValue(SizeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets bold. This is a dependency property.
		/// </summary>
        [DefaultValue(false)]
		[Description("Gets or sets bold. This is a dependency property.")]
		public bool Bold
		{
			get
			{
				return (bool)GetValue(BoldProperty);
			}
			set
			{
				SetValue(BoldProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets italic. This is a dependency property.
		/// </summary>
		[Description("Gets or sets italic. This is a dependency property.")]
		[DefaultValue(false)]
		public bool Italic
		{
			get
			{
				return (bool)GetValue(ItalicProperty);
			}
			set
			{
				SetValue(ItalicProperty, value);
			}
		}
		
		internal int Height
		{
			get
			{
				// The Winforms font is built on demand after FontSize has cleared it.
				if (m_fontWinforms == null)
				  RecreateWinformsFont();							//Create the real font if not yet created
									   //Or winforms font is changed
				return m_fontWinforms.Height;
			}
		}

		#region WpfFont constructors

		public WpfFont()
		{
			Construct();
		}

		/// <summary>
		/// Set font size. Font family name is "Microsoft Sans Serif".
		/// </summary>
		/// <param name="size">Font size is DIP.</param>
		public WpfFont(double size)
		{
			FontSize = size;
			SetCurrentValue(SizeProperty, m_dFontSize);
			Construct();
		}

		/// <summary>
		/// Creates font with font family and size.
		/// </summary>
		/// <param name="family">Font family name</param>
		/// <param name="size">Font size is DIP.</param>
		public WpfFont(string family, double size)
		{
			m_ffWpfFontFamily = new System.Windows.Media.FontFamily(family);
			SetCurrentValue(FamilyProperty, m_ffWpfFontFamily);
			FontSize = size;

			Construct();
		}

		/// <summary>
		/// Creates font with font family and size.
		/// </summary>
		/// <param name="family">Font family name</param>
		/// <param name="size">Font size is DIP.</param>
		/// <param name="strSize">Optional font size descriptor if this as string. If this is not used then '#' is passed to the size property.</param>
		/// <param name="bold">Bold true or false.</param>
		/// <param name="italics">Italics true or false.</param>
		public WpfFont(string family, double size, string strSize, bool bold, bool italics)
		{
			m_ffWpfFontFamily = new System.Windows.Media.FontFamily(family);
			SetCurrentValue(FamilyProperty, m_ffWpfFontFamily);
			FontSize = size;
			m_strSizeDescriptor = strSize;
			m_bBold = bold;
			m_bItalic = italics;
			SetCurrentValue(BoldProperty, m_bBold);
			SetCurrentValue(ItalicProperty, m_bItalic);

			Construct();

			//Re set binding
			SetCurrentValue(FamilyProperty, m_ffWpfFontFamily);
		}

		/// <summary>
		/// Creates font with font family and size.
		/// </summary>
		/// <param name="family">Font family name</param>
		/// <param name="size">Font size is DIP.</param>
		/// <param name="bold">Bold true or false.</param>
		/// <param name="italics">Italics true or false.</param>
		public WpfFont(string family, double size, bool bold, bool italics)
		{
			m_ffWpfFontFamily = new System.Windows.Media.FontFamily(family);
			SetCurrentValue(FamilyProperty, m_ffWpfFontFamily);
			FontSize = size;
			m_strSizeDescriptor = size.ToString("#");
			m_bBold = bold;
			m_bItalic = italics;
			SetCurrentValue(BoldProperty, m_bBold);
			SetCurrentValue(ItalicProperty, m_bItalic);

			Construct();

			//Re set binding
			SetCurrentValue(FamilyProperty, m_ffWpfFontFamily);
		}

		/// <summary>
		/// Creates font with font family and size.
		/// </summary>
		/// <param name="Family">Font family name</param>
		/// <param name="emSizeInPoints">Font size in points</param>
		internal WpfFont(System.Drawing.FontFamily Family, double emSizeInPoints)
		{
			m_ffWinforms = Family;
			// The WPF family is still null at this point. Construct derives it from the Winforms
			// family name.
			SetCurrentValue(FamilyProperty, m_ffWpfFontFamily);
			// Points to DIP: 9 pt * 96 / 72 = 12 DIP.
			FontSize = emSizeInPoints * 96.0 / 72.0;	//Set size in dips

			Construct();
		}

		/// <summary>
		/// Creates font with font familyKeyName.
		/// </summary>
		/// <param name="fontFamily">Font family key name in string</param>
		public WpfFont(string fontFamily)
		{
			m_ffWpfFontFamily = new System.Windows.Media.FontFamily(fontFamily);
			SetCurrentValue(FamilyProperty, m_ffWpfFontFamily);
			Construct();
		}

		/// <summary>
		/// Creates font with font family and style.
		/// </summary>
		/// <param name="Family">Font family name</param>
		/// <param name="fontStyle">Font style</param>
		internal WpfFont(System.Drawing.FontFamily Family, System.Drawing.FontStyle fontStyle)
		{
			m_ffWinforms = Family;
			// Only exact single flags are mapped. A combined Bold|Italic matches no case and
			// leaves both flags off.
			switch (fontStyle)
			{
				case System.Drawing.FontStyle.Bold:
					m_bBold = true;
					break;
				case System.Drawing.FontStyle.Italic:
					m_fontStyle = FontStyles.Italic;
					m_bItalic = true;
					break;
				case System.Drawing.FontStyle.Regular:
					m_fontStyle = FontStyles.Normal;
					break;
			}

			SetCurrentValue(FamilyProperty, m_ffWpfFontFamily);

			Construct();
			SetCurrentValue(BoldProperty, m_bBold);
			SetCurrentValue(ItalicProperty, m_bItalic);
		}

		/// <summary>
		/// Creates a specified System.Drawing.FontStyle from the specified System.Drawing.FontFamily
		/// and style and using the specified size and unit.
		/// </summary>
		/// <param name="family">The System.Drawing.FontFamily that constitutes the new System.Drawing.Font.family</param>
		/// <param name="emSize">
		/// The em-size of the new Font.
		/// Note: The emSize is the size of the font Pt (or place taken by the font in vertical direction)
		/// </param>
		/// <param name="fontStyle">The font style of the new font.fontStyle</param>
		public WpfFont(System.Drawing.FontFamily family, double emSize, System.Drawing.FontStyle fontStyle)
		{
			m_ffWinforms = family;
			SetCurrentValue(FamilyProperty, m_ffWpfFontFamily);
			FontSize = emSize * 96.0 / 72.0;
			m_fontStyleWF = fontStyle;
			if (fontStyle == System.Drawing.FontStyle.Regular)
				m_fontStyle = FontStyles.Normal;
			if ((fontStyle & System.Drawing.FontStyle.Bold) != 0)
				m_bBold = true;
			if ((fontStyle & System.Drawing.FontStyle.Italic) != 0)
			{
				m_fontStyle = FontStyles.Italic;
				m_bItalic = true;
			}

			Construct();
			SetCurrentValue(BoldProperty, m_bBold);
			SetCurrentValue(ItalicProperty, m_bItalic);
		}

		/// <summary>
		/// Creates font from an existing System.Drawing.Font
		/// </summary>
		/// <param name="font">The existing System.Drawing.Font that you want to take properties from.</param>
		public WpfFont(System.Drawing.Font font)
		{
			m_ffWinforms = font.FontFamily;
			SetCurrentValue(FamilyProperty, m_ffWpfFontFamily);
			FontSize = font.Size * 96.0 / 72.0;
			// This style is overwritten by RecreateWinformsFont, which rebuilds it from the bold
			// and italic flags, so those flags are taken from the source font here.
			m_fontStyleWF = font.Style;
			m_bBold = font.Bold;
			m_bItalic = font.Italic;
			if (m_bItalic)
				m_fontStyle = FontStyles.Italic;
			SetCurrentValue(BoldProperty, m_bBold);
			SetCurrentValue(ItalicProperty, m_bItalic);
			Construct();
		}

		/// <summary>
		/// Creates WpfFont with owner.
		/// </summary>
		/// <param name="owner">Owner</param>
		public WpfFont(IChartNode owner)
			: base(owner)
		{
			Construct();
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_fontWinforms != null)
				m_fontWinforms.Dispose();
			m_fontWinforms = null;
			m_ffWinforms = null;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Private Aims to Create WPF Font
		/// </summary>
		private void CreateWpfFont()
		{
			//Throws runtime exception if non existing font name is used
			//default font family is used if font family is null
			if (m_ffWpfFontFamily == null)
			{
				// The WPF family is accepted only if its ToString matches the Winforms name;
				// otherwise this throws, and the whole constructor fails with it.
				if (m_ffWinforms != null && m_ffWinforms.Name != "")
				{
					m_ffWpfFontFamily = new System.Windows.Media.FontFamily(m_ffWinforms.Name);
					if (m_ffWpfFontFamily.ToString() != m_ffWinforms.Name)
					{
						throw new System.ArgumentException("Error: Couldn't create proper windows font family for parameter: " + m_ffWinforms.Name+" !");
					}
				}
				else  //Default windows font family is Microsoft Sans Serif
				{
					m_ffWpfFontFamily = new System.Windows.Media.FontFamily("Microsoft Sans Serif");
				}
				SetCurrentValue(FamilyProperty, m_ffWpfFontFamily);
			}
		}

		/// <summary>
		/// Constructs.
		/// </summary>
		protected virtual void Construct()
		{
			//Font family
			CreateWpfFont();
			//Winforms font converted from wpf font
			//Create temporary font without using non existing font name
			RecreateWinformsFont();
            
			return;
		}

		/// <summary>
		/// Uses the Winforms family name when one is set, otherwise the WPF family Source. The
		/// result is cached per name, so the first successful lookup for a name is reused after
		/// that.
		/// </summary>
		// The drawing font and its refresh under the names the axes give them.
		internal Font A
		{
			get { return m_fontWinforms; }
		}

		// The other names the chart's classes give RecreateWinformsFont (each makes the WinForms font of the
		// current family, size and style).
		internal void PNE() { RecreateWinformsFont(); }
		internal void VLD() { RecreateWinformsFont(); }
		internal void Update() { RecreateWinformsFont(); }
		internal void internal_Update() { RecreateWinformsFont(); }
		internal void CalculateWinformsFont() { RecreateWinformsFont(); }
		internal void CreateWinformsFont() { RecreateWinformsFont(); }
		internal void UpdateFontWinforms() { RecreateWinformsFont(); }
		internal void UpdateWinformsFont() { RecreateWinformsFont(); }
		internal void UpdateFontObject() { RecreateWinformsFont(); }
		internal void UpdateUsedFonts() { RecreateWinformsFont(); }
		internal void UpdateFontRenderingProperties() { RecreateWinformsFont(); }
		internal void RefreshWinForms() { RecreateWinformsFont(); }
		internal void PrepareFontWinforms() { RecreateWinformsFont(); }
		internal void CacheGDIPlusFont() { RecreateWinformsFont(); }

		/// <summary>The WPF family under the annotations' name.</summary>
		internal System.Windows.Media.FontFamily m_fontFamily
		{
			get { return m_ffWpfFontFamily; }
		}

		/// <summary>The WinForms font under the axes' name.</summary>
		internal Font m_drawingFont
		{
			get { return m_fontWinforms; }
		}

		internal void RecreateWinformsFont()
		{
			//Make winforms font
			string winformsFontFamily;
			if (m_ffWinforms != null)
				winformsFontFamily = m_ffWinforms.Name;
			else
				winformsFontFamily = m_ffWpfFontFamily.Source;
			if (m_fontWinforms != null)
			{
				m_fontWinforms.Dispose();
				m_fontWinforms = null;
			}
            FontConverter converter = new FontConverter();
            // System.Drawing.Font.Height is int, even thought the size is set with floats 
            // so it is simpler to save the Height as well

            m_fontStyleWF = System.Drawing.FontStyle.Regular;
            if (m_bBold)
                m_fontStyleWF |= System.Drawing.FontStyle.Bold;
            if (m_bItalic)
                m_fontStyleWF |= System.Drawing.FontStyle.Italic;
            float flSize = (float)m_dFontSize * 72f / 96f;
            System.Drawing.Font oT = null;
            if (s_dictFont.ContainsKey(winformsFontFamily))
            {
                oT = s_dictFont[winformsFontFamily];
            }
            else
            {
                // Fallback chain: parse the name as a font string, then construct it by family
                // name, then fall back to Microsoft Sans Serif. Whatever comes back is cached
                // under the requested name.
                try
                {
                    oT = converter.ConvertFromString(winformsFontFamily) as Font;
                }
                catch
                {
                    try
                    {
                        oT = new Font(winformsFontFamily, flSize, m_fontStyleWF, GraphicsUnit.Point);
                    }
                    catch
                    {
                        oT = new Font("Microsoft Sans Serif", flSize, m_fontStyleWF, GraphicsUnit.Point);
                    }
                }
                s_dictFont.Add(winformsFontFamily, oT);
            }

            if (oT != null)
            {
                // Only the family of the cached prototype is reused; size and style always come
                // from this instance.
                m_fontWinforms = new Font(oT.FontFamily, flSize, m_fontStyleWF,
                   GraphicsUnit.Point);
                SetCurrentValue(HeightProperty, (double)(m_fontWinforms.Height));
            }
		}

		/// <summary>
		/// Converts object to string.
		/// </summary>
		/// <returns>Font converted to string</returns>
		public override String ToString()
		{
			// An explicit size text given to the constructor wins over the formatted numeric size.
			if (m_strSizeDescriptor != null)
				return m_ffWpfFontFamily.ToString() + ",  Size: " + m_strSizeDescriptor;

			return m_ffWpfFontFamily.ToString() + ",  Size: " + m_dFontSize.ToString("#");
		}

		protected override Freezable CreateInstanceCore()
		{
			return new WpfFont();
		}

    }	// End of class WpfFont
}
