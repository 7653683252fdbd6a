using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Arction.WinForms.Charting;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Bundle of diagnostics for a chart message report. DataGatheringSuccessful is not included in
	/// the text form.
	/// </summary>
	public struct ExceptionInfo
	{
		#region Public methods, constructors and operators/type conversions.

		/// <summary>
		/// Convert content to string for storing into file.
		/// </summary>
		/// <returns>Content as string.</returns>
		public override string ToString()
		{
			//---First append ChartMessageInfo, then SystemInfo, and then ChartInfo.
			StringBuilder stb = new StringBuilder(ChartMessageInfo.ToString());
			stb.Append(SystemInfo.ToString());
			stb.Append(ChartInfo.ToString());

			return stb.ToString();
		}

		#endregion

		#region Public fields

		/// <summary>
		/// True if successfully gathered all information.
		/// </summary>
		public bool DataGatheringSuccessful;

		///<summary>
		/// Chart message information structure.
		///</summary> 
		public ChartMessageInfo ChartMessageInfo;

		/// <summary>
		/// System information structure.
		/// </summary>
		public SystemInfo SystemInfo;

		/// <summary>
		/// Chart information structure.
		/// </summary>
		public ChartInfo ChartInfo;


		#endregion
	}
}
