/*
 * Declares typed collections for a polar chart view: a generic base limited to Freezable item
 * types, and three concrete collections for point-line series, area series and annotations. Each
 * forwards its empty and list-taking constructors unchanged to ChildObjectCollection.
 */
using System.Collections.Generic;
using System.Windows;

using Arction.Wpf.BindableCharting.SeriesPolar;
using Arction.Wpf.BindableCharting.Annotations;

namespace Arction.Wpf.BindableCharting.Views.ViewPolar
{
	public class PolarCollectionBase<T> : ChildObjectCollection<T> where T : System.Windows.Freezable
	{
		public PolarCollectionBase()
			: base()
		{
		}
		/// <summary>
		/// The given list goes straight to the ChildObjectCollection constructor, and nothing here
		/// checks it for null or duplicates.
		/// </summary>
		public PolarCollectionBase(IList<T> list)
			: base(list)
		{
		}
	}

	/// <summary>
	/// Fixes the generic base to a single item type, and the area and annotation collections below
	/// repeat the same pattern.
	/// </summary>
	public class PointLineSeriesPolarCollection : PolarCollectionBase<PointLineSeriesPolar>
	{
		public PointLineSeriesPolarCollection()
			: base()
		{
		}
		public PointLineSeriesPolarCollection(IList<PointLineSeriesPolar> list)
			: base(list)
		{
		}
	}
	public class AreaSeriesPolarCollection : PolarCollectionBase<AreaSeriesPolar>
	{
		public AreaSeriesPolarCollection()
			: base()
		{
		}
		public AreaSeriesPolarCollection(IList<AreaSeriesPolar> list)
			: base(list)
		{
		}
	}
	public class AnnotationPolarCollection : PolarCollectionBase<AnnotationPolar>
	{
		public AnnotationPolarCollection()
			: base()
		{
		}
		public AnnotationPolarCollection(IList<AnnotationPolar> list)
			: base(list)
		{
		}
	}
}
