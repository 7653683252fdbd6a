using System;
using System.ComponentModel;
using System.Runtime;
using System.Security;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Automation;
using System.Windows.Automation.Peers;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Horizontal scrollbar.
	/// Values use unsigned 64-bit integer value range.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	[Description("Horizontal scrollbar. Values use unsigned 64-bit integer value range.")]
	public class HorizontalScrollBar : ScrollBarBase
	{
		/// <summary>
		/// Starts below the graph, matching the DefaultValue attribute on Alignment.
		/// </summary>
		internal HorizontalScrollBarAlignment m_alignment = HorizontalScrollBarAlignment.BelowGraph;

#region Construction and disposing.
		
		/// <summary>
		/// Specialized Constructor.
		/// </summary>
		/// <param name="owner"> 
		/// Chart owner
		/// Chart can be null in some occasions.
		/// 
		/// </param>
		public HorizontalScrollBar(LightningChart owner) : base (owner)
		{
			// Every constructor path runs the same defaults, so a bar built with or without an
			// owner starts identical.
			InitializeDefaults();
		}
		public HorizontalScrollBar()
		{
			InitializeDefaults();
		}
		internal HorizontalScrollBar(IChartNode parent) : base(parent)
		{
			InitializeDefaults();
		}

		
		/// <summary>
		/// Releases resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		private void InitializeDefaults()
		{
			// Default size is 100 by 20, wider than tall to suit a horizontal bar.
			m_size = new System.Drawing.Size(100, 20);
			// Button symbols are drawn at a 30 degree angle by default.
			m_buttonOptions.m_symbol.m_fAngle = 30;
		}

#endregion

		/// <summary>
		/// Alignment.
		/// </summary>
		[DefaultValue(HorizontalScrollBarAlignment.BelowGraph)]
		[Description("Alignment.")]
		public HorizontalScrollBarAlignment Alignment
		{
			get
			{
				return m_alignment;
			}
			set
			{
				m_alignment = value;
				// The new alignment is stored before the chart is notified, so any layout
				// triggered by the change reads the updated value.
				SDC(this, this, 512u, "");
			}
		}
	}
}
