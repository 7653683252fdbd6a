using System;

namespace Arction.LightningChartUltimate {
	/// <summary>
	/// Plain holder; each field stays at its default value until assigned.
	/// </summary>
	[Serializable]
	internal sealed class ChartTitlePosition {
		
		/// <summary>
		/// Vertical alignment of text.
		/// </summary>
		internal Alignment TextVertAlign;

		/// <summary>
		/// Horizontal alignment of text.
		/// </summary>
		internal Alignment TextHorizAlign;
		
		/// <summary>
		/// Location of the title.
		/// </summary>
		internal PointFloat Location;
	}
}
