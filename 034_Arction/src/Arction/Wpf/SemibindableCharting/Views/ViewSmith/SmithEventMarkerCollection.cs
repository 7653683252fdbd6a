/*
 * Typed collection of SmithEventMarker objects on ChildObjectCollection; the second constructor
 * fills it from an existing list.
 */
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.EventMarkers;
using System.Collections.Generic;

namespace Arction.Wpf.SemibindableCharting.Views.ViewSmith
{
	public class SmithEventMarkerCollection : ChildObjectCollection<SmithEventMarker>
	{
		public SmithEventMarkerCollection()
		{
		}

		public SmithEventMarkerCollection(IList<SmithEventMarker> list)
			: base((IEnumerable<SmithEventMarker>)list)
		{
		}
	}
}
