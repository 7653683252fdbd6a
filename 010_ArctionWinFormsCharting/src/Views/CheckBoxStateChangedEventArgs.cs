using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection.Emit;
//native imports
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Licensing;
#if NET45
using Arction.RenderingEngine11;
#else
using Arction.RenderingEngine9;
#endif

#region Using Directives

using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.TypeConverters;

#endregion

namespace Arction.WinForms.Charting.Views
{
	/// <summary>
	/// Holds information about the Check Box change state event.
	/// </summary>
	public class CheckBoxStateChangedEventArgs : ChartEventArgs
	{
		/// <summary>
		/// The current state of the check box that is being checked.
		/// </summary>
		public bool IsChecked;

		/// <summary>
		/// The legend box series (item) whichs check box is being checked.
		/// </summary>
		public MouseItemBase Series;
		#region Constructors (1)

		/// <summary>
		/// Default constructor.
		/// </summary>
		public CheckBoxStateChangedEventArgs()
			: base()
		{
		}

		#endregion Constructors
	}
}
