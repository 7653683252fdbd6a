/*
 * Holds the settings of a miniature scale drawn in an XY view: visibility, color, direction, which
 * of its X and Y lines appear, preferred size, line thickness, alignment with an offset, and a
 * title for each line. Each public setter stores its value and then calls SDC with flag 0 to
 * report the change. The offset and both titles are child nodes. Initialize creates them, the Set
 * methods replace them, and TDC re-links them or recreates any that are null. TDC also runs after
 * deserialization, and Dispose releases the children.
 */
using A;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Titles;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
namespace Arction.Wpf.Charting.Views.ViewXY
{
	/// <summary>
	/// Miniscale represents a miniature axes equivalent
	/// </summary>
	[Serializable]
	[Description("Miniscale represents a miniature axes equivalent.")]
	[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	public partial class MiniScale : ChartNode
	{
		/* Fields */

		internal bool m_bVisible = true;

		/// <summary>
		/// The default is green with alpha 160 of 255, so the scale is partly see-through. The
		/// Color property converts between this value and the WPF color type through
		/// ConversionRoutines.
		/// </summary>
		internal System.Drawing.Color m_color = System.Drawing.Color.FromArgb(160, System.Drawing.Color.Green);

		internal VerticalDirection m_enumDirection;

		internal bool m_bShowX = true;

		internal bool m_bShowY = true;

		internal MiniScaleSize m_preferredSize = new MiniScaleSize(60, 60);

		/// <summary>
		/// The Thickness setter keeps this value between 1 and 20.
		/// </summary>
		internal int m_iThickness = 4;

		internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;

		internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Right;

		/// <summary>
		/// CreateOffset creates this as (0, 0), and SetOffset and TDC replace a null with a fresh
		/// one.
		/// </summary>
		internal PointIntXY m_offset;

		internal MiniScaleTitle m_labelX;

		internal MiniScaleTitle m_labelY;

		/// <summary>
		/// Fields marked NonSerialized are skipped by formatter serialization. After
		/// deserialization they hold 0 or null, not NaN or an empty string, because field
		/// initializers do not run on that path.
		/// </summary>
		[NonSerialized]
		internal double WBC = double.NaN;

		[NonSerialized]
		internal double XBC = double.NaN;

		[NonSerialized]
		internal double YBC = double.NaN;

		[NonSerialized]
		internal double ZBC = double.NaN;

		[NonSerialized]
		internal string ACC = "";

		[NonSerialized]
		internal string BCC = "";
		
		[NonSerialized]
		internal double CCC = double.NaN;
		
		[NonSerialized]
		internal double DCC = double.NaN;

		/* Constructors */

		public MiniScale()
		{
			
			Initialize();
		}

		public MiniScale(IChartNode owner) : base(owner)
		{
			
			Initialize();
		}

		/// <summary>
		/// The three Create calls give a new instance its X title, Y title and offset. TDC makes
		/// the same calls later for any of them it finds null.
		/// </summary>
		private void Initialize()
		{
			CreateLabelX();
			CreateLabelY();
			CreateOffset();
		}

		/* Methods */

		protected override void Dispose(bool disposing)
		{
			
			// Children are disposed only on an explicit dispose, but the references are cleared in
			// both cases.
			if (disposing)
			{
				if (this.m_offset != null)
				{
					this.m_offset.Dispose();
				}
				if (this.m_labelX != null)
				{
					this.m_labelX.Dispose();
				}
				if (this.m_labelY != null)
				{
					this.m_labelY.Dispose();
				}
			}
			this.m_offset = null;
			this.m_labelX = null;
			this.m_labelY = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Any existing X title is disposed before it is replaced, so calling this twice leaves one
		/// live title. The X title defaults to DarkCyan, far alignment and distance 5.
		/// </summary>
		private void CreateLabelX()
		{
			
			if (m_labelX != null)
			{
				m_labelX.Dispose();
			}
			m_labelX = new MiniScaleTitle(this);
			m_labelX.m_color = System.Drawing.Color.DarkCyan;
			m_labelX.m_enumAlign = Alignment.Far;
			m_labelX.m_iDistance = 5;
		}

		/// <summary>
		/// Follows the same pattern as CreateLabelX, except that the Y title is centered.
		/// </summary>
		private void CreateLabelY()
		{
			
			if (m_labelY != null)
			{
				m_labelY.Dispose();
			}
			m_labelY = new MiniScaleTitle(this);
			m_labelY.m_color = System.Drawing.Color.DarkCyan;
			m_labelY.m_enumAlign = Alignment.Center;
			m_labelY.m_iDistance = 5;
		}

		private void CreateOffset()
		{
			
			if (m_offset != null)
			{
				m_offset.Dispose();
			}
			m_offset = new PointIntXY(this, 0, 0);
		}

		/// <summary>
		/// Runs TDC once the object graph is rebuilt, so the title and offset children are passed
		/// this node and any null child is recreated.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			TDC(this);
		}

		/// <summary>
		/// The old offset is disposed unless it is the same instance, so assigning the current
		/// Offset again keeps it alive. A null value is never kept, because CreateOffset puts a (0,
		/// 0) offset in its place.
		/// </summary>
		private void SetOffset(PointIntXY value)
		{
			
			if (m_offset != null && m_offset != value)
			{
				m_offset.Dispose();
			}
			m_offset = value;
			if (m_offset != null)
			{
				m_offset.TDC(this);
				return;
			}
			CreateOffset();
		}

		/// <summary>
		/// Unlike SetOffset, this stores a null title as null, and the next TDC call creates a
		/// default one.
		/// </summary>
		private void SetLabelX(MiniScaleTitle value)
		{
			
			if (m_labelX != null && m_labelX != value)
			{
				m_labelX.Dispose();
			}
			m_labelX = value;
			if (m_labelX != null)
			{
				m_labelX.TDC(this);
			}
		}

		private void SetLabelY(MiniScaleTitle value)
		{
			
			if (m_labelY != null && m_labelY != value)
			{
				m_labelY.Dispose();
			}
			m_labelY = value;
			if (m_labelY != null)
			{
				m_labelY.TDC(this);
			}
		}

		/// <summary>
		/// Returns true if the base call or any child's TDC reports a change. A missing child is
		/// recreated instead and adds nothing to the result.
		/// </summary>
		[Description("Set subnode owners.")]
		internal override bool TDC(A.A owner)
		{
			bool changed = base.TDC(owner);
			if (m_labelX != null)
			{
				changed |= m_labelX.TDC(this);
			}
			else
			{
				CreateLabelX();
			}
			if (m_labelY != null)
			{
				changed |= m_labelY.TDC(this);
			}
			else
			{
				CreateLabelY();
			}
			if (m_offset != null)
			{
				changed |= m_offset.TDC(this);
			}
			else
			{
				CreateOffset();
			}
			return changed;
		}

		/// <summary>
		/// Returns an empty string rather than the type name.
		/// </summary>
		public override string ToString()
		{
			
			return "";
		}

		/* Properties */

		[DefaultValue(true)]
		[Description("Is miniscale visible or not.")]
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			// Like every setter in this class, it stores the value without comparing it to the old
			// one, so SDC runs even when nothing changed.
			set
			{
				m_bVisible = value;
				SDC(this, this, 0u, "");
			}
		}

		[Description("Color.")]
		public System.Windows.Media.Color Color
		{
			get
			{
				
				return ConversionRoutines.A(m_color);
			}
			set
			{
				
				m_color = ConversionRoutines.C(value);
				SDC(this, this, 0u, "");
			}
		}

		[DefaultValue(VerticalDirection.Up)]
		[Description("Y line direction.")]
		public VerticalDirection Direction
		{
			get
			{
				return m_enumDirection;
			}
			set
			{
				m_enumDirection = value;
				SDC(this, this, 0u, "");
			}
		}

		[DefaultValue(true)]
		[Description("Show X dimension.")]
		public bool ShowX
		{
			get
			{
				return m_bShowX;
			}
			set
			{
				m_bShowX = value;
				SDC(this, this, 0u, "");
			}
		}

		[DefaultValue(true)]
		[Description("Show Y dimension.")]
		public bool ShowY
		{
			get
			{
				return m_bShowY;
			}
			set
			{
				m_bShowY = value;
				SDC(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Stored in MiniScaleSize form with a default of 60 by 60, and converted to and from a WPF
		/// Size on each access.
		/// </summary>
		[Description("Preferred size.")]
		public System.Windows.Size PreferredSize
		{
			get
			{
				
				return m_preferredSize.ToWpfSize();
			}
			set
			{
				
				m_preferredSize = value.ToWinFormsSize();
				SDC(this, this, 0u, "");
			}
		}

		[Description("Dimension lines thickness.")]
		[DefaultValue(4)]
		public int Thickness
		{
			get
			{
				return m_iThickness;
			}
			set
			{
				
				// Out-of-range values are clamped, not rejected: 0 becomes 1 and 25 becomes 20.
				if (value < 1)
				{
					value = 1;
				}
				if (value > 20)
				{
					value = 20;
				}
				m_iThickness = value;
				SDC(this, this, 0u, "");
			}
		}

		[DefaultValue(AlignmentVertical.Center)]
		[Description("Vertical alignment.")]
		public AlignmentVertical VerticalAlign
		{
			get
			{
				return m_enumVertAlign;
			}
			set
			{
				m_enumVertAlign = value;
				SDC(this, this, 0u, "");
			}
		}

		[DefaultValue(AlignmentHorizontal.Right)]
		[Description("Horizontal alignment.")]
		public AlignmentHorizontal HorizontalAlign
		{
			get
			{
				return m_enumHorizAlign;
			}
			set
			{
				m_enumHorizAlign = value;
				SDC(this, this, 0u, "");
			}
		}

		[Description("Offset from position set by HorizontalAlign and VerticalAlign.")]
		public PointIntXY Offset
		{
			get
			{
				return m_offset;
			}
			set
			{
				// SetOffset runs first, so SDC is called after the new or recreated offset is in
				// place.
				SetOffset(value);
				SDC(this, this, 0u, "");
			}
		}

		[Description("X dimension label style.")]
		public MiniScaleTitle LabelX
		{
			get
			{
				return m_labelX;
			}
			set
			{
				SetLabelX(value);
				SDC(this, this, 0u, "");
			}
		}

		[Description("Y dimension label style.")]
		public MiniScaleTitle LabelY
		{
			get
			{
				return m_labelY;
			}
			set
			{
				SetLabelY(value);
				SDC(this, this, 0u, "");
			}
		}
	}
}
