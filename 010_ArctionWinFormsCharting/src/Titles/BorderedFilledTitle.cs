namespace Arction.WinForms.Charting.Titles
{
	using System;


	using System.Drawing;
	using System.Windows.Forms;

	using System.ComponentModel;

	using Arction.WinForms.Charting.TypeConverters;

	/// <summary>Bordered, filled title. Used for creating titles with borders and fill.</summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Bordered, filled title. Used for creating titles with borders and fill.")]
	public partial class BorderedFilledTitle : TitleBase
	{
		#region Fields

		internal Border m_border;
		internal Fill m_fill;

		#region NonSerialized

		[NonSerialized] internal int m_iMouseDragStartPositionRelativeToCenterX = 0;
		[NonSerialized] internal int m_iMouseDragStartPositionRelativeToCenterY = 0;

		[NonSerialized] internal SizeDouble2D m_sizeTextRectMargins = new SizeDouble2D(double.NaN, double.NaN);

		#endregion


		#endregion



		#region Construction and Disposing

		/// <summary>Constructor.</summary>
		public BorderedFilledTitle()
		{
			// Only the parameterless constructor calls Construct here; the owner-taking
			// constructors leave that to the base class.
			Construct();
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		public BorderedFilledTitle(IChartNode owner) : base(owner)
		{
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">Owner object.</param>
		/// <param name="titleType">Title type.</param>
		internal BorderedFilledTitle(IChartNode owner, ChartNodeType titleType) : base(owner, titleType)
		{
		}

		internal BorderedFilledTitle(IChartNode owner, global::A.DB defaults) : base(owner, defaults)
		{
		}


		/// <summary>Destroys the object.</summary>
		/// <param name="disposing">Denotes as to whether this function was called from
		/// IDisposable.Dispose(void) [true].</param>
		/// <remarks>Do NOT call this directly. Instead, call IDisposable.Dispose(void).</remarks>
		protected override void Dispose(bool disposing)
		{
			// IMPORTANT: Free only those resources that are first allocated in Construct() function and are used
			// only by this class! 

			// Note that the finalizer only calls Dispose(); no need to scatter the cleanup work
			// everywhere. Just add below code as nodes get added to this control.
			if(disposing)
			{
				// The fill and border are owned by this title and are disposed only on an explicit
				// Dispose, not from the finalizer.
				if(m_fill != null) m_fill.Dispose();
				if(m_border != null) m_border.Dispose();
			}

			// Remove (null) references to members - they should be disposed on their own.
			m_border = null;
			m_fill = null;

            base.Dispose(disposing);
		}


		/// <summary>Constructs the object.</summary>
		protected override void Construct()
		{
			base.Construct();

			// Create sub components.
			CreateFill();
			CreateBorder();
		}

		/// <summary>
		/// Virtual so derived titles can change the default fill; any fill created earlier is
		/// disposed first.
		/// </summary>
		protected virtual void CreateFill()
		{
			if(m_fill != null) m_fill.Dispose();
			m_fill = new Fill(this);

			m_fill.m_color = System.Drawing.Color.FromArgb(120,System.Drawing.Color.White);
			m_fill.m_colorGradient = System.Drawing.Color.FromArgb(120,System.Drawing.Color.Gray);
			m_fill.m_dGradientDirection = 270;
			// The gradient colours are preset, but the fill style None means no fill is drawn
			// until a style is chosen.
			m_fill.m_enumStyle = RectFillStyle.None;
		}

		protected virtual void CreateBorder()
		{
			if(m_border != null) m_border.Dispose();
			m_border = new Border(this);

			// The border width and colours are preset, but type None hides the border by default.
			m_border.m_style = BorderType.None;
			m_border.m_fWidth = 3;
			m_border.m_color1 = System.Drawing.Color.FromArgb(180, System.Drawing.Color.Silver);
			m_border.m_color2 = System.Drawing.Color.FromArgb(180, System.Drawing.Color.Black);
		}

		#endregion

		#region Properties

		/// <summary>Border around the object.</summary>
		[Description("Border around the object.")]
		public Border Border
		{
			get
			{
				return m_border;
			}
			set
			{
				// Null is never stored; a null value makes a default border to take its place.
				if(m_border != null && !ReferenceEquals(m_border, value))
					m_border.Dispose();

				m_border = value;

				if(m_border != null) m_border.OnReferencedNodePropertyChanged(this);
				else CreateBorder();

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}

		/// <summary>Fill.</summary>
		[Description("Fill.")]
		public Fill Fill
		{
			get
			{
				return m_fill;
			}
			set
			{
				// Unlike Border, the whole swap is skipped when the same fill is assigned again,
				// but the change is still raised.
				if(!ReferenceEquals(m_fill, value))
				{
					if(m_fill != null) m_fill.Dispose();

					m_fill = value;

					if(m_fill != null) m_fill.OnReferencedNodePropertyChanged(this);
					else CreateFill();
				}

				OnPropertyValueChanged(this, this, EventArgsData.EmptyData, "");
			}
		}
        #endregion

		#region Special

		/// <summary>Sets the (zoom state dependent) anchor points of the title (only for dragging method).
		/// Derived classes have to be aware of their specific anchor points.</summary>
		internal override void SetZoomStateDependentAnchorPoints()
		{
			// The fill anchors are set before the base anchors.
			if(m_fill != null) m_fill.SetZoomStateDependentAnchorPoints();

			base.SetZoomStateDependentAnchorPoints();
		}

		/// <summary>Sets the item drag start position which will be used for relative dragging.</summary>
		/// <remarks>The function can/should handle only those settings which are related to STARTING the dragging.
		/// <para>E.g. start position of the dragging, original position of the item, etc.</para></remarks>
		protected override void SetItemDragStartPosition()
		{
			// Call the base class.
			base.SetItemDragStartPosition();

			// Remember the original item position for relative dragging.
			m_iMouseDownOriginalTitleX = m_iMouseDownPositionX;
			m_iMouseDownOriginalTitleY = m_iMouseDownPositionY;

			// This stores the distance from the mouse-down point to the centre of the draw
			// rectangle, so dragging moves the title by its centre. Example: rect X=100, Width=50,
			// mouse X=110 gives 125-110 = 15.
			m_iMouseDragStartPositionRelativeToCenterX = (int)(m_rectDraw.X + m_rectDraw.Width/2f) - m_iMouseDownPositionX;
			m_iMouseDragStartPositionRelativeToCenterY = (int)(m_rectDraw.Y + m_rectDraw.Height/2f) - m_iMouseDownPositionY;
		}

		internal override bool OnReferencedNodePropertyChanged(IChartNodeInternal node)
		{
			bool bChanged = base.OnReferencedNodePropertyChanged(node);

			// A missing border is taken to mean the object has not been built yet, for example
			// after deserialization, so the whole title is constructed again.
			if(m_border == null)
			{
				Construct();
				bChanged = true;
			}
			else
			{
				bChanged |= m_border.OnReferencedNodePropertyChanged(this);

				if(m_fill != null)
					bChanged |= m_fill.OnReferencedNodePropertyChanged(this);
			}

			return bChanged;
		}
		#endregion
	}
}
