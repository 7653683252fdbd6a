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
	/// Area series implementation for polar chart.
	/// </summary>
	[Serializable]
	[Description("Point line series for polar chart.")]
	public class AreaSeriesPolar : SeriesBasePolar
	{
		/// <summary>
		/// The default fill is semi-transparent (alpha 120), so the grid and other series remain
		/// visible underneath.
		/// </summary>
		internal Color m_fillColor = Color.FromArgb(120, Color.SteelBlue);

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public AreaSeriesPolar()
		{
			// Construct sets the default line, point and title styles. Without it, CRB returns
			// early because those styles are null.
			Construct();
		}
		public AreaSeriesPolar(ViewPolar owner, AxisPolar axisPolar)
			: base(owner, axisPolar)
		{
			Construct();
		}
		/// <summary>
		/// Destructor.
		/// </summary>
		~AreaSeriesPolar()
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
		/// Area fill color.
		/// </summary>
		[Description("Area fill color.")]
		public Color FillColor
		{
			get
			{
				return m_fillColor;
			}
			set
			{
				// Flag 48 is sent because the fill colour is baked into the area render object
				// when CRB builds it.
				m_fillColor = value;
				ChildPropertyChanged(this, this, 48u, "");
			}
		}
		#endregion
	}
}
