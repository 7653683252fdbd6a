namespace Arction.WinForms.Charting
{
	/// <summary>
	/// FenteTo LegendBox layout.
	/// </summary>
	[System.ComponentModel.Description("FenteTo LegendBox layout.")]
	public enum FenteToLegendBoxLayout
	{
		/// <summary>
		/// Entries placed side by side, one after another across the box.
		/// </summary>
		Horizontal,
		/// <summary>
		/// Entries stacked one above another.
		/// </summary>
		Vertical
	}

}
