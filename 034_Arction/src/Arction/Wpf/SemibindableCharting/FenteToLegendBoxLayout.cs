using System.ComponentModel;

namespace Arction.Wpf.SemibindableCharting
{
	/// <summary>FenteTo LegendBox layout.</summary>
	[Description("FenteTo LegendBox layout.")]
	public enum FenteToLegendBoxLayout
	{
		/// <summary> Horizontal layout. </summary>
		Horizontal,

		/// <summary> Vertical layout. </summary>
		Vertical
	}
}
