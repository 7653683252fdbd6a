using System;

namespace Arction.WinForms.Charting
{
	#region TYPE ChartEventArgs
	/// <summary>Base class for chart event arguments</summary>
	public class ChartEventArgs : EventArgs
	{
	}
	#endregion // END TYPE ChartEventArgs
}
