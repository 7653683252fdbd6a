using System.Collections;
using System.Collections.Generic;

namespace Arction.Wpf.Charting.Views.ViewXY
{
	#region SegmentObservableCollection
	
	/// <summary>
	/// <see cref="YAxisSegment"/> collection.
	/// </summary>
	public class SegmentObservableCollection : GenericList<YAxisSegment>
	{
		#region Methods (3) 

		#region SegmentObservableCollection (1) 

		/// <summary>
		/// SegmentObservableCollection constructor.
		/// </summary>	
		public SegmentObservableCollection()
			: base()
		{
		}
		#endregion SegmentObservableCollection 

		#region SegmentObservableCollection (1) 

		/// <summary>
		/// SegmentObservableCollection constructor.
		/// </summary>
		public SegmentObservableCollection( IList<YAxisSegment> list )
			: base( list )
		{
		}
		#endregion SegmentObservableCollection 

		#region SegmentObservableCollection (1) 

		/// <summary>
		/// SegmentObservableCollection constructor.
		/// </summary>
		public SegmentObservableCollection( IChartNode owner )
			: base( owner )
		{
		}
		#endregion SegmentObservableCollection 

		#endregion Methods 
	}
	#endregion SegmentObservableCollection 
}
