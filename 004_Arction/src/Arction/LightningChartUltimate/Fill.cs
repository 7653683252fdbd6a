using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{

	/// <summary>
	/// Fill class that can be applied to a rectangle.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Description("Fill class that can be applied to a rectangle.")]
	public class Fill : ChartNode, IDisposable
	{
		#region Fields (6)

		/// <summary>
		/// Kept non-null outside Dispose: the constructors, Bitmap_Set and SetSubNodeOwners all
		/// recreate it when missing.
		/// </summary>
		internal BitmapFill m_bitmapFill;
		internal RectFillStyle m_enumStyle = RectFillStyle.ColorOnly;
		internal Color m_color = Color.White;
		internal Color m_colorGradient = Color.FromArgb(255, 140, 140, 140);
		/// <summary>
		/// Degrees, increasing counterclockwise. Must match the DefaultValue of GradientDirection.
		/// </summary>
		internal double m_dGradientDirection = 270; // Direction between gradient color1 and color2 (degrees)
        internal GradientFill m_enumGradientFillType = GradientFill.Linear;
        internal BitmapSmoothing m_bitmapSmoothingFilter = BitmapSmoothing.Linear;
		#endregion Fields

		#region Constructors (2)

		/// <summary>
		/// Constructor.
		/// </summary>
		public Fill(IChartNode owner) : base(owner)
		{
			Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public Fill()
		{
			Construct();
		}

		private void Construct()
		{
			CreateNewBitmapFill();
		}

		

		private void CreateNewBitmapFill()
		{
			m_bitmapFill = new BitmapFill(this);
		}

		#endregion Constructors

        #region Internal Methods (1) 

        /// <summary>
        /// Null input gives null. The copy shares the source's A, and bCopyBitmap is passed on to
        /// BitmapFill.Copy.
        /// </summary>
        internal static Fill Copy(Fill copyFrom, bool bCopyBitmap)
        {
            if (copyFrom == null)
                return null;

            // Copy fill
            Fill copy = new Fill(copyFrom.A);
            // When the source has no bitmap fill, the copy keeps the fresh one its constructor
            // made.
            if (copyFrom.m_bitmapFill != null)
                copy.m_bitmapFill = BitmapFill.Copy(copyFrom.m_bitmapFill, bCopyBitmap);
            copy.m_color = copyFrom.m_color;
            copy.m_colorGradient = copyFrom.m_colorGradient;
            copy.m_dGradientDirection = copyFrom.m_dGradientDirection;
            copy.m_enumGradientFillType = copyFrom.m_enumGradientFillType;
            copy.m_enumStyle = copyFrom.m_enumStyle;

            return copy;
        }

        #endregion Internal Methods 

		#region Public Methods (2) 

		/// <summary>
		/// Destructor.
		/// </summary>
		~Fill()
		{
			// The finalizer runs the same Dispose, which disposes the bitmap fill.
			Dispose();
		}

		/// <summary>
		/// Nulls the field after disposing, so a second call does nothing more.
		/// </summary>
		public void Dispose()
		{
			A = null;

			if (m_bitmapFill != null)
			{
				m_bitmapFill.Dispose();
				m_bitmapFill = null;
			}

		}

        public override string ToString()
        {
        	return "";
        }
		#endregion Public Methods

		#region Public Properties (7)

		/// <summary>
		/// Fill style.
		/// </summary>
		[Description("Fill style.")]
		[DefaultValue(RectFillStyle.ColorOnly)]
		public RectFillStyle Style
		{
			get
			{
				return m_enumStyle;
			}

			set
			{
				m_enumStyle = value;

				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Fill color.
		/// </summary>
		[Description("Fill color.")]
		[DefaultValue(typeof(Color), "White")]
		public Color Color
		{
			get
			{
				return m_color;
			}

			set
			{
				m_color = value;

				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gradient color.
		/// </summary>
		[Description("Gradient color.")]
		public Color GradientColor
		{
			get
			{
				return m_colorGradient;
			}

			set
			{
				m_colorGradient = value;

				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gradient direction in degrees, angle increases counterclockwise.
		/// </summary>
		[Description("Gradient direction in degrees, angle increases counterclockwise.")]
		[DefaultValue(typeof(double), "270")]
		public double GradientDirection
		{
			get
			{
				return m_dGradientDirection;
			}

			set
			{
				m_dGradientDirection = value;

				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gradient fill type.
		/// </summary>
		[DefaultValue(GradientFill.Linear)]
		[Description("Gradient fill type.")]
		public GradientFill GradientFill
		{
			get
			{
				return m_enumGradientFillType;
			}

			set
			{
				m_enumGradientFillType = value;

				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Bitmap fill options.
		/// </summary>
		[Description("Bitmap fill options.")]
		[DefaultValue((string)null)]
		public BitmapFill Bitmap
		{
			get
			{
				return m_bitmapFill;
			}

			set
			{
				Bitmap_Set(value);

				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// The previous fill is disposed unless it is the same object being assigned. A null argument
		/// is replaced by a new default fill, so Bitmap never returns null.
		/// </summary>
		private void Bitmap_Set(BitmapFill bitmap)
		{
			if(m_bitmapFill != null && !object.ReferenceEquals(m_bitmapFill, bitmap))
				m_bitmapFill.Dispose();

			m_bitmapFill = bitmap;

			if(m_bitmapFill != null)
			{
				m_bitmapFill.SetSubNodeOwners(this);
			}
			else
			{
				CreateNewBitmapFill();
			}
		}

		public BitmapSmoothing BitmapSmoothing
		{
			get
			{
				return m_bitmapSmoothingFilter;
			}

			set
			{
				m_bitmapSmoothingFilter = value;

				ChildPropertyChanged(this, this, 0, "");
			}
		}
		#endregion Public Properties

		#region Protected Methods (1) 

		/// <summary>
		/// Re-links sub nodes after deserialization, recreating the bitmap fill if it is absent.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			SetSubNodeOwners(this);
		}

		#endregion Protected Methods 

		#region Public Methods (1)

		/// <summary>
        /// Sets the owner of this node and of its sub nodes.
        /// </summary>
        /// <param name="ownerNode">Node which owns this node.</param>
        /// <returns>Was changed?</returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
            // Returns the base result OR-ed with the bitmap fill's. Creating a new bitmap fill
            // does not count as a change.
            bool bReturn = base.SetSubNodeOwners(ownerNode);

            // Change owners
            if (m_bitmapFill == null)
                m_bitmapFill = new BitmapFill(this);
            else bReturn |= m_bitmapFill.SetSubNodeOwners(this);

            return bReturn;
		}

		#endregion Public Methods
	}
}
