/*
 * Event argument types for the round view. One carries the series item under the mouse at a series
 * title. Generic before/after pairs hold an old and new value, used with a float for zoom and a
 * PointUnitCircle for pan.
 */
using Arction.Wpf.SemibindableCharting.Events;


namespace Arction.Wpf.SemibindableCharting.Views.ViewRound
{
	#region class SeriesTitleMouseMovedEventArgs
	public class SeriesTitleMouseMovedEventArgs : ChartEventArgs
	{
		/// <summary>
		/// The series.
		/// </summary>
		public MouseMoveItem Series;

		public SeriesTitleMouseMovedEventArgs()
		{
		}
	}
	#endregion


	#region Property arguments


	// Property changes.
	public class BeforePropChangeEventArgs<T> : ChartEventArgs
	{
		public bool Cancel;
		public T	OldValue;
		public T	NewValue;
		/// <summary>
		/// Internal, so outside code cannot build these directly; the derived zoom and pan types
		/// reach it through their implicit constructors.
		/// </summary>
		internal BeforePropChangeEventArgs()
		{
		}
	}

	// Zooming argument types.
	public class BeforeZoomingRoundEventArgs : BeforePropChangeEventArgs<float>
	{
	}
	public class ZoomedRoundEventArgs : AfterPropChangeEventArgs<float>
	{
	}

	// Panning argument types.
	public class BeforePanningRoundEventArgs : BeforePropChangeEventArgs<PointUnitCircle>
	{
	}
	public class PannedRoundEventArgs : AfterPropChangeEventArgs<PointUnitCircle>
	{
	}

	public class AfterPropChangeEventArgs<T> : ChartEventArgs
	{
		public bool	CancelRendering;
		public T	OldValue;
		public T	NewValue;
		internal AfterPropChangeEventArgs()
		{
		}
	}
	#endregion
}
