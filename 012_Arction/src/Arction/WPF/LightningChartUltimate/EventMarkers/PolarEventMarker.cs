/*
 * Polar-axis event marker whose full constructor stores angle, amplitude, label, symbol and
 * offset, then mirrors them into the dependency properties; the parameterless one only runs
 * Construct, which makes the marker visible.
 */
namespace Arction.WPF.LightningChartUltimate.EventMarkers
{
	[System.Serializable]
	[System.ComponentModel.Description("Polar axis event marker class.")]
	public class PolarEventMarker : PolarAxisEventMarkerBase
	{
		public PolarEventMarker( 
			Views.ViewPolar.ViewPolar owner, 
			Axes.AxisPolar axis, 
			PointShapeStyle symbol, 
			double angleValue,
			double amplitude ,
			Titles.EventMarkerTitle label,
			PointInt offset) : base( owner, axis )
		{
			// Construct runs first so its defaults exist before the given values are applied.
			Construct();

			// init pos vector
			IEB = MathRoutines.DegreesAsRadians(angleValue);
			m_dAmplitude = amplitude;
			JCC(label);
			KCC(symbol);
			// Offset coordinates are copied into m_offset field by field, and its X and Y
			// properties are set separately below.
			m_offset.m_iX = offset.X;
			m_offset.m_iY = offset.Y;

			//Bind properties to dependency properties.
			this.SetCurrentValue(AngleValueProperty, angleValue);
			this.SetCurrentValue(AmplitudeProperty, m_dAmplitude);
			this.SetCurrentValue(LabelProperty, m_label);
			this.SetCurrentValue(SymbolProperty, m_symbol);
			m_offset.SetCurrentValue(PointIntXY.XProperty, m_offset.m_iX);
			m_offset.SetCurrentValue(PointIntXY.YProperty, m_offset.m_iY);
		}

		public PolarEventMarker() : base(null,null)
		{
			Construct();
		}
		protected override void Construct()
		{			
			base.Construct();

			m_bVisible = true;
			//Bind properties to dependency properties.
			this.SetCurrentValue(VisibleProperty, m_bVisible);
		}

		public override string ToString()
		{
			return "";
		}
	}
}
