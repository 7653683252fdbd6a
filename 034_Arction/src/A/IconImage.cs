namespace A
{	
	/// <summary>
	/// Image item with hit testing hint.
	/// </summary>
	internal class IconImage:NI,KI
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public IconImage() { }
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="loadFrom"></param>
		public IconImage(LK loadFrom)
		{
			// This item mirrors UserDefinedImage but adds HitTestHint under the shared hint key.
			this.LoadFromStandardSystem = loadFrom;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="rectStart">Start point of the image rectangle.</param>
		/// <param name="rectEnd">End point of the image rectangle.</param>
		/// <param name="loadFrom">Image loader.</param>
		public IconImage(DK rectStart,DK rectEnd, LK loadFrom)
		{
			// As in UserDefinedImage, the rectangle is written after the loader runs, so these
			// values win over any rectangle L stores.
			this.LoadFromStandardSystem = loadFrom;
			this.RectangleStartCoordinates = rectStart;
			this.RectangleEndCoordinates = rectEnd;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="text">Text to display.</param>
		public IconImage(System.String text)
		{
			this.Text = text;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="rectStart">Start point of the image rectangle.</param>
		/// <param name="rectEnd">End point of the image rectangle.</param>
		/// <param name="text">Text displayed in the image.</param>
		public IconImage(DK rectStart,DK rectEnd, System.String text)
		{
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
		/// Text that is used for hit testing hint. 
		/// </summary>
		public System.String HitTestHint
		{
			get
			{
				// The hint uses the same key as the line and icon items.
				return (System.String)Dictionary[FN.C( 68605 )];
			}
			set
			{
				Dictionary[FN.C( 68605 )] = value;
			}
		}

		/// <summary>
		/// Image loader.
		/// </summary>
		public LK LoadFromStandardSystem
		{
			get
			{
				// A fresh LK wrapping this item is returned on every read.
				return new LK(this);
			}
			set 
			{
				// Passing null throws a NullReferenceException from this call.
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
				return (System.String)Dictionary[FN.C( 68253 )];
			}
			set
			{
				Dictionary[FN.C( 68253 )] = value;
			}
		}
	}
}
