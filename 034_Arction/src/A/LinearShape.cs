namespace A
{
	/// <summary>
	/// Linear shape item.
	/// </summary>
	internal class LinearShape:LI
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public LinearShape() {}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		public LinearShape(DK start, DK end)
		{
			// Only the line ends are stored here; the rectangle keys and the line style stay unset
			// until assigned.
			this.StartCoordinates = start;
			this.EndCoordinates = end;
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <param name="style"></param>
		public LinearShape(DK start, DK end, JK style)
		{
			this.StartCoordinates = start;
			this.EndCoordinates = end;
			this.LineStyle = style;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="rectStart"></param>
		/// <param name="rectEnd"></param>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <param name="style"></param>
		public LinearShape(DK rectStart, DK rectEnd, DK start, DK end, JK style)
		{
			// Rectangle bounds are stored separately from the line ends, so the line need not span
			// the whole rectangle.
			this.RectangleStartCoordinates = rectStart;
			this.RectangleEndCoordinates = rectEnd;
			this.StartCoordinates = start;
			this.EndCoordinates = end;
			this.LineStyle = style;
		}

		/// <summary>
		/// Gets caption text.
		/// </summary>
		public override string CaptionText
		{
			get
			{
				return FN.C( 67715 );
			}
		}

		/// <summary>
		/// Start coordinates of the line.
		/// </summary>
		public DK StartCoordinates
		{
			get 
			{ 
				// The getter casts the stored entry straight to DK, so reading a key that was
				// never set depends on what Dictionary returns for a missing key.
				return (DK)Dictionary[FN.C( 68132 )]; 
			}
			set
			{
				// Start and end share these keys with the image items, so code reading the store
				// by key sees the same fields across these item types.
				Dictionary[FN.C( 68132 )] = (DK)value;
			}
		}

		/// <summary>
		/// End coordinates of the line.
		/// </summary>
		public DK EndCoordinates
		{
			get 
			{ 
				return (DK)Dictionary[FN.C( 68143 )]; 
			}
			set
			{
				Dictionary[FN.C( 68143 )] = (DK)value;
			}
		}

		/// <summary>
		/// Draw rectangle start coordinates.
		/// </summary>
		public DK RectangleStartCoordinates
		{
			get 
			{ 
				return (DK)Dictionary[FN.C( 65100 )]; 
			}
			set
			{
				Dictionary[FN.C( 65100 )] = (DK)value;
			}
		}

		/// <summary>
		/// Draw rectangle end coordinates.
		/// </summary>
		public DK RectangleEndCoordinates
		{
			get 
			{ 
				return (DK)Dictionary[FN.C( 68156 )]; 
			}
			set
			{
				Dictionary[FN.C( 68156 )] = (DK)value;
			}
		}

		/// <summary>
		/// Gets or sets the data of the <see cref="LinearShape"/>.
		/// </summary>
		public System.String LinearShapeData
		{
			// Unlike the other properties, the raw data is stored without a cast, so any string
			// including null is kept as given.
			get { return (string)Dictionary[FN.C( 50909 )]; } 
			set { Dictionary[FN.C( 50909 )] = value; }
		}
		
		/// <summary>
		/// Line style of the <see cref="LinearShape"/>.
		/// </summary>
		public JK LineStyle
		{
			get 
			{ 
				// Style and hit hint share their keys with UserDefinedIcon, where the same style
				// key is exposed as ImageStyle.
				return (JK)Dictionary[FN.C( 68590 )]; 
			}
			set
			{
				Dictionary[FN.C( 68590 )] = (JK)value;
			}
		}
		
		/// <summary>
		/// Text that is used for hit testing hint. 
		/// </summary>
		public System.String HitTestHint
		{
			get
			{
				return (System.String)Dictionary[FN.C( 68605 )];
			}
			set
			{
				Dictionary[FN.C( 68605 )] = value;
			}
		}
	}
}
