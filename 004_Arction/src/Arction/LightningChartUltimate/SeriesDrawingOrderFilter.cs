using System.ComponentModel;
using System.Runtime.InteropServices;
namespace Arction.LightningChartUltimate {
	/// <summary>
	/// Series rendering filter type.
	/// </summary>
	[ComVisible(true)]
	[Description("Series drawing filter/order options.")]
	enum SeriesDrawingOrderFilter {
		/// <summary>
		/// Draw series that are on back of the data series.
		/// </summary>
		[Description("Draw series that are behind the data series")]
		Behind,
		/// <summary>
		/// Draw series that are on front of the data series.
		/// </summary>
		[Description("Draw series that are on front of the data series")]
		OnFront
	}
}
