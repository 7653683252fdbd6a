namespace Arction.WinForms.Charting.Titles
{
	using System;


	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using System.ComponentModel;

	using Arction.WinForms.Charting.TypeConverters;

	/// <summary>Polygon series title class.</summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Polygon series title class.")]
	public partial class PolygonSeriesTitle : BorderedFilledTitle
	{
		#region Fields

		#region NonSerialized

		/// <summary>
		/// This font is not serialized and is not disposed in this class.
		/// </summary>
		[NonSerialized] internal Font m_fontStateful;

		#endregion


		#region Serialized

		internal PointIntXY m_offset;

		internal bool m_bLimitInsideGraphMargins;

		internal bool m_bAutoPlacement;

		internal bool m_bLockAutoPosition;

		/// <summary>The drag state while the title is locked to its place: the drag offset, whether the absolute
		/// points are computed again on this frame, and the locked place in axis values.</summary>
		internal int m_iDragOffsetX;
		internal int m_iDragOffsetY;
		internal bool m_bCalculateAbsolutePointsOnThisDrawCycle;
		internal PointDouble2D m_pointAxisValuesWhenLocked = new PointDouble2D(double.NaN, double.NaN);

		/// <summary>
		/// The screen point is not serialized, so it is lost after deserialization.
		/// </summary>
		[NonSerialized] internal PointInt2D m_pointScreenWhenLocked;

		internal PolygonTitleAlignmentVertical m_enumVertAlign = PolygonTitleAlignmentVertical.CenterOfGravity;
		internal PolygonTitleAlignmentHorizontal m_enumHorizAlign = PolygonTitleAlignmentHorizontal.CenterOfGravity;

		#endregion

		#endregion


		#region Construction and disposing

		/// <summary>Constructor.</summary>
		public PolygonSeriesTitle() : base()
		{
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		public PolygonSeriesTitle(IChartNode owner) : base(owner)
        {
		}

		protected override void Construct()
		{
			base.Construct();

			// Polygon titles are hidden by default.
			m_bVisible = false;

			m_strTitleText = ChartLocalization.Get("DefaultText_PolygonSeriesTitle");

			m_dAngle = 0;

			// NOTE: Color must not be transparent for the title to adjust its alignment nicely.
			m_color = Color.Red;

			CreateOffset();
		}

		/// <summary>Called when the object is about to be disposed.</summary>
		/// <param name="disposing">Indicates that the object is being explicitly disposed and that not only
		/// used unmanaged resources but also used managed resources must be also disposed prior to
		/// being removed from memory.</param>
		protected override void Dispose(bool disposing)
		{
			// IMPORTANT: Free only those resources that are first allocated in Construct() function and are used
			// only by this class! 

			// Note that the finalizer only calls Dispose(); no need to scatter the cleanup work
			// everywhere. Just add below code as nodes get added to this control.
			if(disposing)
			{
				if(m_offset != null) m_offset.Dispose();
			}

			// Remove (null) references to members - they should be disposed on their own.
			m_offset = null;

			base.Dispose(disposing);
		}

		private void CreateOffset()
		{
			if(m_offset != null) m_offset.Dispose();
			m_offset = new PointIntXY(this, 0, 0);
		}

		/// <summary>Creates title font.</summary>
		protected override void CreateFont()
		{
			if(m_font != null) m_font.Dispose();
			m_font = ChartToolkit.CreateFontFromChartFontSettings(ChartNodeType.FontPolygonSeriesTitle);
		}

		/// <summary>Creates title shadow.</summary>
		protected override void CreateShadow()
		{
			base.CreateShadow();

			// NOTE: Special main shadow color.
			m_shadow.m_color = Color.FromArgb(200, Color.Black);
			m_shadow.m_style = TextShadowStyle.DropShadow;
			m_shadow.m_offset.m_iX = 1;
			m_shadow.m_offset.m_iY = 1;
		}

		#endregion

		#region Properties

		/// <summary>Offset.</summary>
		[Description("Title offset of its aligned position.")]
		public PointIntXY Offset
		{
			get
			{
				return m_offset;
			}
			set
			{
				if(m_offset != null && !ReferenceEquals(m_offset, value))
					m_offset.Dispose();

				m_offset = value;

				if(m_offset != null) m_offset.OnReferencedNodePropertyChanged(this);
				else CreateOffset();

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Vertical alignment within Y axis.</summary>
		[DefaultValue(PolygonTitleAlignmentVertical.CenterOfGravity)]
		[Description("Vertical alignment within Y axis.")]
		public PolygonTitleAlignmentVertical VerticalAlign
		{
			get
			{
				return m_enumVertAlign;
			}
			set
			{
				m_enumVertAlign = value;

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Horizontal alignment within X axis.</summary>
		[DefaultValue(PolygonTitleAlignmentHorizontal.CenterOfGravity)]
		[Description("Horizontal alignment within X axis.")]
		public PolygonTitleAlignmentHorizontal HorizontalAlign
		{
			get
			{
				return m_enumHorizAlign;
			}
			set
			{
				m_enumHorizAlign = value;

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>If set, limits text inside graph margins area.</summary>
		[DefaultValue(typeof(bool), "false")]
		[Description("If set, limits text inside graph margins area.")]
		public bool LimitInsideGraphMargins
		{
			get
			{
				return m_bLimitInsideGraphMargins;
			}
			set
			{
				m_bLimitInsideGraphMargins = value;

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Place title automatically on chart near the series data.</summary>
		[DefaultValue(typeof(bool), "false")]
		[Description("Place title automatically on chart near the series data.")]
		public bool AutoPlacement
		{
			get
			{
				return m_bAutoPlacement;
			}
			set
			{
				m_bAutoPlacement = value;

				// AutoPlacement raises PolygonSeriesEvent, unlike the other setters, which raise
				// EmptyData.
				OnPropertyValueChanged(this, this, EventArgsData.PolygonSeriesEvent, "");
			}
		}

		/// <summary>Lock title position to current X and Y data values. Prevent automatic title placement routine from relocating the title.</summary>
		[DefaultValue(typeof(bool), "false")]
		[Description("Lock title position to current X and Y data values. Prevent automatic title placement routine from relocating the title.")]
		public bool LockAutoPosition
		{
			get
			{
				return m_bLockAutoPosition;
			}
			set
			{
				// The lock state and the drag fields are updated before the change notification
				// goes out.
				SetLockAutoPosition(value);
				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}
        #endregion

        #region Special
		/// <summary>Sets LockAutoPosition property value.</summary>
		/// <param name="bLock">If true, we are locking, otherwise unlocking.</param>
		private void SetLockAutoPosition(bool bLock)
		{
			m_bLockAutoPosition = bLock;

			if(m_bLockAutoPosition)
			{
				// Locking resets all drag offsets so the title stays pinned at its current centre.
				m_iMouseDragStartPositionRelativeToCenterX = 0;
				m_iMouseDragStartPositionRelativeToCenterY = 0;

				this.m_iDragOffsetX = 0;
				this.m_iDragOffsetY = 0;

				// The mouse-down point is put at the centre of the draw rectangle using integer
				// division. Example: X=10, Width=31 gives 10+15 = 25.
				m_iMouseDownPositionX = m_rectDraw.X + m_rectDraw.Width/2;
				m_iMouseDownPositionY = m_rectDraw.Y + m_rectDraw.Height/2;

				m_iMouseDownOriginalTitleX = m_iMouseDownPositionX;
				m_iMouseDownOriginalTitleY = m_iMouseDownPositionY;
								
				// Float division then truncation gives the same centre for positive values:
				// 10+15.5 = 25.5, truncated to 25.
				int	iPositionToSetX = (int)(m_rectDraw.X + m_rectDraw.Width/2f);
				int iPositionToSetY = (int)(m_rectDraw.Y + m_rectDraw.Height/2f);

				// Set the relative dragging on.
				this.SetItemDragPosition(iPositionToSetX, iPositionToSetY, false);
			}
			else
			{
				// Unlocking clears the stored axis values to NaN, which marks that no locked
				// position is held.
				m_bCalculateAbsolutePointsOnThisDrawCycle = false;
				m_pointAxisValuesWhenLocked = new PointDouble2D(double.NaN, double.NaN);
			}
		}

		internal override bool OnReferencedNodePropertyChanged(IChartNodeInternal node)
		{
			// Any exception while the parts are refreshed is swallowed and reported as no change.
			try
			{
				bool bChanged = base.OnReferencedNodePropertyChanged(node);

				if(m_offset != null)
					bChanged |= m_offset.OnReferencedNodePropertyChanged(this);

				return bChanged;
			}
			catch
			{
				return false;
			}
		}
		#endregion
	}
}
