using System;
using System.ComponentModel;
using System.Collections.Generic;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Series3D;
using Arction.LightningChartUltimate.Styling;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.ValueDomain;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Views.ViewXY.Axis3D;


namespace Arction.LightningChartUltimate.Views.View3D
{
	//
	//3D Bar view settings
	//
	/// <summary>
	/// 3D Bar view options.
	/// </summary>
	[Description("3D Bar view options.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable()]
	public class BarViewOptions3D : ChartNode
	{
		#region internal fields

		/// <summary>
		/// Per-series counters and totals, filled during layout. They all start at zero, meaning no
		/// visible bar series.
		/// </summary>
		internal double m_dBarSpacing = 0.0;
        internal int m_iBarSeriesVisibleCount = 0;
        internal int m_iBarSeriesMaxValueCount = 0;
        internal double m_dBarSeriesTotalWidth = 0;
        internal double m_dBarSeriesTotalBarCount = 0;
        internal double m_dBarSeriesTotalBarGapCount = 0;

        internal BarViewGrouping3D m_enumViewGrouping = BarViewGrouping3D.Manhattan;
        /// <summary>
        /// Default stack sum is 100. The setter clamps negative values to 0.
        /// </summary>
        internal double m_dStackSum = 100.0;
        /// <summary>
        /// Fitted-grouping gaps in world units: 5 between groups and 10 at each side edge.
        /// </summary>
        internal double m_dIndexGroupingFitGroupDistance = 5;
        internal double m_dIndexGroupingFitGroupSideMargins = 10;

		#endregion internal fields

		#region constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public BarViewOptions3D()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public BarViewOptions3D(IChartNode owner)
			: base(owner)
		{
		}

		#endregion constructors

		#region public methods

		/// <summary> 
		/// Get string representation. 
		/// </summary> 
		/// <returns>String representation.</returns> 
		public override string ToString()
		{
			return "";
		}

		#endregion public methods

		#region public properties

		/// <summary>
		/// Grouping series to view.
		/// </summary>
		[Description("Grouping series to view.")]
		[DefaultValue(BarViewGrouping3D.Manhattan)]
		public BarViewGrouping3D ViewGrouping
		{
			get
			{
				return m_enumViewGrouping;
			}
			set
			{
				m_enumViewGrouping = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Stack sum.
		/// </summary>
		[Description("Stack sum.")]
        [DefaultValue((double)100)]
		public double StackSum
		{
			get
			{
				return m_dStackSum;
			}
			set
			{
				// Negative input is clamped, so for example -5 is stored as 0.
				if (value < 0) { value = 0; }
				m_dStackSum = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Space between bars in same group as world values.
		/// </summary>
		[Description("Space between bars in same group as world values.")]
        [DefaultValue((double)0)]
		public double BarSpacing
		{
			get
			{
				return m_dBarSpacing;
			}
			set
			{
				// Stored unchecked. A negative spacing is not rejected here.
				m_dBarSpacing = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Space between bar groups as world values, when grouping is fitted.
		/// </summary>
		[Description("Space between bar groups as world values, when grouping is fitted.")]
        [DefaultValue((double)5)]
		public double IndexGroupingFitGroupDistance
		{
			get
			{
				return m_dIndexGroupingFitGroupDistance;
			}
			set
			{
				m_dIndexGroupingFitGroupDistance = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}


		/// <summary>
		/// Space between edge and nearest groups as world values, when grouping is fitted.
		/// </summary>
		[Description("Space between edge and nearest groups as world values, when grouping is fitted.")]
        [DefaultValue((double)10)]
		public double IndexGroupingFitGroupSideMargins
		{
			get
			{
				return m_dIndexGroupingFitGroupSideMargins;
			}
			set
			{
				m_dIndexGroupingFitGroupSideMargins = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		#endregion public properties
	}
}
