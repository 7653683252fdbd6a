using System;
using System.Drawing;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting;

namespace Arction.WinForms.Charting.Titles
{
	// AxisTitle as 004 holds it (Arction/LightningChartUltimate/Titles/BorderedFilledTitle.cs, a file that also holds classes this assembly has in newer versions).
	/// <summary>
	/// Axis title.
	/// </summary>
	[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	[Serializable()]
	[Description("Axis title.")]
	public class AxisTitle : BorderedFilledTitle
	{

		/// <summary>
		/// The setters below accept any value without a range check and only raise a change
		/// notification.
		/// </summary>
		internal double m_dAlignToValue = 0;
		internal int m_iDistanceFromAxis = 10;

        /// <summary>
        /// The distance actually used is not serialized and starts at the same default, 10, as the
        /// configured distance.
        /// </summary>
        [NonSerialized]
		internal int m_iActualDistanceFromAxis = 10;

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisTitle() : base()
		{

		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner.</param> 
		public AxisTitle(IChartNode owner)
			: base(owner)
		{

		}

		/// <summary>A title of the given kind, with the kind's default font (the axis titles' constructors call it).</summary>
		internal AxisTitle(IChartNode owner, ChartNodeType titleType)
			: base(owner, titleType)
		{
		}

		internal AxisTitle(IChartNode owner, global::A.DB defaults)
			: base(owner, defaults)
		{
		}

		#region Basics

		#region ToString

		/// <summary>
		/// Convert to string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}

		#endregion



		#endregion

		#region Interactions

		#region AlignToValue

		/// <summary>
		/// Alignment value.
		/// </summary>
		[Description("Alignment value.")]
		[DefaultValue(0)]
		public double AlignToValue
		{
			get
			{
				return m_dAlignToValue;
			}
			set
			{

				m_dAlignToValue = value;
				ChildPropertyChanged(this,this);

			}
		}

		#endregion

		#region DistanceFromAxis

		/// <summary>
		/// Title distance from axis line.
		/// </summary>
		[Description("Title distance from axis line.")]
		[DefaultValue(10)]
		public int DistanceToAxis
		{
			get
			{
				return m_iDistanceFromAxis;
			}
			set
			{

				m_iDistanceFromAxis = value;
				ChildPropertyChanged(this,this);

			}
		}

		#endregion

		#endregion

	}
}
