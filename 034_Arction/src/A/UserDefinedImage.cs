namespace A
{	
	/// <summary>
	/// Image item.
	/// </summary>
	internal class UserDefinedImage:NI,KI
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public UserDefinedImage() { }
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="loadFrom"></param>
		public UserDefinedImage(LK loadFrom)
		{
			this.LoadFromStandardSystem = loadFrom;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="text">Text to display.</param>
		public UserDefinedImage(System.String text)
		{
			this.Text = text;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="rectStart">Start point of the image rectangle.</param>
		/// <param name="rectEnd">End point of the image rectangle.</param>
		/// <param name="loadFrom">Image loader.</param>
		public UserDefinedImage(DK rectStart,DK rectEnd, LK loadFrom)
		{
			// The loader is applied before the rectangle is set, so whatever L writes into the
			// store under the rectangle keys is overwritten by rectStart and rectEnd.
			this.LoadFromStandardSystem = loadFrom;
			this.RectangleStartCoordinates = rectStart;
			this.RectangleEndCoordinates = rectEnd;
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="rectStart">Start point of the image rectangle.</param>
		/// <param name="rectEnd">End point of the image rectangle.</param>
		/// <param name="text">Text displayed in the image.</param>
		public UserDefinedImage(DK rectStart,DK rectEnd, System.String text)
		{
			// Text and rectangle go to different keys, so their order here does not matter.
			this.Text = text;
			this.RectangleStartCoordinates = rectStart;
			this.RectangleEndCoordinates = rectEnd;
		}
		
		/// <summary>
		/// Gets caption text.
		/// </summary>
		public override string CaptionText
		{
			get
			{
				return FN.C( 68826 );
			}
		}

		/// <summary>
		/// Start coordinate of the image.
		/// </summary>
		public DK StartCoordinates
		{
			get 
			{ 
				// StartCoordinates and RectangleStartCoordinates use different keys; setting one
				// does not update the other.
				return (DK)Dictionary[FN.C( 68132 )]; 
			}
			set
			{
				Dictionary[FN.C( 68132 )] = (DK)value;
			}
		}

		/// <summary>
		/// End coordinate of the image.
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
		/// Image loader.
		/// </summary>
		public LK LoadFromStandardSystem
		{
			get
			{
				// Each read builds a new LK bound to this item rather than returning the value
				// that was assigned, so the assigned loader object itself is not kept by this
				// property.
				return new LK(this);
			}
			set 
			{
				// Assignment hands this item to the loader's L call; a null value throws here
				// before anything is stored.
				value.L(this);
			}
		}

		/// <summary>
		/// Text that is presented over the image. 
		/// </summary>
		public System.String Text
		{
			get
			{
				// Overlay text is stored as given, with no check for null or empty.
				return (System.String)Dictionary[FN.C( 68253 )];
			}
			set
			{
				Dictionary[FN.C( 68253 )] = value;
			}
		}
	}
}
