/*
 * Base for chart titles: stores text, font, color, rotation angle, visibility, a shadow and the
 * last draw rectangle, and reports each property change up the node tree. The Text, Font and Angle
 * setters reset the cached scaled font size to -1, its starting value, and Text and Font also
 * clear its cached rectangle. The shadow is made by Construct, which MapItemTitle's constructors
 * call; SetSubNodeOwners runs Construct itself while the shadow is still null, including after
 * deserialization. Hit testing undoes the rotation about the rectangle's centre before an
 * inclusive bounds check.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Titles
{
	/// <summary>
	/// Base class for titles.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Base class for titles.")]
	[Serializable]
	public abstract partial class TitleBase : MouseMoveItem, IDisposable
	{
		#region Variables

		internal bool m_bVisible = true;

		internal Rectangle m_rectDraw = Rectangle.Empty;
		internal Color m_color = Color.Black;
		internal string m_strTitleText = "";
		internal TextShadow m_shadow = null;

		internal Font m_font = new Font(FontFamily.GenericSansSerif, 12);
		internal double m_dAngle = 0;

		[NonSerialized]
		internal float m_fUnitFontSize;
		/// <summary>
		/// -1 is the starting value; setters and OnDeserialized put it back to -1 whenever sizing
		/// may change.
		/// </summary>
		[NonSerialized]
		internal float _ScaledFontSize = -1.0f;
		[NonSerialized]
		internal RectangleF _ScaledFontSizeDrawRect = RectangleF.Empty;

		#endregion

		/// <summary>
		/// Neither of these two constructors calls Construct, so m_shadow stays null until
		/// Construct or SetSubNodeOwners runs; the field initializer supplies a 12-point sans serif
		/// font.
		/// </summary>
		public TitleBase()
		{
			;
		}

		public TitleBase(IChartNode owner)
			: base(owner)
		{
			;
		}

		/// <summary>A title of the given kind, with the kind's default font (the constructors this build's titles call).</summary>
		internal TitleBase(IChartNode owner, ChartNodeType titleType)
			: base(owner)
		{
			m_font = ChartToolkit.CreateFontFromChartFontSettings(titleType);
		}

		internal TitleBase(IChartNode owner, global::A.DB defaults)
			: base(owner)
		{
			m_font = global::A.EB.C(defaults);
		}

		#region Construction

		/// <summary>
		/// Creates the font and the shadow.
		/// </summary>
		protected virtual void Construct()
		{
			// Replaces any font already set, including one chosen by a constructor.
			CreateFont();
			CreateShadow();
		}

		protected virtual void CreateShadow()
		{
			m_shadow = new TextShadow(this);
		}

		protected virtual void CreateFont()
		{
			m_font = new Font(FontFamily.GenericSansSerif, 12);
		}

		/// <summary>
		/// Destructs object
		/// </summary>
		~TitleBase()
		{
			Dispose();
		}

		/// <summary>
		/// Cleans all resources allocated by this object
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			// After this m_font is null, so the Font getter returns null until a new font is
			// assigned.
			if (m_font != null)
			{
				m_font.Dispose();
				m_font = null;
			}
		}

		/// <summary>
		/// Null installs a new default shadow, so Shadow is not left null by assignment.
		/// </summary>
		private void SetShadow(TextShadow value)
		{
			m_shadow = value;

			if (m_shadow != null)
				m_shadow.SetSubNodeOwners(this);
			else
				CreateShadow();
		}

		#endregion Construction

		#region Public properties

		/// <summary>
		/// Is title visible or not.
		/// </summary>
		[Description("Is title visible or not.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			set
			{
				m_bVisible = value;
				ChildPropertyChanged(this, this, 65536u, "");
			}
		}

		/// <summary>
		/// Title font.
		/// </summary>
		[Description("Title font.")]
		public Font Font
		{
			get
			{
				return m_font;
			}
			set
			{
				m_font = value;

				// Null is replaced with the default 12-point sans serif font.
				if (m_font == null)
					CreateFont();

				// Rectangle.Empty converts to an empty RectangleF here.
				_ScaledFontSizeDrawRect = Rectangle.Empty;
				_ScaledFontSize = -1;

				ChildPropertyChanged(this, this, 65536u, "");
			}
		}

		/// <summary>
		/// Title draw rectangle.
		/// </summary>
		[Description("Title draw rectangle.")]
		public Rectangle DrawRectangle
		{
			get
			{
				return m_rectDraw;
			}
		}

		/// <summary>
		/// Color.
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		[Description("Color.")]
		public Color Color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Shadow below the text.
		/// </summary>
		[Description("Shadow below the text.")]
		public TextShadow Shadow
		{
			get
			{
				return m_shadow;
			}
			set
			{
				SetShadow(value);
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Text rotation angle, in degrees.
		/// The rotation is applied around text center point.
		/// </summary>
		[DefaultValue(typeof(Double), "0")]
		[Description("Text rotation angle, in degrees.\nThe rotation is applied around text center point.")]
		public double Angle
		{
			get
			{
				return m_dAngle;
			}
			set
			{
				m_dAngle = value;
				// Only the cached size is reset; the cached rectangle is kept.
				_ScaledFontSize = -1;
				ChildPropertyChanged(this, this, 65536u, "");
			}
		}

		/// <summary>
		/// Title text.
		/// </summary>
		[DefaultValue("Title")]
		[Description("Title text.")]
		public string Text
		{
			get
			{
				return m_strTitleText;
			}
			set
			{
				m_strTitleText = value;
				_ScaledFontSizeDrawRect = Rectangle.Empty;
				_ScaledFontSize = -1;
				ChildPropertyChanged(this, this, 65552u, "");
			}
		}

		#endregion

		#region Events

		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			_ScaledFontSize = -1;
			// Runs the ownership pass, which also calls Construct when the shadow is null.
			SetSubNodeOwners(this);
		}

		#endregion Events

		/// <summary>
		/// Undoes the rotation around the draw rectangle's centre, then tests bounds inclusively.
		/// Example: rectangle (0,0,100,20) at angle 0 gives true for (100,20) and false for
		/// (101,20). An empty rectangle always gives false.
		/// </summary>
		public override bool IsMouseOver(int x, int y, bool useDIP = false)
		{
			if (m_dAngle != 0)
			{
				float cx = (m_rectDraw.Left + m_rectDraw.Right) / 2f;
				float cy = (m_rectDraw.Top + m_rectDraw.Bottom) / 2f;
				PointFloat tp = new PointFloat(x-cx, y-cy);
				PointFloat pfRot = ChartTools.Rotate(tp, MathRoutines.DegreesAsRadians(m_dAngle));
				// The int casts truncate toward zero, so the rotated point can shift by up to one
				// pixel.
				x = (int)(pfRot.X + cx);
				y = (int)(pfRot.Y + cy);
			}

			if (m_rectDraw != RectangleF.Empty)
			{
				if (m_rectDraw.Left <= x && x <= m_rectDraw.Right && m_rectDraw.Top <= y && y <= m_rectDraw.Bottom)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Drag starts at the left edge, vertical middle: Top 40 and Height 20 give (Left, 50).
		/// With an empty rectangle the base values stay; the widget start is zeroed either way.
		/// </summary>
		protected override void SetItemDragStartPosition()
		{
			base.SetItemDragStartPosition();
			if (m_rectDraw != Rectangle.Empty)
			{
				m_iDragStartX = m_rectDraw.Left;
				m_iDragStartY = m_rectDraw.Top + m_rectDraw.Height / 2;
			}
			m_iStartWidgetX = 0;
			m_iStartWidgetY = 0;
		}

		#region ChartNode

		/// <summary>
		/// A null shadow triggers Construct, which also replaces the font with the default, and
		/// counts as a change.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bChanged = base.SetSubNodeOwners(ownerNode);
			if (m_shadow == null)
			{
				Construct();
				bChanged = true;
			}
			else
				bChanged |= m_shadow.SetSubNodeOwners(this);
			return bChanged;
		}
		#endregion
	}

}
