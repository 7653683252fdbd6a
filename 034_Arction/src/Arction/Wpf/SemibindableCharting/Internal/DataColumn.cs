namespace Arction.Wpf.SemibindableCharting.Internal
{
	/// <summary>
	/// Holds the data values of one column.
	/// </summary>
	internal class DataColumn<T>
    {
		/// <summary>
		/// Start index of col. Data is stored to N1 x N2 matrix (N1 rows, N2 cols). StartIndex is the index of the first valid data point. This is used on sweeping charts.
		/// </summary>		
		internal float StartIndex;

		/// <summary>
		/// Original length of the column. Original data is in N1 x N2 matrix (N1 rows, N2 cols). PointCount is LEN_DATA_y (the length of valid data on the col) 
		/// Data is in 1 dimensional array but as the data was originally in N1 x N2 matrix the original template is still here. This is used on FFT analysis. 
		/// </summary>
		internal float PointCount;

		/// <summary>
		/// The data itself (All values of one column)
		/// </summary>
		internal T[] Data;

		/// <summary>
		/// Constructor
		/// </summary>
		public DataColumn()	{	}

	}		// end-of-class
}		// end-of-namespace
