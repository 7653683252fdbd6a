namespace Arction.Wpf.Charting.Views.ViewRound
{
	#region EventArgs Classes

	/// <summary>
	/// EventArgs used with BeforeSeriesTitleMouseMoved event.
	/// </summary>
	public class SeriesTitleMouseMovedEventArgs : ChartEventArgs
	{
		/// <summary>
		/// The item under the mouse when the series title event is raised.
		/// </summary>
		public MouseMoveItem Series;
	}

	/// <summary>
	/// Base class for events that are fired by view events prior to finalizing action.
	/// </summary>
	/// <typeparam name="T">Type of the <see cref="NewValue"/> and OldValue.</typeparam>
	public class BeforePropChangeEventArgs<T> : ChartEventArgs
	{
		/// <summary>
		/// Setting Cancel to true asks that the pending change is not applied. OldValue and
		/// NewValue hold the value before the change and the proposed value.
		/// </summary>
		public bool Cancel;
		public T OldValue;
		public T NewValue;

		/// <summary>
		/// Internal constructor: only the library creates these arguments.
		/// </summary>
		internal BeforePropChangeEventArgs()
		{
		}
	}

	/// <summary>
	/// EventArgs used with BeforePanned and BeforePanning events.
	/// </summary>
	public class BeforePanningRoundEventArgs : BeforePropChangeEventArgs<PointUnitCircle>
	{
	}

	/// <summary>
	/// EventArgs used with BeforeZoomed and BeforeZooming events.
	/// </summary>
	public class BeforeZoomingRoundEventArgs : BeforePropChangeEventArgs<float>
	{
	}

	/// <summary>
	/// Base class for events that are fired when actions have been performed.
	/// </summary>
	/// <typeparam name="T">Type of the <see cref="NewValue"/> and OldValue.</typeparam>
	public class AfterPropChangeEventArgs<T> : ChartEventArgs
	{
		/// <summary>
		/// Setting CancelRendering to true asks that the redraw after the completed change is
		/// skipped.
		/// </summary>
		public bool CancelRendering;
		public T OldValue;
		public T NewValue;

		internal AfterPropChangeEventArgs()
		{
		}
	}

	/// <summary>
	/// EventArgs used with Zoomed event.
	/// </summary>
	public class ZoomedRoundEventArgs : AfterPropChangeEventArgs<float>
	{
	}

	/// <summary>
	/// EventArgs used with Panned event.
	/// </summary>
	public class PannedRoundEventArgs : AfterPropChangeEventArgs<PointUnitCircle>
	{
	}
	#endregion EventArgs classes
}
