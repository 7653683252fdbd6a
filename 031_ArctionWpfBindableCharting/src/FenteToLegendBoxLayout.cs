#region Using Directives
using System.Windows;
using System.ComponentModel;
using System.Windows.Media.Converters;
#endregion
namespace Arction.Wpf.BindableCharting
{
	#region FenteToLegendBoxLayout
	/// <summary>
	/// Horizontal is pinned to 0, so a default-initialised value of this enum means Horizontal;
	/// Vertical follows as 1.
	/// </summary>
	[Description("FenteTo LegendBox layout.")]
	public enum FenteToLegendBoxLayout
	{
		/// <summary> Legend Box is converted to horizontal format. </summary>
		Horizontal = 0,
		/// <summary> Legend Box is converted to vertical format. </summary>
		Vertical
	}
	#endregion
}
