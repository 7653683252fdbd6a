/*
 * Map title whose constructors run the virtual Construct, so the base creates the font and shadow
 * and this override then switches the shadow to the high-contrast style.
 */
using System;
using System.ComponentModel;

using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate.Maps
{
	#region MapItemTitle

	/// <summary>
	/// City title.
	/// </summary>
	[Description("City title.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	public class MapItemTitle : TitleBase
	{
		#region Construction

		public MapItemTitle()
			: base()
		{
			Construct();
		}

		public MapItemTitle(IChartNode owner)
			: base(owner)
		{
			Construct();
		}

		#endregion Construction

		#region Public properties

		[Browsable(false)]
		[Description("Title text.")]
		public new string Text
		{
			get
			{
				return m_strTitleText;
			}
			// Goes through the base setter so the base's cache reset and change notification still
			// run.
			set
			{
				base.Text = value;
			}
		}

		#endregion

		protected override void Construct()
		{
			base.Construct();
			// Safe to set here because base.Construct has just created the shadow.
			m_shadow.m_style = TextShadowStyle.HighContrast;
		}
	}

	#endregion MapItemTitle
}
