using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Drawing.Design;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Axes;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
	/// <summary>
	/// HighLow series.
	/// </summary>
	[Serializable]
	[TypeConverter( typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter) )]
	[Description("HighLow series.")]
	public class HighLowSeries : HighLowSeriesBase
	{
		#region Construction

		/// <summary>
		/// Default constructor
		/// </summary>
		public HighLowSeries ()
		{
			this.Construct ();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">Owner ViewXY.</param>
		/// <param name="axisX">X Axis.</param>
		/// <param name="axisY">Y Axis.</param>
		public HighLowSeries ( ViewXY owner, AxisX axisX, AxisY axisY ) : base ( owner, axisX, axisY)
		{
			this.Construct ();
		}

		/// <summary>
		/// Construct.
		/// </summary>
		protected override void Construct ()
		{
			// Important: Call base type implementation!
			base.Construct ();

			// Styles are created only after base construction, since each one takes this series as
			// its owner.
			this.CreateLineStyleLow ();
			this.CreateLineStyle ();

			this.CreatePointStyleHigh ();
			this.CreatePointStyleLow ();
				
			// Title is set up last, overriding the defaults that the base type creates.
			this.CreateTitle ();
		}

		/// <summary>
		/// Create default title
		/// </summary>
		protected override void CreateTitle ()
		{
			// Important: Call base type implementation!
			base.CreateTitle ();

			m_title.m_shadow.m_style = TextShadowStyle.Off;
			m_title.m_strTitleText = "HighLow";

			m_title.m_enumHorizAlign = AlignmentHorizontal.Right;
			m_title.m_enumVertAlign = AlignmentVertical.Top;
			// The previous font is disposed before it is replaced, so the base font is not leaked.
			if (m_title.m_font != null)
				m_title.m_font.Dispose ();
			m_title.m_font = new Font (FontFamily.GenericSansSerif, 10, FontStyle.Regular);
			m_title.m_color = Color.Black;
		}

		/// <summary>
		/// Create default high point style
		/// </summary>
		protected virtual void CreatePointStyleHigh ()
		{
			// High points default to rectangles and low points to triangles, so the two edges stay
			// distinguishable.
			m_pointStyleHigh = new PointShapeStyle (this);				
			m_pointStyleHigh.Shape = Shape.Rectangle;
		}

		/// <summary>
		/// Create default low point style
		/// </summary>
		protected virtual void CreatePointStyleLow ()
		{
			m_pointStyleLow = new PointShapeStyle (this);
			m_pointStyleLow.Shape = Shape.Triangle;
		}

		/// <summary>
		/// Create default line low style
		/// </summary>
		protected virtual void CreateLineStyleLow ()
		{
			// The low edge gets its own style, red and two pixels wide, while the high edge uses
			// the inherited line style.
			m_lineStyleLow = new LineStyle (this);
			m_lineStyleLow.m_fWidth = 2.0f;					
			m_lineStyleLow.m_enumAntiAliasing = LineAntialias.Normal;
			m_lineStyleLow.m_color = Color.Red;
		}

		/// <summary>
		/// Create default line style
		/// </summary>
		private void CreateLineStyle ()
		{
			// Important: Call base type implementation!
			base.CreateLineStyle ();
		}

		/// <summary>
		/// Releases the unmanaged resources used by an ChartObject and optionally releases
		/// the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// true to release both managed and unmanaged resources; false to release 
		/// only unmanaged resources.
		/// </param>
		protected override void Dispose ( bool disposing )
		{
			base.Dispose (disposing);
		}

		#endregion

		#region Properties

			/// <summary>
			/// Get line style.
			/// </summary>
			/// <remarks>
			/// Low and high lines are both styled with this property.
			/// </remarks>
			[Browsable(false)]
			public override LineStyle LineStyle
			{
				// Hidden from the designer; LineStyleHigh exposes the same object for editing.
				get
				{
					return m_lineStyle;
				}
			}

			/// <summary>
			/// Get point style
			/// </summary>
			/// <remarks>
			/// Low and high points are both styled with this property.
			/// </remarks>
			[Browsable(false)]			
			public override PointShapeStyle PointStyle
			{
				// Hidden from the designer; per-edge point styles replace it in the property grid.
				get				
				{
					return m_pointStyle;
				}
			}

			/// <summary>
			/// Get "PointsVisible" property.
			/// </summary>
			/// <remarks>
			/// Low and high points are both set with this property.
			/// </remarks>
			[Browsable(false)]	
			public override bool PointsVisible
			{
				// Hidden from the designer; PointsVisibleHigh and PointsVisibleLow replace it in
				// the property grid.
				get
				{
					return m_bPointsVisible;
				}
			}
		
			/// <summary>
			/// Get line visibility.
			/// </summary>
			/// <remarks>
			/// Low and high line are both set with this property.
			/// </remarks>
			[Browsable(false)]			
			public override bool LineVisible
			{
				// Hidden from the designer; it reads the same flag as LineVisibleHigh.
				get				
				{
					return m_bLineVisible;
				}
			}

		#endregion

		#region Internal Objects Events Handling

			/// <summary>
			/// Set reverse fill.
			/// </summary>
			private void OnReverseFillPropertyChanged ( Fill obj )
			{
				m_fillReverse = obj;
				// Assigning null recreates the default reverse fill, so the field is never left
				// empty.
				if ( m_fillReverse != null )
					m_fillReverse.OnReferencedNodePropertyChanged (this);
				else
					CreateReversedFill ();
			}

			/// <summary>
			/// Set line style low.
			/// </summary>
			private void OnLineStyleLowPropertyChanged ( LineStyle lineStyle )
			{
				ChartNode.Set<LineStyle> ( ref m_lineStyleLow, lineStyle, this, () => CreateLineStyleLow () );
			}

			/// <summary>
			/// Set point style low.
			/// </summary>
			private void OnPointStyleLowPropertyChanged ( PointShapeStyle pointStyle )
			{
				ChartNode.Set<PointShapeStyle> ( ref m_pointStyleLow, pointStyle, this, () => CreatePointStyleLow () );				
			}

			/// <summary>
			/// Set point style high.
			/// </summary>
			private void OnPointStyleHighPropertyChanged ( PointShapeStyle obj )
			{			
				m_pointStyleHigh = obj;
				// Null recreates the default high point style instead of keeping a missing style.
				if ( m_pointStyleHigh != null )
					m_pointStyleHigh.OnReferencedNodePropertyChanged (this);
				else
					CreatePointStyleHigh ();
			}

		#endregion

		#region Public methods

			/// <summary>
			/// Clear series.
			/// </summary>
			public override void Clear ()
			{
				base.Clear ();
			}

			/// <summary>
			/// Get point at given indexed with HighLow data.
			/// </summary>
			/// <returns>Returns true if successful</returns>
			public bool GetPoint ( int index, out HighLowSeriesPoint point  )
			{
				point = new HighLowSeriesPoint ();
				// Out of range, the out value is left as a default point and false is returned.
				if ( index < 0 || index >= PointCount )
					return false;			
				point.X = m_points[index].X;
				point.YHigh = m_points[index].YHigh;
				point.YLow = m_points[index].YLow;
				return true;
			}

			/// <summary>
			/// Add HighLow series values.
			/// </summary>
			/// <param name="values">HighLow series points.</param>
			/// <returns>
			/// Total number of points in the series.
			/// </returns>
			public int AddValues ( HighLowSeriesPoint[] values)
			{
				// An empty or null batch changes nothing and returns the current count.
				if ( values == null || values.Length == 0 )
					return PointCount;

				// Public callers always allow growth, because the current array may be too small.
				AddValues ( values, true );

				return PointCount;
			}

			/// <summary>
			/// Add values under lock.
			/// </summary>
			internal void AddValues ( HighLowSeriesPoint[] values, bool allocateNew )
			{
				if ( values == null || (values.Length == 0 && allocateNew) )
					return;

				// Lock arrays from drawing to avoid data corruption.
				lock (m_lockDataPoints)
				{
					// Only grows when asked to and the batch does not fit; the Points setter
					// passes false because it has already sized the array exactly to the incoming
					// data.
					if ( allocateNew && PointCount + values.Length > m_points.Length )
					{
						// Allocate extra space to save total number of memory allocations.
						int iNewSize = (6 * (PointCount + values.Length))/4;
						HighLowSeriesPoint[] pointsNew = null;
						try
						{
							pointsNew = new HighLowSeriesPoint[iNewSize];
						}
						catch ( System.OutOfMemoryException )
						{
							// After a failed allocation, a full collection is forced and the
							// allocation is tried once more before a recoverable warning is
							// raised.
							System.GC.Collect ();
							try
							{
								pointsNew = new HighLowSeriesPoint[iNewSize];
							}
							catch ( System.OutOfMemoryException ex )
							{
								if ( B != null ) B.GJC ( MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, "AddValues (/*...*/)", ex.StackTrace, false, ex );
							}
						}
						// Copy managed array references.
						Array.Copy ( m_points, pointsNew,  PointCount );			
						// Create new array references.
						m_points = pointsNew;
					}
					// PointCount is still the old count here, so it serves as the append offset;
					// it must be increased only after this copy.
					Array.Copy ( values, 0, m_points, PointCount, values.Length );
					PointCount += values.Length;

					// Statistics are refreshed inside the lock so drawing never sees a count that
					// disagrees with the array.
					m_stat.PointCount = PointCount;
					if ( PointCount > 0 )
					{
						// X range is taken from the first and last stored points, so it matches
						// the true minimum and maximum only when points are added in ascending X
						// order.
						m_stat.XMin = m_points[ 0 ].X;
						m_stat.XMax = m_points[ PointCount-1 ].X;
					}

					// In sweeping scroll mode with the scroll position past the axis maximum, the
					// first drawing data set is not marked as changed; the second one always is.
					bool bStreaming = false;
					if ( ExtensionsClass.IsXAxisScrollGraphMode ( m_owner, false ) && m_scrollAxisX != null )
						bStreaming = m_scrollAxisX.m_enumScrollMode == XAxisScrollMode.Sweeping && m_scrollAxisX.m_dScrollPos > m_scrollAxisX.m_dMaximum;

					// Copy data to drawing data arrays needed at next Update.
					m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bStreaming;
					m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

					m_bHasStatisticsChanged = true;
				}

				// Data changed.
				OnPropertyChanged ( this, this, 0u, "" );
			}

			/// <summary>
			/// Load HighLow series points from CSV file.
			/// </summary>
			/// <param name="fileName">File name.</param>
			/// <param name="separator">CSV separator character.</param>
			/// <returns>
			/// Returns true if successful. File can be loaded and it contained valid data.
			/// </returns>
			public override bool LoadFromCSV ( string fileName, SeparatorCSV separator )
			{
				if ( !File.Exists (fileName) )
					return false;
				bool bAllOK = true;				
				List<HighLowSeriesPoint> list = new List<HighLowSeriesPoint>();
				try
				{
					using ( StreamReader reader = new StreamReader ( fileName ) )
					{				
						char cSeparatorCSV_coefficients, cSeparatorChar;
						ChartTools.CalculateCSVFieldSeparators ( separator, out cSeparatorCSV_coefficients, out cSeparatorChar );
						// The first line is read and dropped as the header that SaveToCSV writes,
						// so data starts on the second line.
						string str = reader.ReadLine ();
						str = reader.ReadLine ();
						while ( str != null )
						{
							string[] parts = str.Split ( new char[]{cSeparatorCSV_coefficients} );
							// A line without exactly three fields stops parsing and marks the load
							// as failed, which leaves the existing points untouched.
							if ( parts.Length != 3 )
							{
								bAllOK = false;
								break;
							}
							HighLowSeriesPoint point = new HighLowSeriesPoint ();
							point.X = ConvertStringToDouble ( parts[0] );
							point.YHigh = ConvertStringToDouble ( parts[1] );
							point.YLow = ConvertStringToDouble ( parts[2] );
							list.Add ( point );

							str = reader.ReadLine ();
						}
					}	
				}
				catch
				{
					// Any read or conversion exception also counts as failure, with the same
					// effect.
					bAllOK = false;
				}

				// Points are replaced only when the whole file parsed, never with a partial list.
				if ( bAllOK )
				{
					Points = list.ToArray ();
				}

				return bAllOK;
			}

			/// <summary>
			/// Save points into CSV file.
			/// </summary>
			/// <param name="fileName">File name.</param>
			/// <param name="separator">CSV separator character.</param>
			/// <returns>
			/// Returns true if successful.
			/// </returns>
			public override bool SaveToCSV ( string fileName, SeparatorCSV separator )
			{
				// An existing file is removed first, so the output never mixes with old content.
				if ( File.Exists (fileName) )
					File.Delete (fileName);
				bool result = false;					
				using ( StreamWriter writer = File.CreateText ( fileName ) )
				{
					if ( m_points != null )
					{				
						char cSeparatorCSV_coefficients, cSeparatorChar;
						ChartTools.CalculateCSVFieldSeparators ( separator, out cSeparatorCSV_coefficients, out cSeparatorChar );
						// The header names the columns in the same order the loader expects: X,
						// then high, then low.
						writer.WriteLine ( "X" + cSeparatorCSV_coefficients.ToString () + "YHigh" + cSeparatorCSV_coefficients.ToString () + "YLow" );
						for ( int x = 0; x < this.PointCount; x ++ )
						{
							HighLowSeriesPoint point = m_points[x];
							// Numbers are written culture invariant with the chosen decimal
							// character, so the field separator must differ from it for the file
							// to load back.
							string pointStr = string.Format("{0}{1}{2}{3}{4}", ChartTools.ConvertDoubleToCultureInvariantString ( point.X, cSeparatorChar ), cSeparatorCSV_coefficients.ToString(), ChartTools.ConvertDoubleToCultureInvariantString ( point.YHigh, cSeparatorChar ), cSeparatorCSV_coefficients.ToString(), ChartTools.ConvertDoubleToCultureInvariantString ( point.YLow, cSeparatorChar ) );
							writer.WriteLine ( pointStr );
						}
					}
					// Reported as successful once the file is created; when m_points is null the
					// file is left empty.
					result = true;
				}
				return result;
			}

		#endregion

		#region Public properties

			/// <summary>
			/// Get/set reverse Fill.
			/// </summary>
			[Description("Reverse fill.")]
			public Fill ReverseFill
			{
				get			
				{
					return m_fillReverse;
				}
				set 
				{
					OnReverseFillPropertyChanged ( value );
					// Mark Chart's instance property changed.
					OnPropertyChanged ( this, this, 32u, "" );
				}
			}

			/// <summary>
			/// Get/set LineStyleHigh.
			/// </summary>
			[Description("Line style for high edge.")]
			public LineStyle LineStyleHigh
			{
				get
				{
					// This is the same field returned by LineStyle, so changing the high edge
					// style also changes what LineStyle returns.
					return m_lineStyle;
				}
				set
				{
					ChartNode.Set<LineStyle> ( ref m_lineStyle, value, this, () => CreateLineStyle () );
					
					// Mark Chart's instance property changed.
					base.OnPropertyChanged ( this, this, 32u, "" );
				}
			}

			/// <summary>
			/// Get/set LineStyleLow.
			/// </summary>
			[Description("Line style for low edge.")]
			public LineStyle LineStyleLow
			{
				get			
				{
					return m_lineStyleLow;
				}
				set
				{
					OnLineStyleLowPropertyChanged ( value );

					// Mark Chart's instance property changed.
					OnPropertyChanged ( this, this, 32u, "" );
				}
			}

			/// <summary>
			/// Get/set PointStyleLow.
			/// </summary>
			[Description("Point style low.")]
			public PointShapeStyle PointStyleLow
			{
				get
				{
					return m_pointStyleLow;
				}
				set
				{
					OnPointStyleLowPropertyChanged ( value );
					
					// Mark Chart's instance property changed.
					OnPropertyChanged ( this, this, 32u, "" );
				}
			}

			/// <summary>
			/// Get/set PointStyleHigh.
			/// </summary>
			[Description("Point style high.")]
			public PointShapeStyle PointStyleHigh
			{
				get			
				{
					return m_pointStyleHigh;
				}
				set 
				{
					OnPointStyleHighPropertyChanged ( value );
					
					// Mark Chart's instance property changed.
					OnPropertyChanged ( this, this, 32u, "" );
				}
			}

			/// <summary>
			/// Get/set LineVisibleHigh.
			/// </summary>
			[Description("High line visible.")]
			[DefaultValue(true)]
			public bool LineVisibleHigh
			{
				get			
				{
					// Shares its flag with the inherited LineVisible.
					return m_bLineVisible;
				}
				set 
				{
					m_bLineVisible = value;
					
					// Mark Chart's instance property changed.
					OnPropertyChanged ( this, this, 32u, "" );
				}
			}

			/// <summary>
			/// Get/set LineVisibleLow.
			/// </summary>
			[Description("Low line visible.")]
			[DefaultValue(true)]
			public bool LineVisibleLow
			{
				get			
				{
					return m_bLineVisibleLow;
				}
				set
				{
					m_bLineVisibleLow = value;
					
					// Mark Chart's instance property changed.
					OnPropertyChanged ( this, this, 32u, "" );
				}
			}

			/// <summary>
			/// Get/set PointsVisibleLow.
			/// </summary>
			[Description("Low points visible.")]
			[DefaultValue(false)]
			public bool PointsVisibleLow
			{
				get			
				{
					return m_bPointsVisibleLow;
				}
				set
				{
					m_bPointsVisibleLow = value;
					
					// Mark Chart's instance property changed.
					OnPropertyChanged ( this, this, 32u, "" );
				}
			}

			/// <summary>
			/// Get/set PointsVisibleHigh.
			/// </summary>
			[Description("High points visible.")]
			[DefaultValue(false)]
			public bool PointsVisibleHigh
			{
				get			
				{
					return m_bPointsVisibleHigh;
				}
				set
				{
					m_bPointsVisibleHigh = value;
					
					// Mark Chart's instance property changed.
					OnPropertyChanged ( this, this, 32u, "" );
				}
			}

			/// <summary>
			/// Get/set Points.
			/// </summary>
			[Description("Points array")]
			public HighLowSeriesPoint[] Points
			{
				get			
				{
					return m_points;
				}
				set
				{
					lock (m_lockDataPoints)
					{
						// Null is treated as an empty series, so Points is never null after this
						// setter.
						if ( value != null )
							m_points = new HighLowSeriesPoint[value.Length];
						else
							m_points = new HighLowSeriesPoint[0];
						// Count is reset so AddValues copies the new data from index zero into the
						// presized array.
						PointCount = 0;
					}
					AddValues ( value ?? new HighLowSeriesPoint[0], false );

					// Mark Chart's instance property changed.
					OnPropertyChanged ( this, this, 32u, "" );
				}
			}

		#endregion
	}
}
