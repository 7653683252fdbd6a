using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.IO;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.SeriesXY
{
	/// <summary>
	/// Area series.
	/// </summary>
	[Serializable]
	[Description("Area series.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public partial class AreaSeries: HighLowSeriesBase
	{
		internal double m_dBaseValue;
                
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public AreaSeries()
		{
			Construct();
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner of the series (LightningChartUltimate control instance).</param>
		/// <param name="axisX">Attached X axis.</param>
		/// <param name="axisY">Attached Y axis.</param>
		public AreaSeries(ViewXY owner, AxisX axisX, AxisY axisY) : base(owner, axisX, axisY)
		{
			Construct();			
		}
		
		/// <exclude/>
		protected override void Construct()
		{
			base.Construct();
			m_title.m_strTitleText = "Area series";			
			CreatePointStyleHigh();
			// The low line and low points are hidden because an area series draws only its Y
			// values, kept in the high channel.
			m_bPointsVisibleLow = false;
			m_bLineVisibleLow = false;	
		}

		/// <exclude/>
		protected virtual void CreatePointStyleHigh()
		{
			m_pointStyleHigh = new PointShapeStyle(this);
		}
		/// <exclude/>
		~AreaSeries()
		{
			Dispose();
		}
		/// <exclude/>
		public override void Dispose()
		{			
			base.Dispose();
		}

		#endregion
		#region Methods

		private void CopyFromPointStyleHigh(PointShapeStyle value)
		{
			m_pointStyleHigh = value;
			// Setting a null style makes a fresh default style, so PointStyle never returns null
			// after this call.
			if(m_pointStyleHigh != null)
				m_pointStyleHigh.SetSubNodeOwners(this);
			else
				CreatePointStyleHigh();
		}
        
		/// <summary>
		/// Clears all data from series cache.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
		}

		#region GetPoint

		/// <summary>
		/// This function can be used to retrieve chart point values.
		/// </summary>
		/// <param name="index">Point index.</param>
		/// <param name="point">Point value.</param>
		/// <returns>True if successful, false otherwise.</returns>
		public bool GetPoint(int index, out AreaSeriesPoint point)
		{
			point = new AreaSeriesPoint();
			// An out-of-range index returns false and a default point instead of throwing.
			if(index >= 0 && index < m_iPointCount)
			{
				point.X = m_aPoints[index].X;
				point.Y = m_aPoints[index].YHigh;
				return true;
			}
			return false;
		}

		/// <summary>
		/// This function can be used to retrieve chart point values.
		/// </summary>
		/// <param name="index">Point index.</param>
		/// <param name="xValue">Point x value.</param>
		/// <param name="yValue">Point y value.</param>
		/// <returns>True if successful, false otherwise.</returns>
		public bool GetPoint(int index, out double xValue, out double yValue)
		{
			if(index >= 0 && index < m_iPointCount)
			{
				xValue = m_aPoints[index].X;
				yValue = m_aPoints[index].YHigh;
				return true;
			}
			xValue = 0;
			yValue = 0;
			return false;
		}

		#endregion

		#region AddValues

		/// <summary>
		/// Adds new data to end of chart.
		/// </summary>
		/// <param name="values">Data to be added. Can be null or empty.</param>
		/// <returns>Resulting point count.</returns>
		public int AddValues(AreaSeriesPoint[] values)
		{
			if(values == null || values.Length == 0)
				return m_iPointCount;

			AddValues(values, true);
			return m_iPointCount;
		}               
		/// <summary>
		/// With bAppend false the caller must have sized m_aPoints to hold all values already,
		/// because no resize happens and the writes start at m_iPointCount.
		/// </summary>
		internal int AddValues(AreaSeriesPoint[] values, bool bAppend)
		{
			if(values == null || values.Length == 0)
				return m_iPointCount;

			// Points are read and written under m_lockDataPoints, so appends from another thread
			// do not interleave with resizing.
			lock(m_lockDataPoints)
			{
				//Combine old and new.
				if(bAppend && m_iPointCount + values.Length > m_aPoints.Length)
				{//Overflow > resize.
					// Grow to 1.5 times the needed count so repeated appends do not reallocate
					// every call, e.g. 100 existing + 20 new gives a capacity of 180.
					int newArrayLength = 6 * (m_iPointCount + values.Length) / 4;

					//Allocate new bigger array.
					HighLowSeriesPoint[] newArray = null;
					try 
					{
						newArray = new HighLowSeriesPoint[newArrayLength];

					} catch(OutOfMemoryException)
					{
						// On the first allocation failure, force a collection and try once more
						// before giving up.
						GC.Collect();
						try 
						{
							newArray = new HighLowSeriesPoint[newArrayLength];

						} catch(OutOfMemoryException ex2)
						{
							if(this.m_owner != null)
								this.m_owner.ReportError(ErrorType.MemoryAllocationError, this, "Adding data with AddValues() function", ex2.StackTrace, false);

							// If the retry also fails, the error is reported and no new points are
							// added, so the old array and count stay as they were.
							return m_iPointCount;
						}
					}
					//Copy old to beginning.
					Array.Copy(m_aPoints, newArray, m_iPointCount);

					//Copy stuff.
					m_aPoints = newArray;
				}

				//Fill new data.
				int iCount = values.Length;
				for(int iP=0; iP<iCount; iP++)
				{
					m_aPoints[iP + m_iPointCount] = new HighLowSeriesPoint();
					m_aPoints[iP + m_iPointCount].X = values[iP].X;
					m_aPoints[iP + m_iPointCount].YHigh = values[iP].Y;
                    // An area point keeps only X and Y; YLow is always stored as zero and Y goes
                    // into YHigh.
                    m_aPoints[iP + m_iPointCount].YLow = 0;
				}
				m_iPointCount += values.Length;

				//Active point count.
				m_stat.PointCount = m_iPointCount;

				//X-range.
				if(m_iPointCount > 0)
				{
					// XMin and XMax come from the first and last stored points, so this range
					// holds only if X values are added in ascending order.
					m_stat.XMin = m_aPoints[0].X;
					m_stat.XMax = m_aPoints[m_iPointCount - 1].X;
				}

				//Update rendering flags.
				bool bIsScrollAreaChart = false;
				if(m_owner != null && m_chartXY != null)
					bIsScrollAreaChart = m_chartXY.m_enumScrollMode == XAxisScrollMode.Sweeping && m_chartXY.m_dScrollPos > m_chartXY.m_dMaximum; 
				m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bIsScrollAreaChart;
				m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

				m_bPointsHaveChangedSinceBoundingBoxUpdate = true;
			}

			//Notify parent.
			ChildPropertyChanged(this, this, 0, "");
			return m_iPointCount;
		}

		#endregion

		#region ChartTypeChanging
		internal override void OnAboutToBeSetToLinearChart()
		{
			base.OnAboutToBeSetToLinearChart();
		}
		internal override void OnBackToOriginalSeriesType()
		{
			base.OnBackToOriginalSeriesType();
		}
		#endregion

		#region OnDeserialized
		[OnDeserialized()]
		private void Deserialize(StreamingContext c)
		{
			OnDeserialized(c);							
		}
		#endregion

		#region LoadFromCSV, SaveToCSV

		/// <summary>
		/// This function can be used to load data to the series from file. The file format must be .CSV with ',' or ';' separator.
		/// Existing points are cleared. See SaveToCSV to see the expected data formatting and layout.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <param name="separator">Separator of the CSV file, ',' or ';'.</param>
		/// <returns>True if loading successfully, false otherwise.</returns>
		public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
		{
			if(!File.Exists(fileName))
				return false;

			bool bOk = true;
			List<AreaSeriesPoint> pointsNew = new List<AreaSeriesPoint>();

			//Read file.
			try
			{
				using(StreamReader srr = new StreamReader(fileName))
				{
					char cSeparator, cDecimalSymbol;
					// The separator decides the decimal symbol too, so numbers written with one
					// setting should be read back with the same one.
					ChartTools.GetCharacters(separator, out cSeparator, out cDecimalSymbol);
					
					//Read header.
					string lineHeader = srr.ReadLine();
					
					//Read lines.
					string line = srr.ReadLine();
					while(line != null)
					{
						//Split line to array.
						string[] strVals = line.Split(new char[]{cSeparator});
						// Any line without exactly two fields stops reading, and the series keeps
						// its old points.
						if(strVals.Length != 2)
						{
							bOk = false;
							break;
						}

						//Fill struct.
						AreaSeriesPoint point = new AreaSeriesPoint();
						point.X = GetDouble(strVals[0]);
						point.Y = GetDouble(strVals[1]);				

						//Add point to the list.
						pointsNew.Add(point);

						//Read next line.
						line = srr.ReadLine();
					}		
				}
			}
			catch
			{
				// Any exception while reading or parsing counts as a failure, and the existing
				// points are left unchanged.
				bOk = false;
			}

			//Clear current points and add new ones from the list.
			if(bOk)
				Points = pointsNew.ToArray();
			
			return bOk;
		}
		/// <summary>
		/// This function can be used to save series data to file. The file is saved .CSV format with ',' or ';' separator.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <param name="separator">Separator of the CSV file, ',' or ';'.</param>
		/// <returns>True if loading successfully, false otherwise.</returns>
		public override bool SaveToCSV(string fileName, SeparatorCSV separator)
		{
			//Always save new.
			if(File.Exists(fileName))
				File.Delete(fileName);

			bool bOk = false;
			using(StreamWriter	fw = File.CreateText(fileName))
			{
				if(m_aPoints != null)
				{   
                    char cSeparator, cDecimalSymbol;
					ChartTools.GetCharacters(separator, out cSeparator, out cDecimalSymbol);

					//Write general properties.	
					fw.WriteLine("X" + cSeparator + "Y");
                    
					//Write data.
					for(int i=0; i<m_iPointCount; i++)
					{
                        HighLowSeriesPoint dataPoint = m_aPoints[i];
						// Only X and YHigh are written, matching the two-column layout that
						// LoadFromCSV expects.
						string line = String.Format("{0}" + cSeparator + "{1}", ChartTools.DoubleToString(dataPoint.X, cDecimalSymbol),
						    ChartTools.DoubleToString(dataPoint.YHigh, cDecimalSymbol));
						fw.WriteLine(line);
					}
				}

				// The result is true even when there are no points; the file then holds an empty
				// file with no header.
				bOk = true;
			}

			return bOk;
		}

		#endregion

		#endregion
		#region Properties

		/// <summary>
		/// Base value.
		/// </summary>
		[Description("Base value.")]
		[DefaultValue(typeof(double), "0")]
		public double BaseValue
		{
			get
			{
				return m_dBaseValue;
			}
			set
			{
				m_dBaseValue = value;
				ChildPropertyChanged(this, this, (uint)PropertyFlags.ChartAppearance, "");
			}
		}

		/// <summary>
		/// Points visible.
		/// </summary>
		/// <seealso cref="HighLowSeriesBase.PointStyle"/>
		[DefaultValue(false)]
		[Description("Points visible.")]
		public override bool PointsVisible
		{
			get
			{
				return m_bPointsVisibleHigh;
			}
			set
			{
				m_bPointsVisibleHigh = value;
				ChildPropertyChanged(this, this, (uint)PropertyFlags.ChartAppearance, "");
			}
		}
		/// <summary>
		/// Point style.
		/// </summary>
		/// <seealso cref="HighLowSeriesBase.PointsVisible"/>
		[Description("Point style.")]
		public override PointShapeStyle PointStyle
		{
			get
			{
				return m_pointStyleHigh;
			}
			set
			{
				CopyFromPointStyleHigh(value);
				ChildPropertyChanged(this, this, (uint)PropertyFlags.ChartAppearance, "");
			}
		}        

        /// <summary>
        /// Area series points array, to store data at once.
        /// </summary>
        [Description("Area series points array, to store data at once.")]
		public AreaSeriesPoint[] Points
		{
			get
			{
                // Returns a copy, so changes to the returned array do not affect the series.
                AreaSeriesPoint[] values = new AreaSeriesPoint[m_iPointCount];
				for(int i=0; i<m_iPointCount; i++) 
				{
					values[i].X = m_aPoints[i].X;
					values[i].Y = m_aPoints[i].YHigh;
				}
				return values;
			}
			set
			{
				//Allocate new array.
				if(value != null)
					m_aPoints = new HighLowSeriesPoint[value.Length];
				else
					m_aPoints = new HighLowSeriesPoint[0];
				m_iPointCount = 0;
				if(value == null || value.Length == 0)
					Clear();

				AddValues(value, false);
				ChildPropertyChanged(this, this, (uint)PropertyFlags.ChartAppearance, "");
			}
		}

		#endregion
	}
}
