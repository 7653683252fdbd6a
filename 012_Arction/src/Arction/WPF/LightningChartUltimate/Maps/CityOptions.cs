/*
 * Holds a map's city display settings: the city display mode (Off, Major or All), the population
 * at which a city counts as major, and a list of population categories, each with its own title
 * font and point marker. Each dependency property's change callback copies the new value into an
 * internal field and skips the update when the field already matches. After a real change it calls
 * ChangedProperty, which notifies the parent chain and asks the chart to redraw. InitVariables
 * builds six default categories and then pushes the fields into the dependency properties. Both
 * constructors call it, and SetSubNodeOwners calls it again when the list is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Xml.Serialization;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using FontStyle = System.Drawing.FontStyle;

namespace Arction.WPF.LightningChartUltimate.Maps
{
	/// <summary>
	/// CityOptions.
	/// </summary>
	[Serializable()]
	[Description("CityOptions.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class CityOptions : ChartNode
	{
		#region Variables


		/// <summary>
		/// Mirrors PopulationCategories; the callback compares against this field by reference.
		/// </summary>
		internal List<PopulationCategory> m_listPopulationCategories;
		internal CityType m_cityType;
		/// <summary>
		/// Starts equal to the property's registered default of 1000000, so pushing it in
		/// InitVariables makes no change.
		/// </summary>
		internal uint m_uiMajorCityPopulation = 1000000;

		#region Cities

		/// <summary>
		/// Cities type.
		/// </summary>
		[Description("Cities type.")]
		public enum CityType
		{
			/// <summary>
			/// Don't show cities on map.
			/// </summary>
			Off,
			/// <summary>
			/// Show major cities on map.
			/// </summary>
			Major,
			/// <summary>
			/// Show all cities on map.
			/// </summary>
			All,
		}
		#endregion

		#endregion

		#region Dependency properties

		#region PopulationCategories

		/// <summary>
		/// Gets or sets population categories.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets population categories. This is a dependency property.")]
		public List<PopulationCategory> PopulationCategories
		{
			get { return (List<PopulationCategory>)GetValue(PopulationCategoriesProperty); }
			set { SetValue(PopulationCategoriesProperty, value); }
		}

		/// <summary>
		/// Identifies the PopulationCategories dependency property.
		/// </summary>
		public static readonly DependencyProperty PopulationCategoriesProperty = DependencyProperty.Register("PopulationCategories", typeof(List<PopulationCategory>), typeof(CityOptions),
			new PropertyMetadata(null, new PropertyChangedCallback(PopulationCategoriesChanged)));

		/// <summary>
		/// A null list is accepted and stored. For a new list, each category is re-owned by this
		/// node so that its own notifications route here. This callback passes flag 0, while the
		/// other two pass 16384.
		/// </summary>
		internal static void PopulationCategoriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CityOptions co = (CityOptions)d;
			List<PopulationCategory> cats = (List<PopulationCategory>)e.NewValue;

			// During InitVariables the field is assigned before SetCurrentValue, so this check
			// returns early and no change is reported while defaults are built.
			if (co.m_listPopulationCategories == cats) return;

			co.m_listPopulationCategories = cats;
			if (co.m_listPopulationCategories != null)
				foreach (PopulationCategory cat in co.m_listPopulationCategories)
                    cat.SetSubNodeOwners(co);

            co.ChangedProperty(0);
		}
		#endregion

		/// <summary>
		/// Gets or sets major city population.
		/// City is considered major if its population is same or exceeds this value.
		/// This is a dependency property.
		/// </summary>
		[Description("Gets or sets major city population. City is considered major if its population is same or exceeds this value. This is a dependency property.")]
		[DefaultValue(1000000u)]
		public uint MajorCityPopulation
		{
			get { return (uint)GetValue(MajorCityPopulationProperty); }
			set { SetValue(MajorCityPopulationProperty, value); }
		}

		/// <summary>
		/// Identifies the MajorCityPopulation dependency property.
		/// </summary>
		public static readonly DependencyProperty MajorCityPopulationProperty = DependencyProperty.Register("MajorCityPopulation", typeof(uint), typeof(CityOptions),
			new PropertyMetadata(1000000u, new PropertyChangedCallback(MajorCityPopulationChanged)));

		internal static void MajorCityPopulationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CityOptions co = (CityOptions)d;
			uint pop = (uint)e.NewValue;
			// Equal values return early, so setting the same threshold again causes no
			// notification or redraw.
			if (co.m_uiMajorCityPopulation == pop) return;

			co.m_uiMajorCityPopulation = pop;
			co.ChangedProperty(16384u);
		}


		/// <summary>
		/// Gets or sets show cities.
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(CityType.Off)]
		[Description("Gets or sets show cities. This is a dependency property.")]
		public CityType ShowCities
		{
			get { return (CityType)GetValue(ShowCitiesProperty); }
			set { SetValue(ShowCitiesProperty, value); }
		}

		/// <summary>
		/// Identifies the ShowCities dependency property.
		/// </summary>
		public static readonly DependencyProperty ShowCitiesProperty = DependencyProperty.Register("ShowCities", typeof(CityType), typeof(CityOptions),
			new PropertyMetadata(CityType.Off, new PropertyChangedCallback(ShowCitiesChanged)));

		internal static void ShowCitiesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CityOptions co = (CityOptions)d;
			CityType show = (CityType)e.NewValue;
			// The field starts at the enum's first member, Off, matching the registered default,
			// so the initial push in InitVariables returns here.
			if (co.m_cityType == show) return;

			co.m_cityType = show;
			co.ChangedProperty(16384u);
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Constructor for a CityOptions instance.
		/// </summary>
		public CityOptions()
		{
			InitVariables();
		}

		/// <summary>
		/// Constructor for a CityOptions instance.
		/// </summary>
		public CityOptions(Map mapData)
			: base(mapData)
		{
			InitVariables();
		}
		#endregion

		#region Destructor

		/// <summary>
		/// Disposes each category's title font and nulls the reference, skipping null categories,
		/// titles and fonts, then empties the list.
		/// </summary>
		~CityOptions()
		{
			//dispose graphics objects
			if (m_listPopulationCategories != null && 0 < m_listPopulationCategories.Count)
			{
				foreach (PopulationCategory cat in m_listPopulationCategories)
					if (cat != null && cat.m_cityTitle != null && cat.m_cityTitle.m_font != null)
					{
						cat.m_cityTitle.m_font.Dispose();
						cat.m_cityTitle.m_font = null;
					}
				m_listPopulationCategories.Clear();
			}
		}
		#endregion

		/// <summary>
		/// Freezable cloning creates instances through this method; the new object's constructor
		/// runs InitVariables, so it starts with the six default categories.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new CityOptions();
		}

		/// <summary>
		/// With no parent chart the new value stays only in the field. Otherwise the chart's update
		/// counter is raised while ChildPropertyChanged runs. After it is lowered again, the chart
		/// is invalidated only if no other update is still holding the counter above zero.
		/// </summary>
		internal void ChangedProperty(uint flags)
		{
			LightningChartUltimate chart = ChartNode.GetParentChart(this);
			if (chart != null)
			{
				lock (chart.m_updateLock)
					chart.m_iUpdateCounter++;

				ChildPropertyChanged(this, this, flags, "");

				lock (chart.m_updateLock)
					chart.m_iUpdateCounter--;

				if (chart.m_iUpdateCounter == 0)
					chart.InvalidateVisual();
			}
		}

		/// <summary>
		/// Builds categories from parallel arrays indexed by i, so all three arrays must have
		/// counts entries. For i = 3, the category has threshold 500000, a bold 10-point sans-serif
		/// title and a 7×7 lime rectangle marker. Title size and marker size grow with the
		/// threshold.
		/// </summary>
		internal void InitVariables()
		{
			int counts = 6;
			m_listPopulationCategories = new List<PopulationCategory>(counts);

            WPFFont[] m_fonts = new WPFFont[]{
                new WPFFont(FontFamily.GenericSansSerif, 8, FontStyle.Bold),
                new WPFFont(FontFamily.GenericSansSerif, 8, FontStyle.Bold),
                new WPFFont(FontFamily.GenericSansSerif, 9, FontStyle.Bold),
                new WPFFont(FontFamily.GenericSansSerif, 10, FontStyle.Bold),
                new WPFFont(FontFamily.GenericSansSerif, 11, FontStyle.Bold),
                new WPFFont(FontFamily.GenericSansSerif, 12, FontStyle.Bold),
            };

			PointShapeStyle[] m_pointStyles = new PointShapeStyle[]{
				new PointShapeStyle(this, Shape.Rectangle, Color.FromArgb(200,Color.White), Color.Black,Color.Black, Color.FromArgb(128,Color.White), 3, 3, 0, 45, GradientFillPoint.Edge),
				new PointShapeStyle(this, Shape.Rectangle, Color.FromArgb(200,Color.Cyan), Color.Black, Color.Black, Color.FromArgb(128,Color.White), 5, 5, 0, 45, GradientFillPoint.Edge),
				new PointShapeStyle(this, Shape.Rectangle, Color.FromArgb(200,Color.Green), Color.Black, Color.Green, Color.FromArgb(128,Color.White), 5, 5, 0, 45, GradientFillPoint.Edge),
				new PointShapeStyle(this, Shape.Rectangle, Color.FromArgb(200,Color.Lime), Color.Black, Color.Blue, Color.FromArgb(128,Color.White), 7, 7, 0, 0, GradientFillPoint.Edge),
				new PointShapeStyle(this, Shape.Rectangle, Color.FromArgb(200,Color.SkyBlue), Color.Black, Color.Orange, Color.FromArgb(128,Color.White), 9, 9, 0, 0, GradientFillPoint.Edge),
				new PointShapeStyle(this, Shape.Rectangle, Color.FromArgb(200,Color.Red), Color.Black, Color.Red, Color.FromArgb(128,Color.White), 11, 11, 0, 0, GradientFillPoint.Edge),
			};

			uint[] populations = new uint[] { 0, 10000, 100000, 500000, 1000000, 10000000 };

			PopulationCategory cat;

			for (int i = 0; i < counts; i++)
			{
				cat = new PopulationCategory(this, populations[i]);
				cat.m_cityTitle.m_font = m_fonts[i];
				cat.m_pointStyle = m_pointStyles[i];
			    // Makes the category the point style's owner, so the style's changes are reported
			    // through the category.
			    cat.m_pointStyle.SetSubNodeOwners(cat);

				// SetCurrentValue sets the effective value without replacing a binding or local
				// value, keeping the properties on the same objects the fields hold.
				cat.m_cityTitle.SetCurrentValue(Titles.TitleBase.FontProperty, cat.m_cityTitle.m_font);
				cat.SetCurrentValue(PopulationCategory.PointStyleProperty, cat.m_pointStyle);

				m_listPopulationCategories.Add(cat);
			}

			// Runs after the list is filled, so the property exposes the complete set of six
			// categories.
			SetCurrentValue(PopulationCategoriesProperty, m_listPopulationCategories);
			SetCurrentValue(MajorCityPopulationProperty, m_uiMajorCityPopulation);
			SetCurrentValue(ShowCitiesProperty, m_cityType);
		}

		#region Private

		#region ToString

		/// <summary>
		/// Converts the value of this instance to string.
		/// </summary>
		/// <returns>The string representation of the value of this instance.</returns>
		public override string ToString()
		{
			return "";
		}
		#endregion
		#endregion

		#region Internal

		/// <summary>
		/// Combines the base result with each category's result, so the method returns true if any
		/// node in the tree changed owner. Categories get this node as owner rather than ownerNode,
		/// which keeps them attached beneath it.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool changed = base.SetSubNodeOwners(ownerNode);
			if (m_listPopulationCategories == null) InitVariables();
			for (int i = 0; i < m_listPopulationCategories.Count; i++)
				changed |= m_listPopulationCategories[i].SetSubNodeOwners(this);
			return changed;
		}

		#endregion
	}
}
