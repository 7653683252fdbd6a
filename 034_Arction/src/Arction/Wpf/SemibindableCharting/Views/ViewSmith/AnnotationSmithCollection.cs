/*
 * Typed collection of AnnotationSmith objects on ChildObjectCollection; the second constructor
 * fills it from an existing list.
 */
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Annotations;
using System.Collections.Generic;

namespace Arction.Wpf.SemibindableCharting.Views.ViewSmith
{
	public class AnnotationSmithCollection : ChildObjectCollection<AnnotationSmith>
	{
		public AnnotationSmithCollection()
		{
		}

		public AnnotationSmithCollection(IList<AnnotationSmith> list)
			: base((IEnumerable<AnnotationSmith>)list)
		{
		}
	}
}
