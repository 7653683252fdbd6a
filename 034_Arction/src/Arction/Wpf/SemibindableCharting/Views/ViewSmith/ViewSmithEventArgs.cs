/*
 * Smith-view panning arguments that reuse the round view's before/after types with PointSmith
 * values.
 */
using Arction.Wpf.SemibindableCharting.Views.ViewRound;


namespace Arction.Wpf.SemibindableCharting.Views.ViewSmith
{
	#region Property arguments


	// Panning argument types.
	public class BeforePanningSmithEventArgs : BeforePropChangeEventArgs<PointSmith>
	{
	}
	public class PannedSmithEventArgs : AfterPropChangeEventArgs<PointSmith>
	{
	}
	#endregion
}
