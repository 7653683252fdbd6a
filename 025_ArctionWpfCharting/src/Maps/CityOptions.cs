/*
 * Holds the city display settings for a map: which cities to show, the population at which a city
 * counts as major, and a list of population categories, each with its own title font and point
 * style. Both constructors fill the list with six default categories. The list setter disposes and
 * empties the old categories before taking the new list, and it re-parents each new category to
 * this node. The property setters report each change through SetModified. Validate merges the
 * results from all categories. The static CreateDefaultPopulationCategories builds a matching list
 * that has no parent, for callers to assign.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Arction.Wpf.Charting.Properties;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Maps
{
    /// <summary>
    /// CityOptions.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("CityOptions.")]
    public class CityOptions : ChartNode
    {
        #region public enums
        /// <summary>
        /// Values for ShowCities, stored in m_cityType; new instances start at Off.
        /// </summary>
        [Description("Cities type.")]
        public enum CityType
        {
            Off,
            Major,
            All,
        };
        #endregion


        #region internal variables
        internal CityType m_cityType = CityType.Off;
        /// <summary>
        /// Holds null until a constructor replaces it, and the PopulationCategories setter can set
        /// it back to null, so every reader checks for null first.
        /// </summary>
        internal List<PopulationCategory> m_listPopulationCategories = null;
        /// <summary>
        /// Matches the DefaultValue attribute on MajorCityPopulation, so designers and serializers
        /// treat an untouched instance as holding its default.
        /// </summary>
        internal uint m_uiMajorCityPopulation = 1000000;
        #endregion

        #region private methods
        /// <summary>
        /// Clears and disposes last category list before a new list is set.
        /// </summary>
        private void SetPopulationCategories(List<PopulationCategory> popCats)
        {
            // Disposes the current categories and empties the current list object, so any code
            // still holding that list sees it empty; the same list given again is kept as it is.
            if (!ReferenceEquals(popCats, m_listPopulationCategories))
                ClearPopulationCategories();

            // Keeps the caller's list object itself, not a copy, so later Add or Remove calls on
            // that list change the categories here without any SetModified call.
            m_listPopulationCategories = popCats;     

            // A null list is accepted and leaves no categories; otherwise every category is
            // attached to this node as its parent.
            if (m_listPopulationCategories != null)
                foreach (PopulationCategory popCat in m_listPopulationCategories)
                    popCat.SetParentChartNode(this);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Disposes each non-null category and then empties the list in place; the field keeps the
        /// same list object, and a null field makes this a no-op.
        /// </summary>
        private void ClearPopulationCategories()
        {
            if (m_listPopulationCategories != null)
            {
                foreach (PopulationCategory popCat in m_listPopulationCategories)
                    if (popCat != null)
                        popCat.Dispose();

                // Clearing instead of replacing means any outside holder of this list sees it
                // empty too, not left holding disposed categories.
                m_listPopulationCategories.Clear();
            }
        }
        #endregion

        #region protected methods

        /// <summary>
        /// Categories are disposed only on the disposing path; the base Dispose runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_listPopulationCategories != null)
                    ClearPopulationCategories();
            }

            base.Dispose(disposing);
        }       
        #endregion

        public CityOptions()
        {
            RecreateCityOptions();
        }

        /// <summary>
        /// Passes the map to the base node as its parent; the categories are then built the same
        /// way as in the parameterless constructor.
        /// </summary>
        public CityOptions(Map mapData)
            : base(mapData)
        {
            RecreateCityOptions();
        }

        /// <summary>
        /// Rebuilds the six default categories. At construction the field is still null, so the
        /// clear step does nothing then.
        /// </summary>
        private void RecreateCityOptions()
        {
            // The font, style and population arrays below are indexed together by 0..5, so each
            // must hold at least this many entries.
            int defaultCityCount = 6;

            ClearPopulationCategories();

            //Create default initial population categories.
            m_listPopulationCategories = new List<PopulationCategory>(defaultCityCount);

            // Fonts come from the assembly's resources, one per category in ascending index order.
            WpfFont[] cityTitleFonts = { WpfFontHelper.FromFont(Resources.CityOptions_Font0), 
                                     WpfFontHelper.FromFont(Resources.CityOptions_Font1),
                                     WpfFontHelper.FromFont(Resources.CityOptions_Font2), 
                                     WpfFontHelper.FromFont(Resources.CityOptions_Font3), 
                                     WpfFontHelper.FromFont(Resources.CityOptions_Font4), 
                                         WpfFontHelper.FromFont(Resources.CityOptions_Font5) };

            Color white = Colors.White;
            Color cyan = Colors.Cyan;
            Color green = Colors.Green;
            Color lime = Colors.Lime;
            Color skyBlue = Colors.SkyBlue;
            Color red = Colors.Red;

            // Color.FromArgb(200, ...) keeps each named colour's RGB but sets alpha to 200 of 255,
            // so every fill is partly transparent; the alpha-128 white entry is the same in all
            // six styles.
            PointShapeStyle[] pointStyles = { new PointShapeStyle(null, Shape.Rectangle, Color.FromArgb(200, white.R,white.G, white.B), Colors.Black, Colors.Black, Color.FromArgb(128, white.R,white.G, white.B), 3, 3, 0, 45, 1, GradientFillPoint.Edge, Direction.None, null),
                                              new PointShapeStyle(null, Shape.Rectangle, Color.FromArgb(200, cyan.R,cyan.G, cyan.B), Colors.Black, Colors.Black, Color.FromArgb(128, white.R,white.G, white.B), 5, 5, 0, 45, 1, GradientFillPoint.Edge, Direction.None, null),
                                              new PointShapeStyle(null, Shape.Rectangle, Color.FromArgb(200, green.R, green.G, green.B), Colors.Black, Colors.Green, Color.FromArgb(128, white.R, white.G, white.B), 5, 5, 0, 45, 1, GradientFillPoint.Edge, Direction.None, null),
                                              new PointShapeStyle(null, Shape.Rectangle, Color.FromArgb(200, lime.R,lime.G, lime.B), Colors.Black, Colors.Blue, Color.FromArgb(128, white.R,white.G, white.B), 7, 7, 0, 0, 1, GradientFillPoint.Edge, Direction.None, null),
                                              new PointShapeStyle(null, Shape.Rectangle, Color.FromArgb(200, red.R,red.G, red.B), Colors.Black, Colors.Orange, Color.FromArgb(128, white.R,white.G, white.B), 9, 9, 0, 0, 1, GradientFillPoint.Edge, Direction.None, null),
                                              new PointShapeStyle(null, Shape.Rectangle, Color.FromArgb(200, skyBlue.R,skyBlue.G, skyBlue.B), Colors.Black, Colors.Red, Color.FromArgb(128, white.R,white.G, white.B), 11, 11, 0, 0, 1, GradientFillPoint.Edge, Direction.None, null) };

            // Category thresholds in ascending order, for example index 4 gives 1000000, the same
            // value as the default major-city population.
            uint[] populationLevels = { 0, 10000, 100000, 500000, 1000000, 10000000 };

            for (int index = 0; index < defaultCityCount; index++)
            {
                // The category is created with this node as its parent and comes with its own font
                // and point style, which are replaced just below.
                PopulationCategory popCat = new PopulationCategory(this, populationLevels[index]);

                // The font the category created for itself is disposed before being overwritten,
                // so it is not left undisposed.
                if (popCat.m_cityTitle.m_font != null)
                    popCat.m_cityTitle.m_font.Dispose();

                popCat.m_cityTitle.m_font = cityTitleFonts[index];

                // Likewise, the category's own point style is disposed before the shared default
                // replaces it.
                if (popCat.m_pointStyle != null)
                    popCat.m_pointStyle.Dispose();

                popCat.m_pointStyle = pointStyles[index];

                // The style's parent is the category, not this CityOptions.
                popCat.m_pointStyle.SetParentChartNode(popCat);
                m_listPopulationCategories.Add(popCat);
            }
        }

        public override string ToString()
        {
            return "";
        }


        #region internal methods

        /// <summary>
        /// Runs the base check first and then each category's Validate with this node. Because |=
        /// is used instead of ||, every category is validated even after an earlier one reports a
        /// change. The result is true if any of them modified something, and a null list counts as
        /// zero categories.
        /// </summary>
        internal override bool Validate(VerifyLogic verifyLogic)
        {
            bool modified = base.Validate(verifyLogic);

            int popCount = (m_listPopulationCategories != null ? m_listPopulationCategories.Count : 0);

            for (int i = 0; i < popCount; i++)
                modified |= m_listPopulationCategories[i].Validate(this);

            return modified;
        }

        /// <summary>
        /// Create default population categories.
        /// </summary>
        public static List<PopulationCategory> CreateDefaultPopulationCategories()
        {
            // Builds the same six thresholds and point styles as RecreateCityOptions, but with new
            // bold GenericSansSerif fonts sized 8, 8, 9, 10, 11 and 12 rather than resource fonts.
            int defaultCityCount = 6;
            List<PopulationCategory> list = new List<PopulationCategory>(defaultCityCount);

            WpfFont[] cityTitleFonts = { new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Bold ),
                                     new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Bold),
                                     new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 9, System.Drawing.FontStyle.Bold),
                                     new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Bold),
                                     new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 11, System.Drawing.FontStyle.Bold),
                                     new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 12, System.Drawing.FontStyle.Bold ) };

            Color white = Colors.White;
            Color cyan = Colors.Cyan;
            Color green = Colors.Green;
            Color lime = Colors.Lime;
            Color skyBlue = Colors.SkyBlue;
            Color red = Colors.Red;

            PointShapeStyle[] pointStyles = { new PointShapeStyle(null, Shape.Rectangle, Color.FromArgb(200, white.R,white.G, white.B), Colors.Black, Colors.Black, Color.FromArgb(128, white.R,white.G, white.B), 3, 3, 0, 45, 1, GradientFillPoint.Edge, Direction.None, null),
                                              new PointShapeStyle(null, Shape.Rectangle, Color.FromArgb(200, cyan.R,cyan.G, cyan.B), Colors.Black, Colors.Black, Color.FromArgb(128, white.R,white.G, white.B), 5, 5, 0, 45, 1, GradientFillPoint.Edge, Direction.None, null),
                                              new PointShapeStyle(null, Shape.Rectangle, Color.FromArgb(200, green.R, green.G, green.B), Colors.Black, Colors.Green, Color.FromArgb(128, white.R, white.G, white.B), 5, 5, 0, 45, 1, GradientFillPoint.Edge, Direction.None, null),
                                              new PointShapeStyle(null, Shape.Rectangle, Color.FromArgb(200, lime.R,lime.G, lime.B), Colors.Black, Colors.Blue, Color.FromArgb(128, white.R,white.G, white.B), 7, 7, 0, 0, 1, GradientFillPoint.Edge, Direction.None, null),
                                              new PointShapeStyle(null, Shape.Rectangle, Color.FromArgb(200, red.R,red.G, red.B), Colors.Black, Colors.Orange, Color.FromArgb(128, white.R,white.G, white.B), 9, 9, 0, 0, 1, GradientFillPoint.Edge, Direction.None, null),
                                              new PointShapeStyle(null, Shape.Rectangle, Color.FromArgb(200, skyBlue.R,skyBlue.G, skyBlue.B), Colors.Black, Colors.Red, Color.FromArgb(128, white.R,white.G, white.B), 11, 11, 0, 0, 1, GradientFillPoint.Edge, Direction.None, null) };

            uint[] populationLevels = { 0, 10000, 100000, 500000, 1000000, 10000000 };

            for (int index = 0; index < defaultCityCount; index++)
            {
                // The category is created with a null parent because no CityOptions exists yet;
                // assigning the list through PopulationCategories attaches each category later.
                // Until then, the caller owns the categories and must dispose them.
                PopulationCategory popCat = new PopulationCategory(null, populationLevels[index]);
                if (popCat.m_cityTitle.m_font != null)
                    popCat.m_cityTitle.m_font.Dispose();

                popCat.m_cityTitle.m_font = cityTitleFonts[index];

                if (popCat.m_pointStyle != null)
                    popCat.m_pointStyle.Dispose();
                popCat.m_pointStyle = pointStyles[index];
                popCat.m_pointStyle.SetParentChartNode(popCat);
                list.Add(popCat);
            }

            return list;
        }
        #endregion



        #region public properties
        /// <summary>
        /// Population categories.
        /// </summary>
        [Description("Population categories.")]
        public List<PopulationCategory> PopulationCategories
        {
            get
            {
                // Returns the live list, not a copy.
                return m_listPopulationCategories;
            }
            set
            {
                SetPopulationCategories(value);
                // Reports the change with flag 0u, whereas MajorCityPopulation and ShowCities pass
                // 16384u.
                SetModified(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Major city population. City is considered major if its population is same or exceeds this value.
        /// </summary>
        [DefaultValue((uint)1000000)]
        [Description("Major city population. City is considered major if its population is same or exceeds this value.")]
        public uint MajorCityPopulation
        {
            get
            {
                return m_uiMajorCityPopulation;
            }
            set
            {
                // No range check is done: any uint is stored, and assigning the current value
                // still triggers SetModified.
                m_uiMajorCityPopulation = value;
                SetModified(this, this, 16384u, "");
            }
        }

        /// <summary>
        /// Show cities.
        /// </summary>
        [DefaultValue(CityType.Off)]
        [Description("Show cities.")]
        public CityType ShowCities
        {
            get
            {
                return m_cityType;
            }
            set
            {
                // Assigning the current value still raises SetModified.
                m_cityType = value;
                SetModified(this, this, 16384u, "");
            }
        }
        #endregion     
    }
}
