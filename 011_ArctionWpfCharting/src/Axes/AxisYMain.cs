using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Axes
{
	/// <summary>
	/// Alignment settings used when laying out a Y axis title and its labels.
	/// </summary>
	internal struct AxisYTitleLayout
	{
		public YAxisTitleAlignmentHorizontal TitleAlignmentHorizontal;
		/// <summary>
		/// Separate horizontal title alignment, kept alongside the main one.
		/// </summary>
		public YAxisTitleAlignmentHorizontal TitleAlignmentHorizontalOpposite;
		public AlignmentHorizontal LabelsAlignmentHorizontal;
		public Alignment TitleAlignment;
		public Alignment LabelsAlignment;
		/// <summary>
		/// Single spacing value for the axis layout; as a value-type field it defaults to 0 until
		/// assigned.
		/// </summary>
		public double Offset;
	}

	/// <summary>
	/// Pair of integer values.
	/// </summary>
	internal struct IntPair
	{
		public int First;
		public int Second;
	}
}
