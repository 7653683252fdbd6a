/*
 * Adds an alignment setting and its own defaults to the shared scrollbar base. Every constructor
 * runs Initialize after the base constructor, setting a 100 by 20 size and a 30 symbol angle on
 * the buttons.
 */
using System;
using System.ComponentModel;

using Arction.WinForms.Charting.TypeConverters;


namespace Arction.WinForms.Charting
{
	#region class HorizontalScrollBar : ScrollBarBase.
	/// <summary>
	/// Horizontal scrollbar. Values use unsigned 64-bit integer value range.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Horizontal scrollbar. Values use unsigned 64-bit integer value range.")]
	public class HorizontalScrollBar : ScrollBarBase
	{
		internal HorizontalScrollBarAlignment m_alignment = HorizontalScrollBarAlignment.BelowGraph;

		// Constructor.
		public HorizontalScrollBar(LightningChartUltimate owner): base(owner)
		{
			Initialize();
		}
        /// <summary> Constructor.
        /// </summary>
		public HorizontalScrollBar(): base()
		{
            Initialize();
		}

		internal HorizontalScrollBar(IChartNode owner): base(owner)
		{
            Initialize();
		}

		protected override void Dispose(bool disposing) 
		{
			base.Dispose(disposing);
		}

		private void Initialize()
		{
            // Relies on the base constructor having already created m_buttonOptions and its
            // symbol.
            m_size = new System.Drawing.Size(100, 20);
            m_buttonOptions.m_symbol.m_fAngle = 30;
		}

        /// <summary> Alignment.
        /// </summary>
		[Description("Alignment.")]
		[DefaultValue(HorizontalScrollBarAlignment.BelowGraph)]
		public HorizontalScrollBarAlignment Alignment
		{
			get{return m_alignment;}
			set
			{
				m_alignment = value;
				// Alignment changes notify with flag 512, not with the 0 used by most setters in
				// these files.
				OnPropertyTreeChange(this, this, 512u, "");
			}
		}
	}
	#endregion    
}
