/*
 * Groups a point style and a label style with a minimum population, as a child node of
 * CityOptions. Construct gives every instance a default point style and a black 10-point sans
 * serif title. Setters go through helpers that re-own the given style or replace null with a new
 * default, then report the change. SetSubNodeOwners recovers the CityOptions reference from the
 * owner, which matters because m_cityOptions is not serialized.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting.Maps
{
	/// <summary>
	/// PopulationCategory.
	/// </summary>
	[Description("PopulationCategory.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	public class PopulationCategory : ChartNode
	{
		#region Variables

		internal MapItemTitle m_cityTitle;
		internal PointShapeStyle m_pointStyle;
		[NonSerialized]
		internal CityOptions m_cityOptions;
		/// <summary>
		/// Defaults to 0; the three-argument constructor sets it before Construct runs.
		/// </summary>
		internal uint m_uiMinPopulation = 0;

		#endregion

		#region Public properties

		/// <summary>
		/// Text style.
		/// </summary>
		[Description("Text style.")]
		public MapItemTitle LabelStyle
		{
			get
			{
				return m_cityTitle;
			}
			set
			{
				SetCityTitle(value);
				ChildPropertyChanged(this, this, 16384u, "");
			}
		}

		/// <summary>
		/// Point draw style.
		/// </summary>
		[Description("Point draw style.")]
		public PointShapeStyle PointStyle
		{
			get
			{
				return m_pointStyle;
			}
			set
			{
				SetPointStyle(value);
				ChildPropertyChanged(this, this, 16384u, "");
			}
		}

		/// <summary>
		/// Minimum population.
		/// </summary>
		[DefaultValue((uint)0)]
		[Description("Minimum population.")]
		public uint MinPopulation
		{
			get
			{
				return m_uiMinPopulation;
			}
			set
			{
				m_uiMinPopulation = value;
				ChildPropertyChanged(this, this, 16384u, "");
			}
		}
		#endregion

		#region Construction

		/// <summary>
		/// 'Default' constructor.
		/// </summary>
		public PopulationCategory()
		{
			// m_cityOptions stays null here until SetSubNodeOwners runs with a CityOptions owner.
			Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner city options</param>
		public PopulationCategory(CityOptions owner)
			: base(owner)
		{
			m_cityOptions = owner;
			Construct();
		}

		public PopulationCategory(CityOptions owner, uint uiMinPopulation)
			: base(owner)
		{
			m_cityOptions = owner;
			m_uiMinPopulation = uiMinPopulation;
			Construct();
		}

		#region Helper methods

		/// <summary>
		/// Null is replaced by a new default title, so LabelStyle is not left null by assignment.
		/// </summary>
		private void SetCityTitle(MapItemTitle value)
		{
			m_cityTitle = value;

			if (m_cityTitle != null)
				m_cityTitle.SetSubNodeOwners(this);
			else
				CreateCityTitle();
		}

		private void SetPointStyle(PointShapeStyle value)
		{
			m_pointStyle = value;

			if (m_pointStyle != null)
				m_pointStyle.SetSubNodeOwners(this);
			else
				CreatePointStyle();
		}
		#endregion Helper methods
		#endregion Construction

		private void Construct()
		{
			CreatePointStyle();
			CreateCityTitle();
		}

		private void CreatePointStyle()
		{
			m_pointStyle = new PointShapeStyle(this);
		}

		/// <summary>
		/// Overrides the title's default 12-point font with a 10-point one and sets its color to
		/// black.
		/// </summary>
		private void CreateCityTitle()
		{
			m_cityTitle = new MapItemTitle(this);
			m_cityTitle.m_font = new Font(FontFamily.GenericSansSerif, 10);
			m_cityTitle.m_color = Color.Black;
		}

		#region ChartNode

		/// <summary>
		/// Resets m_cityOptions from m_owner, giving null when the owner is not a CityOptions, then
		/// re-owns both styles to this category; returns true if any step reported a change.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bChanged = base.SetSubNodeOwners(ownerNode);

			m_cityOptions = m_owner as CityOptions;

			bChanged |= m_pointStyle.SetSubNodeOwners(this);
			bChanged |= m_cityTitle.SetSubNodeOwners(this);

			return bChanged;
		}
		#endregion

		public override string ToString()
		{
			return "";
		}
	}
}
