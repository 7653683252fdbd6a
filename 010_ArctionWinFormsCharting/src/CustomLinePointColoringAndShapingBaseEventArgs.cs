using Arction.RenderingDefinitions;
namespace Arction.WinForms.Charting
{
	#region TYPE CustomLinePointColoringAndShapingBaseEventArgs
	/// <summary>Base event arguments for custom line point coloring and shaping</summary>
	public class CustomLinePointColoringAndShapingBaseEventArgs : ChartEventArgs
	{
		/// <summary>Point coordinates</summary>
		public PointFloat[] Coords;
		/// <summary>Point colors</summary>
		public int[] Colors;
		/// <summary>True if coordinates can be modified</summary>
		public bool CanModifyCoords;
		/// <summary>True if colors can be modified</summary>
		public bool CanModifyColors;
		/// <summary>Sweep page index</summary>
		public int SweepPageIndex;
		/// <summary>True if data point indices are given</summary>
		public bool HasDataPointIndices;
		/// <summary>Data point indices</summary>
		public int[] DataPointIndices;
	}
	#endregion // END TYPE CustomLinePointColoringAndShapingBaseEventArgs
}
