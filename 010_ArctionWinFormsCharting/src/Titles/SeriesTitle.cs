using System;
using System.Drawing;

namespace Arction.WinForms.Charting.Titles
{
	using global::A;
	/// <summary>
	/// Series title class. It's a base class for most of series titles.
	/// </summary>
	[Serializable]
	[System.ComponentModel.TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	[System.ComponentModel.Description("Series title class. It's a base class for most of series titles.")]
	public partial class SeriesTitle : BorderedFilledTitle
	{

		#region Private fields.
		internal PointIntXY m_offset;
		internal bool m_bLockAutoPosition;
		[NonSerialized]
		internal DG m_pointAbsolute;
		internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
		internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Left;
		internal bool m_bLimitInsideGraphMargins = true;
		internal bool m_bAutoPlacement = true;
		#endregion

		#region Public methods.

		/// <summary>
		/// A constructor of SeriesTitle class.
		/// </summary>
		public SeriesTitle()
			: base()
		{
		}

		/// <summary>
		/// Creates a new instance of SeriesTitle class.
		/// </summary>
		/// <param name="owner"></param>
		public SeriesTitle(IChartNode owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Creates a new instance of SeriesTitle class.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="defaults"></param>
		internal SeriesTitle(IChartNode owner, DB defaults) : base(owner, defaults)
		{
		}

		/// <summary>
		/// Set default values.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
			// Series titles start hidden until the user turns them on.
			m_bVisible = false;

			m_strTitleText = HM.C(42858);
			m_dAngle = 0;
			m_color = Color.Red;
			m_enumHorizAlign = AlignmentHorizontal.Left;
			m_enumVertAlign = AlignmentVertical.Center;
			// The offset is replaced through CreateDefaultOffset so any previous instance is
			// disposed first.
			CreateDefaultOffset();
		}

		/// <summary>
		/// Release allocated resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_offset != null)
				{
					m_offset.Dispose();
				}
			}
			// The field is cleared even when not disposing, so a finalizer pass drops the
			// reference without touching the managed object.
			m_offset = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates default values.
		/// </summary>
		private void CreateDefaultOffset()
		{
			if (m_offset != null)
			{
				m_offset.Dispose();
			}
			// Default offset is (0,0) and is owned by this title.
			m_offset = new PointIntXY(this, 0, 0);
		}

		/// <summary>
		/// Creates the values for drop shadow effect.
		/// </summary>
		protected override void CreateShadow()
		{
			base.CreateShadow();
			m_shadow.m_color = Color.FromArgb(200, Color.Black);
			m_shadow.m_style = TextShadowStyle.DropShadow;
			m_shadow.m_offset.m_iX = 1;
			m_shadow.m_offset.m_iY = 1;
		}

		/// <summary>
		/// Creates the font style with default properties.
		/// </summary>
		protected override void CreateFont()
		{
			if (m_font != null)
			{
				m_font.Dispose();
			}
			m_font = global::A.EB.C(global::A.DB.IB);
		}

		/// <summary>
		/// Set title offset.
		/// </summary>
		/// <param name="offset"></param>
		private void SetOffset(PointIntXY offset)
		{
			// The reference check keeps a caller from disposing the very object it assigns again.
			if (m_offset != null && !object.ReferenceEquals(m_offset, offset))
			{
				m_offset.Dispose();
			}
			m_offset = offset;
			if (m_offset != null)
			{
				// An adopted offset is rebound to this title as its owner.
				m_offset.YEC(this);
			}
			else
			{
				// Assigning null never leaves the offset null; a fresh (0,0) offset is created
				// instead.
				CreateDefaultOffset();
			}
		}

		/// <summary>
		/// Set lock auto position.
		/// </summary>
		/// <param name="lockPosition"></param>
		private void SetLockAutoPosition(bool lockPosition)
		{
			m_bLockAutoPosition = lockPosition;
			if( m_bLockAutoPosition )
			{
				// Locking has an effect only after the title has a laid-out rectangle; before that
				// only the flag changes.
				if( QCB != System.Drawing.Rectangle.Empty )
				{
					FCB = 0;
					GCB = 0;
					SO = 0;
					TO = 0;
					// Centre X, for example X=100 and Width=50, gives 100+1+25=126.
					NE = QCB.X + 1 + QCB.Width/2;
					OE = QCB.Y + QCB.Height/2;
					double midY = QCB.Y + QCB.Height/2.0;
					// This overwrites the integer centre computed just above with a rounded one.
					// For example Y=10 and Height=7 give 13 by integer division but
					// Math.Round(13.5)=14 (to even).
					OE = (int)Math.Round(midY);
					QO = NE;
					RO = OE;
					if (M is Arction.WinForms.Charting.SeriesXY.SeriesBaseXY)
					{
						var seriesXY = M as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY;
						double xValue = 0;
						double yValue = 0;

						// The series' own X axis is preferred, and the first X axis of the view is
						// used otherwise. If neither exists, the value stays 0.
						if( seriesXY.DP != null )
						{
							seriesXY.DP.CoordToValue( NE, out xValue, false, false );
						}
						else if( ExtensionsClass.SB( O, false ) && O.m_viewXY != null && O.m_viewXY.m_listXAxes != null && O.m_viewXY.m_listXAxes.Count > 0 )
						{
							O.m_viewXY.m_listXAxes[0].CoordToValue( NE, out xValue, false, false );
						}

						if( seriesXY.EP != null )
						{
							seriesXY.EP.CoordToValue( OE, out yValue, false );
						}
						else if( ExtensionsClass.SB( O, false ) && O.m_viewXY != null && O.m_viewXY.m_listYAxes != null && O.m_viewXY.m_listYAxes.Count > 0 )
						{
							O.m_viewXY.m_listYAxes[0].CoordToValue( OE, out yValue, false );
						}

						// The locked position is kept in data values, so the title follows the
						// data when axes scroll or zoom.
						HCB = new HD( xValue, yValue );
					}
				}
			}
			else
			{
				// Unlocking clears the stored data position with NaN values.
				CP = false;
				HCB = new HD( double.NaN, double.NaN );
			}
		}

		
		/// <summary>
		/// Set new positions for the title.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="FinalPosition"></param>
		protected override void SetItemDragPosition( int x, int y, bool FinalPosition )
		{
			// The base class handles the pixel move first; this method then records the drop point
			// in data coordinates.
			base.SetItemDragPosition(x,y,FinalPosition);

			CP = true;
			if (M is Arction.WinForms.Charting.SeriesXY.SeriesBaseXY )
			{
				var seriesXY = M as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY;
				double xValue = 0;
				double yValue = 0;
				
				// Same axis choice as in SetLockAutoPosition: the series axis first, then the
				// first view axis, and 0 if no axis exists.
				if( seriesXY.DP != null )
				{
					seriesXY.DP.CoordToValue( x, out xValue, false, false );
				}
				else if( ExtensionsClass.SB( O, false ) && O.m_viewXY != null && O.m_viewXY.m_listXAxes != null && O.m_viewXY.m_listXAxes.Count > 0 )
				{
					O.m_viewXY.m_listXAxes[0].CoordToValue( x, out xValue, false, false );
				}

				if( seriesXY.EP != null )
				{
					seriesXY.EP.CoordToValue( y, out yValue, false );
				}
				else if( ExtensionsClass.SB( O, false ) && O.m_viewXY != null && O.m_viewXY.m_listYAxes != null && O.m_viewXY.m_listYAxes.Count > 0 )
				{
					O.m_viewXY.m_listYAxes[0].CoordToValue( y, out yValue, false );
				}
				
				BP = new PointDouble2D( xValue, yValue );
			}
			else
			{
				// Dragging is supported only for titles owned by SeriesBaseXY; any other owner
				// throws.
				throw new Exception( HM.C(42883) + this.M.ToString() );
			}
		}


		/// <summary>
		///  Updates reference to view/system reference.
		/// </summary>
		/// <param name="owner"></param>
		/// <returns></returns>
		internal override bool YEC(JE owner)
		{
			bool recalc = base.YEC(owner);
			if (m_offset != null)
			{
				// The result is true if either the base or the offset reports that a recalculation
				// is needed.
				recalc |= m_offset.YEC(this);
			}
			return recalc;
		}


		/// <summary>
		/// Backward compatible ToString() function.
		/// </summary>
		/// <returns>Returns empty string.</returns>
		public override string ToString()
		{
			return "";
		}
		#endregion

		#region Public properties.
        ///<summary>
        /// Gets or sets vertical alignment.
        ///</summary>
        [System.ComponentModel.DefaultValue(AlignmentVertical.Center)]
        [System.ComponentModel.Description("Vertical alignment within Y axis.")]
        public AlignmentVertical VerticalAlign
        {
            get
            {
                return m_enumVertAlign;
            }
            set
            {
                m_enumVertAlign = value;
                WEC(this, this, 0u, "");
            }
        }

        ///<summary>
        /// Gets or sets horizontal alignment.
        ///</summary>
        [System.ComponentModel.Description("Horizontal alignment within X axis.")]
        [System.ComponentModel.DefaultValue(AlignmentHorizontal.Left)]
        public AlignmentHorizontal HorizontalAlign
        {
            get
            {
                return m_enumHorizAlign;
            }
            set
            {
                m_enumHorizAlign = value;
                WEC(this, this, 0u, "");
            }
        }

        ///<summary>
        /// Gets or sets title offset.
        ///</summary>		
        [System.ComponentModel.Description("Title offset of its aligned position.")]
        public PointIntXY Offset
        {
            get
            {
                return m_offset;
            }
            set
            {
                SetOffset(value);
                // A null value is replaced by a default offset before the change is reported.
                WEC(this, this, 0u, "");
            }
        }

        ///<summary>
        /// Gets or sets whether to limit to graph margins area.
        ///</summary>		 
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("If set, limits text inside graph margins area.")]
        public bool LimitInsideGraphMargins
        {
            get
            {
                return m_bLimitInsideGraphMargins;
            }
            set
            {
                m_bLimitInsideGraphMargins = value;
                WEC(this, this, 0u, "");
            }
        }		
		
		/// <summary>
		/// Gets or sets whether to use auto placement or user defined settings.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Place title automatically on chart near the series data.")]
		public bool AutoPlacement
		{
			get
			{
				return m_bAutoPlacement;
			}
			set
			{
				m_bAutoPlacement = value;
				// Unlike the other setters, this passes 1u to WEC.
				WEC(this, this, 1u, "");
			}
		}

		///<summary>
		/// If set, will set title offset to current title position by adjusting title offset.
		///</summary>
		[System.ComponentModel.Description("Lock title position to current X and Y data values. Prevent automatic title placement routine from relocating the title.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool LockAutoPosition
		{
			get
			{
				return m_bLockAutoPosition;
			}
			set
			{
				SetLockAutoPosition(value);
				WEC(this, this, 0u, "");
			}
		}
		#endregion
	}
}
