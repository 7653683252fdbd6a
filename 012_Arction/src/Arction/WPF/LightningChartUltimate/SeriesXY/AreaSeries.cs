using System;
using System.Windows;
using System.ComponentModel;
using Arction.Wpf.Charting;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.SeriesXY
{
	/// <summary>
	/// Area series.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Area series.")]
	public class AreaSeries : HighLowSeriesBase
	{
		// Written from the callers: set when the X range was taken from sorted data.
		internal bool m_bSortedXMinMax;

		internal double m_dBaseValue;

		#region Dependency properties

		/// <summary>Gets or sets base value. This is a dependency property.</summary>
		[Description("Gets or sets base value. This is a dependency property.")]
		[DefaultValue(typeof(double), "0")]
		public double BaseValue
		{
			get { return (double)GetValue(BaseValueProperty); }
			set { SetValue(BaseValueProperty, value); }
		}
		public static readonly DependencyProperty BaseValueProperty = DependencyProperty.Register(
			"BaseValue", typeof(double), typeof(AreaSeries),
			new PropertyMetadata(0.0, 
				new PropertyChangedCallback(BaseValueChanged)));
		internal static void BaseValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AreaSeries depObj = (AreaSeries)d;
			double value = (double)e.NewValue;
			// The cached field lets repeated assignments of the same value skip change
			// notification.
			if (depObj.m_dBaseValue == value) 
				return; // No change.
			depObj.m_dBaseValue = value;
			depObj.NotifyChange(32u);
		}

		/// <summary>Gets or sets if points are visible. This is a dependency property.</summary>
		[Description("Gets or sets if points are visible. This is a dependency property.")]
		[DefaultValue(false)]
		public override bool PointsVisible
		{
			get { return (bool)GetValue(PointsVisibleProperty); }
			set { SetValue(PointsVisibleProperty, value); }
		}
		internal static void PointsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AreaSeries depObj = (AreaSeries)d;
			bool value = (bool)e.NewValue; 
			if (depObj.m_bPointsVisibleHigh == value) 
				return; // No change.
			depObj.m_bPointsVisibleHigh = value;
			depObj.NotifyChange(32u);
		}

		/// <summary>Gets or sets points style. This is a dependency property.</summary>
		[Description("Gets or sets points style. This is a dependency property.")]
		public override PointShapeStyle PointStyle
		{
			get { return (PointShapeStyle)GetValue(PointStyleProperty); }
			set { SetValue(PointStyleProperty, value); }
		}
		internal static void PointStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AreaSeries depObj = (AreaSeries)d;
			PointShapeStyle value = (PointShapeStyle)e.NewValue;
			if (depObj.m_pointStyleHigh == value) return; // no change.
			depObj.PointStyleSet(value);
			depObj.NotifyChange(32u);
		}

		/// <summary>Gets or sets area series points array, to store data at once. This is a dependency property.</summary>
		[Description("Gets or sets area series points array, to store data at once. This is a dependency property.")]
		public AreaSeriesPoint[] Points
		{
			get { return (AreaSeriesPoint[])GetValue(PointsProperty); }
			set { SetValue(PointsProperty, value); }
		}
		public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(
					"Points", typeof(AreaSeriesPoint[]), typeof(AreaSeries),
					new PropertyMetadata(null, 
						new PropertyChangedCallback(PointsChanged)));
		internal static void PointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AreaSeries depObj = (AreaSeries)d;
			lock (depObj.m_lockPointsChanged)
			{
				// AddValues sets this flag just before it writes Points itself, so this change is
				// consumed once and the arrays already filled by AddSeriesPoints are not rebuilt.
				// The flag is cleared here on the first callback that sees it.
				if (depObj.m_bAddingPoints == true) { depObj.m_bAddingPoints = false; return; }
			}
			AreaSeriesPoint[] value = (AreaSeriesPoint[])e.NewValue;
			if ((value == null || value.Length == 0) && depObj.m_iPointCount > 0)
				depObj.Clear();
			// Assigning Points replaces all data: the store is sized exactly to the new array and
			// the count restarts at zero, so the call below appends without growing. A null value
			// leaves an empty store.
			if (value != null)
				depObj.m_aPoints = new HighLowSeriesPoint[value.Length];
			else 
				depObj.m_aPoints = new HighLowSeriesPoint[0];
			depObj.m_iPointCount = 0;
			depObj.AddSeriesPoints(value, false);
			depObj.NotifyChange(32u);
		}

		#endregion

		// Update properties.
		AreaSeriesPoint[] GetPointsArray()
		{
			// Only the first m_iPointCount entries are valid; slots beyond them are spare
			// capacity.
			AreaSeriesPoint[] aPoints = new AreaSeriesPoint[m_iPointCount];
			for (int i = 0; i < m_iPointCount; i++)
			{
				aPoints[i].X = m_aPoints[i].X;
				aPoints[i].Y = m_aPoints[i].YHigh;
			}
			return aPoints;
		}
		internal override void UpdateProperties()
		{
			// SetCurrentValue keeps any binding on the property while it publishes the stored
			// points and count.
			this.SetCurrentValue(PointsProperty, GetPointsArray());
			this.SetCurrentValue(PointLineSeriesBase.PointCountProperty, m_iPointCount);
		}

		/// <summary>
		/// Area series constructor.
		/// </summary>
		public AreaSeries()
		{
			Construct();
		}
		public AreaSeries(ViewXY owner, Axes.AxisX axisX, Axes.AxisY axisY) : base(owner, axisX, axisY)
		{
			Construct();
		}
		static AreaSeries()
		{
			// Override PointsVisible to get AffectsRedner.
			PointsVisibleProperty.OverrideMetadata(typeof(AreaSeries),
				new FrameworkPropertyMetadata(false, 
				FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(PointsVisibleChanged)));

			// Override PoinStyle to get AffectsRedner.
			PointStyleProperty.OverrideMetadata(typeof(AreaSeries),
				new FrameworkPropertyMetadata(null, 
					FrameworkPropertyMetadataOptions.AffectsRender,
					new PropertyChangedCallback(PointStyleChanged)));
		}

		protected override Freezable CreateInstanceCore()
		{
			return new AreaSeries();
		}

		/// <exclude/>
		protected override void Construct()
		{
			base.Construct();

			// Points are drawn only for the high edge; the low points and low line are turned off.
			m_title.m_strTitleText = "Area Series";

			CreatePointStyleHigh();
			m_bPointsVisibleLow = false;
			m_bLineVisibleLow = false;
		}
		protected virtual void CreatePointStyleHigh()
		{
			m_pointStyleHigh = new PointShapeStyle(this);
			this.SetCurrentValue(PointLineSeriesBase.PointStyleProperty, m_pointStyleHigh);
		}

		/// <exclude/>
		~AreaSeries()
		{
			this.Dispose();
		}

		/// <exclude/>
		public override void Dispose()
		{
			base.Dispose();
		}

		void PointStyleSet(PointShapeStyle value)
		{
			m_pointStyleHigh = value;
			// A null style is replaced with a fresh default style, so m_pointStyleHigh is never
			// left null after a set.
			if (m_pointStyleHigh != null)
				m_pointStyleHigh.SetSubNodeOwners(this);
			else
				CreatePointStyleHigh();
		}

		/// <summary>
		/// Clears all the points of this series.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
			AreaSeriesPoint[] aPoints = new AreaSeriesPoint[0];
			this.SetCurrentValue(PointsProperty, aPoints);
		}

		/// <summary>
		/// Gets specific point.
		/// </summary>
		/// <param name="index">Index of the point to get.</param>
		/// <param name="point">AreaSeriesPoint to store results to.</param>
		/// <returns>True if successful and false if not.</returns>
		public bool GetPoint(int index, out AreaSeriesPoint point)
		{
			// On failure the out point is left as a zeroed default.
			point = new AreaSeriesPoint();
			if (index < 0 || index >= m_iPointCount)
				return false;
			point.X = m_aPoints[index].X;
			point.Y = m_aPoints[index].YHigh;
			return true;
		}

		/// <summary>
		/// Gets specific point.
		/// </summary>
		/// <param name="index">Index of the point to get.</param>
		/// <param name="xValue">x value.</param>
		/// <param name="yValue">y value.</param>
		/// <returns>True if successful and false if not.</returns>
		public bool GetPoint(int index, out double xValue, out double yValue)
		{
			if (index < 0 || index >= m_iPointCount)
			{
				xValue = 0;
				yValue = 0;
				return false;
			}
			xValue = m_aPoints[index].X;
			yValue = m_aPoints[index].YHigh;
			return true;
		}

		/// <summary>
		/// Adds an array of values to series.
		/// </summary>
		/// <param name="values">Array of values to add.</param>
		/// <returns>Number of added values.</returns>
		public int AddValues(AreaSeriesPoint[] values)
		{
			if (values == null || values.Length == 0)
				return m_iPointCount;
			// AddValues returns the total point count after the append, not the number added. Null
			// or empty input adds nothing.
			AddSeriesPoints(values, true);
			// Update Points property.
			AreaSeriesPoint[] aPoints = new AreaSeriesPoint[m_iPointCount];
			for (int i = 0; i < m_iPointCount; i++)
			{
				aPoints[i].X = m_aPoints[i].X;
				aPoints[i].Y = m_aPoints[i].YHigh;
			}
			// The flag and the write are made under the same lock that PointsChanged checks, so
			// the callback sees the flag for exactly this write.
			lock (m_lockPointsChanged)
			{
				m_bAddingPoints = true;
				this.SetCurrentValue(PointsProperty, aPoints);
			}
			this.SetCurrentValue(PointLineSeriesBase.PointCountProperty, m_iPointCount);
			return m_iPointCount;
		}

		internal int AddSeriesPoints(AreaSeriesPoint[] values, bool bIncreaseArraySize)
		{
			if (values == null || values.Length == 0)
				return m_iPointCount;
			lock (m_lockDataPoints)
			{
				// Increase array size.
				if (bIncreaseArraySize && m_iPointCount + values.Length > m_aPoints.Length)
				{
					// Grows to one and a half times the needed count, so repeated appends do not
					// reallocate every time. For example, 10 stored plus 6 new gives 6 * 16 / 4 =
					// 24 slots.
					int iNewLength = 6 * (m_iPointCount + values.Length) / 4; // Increase with 50 % more.
					HighLowSeriesPoint[] aNew = null;
					try
					{
						aNew = new HighLowSeriesPoint[iNewLength];
					}
					catch (OutOfMemoryException)
					{
						// A failed allocation is retried once after a forced collection. If it
						// fails again, the error is reported to the owning chart and the existing
						// points stay unchanged.
						System.GC.Collect();
						try
						{
							aNew = new HighLowSeriesPoint[iNewLength];
						}
						catch (OutOfMemoryException ex)
						{
							if (ChartOwner != null)
								ChartOwner.RaiseChartError(ErrorType.MemoryAllocationError, this, "OutOfMemoryException. Not enough memory", ex.StackTrace);
							return m_iPointCount;
						}
					}
					Array.Copy(m_aPoints, aNew, m_iPointCount);
					m_aPoints = aNew;
				}
				
				int iLength = values.Length;
				for (int i = 0; i < iLength; i++)
				{
					m_aPoints[i + m_iPointCount] = new HighLowSeriesPoint();
					m_aPoints[i + m_iPointCount].X = values[i].X;
					m_aPoints[i + m_iPointCount].YHigh = values[i].Y;
					// An area point has only one Y value. It is kept as YHigh, and YLow is fixed
					// at zero.
					m_aPoints[i + m_iPointCount].YLow = 0;
				}
				// Update point count.
				m_iPointCount += values.Length;
				this.SetCurrentValue(PointLineSeriesBase.PointCountProperty, m_iPointCount);

				// Update stat.
				m_stat.PointCount = m_iPointCount;
				if (m_iPointCount > 0)
				{
					// The X range is taken from the first and last stored points, so it is only
					// correct when points are added in ascending X order.
					m_stat.XMin = m_aPoints[0].X;
					m_stat.XMax = m_aPoints[m_iPointCount - 1].X;
				}

				// Update has data changed.
				bool isSweeping = false;
				if (ChartOwner != null && m_parentAxisX != null)
					isSweeping = m_parentAxisX.m_enumScrollMode == XAxisScrollMode.Sweeping && m_parentAxisX.m_dScrollPos > m_parentAxisX.m_dMaximum;
				m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !isSweeping;
				m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
				m_bSortedXMinMax = false;
			}
			ChildPropertyChanged(this, this, 0u);
			return m_iPointCount;
		}

		/// exclude
		internal override void XDataChangedPostProc()
		{
			base.XDataChangedPostProc();
		}
		/// exclude
		internal override void YDataChangedPostProc()
		{
			base.YDataChangedPostProc();
		}

		// Deserialization change listener.
		[OnDeserialized]
		void OnDeserializedCallback(StreamingContext c)
		{
			OnDeserialized(c);
		}

		/// <summary>
		/// Loads the data contained by this value list from file in Comma-Separated-Values (CSV) format.
		/// </summary>
		/// <param name="fileName">The path of the file to be loaded.</param>
		/// <param name="separator">The CSV separator format.</param>
		/// <returns>Returns true if file is loaded successfully.</returns>
		public override bool LoadFromCSV(string fileName, SeparatorCSV separator) // override
		{
			if (!System.IO.File.Exists(fileName)) return false;
			bool success = true;
			List<AreaSeriesPoint> aPoints = new List<AreaSeriesPoint>();
			try
			{
				using (System.IO.StreamReader sr = new System.IO.StreamReader(fileName))
				{
					char charSeparator, charDecimal;
					Arction.Wpf.Charting.ChartTools.CsvFormatToChars(separator, out charSeparator, out charDecimal);
					// The first line is skipped as a header. Every following line must hold
					// exactly two fields, or loading stops and reports failure.
					string sLine = sr.ReadLine(); // First line is header.					
					sLine = sr.ReadLine();
					while (sLine != null)
					{
						string[] aStrings = sLine.Split(charSeparator);
						if (aStrings.Length != 2)
						{
							success = false;
							break;
						}
						AreaSeriesPoint serie = new AreaSeriesPoint();
						serie.X = ParseDouble(aStrings[0]);
						serie.Y = ParseDouble(aStrings[1]);
						aPoints.Add(serie);
						sLine = sr.ReadLine();
					}
				}
			}
			catch
			{
				success = false;
			}
			// The series is replaced only after the whole file has parsed; on any error the
			// current data is kept.
			if (success == true)
				Points = aPoints.ToArray();
			return success;
		}

		/// <summary>
		/// Saves the data contained by this value list to file in Comma-Separated-Values (CSV) format.
		/// </summary>
		/// <param name="fileName">The path of the file to be saved.</param>
		/// <param name="separator">The CSV separator format.</param>
		/// <returns>Returns true if file is saved successfully.</returns>
		public override bool SaveToCSV(string fileName, SeparatorCSV separator)
		{
			// An existing file is overwritten. Exceptions from the file calls are not caught here.
			if (System.IO.File.Exists(fileName))						// Replace old file if exists.
				System.IO.File.Delete(fileName);
			bool success = false;
			using (System.IO.StreamWriter sw = System.IO.File.CreateText(fileName))			// Create a file to write to.
			{
				if (m_aPoints != null)
				{
					HighLowSeriesPoint point;
					char charSeparator, charDecimal;
					Arction.Wpf.Charting.ChartTools.CsvFormatToChars(separator, out charSeparator, out charDecimal);
					// Y is written from YHigh, matching the header that LoadFromCSV skips, so a
					// saved file can be loaded back.
					sw.WriteLine("X" + charSeparator + "Y");				// Write header line.
					for (int i = 0; i < this.m_iPointCount; i++)
					{
						point = m_aPoints[i];
						string sLine = String.Format("{0}" + charSeparator + "{1}",
							ChartTools.ConvertToStringInvariantCulture(point.X, charDecimal),
							ChartTools.ConvertToStringInvariantCulture(point.YHigh, charDecimal));
						sw.WriteLine(sLine);
					}
				}
				success = true;
			}
			return success;
		}
	}
}
