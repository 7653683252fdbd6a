using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;
using Arction.WinForms.Charting;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Details of one chart message. All fields are public and are filled by whoever raises the
	/// message.
	/// </summary>
	public struct ChartMessageInfo
	{
		#region Public methods, constructors and operators/type conversions.

		/// <summary>
		/// Convert content to string for storing into file.
		/// </summary>
		/// <returns>Content as string.</returns>
		public override string ToString()
		{
			// The heading is preceded by a new line so that this section starts on its own line
			// when the sections are appended together.
			return ChartTools.KB(Environment.NewLine + A.HM.C(32975), this);
		}

		#endregion

		#region Public fields

		///<summary>
		/// Severity of message. 
		///</summary> 
		public MessageSeverity MessageSeverity;

		///<summary>
		/// Cause of engine init warning.
		///</summary> 
		public MessageType MessageType;

		///<summary>
		/// Extra details about cause of the message.
		///</summary> 
		public string Details;

		///<summary>
		///Time when the warning was encountered.
		///</summary> 
		public DateTime TimeStamp;

		///<summary>
		///Chart the message is related to.
		///</summary> 
		public LightningChartUltimate Chart;

		///<summary>
		/// Source of the message.
		///</summary> 
		public object Source;

		///<summary>
		/// Description of the message.
		///</summary> 
		public string Description;

		///<summary>
		/// Stack trace related to the message.
		///</summary> 
		public string StackTrace;

		///<summary>
		/// Internal exception related to the message.
		///</summary> 
		public Exception InternalError;


		#endregion
	}
}
