#region Using

using Arction.Wpf.Charting.Views.ViewRound;

#endregion

namespace Arction.Wpf.Charting.Views.ViewSmith
{
	/// <summary>
	/// EventArgs used with BeforePanned and BeforePanning events.
	/// </summary>
	public class BeforePanningSmithEventArgs : BeforePropChangeEventArgs<PointSmith>
	{
	}

	/// <summary>
	/// EventArgs used with AfterPanned and AfterPanning events.
	/// </summary>
	public class PannedSmithEventArgs : AfterPropChangeEventArgs<PointSmith>
	{
	}
}
