using System;
using System.Drawing;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting;

namespace Arction.WinForms.Charting.Titles
{
	// AxisXTitle as 004 holds it (Arction/LightningChartUltimate/Titles/BorderedFilledTitle.cs, a file that also holds classes this assembly has in newer versions).
	/// <summary>
	/// X-axis title.
	/// </summary>
	[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	[Serializable()]
	[Description("X-axis title.")]
	public class AxisXTitle : AxisTitle
	{

		/// <summary>
		/// The X- and Y-title alignments use separate enum types, and both default to Center.
		/// </summary>
		internal XAxisTitleAlignmentVertical m_enumVertAlign = XAxisTitleAlignmentVertical.Center;
		internal XAxisTitleAlignmentHorizontal m_enumHorizAlign = XAxisTitleAlignmentHorizontal.Center;

		/// <summary>The measured text length plus the space kept for it (negative: to be measured; 004's axis
		/// layout), the space itself, and the extra offset of the title from the axis.</summary>
		[NonSerialized]
		internal float m_fTitleTextLength = -1f;
		[NonSerialized]
		internal float m_fTitleSpaceMagicConstantForAxisPlacement;
		[NonSerialized]
		internal int PCB;

		/// <summary>Forgets the measured sizes.</summary>
		internal override void QEC()
		{
			base.QEC();
			m_fTitleTextLength = -1f;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public AxisXTitle() : base()
		{

		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner.</param> 
		public AxisXTitle(IChartNode owner)
			: base(owner)
		{

		}

		/// <summary>
		/// Vertical alignment.
		/// </summary>
		[DefaultValue(XAxisTitleAlignmentVertical.Center)]
		[Description("Vertical alignment.")]
		public XAxisTitleAlignmentVertical VerticalAlign
		{
			get
			{
				return m_enumVertAlign;
			}
			set
			{

				m_enumVertAlign = value;
				ChildPropertyChanged(this,this);

			}
		}

		/// <summary>
		/// Horizontal alignment.
		/// </summary>
		[DefaultValue(XAxisTitleAlignmentHorizontal.Center)]
		[Description("Horizontal alignment.")]
		public XAxisTitleAlignmentHorizontal HorizontalAlign
		{
			get
			{
				return m_enumHorizAlign;
			}
			set
			{

				m_enumHorizAlign = value;
				ChildPropertyChanged(this,this);

			}
		}


	}
}
