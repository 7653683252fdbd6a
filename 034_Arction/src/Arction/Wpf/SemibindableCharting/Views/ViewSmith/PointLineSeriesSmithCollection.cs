/*
 * Typed collection of PointLineSeriesSmith objects on ChildObjectCollection; the second
 * constructor fills it from an existing list.
 */
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.SeriesSmith;
using System.Collections.Generic;

namespace Arction.Wpf.SemibindableCharting.Views.ViewSmith
{
	public class PointLineSeriesSmithCollection : ChildObjectCollection<PointLineSeriesSmith>
	{
		public PointLineSeriesSmithCollection()
		{
		}

		public PointLineSeriesSmithCollection(IList<PointLineSeriesSmith> list)
			: base((IEnumerable<PointLineSeriesSmith>)list)
		{
		}
	}
}
