using System;
using System.Drawing;
using System.ComponentModel;

using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesPolar;
using Arction.LightningChartUltimate.Views.ViewPolar;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Views;

namespace Arction.LightningChartUltimate.SeriesPolar
{
	/// <summary>
	/// PointLine series implementation for polar chart.
	/// </summary>
	[Serializable]
	[Description("Point line series for polar chart.")]
	public class PointLineSeriesPolar : SeriesBasePolar
	{
		/// <summary>
		/// This field is read directly by the base class when it builds the draw data, not through
		/// the property.
		/// </summary>
		internal bool m_bClosedLine = false;

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public PointLineSeriesPolar()
		{
			Construct();
		}
		public PointLineSeriesPolar(ViewPolar owner, AxisPolar axisPolar)
			: base(owner, axisPolar)
		{
			// This repeats the base constructor's index lookup with the same result.
			if (axisPolar != null && owner != null)
			{
				m_iAssignPolarAxisIndex = owner.m_listAxesPolar.IndexOf(axisPolar);
			}
			else
			{
				m_iAssignPolarAxisIndex = 0;
			}
			Construct();
		}
		/// <summary>
		/// Destructor.
		/// </summary>
		~PointLineSeriesPolar()
		{
		}

		/// <summary>
		/// Releases memory and resources reserved by this object.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// Returns simple Polar series description.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}

		#region PROPERTIES

		/// <summary>
		/// Enable this property to close polar line
		/// </summary>
		[Description("Determines whether series is drawn as closed polyline, i.e. line is drawn from last point to first.")]
		[DefaultValue(false)]
		public bool ClosedLine
		{
			get
			{
				return m_bClosedLine;
			}
			set
			{
				// Toggling closure changes how many points CRB builds, since one extra point is
				// added when the line is closed, so the draw data is invalidated with flag 32.
				m_bClosedLine = value;
				ChildPropertyChanged(this, this, 32u, "");
			}
		}
		#endregion
	}
}
