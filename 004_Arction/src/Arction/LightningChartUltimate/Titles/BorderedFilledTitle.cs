using System;
using System.Drawing;
using System.ComponentModel;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate;

namespace Arction.LightningChartUltimate.Titles
{
	/// <summary>
	/// Axis title. Shows text for axis.
	/// </summary>
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Serializable()]
	[Description("Axis title. Shows text for axis.")]
	public class BorderedFilledTitle : TitleBase
	{

		internal Border m_border;
		internal Fill m_fill;

        [NonSerialized]
		internal int m_iDragOffsetX=0;
        [NonSerialized]
		internal int m_iDragOffsetY=0;


		/// <summary>
		/// Constructor.
		/// </summary>
		public BorderedFilledTitle() : base()
		{
			Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner.</param> 
		public BorderedFilledTitle(IChartNode owner) : base(owner)
		{
			Construct();
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~BorderedFilledTitle()
		{
			// The finalizer calls the same Dispose, so Dispose must work when called more than
			// once. It sets m_fill to null after freeing it for that reason.
			Dispose();
		}

		/// <summary>
		/// Dispose object object.
		/// </summary>
		public override void Dispose()
		{

			base.Dispose();

			if(m_fill != null)
			{

				m_fill.Dispose();
				m_fill = null;

			}

		}

		/// <summary>
		/// Create objects
		/// </summary>
		protected override void Construct()
		{

			// Base construction runs first, then fill and border get their hidden defaults: style
			// None, so nothing is drawn until a style is set.
			base.Construct();

			CreateFill();
			CreateBorder();

		}

		/// <summary>
		/// Create fill object
		/// </summary>
		protected virtual void CreateFill()
		{

			m_fill = new Fill(this);
			m_fill.m_color = Color.FromArgb(120,Color.White);
			m_fill.m_colorGradient = Color.FromArgb(120,Color.Gray);
			// The gradient direction is given in degrees; 270 is used as the default.
			m_fill.m_dGradientDirection = 270;
			m_fill.m_enumStyle = RectFillStyle.None;

		}

		/// <summary>
		/// Create border object
		/// </summary>
		protected virtual  void CreateBorder()
		{

			m_border = new Border(this);
			m_border.m_style = BorderType.None;
			m_border.m_fWidth = 3;
			m_border.m_color1 = Color.FromArgb(180,Color.Silver);
			m_border.m_color2 = Color.FromArgb(180,Color.Black);

		}

		/// <summary>
		/// Border around the object.
		/// </summary>
		[Description("Border around the object.")]
		public Border Border
		{
			get
			{
				return m_border;
			}
			set
			{

				// Assigning null recreates the hidden default border, so m_border is never null
				// after this setter.
				m_border = value;
				if(m_border != null)
					m_border.SetSubNodeOwners(this);
				else
					CreateBorder();

				ChildPropertyChanged(this,this);

			}
		}

		/// <summary>
		/// Fill.
		/// </summary>
		[Description("Fill.")]
		public Fill Fill
		{
			get
			{
				return m_fill;
			}
			set
			{

				// The old fill is disposed before it is replaced. A caller must not keep using a
				// fill it has replaced, and assigning the same instance again disposes it.
				if(m_fill != null)
					m_fill.Dispose();
				m_fill = value;
				if(m_fill != null)
					m_fill.SetSubNodeOwners(this);
				else
					CreateFill();

				ChildPropertyChanged(this,this);

			}
		}

        /// <summary>
        /// Item drag start position.
        /// </summary>
        protected override void SetItemDragStartPosition()
        {

            base.SetItemDragStartPosition();
            K = I;
            L = J;
            // The drag offset is the distance from the start point to the title center. For
            // example, a rectangle at X 100 with width 40 and start I 110 gives (int)(100 + 20) -
            // 110 = 10.
            m_iDragOffsetX = (int)(m_rectDraw.X + m_rectDraw.Width/2f) - I;
            m_iDragOffsetY = (int)(m_rectDraw.Y + m_rectDraw.Height/2f) - J;

        }

		/// <summary>
		/// Set sub-node owners
		/// </summary>
		/// <param name="ownerNode"></param>
		/// <returns></returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{

			bool changed = base.SetSubNodeOwners(ownerNode);

			// A null border marks an object that was not constructed, for example after
			// deserialization, so all sub-objects are built again.
			if(m_border == null)
			{

				Construct();
				changed = true;

			}
			else
			{

				changed |= m_border.SetSubNodeOwners(this);
				if(m_fill != null)
					changed |= m_fill.SetSubNodeOwners(this);
			
			}

			return changed;

		}

	}

	/// <summary>
	/// Axis title.
	/// </summary>
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Serializable()]
	[Description("Axis title.")]
	public class AxisTitle : BorderedFilledTitle
	{

		/// <summary>
		/// The setters below accept any value without a range check and only raise a change
		/// notification.
		/// </summary>
		internal double m_dAlignToValue = 0;
		internal int m_iDistanceFromAxis = 10;

        /// <summary>
        /// The distance actually used is not serialized and starts at the same default, 10, as the
        /// configured distance.
        /// </summary>
        [NonSerialized]
		internal int m_iActualDistanceFromAxis = 10;

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisTitle() : base()
		{

		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner.</param> 
		public AxisTitle(IChartNode owner)
			: base(owner)
		{

		}

		#region Basics

		#region ToString

		/// <summary>
		/// Convert to string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}

		#endregion



		#endregion

		#region Interactions

		#region AlignToValue

		/// <summary>
		/// Alignment value.
		/// </summary>
		[Description("Alignment value.")]
		[DefaultValue(0)]
		public double AlignToValue
		{
			get
			{
				return m_dAlignToValue;
			}
			set
			{

				m_dAlignToValue = value;
				ChildPropertyChanged(this,this);

			}
		}

		#endregion

		#region DistanceFromAxis

		/// <summary>
		/// Title distance from axis line.
		/// </summary>
		[Description("Title distance from axis line.")]
		[DefaultValue(10)]
		public int DistanceToAxis
		{
			get
			{
				return m_iDistanceFromAxis;
			}
			set
			{

				m_iDistanceFromAxis = value;
				ChildPropertyChanged(this,this);

			}
		}

		#endregion

		#endregion

	}


	/// <summary>
	/// 3D axis title.
	/// </summary>
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Serializable()]
	[Description("3D axis title.")]
	public class AxisTitle3D : BorderedFilledTitle
	{

		/// <summary>
		/// The defaults here must match the DefaultValue attributes on the properties, or designer
		/// serialization will write wrong values.
		/// </summary>
		internal AxisTitleAlignment3D m_alignment = AxisTitleAlignment3D.OutsideCenter;
		internal double m_dDistanceToAxis = 8;
		internal bool m_bAllowUpsideDown = false;

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisTitle3D() : base()
		{

		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner.</param> 
		public AxisTitle3D(IChartNode owner)
			: base(owner)
		{

		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~AxisTitle3D()
		{
			Dispose();
		}

		/// <summary>
		/// Dispose object object.
		/// </summary>
		public override void Dispose()
		{

			base.Dispose();

			// The font, which comes from the base class, is also disposed and set to null, so a
			// second Dispose call from the finalizer skips it.
			if(m_font != null)
			{
				m_font.Dispose();
				m_font = null;
			}

		}

		#region Properties

		/// <summary>
		/// Set title move by mouse.
		/// </summary>
		[Browsable(false)]
		public bool MoveByMouse
		{
			// These overrides are read-only and hidden from the property grid, so 3D titles do not
			// offer the 2D mouse settings.
			get
			{
				return m_bMoveByMouse;
			}
		}

		/// <summary>
		/// Get or set mouse interaction.
		/// </summary>
		[Browsable(false)]
		public bool MouseInteraction
		{
			get
			{
				return(m_bMouseInteraction);
			}
		}

		/// <summary>
		/// Define mouse highlight style.
		/// </summary>
		[Browsable(false)]
		public MouseOverHighlight MouseHighlight
		{
			get
			{
				return(m_mouseHighlight);
			}
		}

		#endregion

		#region ToString

		/// <summary>
		/// Convert to string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}

		#endregion

		#region Alignment

		/// <summary>
		/// Vertical alignment.
		/// </summary>
		[Description("Vertical alignment.")]
		[DefaultValue(AxisTitleAlignment3D.OutsideCenter)]
		public AxisTitleAlignment3D Alignment
		{
			get
			{
				return m_alignment;
			}
			set
			{

				m_alignment = value;
				ChildPropertyChanged(this,this);

			}
		}

		/// <summary>
		/// Title distance to axis line.
		/// </summary>
		[DefaultValue(typeof(double), "8")]
		[Description("Title distance to axis line.")]
		public double DistanceToAxis
		{
			get
			{
				return m_dDistanceToAxis;
			}
			set
			{

				m_dDistanceToAxis = value;
				ChildPropertyChanged(this,this);

			}
		}

		#endregion

		#region Control

		/// <summary>
		/// Allow title to be upside down.
		/// </summary>
		[DefaultValue(false)]
		[Description("Allow title to be upside down.")]
		public bool AllowUpsideDown
		{
			get
			{
				return m_bAllowUpsideDown;
			}
			set
			{

				m_bAllowUpsideDown = value;
				ChildPropertyChanged(this,this);

			}
		}

		#endregion

	}

	/// <summary>
	/// X-axis title.
	/// </summary>
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Serializable()]
	[Description("X-axis title.")]
	public class AxisXTitle : AxisTitle
	{

		/// <summary>
		/// The X- and Y-title alignments use separate enum types, and both default to Center.
		/// </summary>
		internal XAxisTitleAlignmentVertical m_enumVertAlign = XAxisTitleAlignmentVertical.Center;
		internal XAxisTitleAlignmentHorizontal m_enumHorizAlign = XAxisTitleAlignmentHorizontal.Center;

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisXTitle() : base()
		{

		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner.</param> 
		public AxisXTitle(IChartNode owner)
			: base(owner)
		{

		}

		/// <summary>
		/// Vertical alignment.
		/// </summary>
		[DefaultValue(XAxisTitleAlignmentVertical.Center)]
		[Description("Vertical alignment.")]
		public XAxisTitleAlignmentVertical VerticalAlign
		{
			get
			{
				return m_enumVertAlign;
			}
			set
			{

				m_enumVertAlign = value;
				ChildPropertyChanged(this,this);

			}
		}

		/// <summary>
		/// Horizontal alignment.
		/// </summary>
		[DefaultValue(XAxisTitleAlignmentHorizontal.Center)]
		[Description("Horizontal alignment.")]
		public XAxisTitleAlignmentHorizontal HorizontalAlign
		{
			get
			{
				return m_enumHorizAlign;
			}
			set
			{

				m_enumHorizAlign = value;
				ChildPropertyChanged(this,this);

			}
		}


	}

	/// <summary>
	/// Y-axis title.
	/// </summary>
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Serializable()]
	[Description("Y-axis title.")]
	public class AxisYTitle : AxisTitle
	{

		internal YAxisTitleAlignmentVertical m_enumVertAlign = YAxisTitleAlignmentVertical.Center;
		internal YAxisTitleAlignmentHorizontal m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Center;

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisYTitle() : base()
		{

		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner.</param> 
		public AxisYTitle(IChartNode owner)
			: base(owner)
		{

		}


		/// <summary>
		/// Vertical alignment.
		/// </summary>
		[Description("Vertical alignment.")]
		[DefaultValue(YAxisTitleAlignmentVertical.Center)]
		public YAxisTitleAlignmentVertical VerticalAlign
		{
			get
			{
				return m_enumVertAlign;
			}
			set
			{

				m_enumVertAlign = value;
				ChildPropertyChanged(this,this);

			}
		}

		/// <summary>
		/// Horizontal alignment.
		/// </summary>
		[Description("Horizontal alignment.")]
		[DefaultValue(YAxisTitleAlignmentHorizontal.Center)]
		public YAxisTitleAlignmentHorizontal HorizontalAlign
		{
			get
			{
				return m_enumHorizAlign;
			}
			set
			{

				m_enumHorizAlign = value;
				ChildPropertyChanged(this,this);

			}
		}
							
		
	}

}
