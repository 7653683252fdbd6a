using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using System.IO;
using System.Drawing;


using Microsoft.Win32;




namespace Arction.Wpf.Charting.Maps
{
	/// <summary>
	/// Region.
	/// </summary>
    [Serializable] 
	[Description("Region.")]
	[TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	public partial class Region : MapItem
	{
		#region DependencyProperties
		/// <summary> Identifies the BorderLineStyle dependency property. </summary>
		public static readonly DependencyProperty BorderLineStyleProperty = DependencyProperty.Register("BorderLineStyle", typeof(LineStyle), typeof(Region), new PropertyMetadata(null, new PropertyChangedCallback(BorderLineStyleChanged)));
		internal static void BorderLineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Region reg = (Region)d;
			LineStyle val = (LineStyle)e.NewValue;

			// Reference equality also stops the recursion when the default style below calls
			// SetCurrentValue, since the field is already assigned by then.
			if (reg.m_lineStyleBorder == val) return;
			reg.BorderLineStylePriv(val);
			reg.NotifyChanged(16384u);
		}

		/// <summary> Gets or sets area border line style. This is a dependency property. </summary>
		[Description("Gets or sets area border line style. This is a dependency property.")]
		public LineStyle BorderLineStyle
		{
			get
			{
				return (LineStyle)this.GetValue(Region.BorderLineStyleProperty);
			}
			set
			{
				this.SetValue(Region.BorderLineStyleProperty, value);
			}
		}




		/// <summary> Identifies the Fill dependency property. </summary>
		public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Fill), typeof(Region), new PropertyMetadata(null, new PropertyChangedCallback(FillChanged)));
		internal static void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Region reg = (Region)d;
			Fill val = (Fill)e.NewValue;
			
			if (reg.m_fillArea == val) return;
			reg.AreaFillPriv(val);
			reg.NotifyChanged(16384u);
		}

		/// <summary> Gets or sets fill. This is a dependency property. </summary>
		[Description("Gets or sets fill. This is a dependency property.")]
		public Fill Fill
		{
			get
			{
				return (Fill)this.GetValue(Region.FillProperty);
			}
			set
			{
				this.SetValue(Region.FillProperty, value);
			}
		}


		#endregion

		protected override Freezable CreateInstanceCore()
		{
			return new Region();
		}

		#region Private Members


		#region Data
		/// <summary>
		/// Points of border lines of all areas.
		/// </summary>
		[Description("Points of border lines of all areas.")]
		public PointFloat[][] Points
		{
			get
			{
				return m_pPoints;
			}
		}
		[NonSerialized]
		internal PointFloat[][] m_pPoints;


		[NonSerialized]
		internal PointFloat[][] m_pRegions;
		[NonSerialized]
		protected internal int[] m_aHoleIndexes;

		[NonSerialized] [Description("Min X draw coordinate..")]
		public int DrawMinX = 0;
		[NonSerialized] [Description("Max X draw coordinate..")]
		public int DrawMaxX = 0;
		[NonSerialized] [Description("Min Y draw coordinate..")]
		public int DrawMinY = 0;
		[NonSerialized] [Description("Max Y draw coordinate..")]
		public int DrawMaxY = 0;


		#endregion
		#region Rendering
		internal LineStyle m_lineStyleBorder; //Border.
		internal Fill m_fillArea; //Fill.
		[NonSerialized]
		internal List<PointFloat[]> m_vOutlinePnts = new List<PointFloat[]>(); //Stores (with points) region outlines.
		[NonSerialized]
		internal RenderResource[] m_textures; //Holds region textures.
		[NonSerialized]
		internal RenderResource[] m_indexBuffer; //Stores index buffers.
		[NonSerialized]
		internal bool[] m_abBufferValid;
		[NonSerialized]
		internal RenderResource m_vertexBuffer; //Here we store all points. 
		[NonSerialized]
		internal RectangleF[] m_rectRanges;
		[NonSerialized]
		internal RectangleF m_rRangeMerged;
		[NonSerialized]
		internal PointFloat m_ptCenter;
		[NonSerialized]
		internal bool m_bOutline = true;
		#endregion


		#endregion
		/// <summary>
		/// Initializes a new <see cref="Region"/> instance.
		/// </summary>
		public Region()
			: base(null, MapLayer.LayerType.Other)
		{

		}
		/// <summary>
		/// Initializes a new <see cref="Region"/> instance.
		/// </summary>
		/// <param name="owner">Map layer of this item.</param>
		/// <param name="lType">Layer of this item type.</param>
		public Region(MapLayer owner, MapLayer.LayerType lType)
			: base(owner, lType)
		{
			
		}
		/// <summary>
		/// Initializes a new <see cref="Region"/> instance.
		/// </summary>
		/// <param name="owner">Map layer of this item.</param>
		/// <param name="lType">Layer of this item type.</param>
		/// <param name="id">unique id</param>
		public Region(MapLayer owner, MapLayer.LayerType lType, int id)
			: base(owner, lType, id)
		{
			
		}


		#region Properties


		/// <summary>
		/// Gets region center point.
		/// </summary>
		[Description("Center point of largest area.")]
		public PointFloat Center
		{
			get
			{
				return m_ptCenter;
			}
		}
		/// <summary>
		/// Sets area border line style.
		/// </summary>
		private void BorderLineStylePriv(LineStyle value)
		{
			this.m_lineStyleBorder = value;
			
			{
				if (m_lineStyleBorder != null)
				{
					m_lineStyleBorder.SetSubNodeOwners(this);
				}
				else
				{
					// Assigning null installs a new default style, so after this method returns
					// the field is never null.
					DefaultBorderLineStyle();
				}
			}
		}


		/// <summary>
		/// Sets area fill style.
		/// </summary>
		private void AreaFillPriv(Fill value)
		{
			// The previous fill is disposed before it is replaced, so a caller must not keep using
			// the old Fill instance after assigning a new one.
			if (m_fillArea != null)
			{
				m_fillArea.Dispose();
			}
			
			this.m_fillArea = value;
				
			{
				if (this.m_fillArea != null)
				{
					this.m_fillArea.SetSubNodeOwners(this);
				}
				else
				{
					// Assigning null installs a default radial fill, so after this method returns
					// the field is never null.
					DefaultAreaFill();
				}
			}
		}
		#endregion
		/// <summary>
		/// Destructor.
		/// </summary>
		~Region()
		{
			m_indexBuffer = null;
			m_vertexBuffer = null;
			m_textures = null;

			m_pRegions = null;
			m_pPoints = null;
		}
		/// <summary>
		/// Constructs the object for general use.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
			this.DefaultAreaFill();
			this.DefaultBorderLineStyle();
		}

		/// <summary>
		/// Called when default fill style should be used.
		/// </summary>
		private void DefaultAreaFill()
		{
			this.m_fillArea = new Fill(this);
			this.m_fillArea.m_enumGradientFillType = GradientFill.Radial;
			this.SetCurrentValue(Region.FillProperty, this.m_fillArea);
		}
		/// <summary>
		/// Called when default border line style should be used.
		/// </summary>
		private void DefaultBorderLineStyle()
		{
			this.m_lineStyleBorder = new LineStyle(this);
			this.SetCurrentValue(Region.BorderLineStyleProperty, this.m_lineStyleBorder);
		}

		/// <summary>
		/// Reads item header from stream.
		/// </summary>
		/// <param name="reader">Stream reader.</param>
		/// <param name="iBorderCount">Border count.</param>
		/// <param name="iHoleCount">Hole count.</param>
		/// <param name="iItemCount">Item count.</param>
		protected void ReadHeader(BinaryReader reader, out int iBorderCount, out int iHoleCount, out int iItemCount)
		{
			// The field order is fixed by the stream format: name, XMin, YMax, XMax, YMin, then
			// three counts and the centre point. Note that YMax comes before XMax.
			this.m_strName = reader.ReadString();
			this.m_fXMin = reader.ReadSingle();
			this.m_fYMax = reader.ReadSingle();
			this.m_fXMax = reader.ReadSingle();
			this.m_fYMin = reader.ReadSingle();
			iBorderCount = reader.ReadInt32();
			iHoleCount = reader.ReadInt32();
			iItemCount = reader.ReadInt32();
			float x = reader.ReadSingle();
			float y = reader.ReadSingle();
			m_ptCenter = new PointFloat(x, y);

			// Update the item name property so that the user does not have to
		}
		/// <summary>
		/// Reads border points from stream.
		/// </summary>
		/// <param name="reader">Stream reader.</param>
		/// <param name="iBorderCount">Border count.</param>
		/// <param name="iBytesInFloat">Number of bytes in single float.</param>
		/// <returns>Byte count.</returns>
		protected unsafe int ReadBorderPoints(BinaryReader reader, int iBorderCount, int iBytesInFloat)
		{
			// The count is validated before allocating, so a corrupt count throws
			// InvalidDataException instead of allocating a huge array.
			CheckCount(reader, iBorderCount, sizeof(int));
			m_pPoints = new PointFloat[iBorderCount][];


			float fx = 0.0f;
			float fy = 0.0f;


			byte[] buffer;
			int offset = 0, nPointCount;
			float x = 0, y = 0;
			for (int ii = 0; ii < iBorderCount; ii++)
			{
				nPointCount = reader.ReadInt32();
				// Each point takes two floats; with 4-byte floats, 1000 points need 8000 bytes
				// left in the stream.
				CheckCount(reader, nPointCount, (long)iBytesInFloat * 2);

				// A border with zero points leaves its entry null in m_pPoints.
				if (nPointCount != 0)
				{
					m_pPoints[ii] = new PointFloat[nPointCount];
					// checked makes an overflowing byte size throw instead of wrapping to a small
					// buffer.
					buffer = new byte[checked(nPointCount * iBytesInFloat * 2)];
					ReadExact(reader, buffer);

					offset = 0;
					for (int jj = 0; jj < nPointCount; jj++)
					{
						for (int mm = 0; mm < iBytesInFloat; mm++)
						{
							((byte*)&x)[mm] = buffer[offset + mm];
						}
						fx = (float)x;
						offset += iBytesInFloat;


						for (int mm = 0; mm < iBytesInFloat; mm++)
						{
							((byte*)&y)[mm] = buffer[offset + mm];
						}
						fy = (float)y;
						offset += iBytesInFloat;

						m_pPoints[ii][jj].X = fx;
						m_pPoints[ii][jj].Y = fy;
					}
				}
			}
			// This is the byte offset within the last border's buffer only, not a total for all
			// borders.
			return offset;
		}
		/// <summary>
		/// Reads data for calculating regions.
		/// </summary>
		/// <param name="reader">Stream reader.</param>
		/// <param name="iRegionCount">Region count.</param>
		/// <param name="iBytesInFloat">Number of bytes in single float.</param>
		protected unsafe void ReadRegions(BinaryReader reader, int iRegionCount, int iBytesInFloat)
		{
			CheckCount(reader, iRegionCount, sizeof(int));
			m_pRegions = new PointFloat[iRegionCount][];
			int iSRegionCount;
			int nSize;
			float x = 0, y = 0;
			
			byte[] buffer;
			for (int ii = 0; ii < iRegionCount; ii++)
			{
				iSRegionCount = reader.ReadInt32();
				// Each triangle holds three points of two floats each, so there are 24 bytes per
				// triangle with 4-byte floats.
				CheckCount(reader, iSRegionCount, (long)iBytesInFloat * 2 * 3);
				m_pRegions[ii] = new PointFloat[checked(iSRegionCount * 3)];
				buffer = new byte[checked(iSRegionCount * iBytesInFloat * 2 * 3)];
				int offset = 0;
				ReadExact(reader, buffer);

				for( int jj = 0; jj < iSRegionCount; jj++)
				{
					for( int tt = 0; tt < 3; tt++)
					{
						for( int mm = 0; mm < iBytesInFloat; mm++)
						{
							((byte*)&x)[mm] = buffer[offset + mm];
						}
						offset += iBytesInFloat;

						for(int mm= 0; mm < iBytesInFloat; mm++)
						{
							((byte*)&y)[mm] = buffer[offset + mm];
						}
						offset += iBytesInFloat;

						// Triangle jj occupies slots jj*3 to jj*3+2 of the flat array.
						m_pRegions[ii][jj * 3 + tt].X = x;
						m_pRegions[ii][jj * 3 + tt].Y = y;
					}
				}
			}
		}
		/// <summary>
		/// Reads indexes of holes from stream.
		/// </summary>
		/// <param name="reader">Stream reader.</param>
		/// <param name="iHoleCount">Hole count.</param>
		protected void ReadHoleIndexes(BinaryReader reader, int iHoleCount)
		{

			// Zero or negative counts store null, so consumers must handle a missing hole array.
			if (0 < iHoleCount)
			{
				CheckCount(reader, iHoleCount, sizeof(int));
				m_aHoleIndexes = new int[iHoleCount];
				for (int ii = 0; ii < iHoleCount; ii++)
				{
					m_aHoleIndexes[ii] = reader.ReadInt32();
				}
			}
			else
			{
				m_aHoleIndexes = null;
			}
		}

		/// <summary>
		/// Checks that a count read from the stream is not negative and fits in the remaining data.
		/// </summary>
		private static void CheckCount(BinaryReader reader, int count, long bytesPerItem)
		{
			if (count < 0)
			{
				throw new InvalidDataException("Invalid item count in map data.");
			}
			Stream stream = reader.BaseStream;
			// The length check runs only on seekable streams; the long bytesPerItem keeps the
			// multiplication from overflowing int.
			if (stream != null && stream.CanSeek && count * bytesPerItem > stream.Length - stream.Position)
			{
				throw new InvalidDataException("Item count exceeds map data length.");
			}
		}

		/// <summary>
		/// Fills the whole buffer from the stream, reading repeatedly as needed.
		/// </summary>
		private static void ReadExact(BinaryReader reader, byte[] buffer)
		{
			int total = 0;
			while (total < buffer.Length)
			{
				int n = reader.Read(buffer, total, buffer.Length - total);
				if (n <= 0)
				{
					throw new EndOfStreamException();
				}
				total += n;
			}
		}

		/// <summary>
		/// Reads item from the stream.
		/// </summary>
		/// <param name="reader">Stream reader.</param>
		internal void ReadFromDataStream(BinaryReader reader)
		{
			int iBorderCount, iHoleCount, iItemCount;
			this.ReadHeader(reader, out iBorderCount, out iHoleCount, out iItemCount);

			// The stream stores coordinates as 4-byte floats.
			int iBytesInFloat = 4;
			this.ReadBorderPoints(reader, iBorderCount, iBytesInFloat);					

			// One triangle list is read per border, so the region count equals the border count.
			this.ReadRegions(reader, iBorderCount, iBytesInFloat);

			this.ReadHoleIndexes(reader, iHoleCount);

			// Dictionary.Add throws on a duplicate key, so a stream that repeats a key fails to
			// load.
			this.m_dictValues.Clear();
			for (int ii = 0; ii < iItemCount; ii++)
			{
				string strKey = reader.ReadString();
				string strVal = reader.ReadString();
				this.m_dictValues.Add(strKey, strVal);
			}
		}


		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// Changes coming from the border style get flag 1024 added before they are passed up.
			if(source == m_lineStyleBorder) flags |= 1024u;

			base.ChildPropertyChanged(this, source, flags, param);
		}
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool r = base.SetSubNodeOwners(ownerNode);

			if (m_fillArea != null)
			{
				// Fill and border are owned by this region.
				r |= m_fillArea.SetSubNodeOwners(this);
			}
			
			if (this.m_lineStyleBorder != null)
			{
				r |= m_lineStyleBorder.SetSubNodeOwners(this);
			}
			
			return r;
		}
	}
}
