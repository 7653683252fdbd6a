/*
 * Declares, inside the chart control, delegates for multi-touch, chart-count and text-measuring
 * callbacks plus internal stage enums, then map and style classes built on ChartNode. BingOptions,
 * CityOptions and LineStyle store values and report each change through ChildPropertyChanged with
 * a numeric code. MapItem and City hold map features, and City fills itself from a binary stream.
 * CityOptions builds six default population categories with their fonts and point styles, and
 * disposes those fonts in its finalizer. The MapFiles classes read entry fields from XML in a
 * fixed forward order, and each Load closes the reader it was given.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Internal;

using System.Xml;

using Arction.LightningChartUltimate.Maps;

using Arction.Direct3D9;


namespace Arction.LightningChartUltimate
{
	#region LightningChartUltimate

    /*
     * Chart control.
     * 
     * @see Chart
     */
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
	{
    
		/// <summary>
		/// Occurs when multi-touch down event detected.
		/// </summary>
		[Description("Delegate for event MultiTouchDown.")]
		public delegate void MultiTouchDownHandler(LightningChartUltimate chart);
		/// <summary>
		/// Occurs when multi-touch move event detected.
		/// </summary>
		[Description("Delegate for event MultiTouchMove.")]
		public delegate void MultiTouchMoveHandler(LightningChartUltimate chart);
		/// <summary>
		/// Occurs when multi-touch up event detected.
		/// </summary>
		[Description("Delegate for event MultiTouchUp.")]
		public delegate void MultiTouchUpHandler(LightningChartUltimate chart);

        /// <summary>
        /// Gets the new total count as its only argument.
        /// </summary>
        public delegate void TotalChartCountChangedHandler(int count);

        internal enum UpdateStage
        { None, Pending, Running, Done }

        internal enum RenderStep
        { None, Background, Axes, Series, Markers, Legend, Finish }

        internal enum DeviceStatus
        { Unknown, Ok, Lost }

        /// <summary>
        /// Callbacks of this type return the rectangle measured for the given string drawn in the
        /// given font.
        /// </summary>
        internal delegate System.Drawing.Rectangle MeasureTextHandler(string str, Font font);

        
		internal delegate void UpdateHandler();
		private delegate void RefreshHandler();
       
	}


	#endregion


}
namespace Arction.LightningChartUltimate.Maps
{
    /*
	 * Options for BingMaps.
	 */    
    [
    Serializable, 
    TypeConverter(typeof(GeneralTypeConverter))
    ]
    public class BingOptions : ChartNode
    {
        /// <summary>
        /// Holds the reference given to the setter; null and empty strings are stored as they are.
        /// </summary>
        internal String m_strLicenseKey;

        public BingOptions()
            : base()
        {
        }
        public BingOptions(TileLayer owner)
            : base((IChartNode)(owner))
        {
        }

        [
        Description("Map license key.")
        ]
        public String LicenseKey
        {
            get
            {
                return m_strLicenseKey;
            }
            set
            {
                m_strLicenseKey = value;
                // Every change is reported with code 0 and an empty string, the same as a replaced
                // PopulationCategories list in CityOptions.
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
    }


    /*
	 * Item in a map.
	 */
    [
    Serializable,
    Description("Map item."),
    TypeConverter(typeof(GeneralTypeConverter))
    ]
	public class MapItem : ChartNode
    {
        public MapItem()
            : base()
        {
            // Runs in every constructor so the value dictionary exists before any subclass reads
            // into it; City's constructors reach here through the base-constructor chain.
            Construct();
        }
        public MapItem(MapLayer owner, MapLayer.LayerType type)
            : base((IChartNode)owner)
        {
            Construct();
            m_type = type;
        }
        public MapItem(MapLayer owner, MapLayer.LayerType type, int id)
            : base((IChartNode)owner)
        {
            Construct();
            m_type = type;
            m_iId = id;
        }

        #region Readonly

        /// <summary>
        /// Bounds start inverted, the minimum at double.MaxValue and the maximum at double.MinValue
        /// (the most negative double), so the first real coordinate compared against them replaces
        /// both; City.Deserialize instead sets all four from its single point.
        /// </summary>
        [NonSerialized]
        internal double m_dMinimumX = double.MaxValue;
        [NonSerialized]
        internal double m_dMaximumX = double.MinValue;
        [NonSerialized]
        internal double m_dMinimumY = double.MaxValue;
        [NonSerialized]
        internal double m_dMaximumY = double.MinValue;
        /// <summary>
        /// With the binary formatter neither constructors nor field initializers run, so the
        /// NonSerialized fields here come back as type defaults: visibility false, bounds zero and
        /// the type at the enum's zero value, not the initial values shown.
        /// </summary>
        [NonSerialized]
        internal int m_iId;
        [NonSerialized]
        internal bool m_bVisible = true;
        internal String m_strName;
        [NonSerialized]
        internal MapLayer.LayerType m_type = MapLayer.LayerType.Other;
        [NonSerialized]
        internal bool m_bFilled;
 		/// <summary>
 		/// Serialized along with m_strName, and filled by City.Deserialize from key/value pairs.
 		/// </summary>
 		internal Dictionary<String, String> m_dictValues;


        #endregion // Readonly

        public Dictionary<String, String> GetInfo()
        {
            // Returns the live dictionary, not a copy, so callers that change it change the item's
            // info.
            return m_dictValues;
        }

        protected virtual void Construct()
        {
            m_dictValues = new Dictionary<string, string>();
        }

        [
		Description("Name of item.")
		]
		public String Name
		{
			get
			{
				return m_strName;
			}
			set
			{
				// Unlike the option setters in this document, this one stores the name without
				// calling ChildPropertyChanged.
				m_strName = value;
			}
		}

    }



    /*
   * City in a map.
   */
    [
    Serializable,
    Description("City."),
    TypeConverter(typeof(GeneralTypeConverter))
    ]
    public class City : MapItem
    {
        #region Readonly

        internal PointFloat m_pointLocation;
        [NonSerialized]
		internal RectangleF m_rectBoundingBox;

		internal uint m_uiPopulation;
		internal String m_strCountry;
        [NonSerialized]
        internal bool m_bIsVisible = true;

        /// <summary>
        /// Passes a null owner, so a city created this way has no parent layer until one is
        /// assigned.
        /// </summary>
        public City()
            : base((MapLayer)null, MapLayer.LayerType.City)
        {
        }

        public City(MapLayer owner)
            : base(owner, MapLayer.LayerType.City)
        {
        }
        public City(MapLayer owner, int id)
            : base(owner, MapLayer.LayerType.City, id)
        {
        }

        #endregion // Readonly

		/// <summary>
		/// Reads fields in a fixed order that must match the writer: name, country, population as
		/// UInt32, X and Y as singles, then an Int32 count followed by that many key/value string
		/// pairs. Any mismatch shifts every later field. A repeated key makes Dictionary.Add throw,
		/// and a stream that ends early makes the reader throw EndOfStreamException.
		/// </summary>
		internal void Deserialize(BinaryReader reader)
		{
			m_strName = reader.ReadString();
			m_strCountry = reader.ReadString();
			m_uiPopulation = reader.ReadUInt32();

			m_pointLocation = new PointFloat();
			m_pointLocation.X = reader.ReadSingle();
			m_pointLocation.Y = reader.ReadSingle();

            // A city is one point, so its four bounds collapse onto it; for X 24.9 and Y 60.2,
            // both X bounds are 24.9 and both Y bounds are 60.2.
            m_dMinimumX = m_pointLocation.X;
            m_dMaximumX = m_pointLocation.X;
            m_dMinimumY = m_pointLocation.Y;
            m_dMaximumY = m_pointLocation.Y;

			int count = reader.ReadInt32();
			// Clearing first makes a second call replace the info rather than append to it.
			m_dictValues.Clear();
			for (int i = 0; i < count; i++)
			{
				String key =  reader.ReadString();
				String value = reader.ReadString();
				m_dictValues.Add(key, value);
			}

		}

		///<summary>
		/// Gets the location of the city. Setting has no effect.
		///</summary>
        [
        Description("Location.")		
]
		public PointFloat Location
		{
			get
			{
				return m_pointLocation;
			}
			set
			{
			}
		}

		///<summary>
		/// Gets the population value of the city. Setting has no effect.
		///</summary>
        [
        Description("Population.")
]
		public uint Population
		{
			get
			{
				return m_uiPopulation;
			}
			set
			{
			}
		}

		///<summary>
		/// Gets the country value of the city. Setting has no effect.
		///</summary>
        [
        Description("Country name.")    
]
		public String Country
		{
			get
			{
				return m_strCountry;
			}
			set
			{
			}
		}
    }

 
    /*
	 * City options.
	 *
     * @see Map
	 */
    [
    Serializable,
    TypeConverter(typeof(GeneralTypeConverter)),
    Description("CityOptions.")
    ]
    public class CityOptions : ChartNode
    {
        #region Readonly

        [Description("Cities type.")]
        public enum CityType
        {
            Off,
            Major,
            All
        }

        internal List<PopulationCategory> m_listPopulationCategories;
        internal CityType m_cityType = CityType.Off;
        /// <summary>
        /// Matches the DefaultValue attribute on MajorCityPopulation.
        /// </summary>
        internal uint m_uiMajorCityPopulation = 1000000;

        #endregion // Readonly

        public CityOptions()
            : base()
        {
            ConstructCityOptions();

        }
        public CityOptions(Map mapData)
            : base((IChartNode)mapData)
        {
            ConstructCityOptions();
        }

        private void SetPopulationCategories(List<PopulationCategory> boundaryOptions)
        {
            // Keeps the caller's list reference itself, so later changes to that list affect these
            // options. Null is accepted here and later replaced by defaults in SetSubNodeOwners.
            m_listPopulationCategories = boundaryOptions;

            if (m_listPopulationCategories != null)
            {
                foreach (PopulationCategory mO in m_listPopulationCategories)
                {
                    // Each category is re-pointed to these options as its owner.
                    mO.SetSubNodeOwners(this);
                }
            }
        }

        ~CityOptions()
        {
            // Finalizer: for each category with a title font, disposes the font and clears the
            // field, then empties the list. Null categories, titles and fonts are skipped.
            if (m_listPopulationCategories != null && 0 < m_listPopulationCategories.Count)
            {
                foreach (PopulationCategory pc in m_listPopulationCategories)
                {
                    if (pc != null && pc.m_cityTitle != null && pc.m_cityTitle.m_font != null)
                    {
                        pc.m_cityTitle.m_font.Dispose();
                        pc.m_cityTitle.m_font = null;
                    }

                }

                m_listPopulationCategories.Clear();
            }
        }

        private void ConstructCityOptions()
        {
            //Defaults

            int defaults = 6;

            m_listPopulationCategories = new List<PopulationCategory>(defaults);

            Font[] fonts = new Font[] {
				new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold), 
				new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold), 
				new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold),
				new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold), 
				new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold),
				new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold) 
            };

            // One style per category, in the same order as fonts and populations; the first colour
            // runs white, cyan, green, lime, sky blue and red, each at alpha 200.
            PointShapeStyle[] pointStyles = new PointShapeStyle[] 
		    {
			    new PointShapeStyle(this, Shape.Rectangle, Color.FromArgb(200, Color.White), Color.Black, Color.Black, Color.FromArgb(128, Color.White), 3, 3, 0, 45, GradientFillPoint.Edge, Direction.None, null),
			    new PointShapeStyle(this, Shape.Rectangle, Color.FromArgb(200, Color.Cyan), Color.Black, Color.Black, Color.FromArgb(128, Color.White), 5, 5, 0, 45, GradientFillPoint.Edge, Direction.None, null),
			    new PointShapeStyle(this, Shape.Rectangle, Color.FromArgb(200, Color.Green), Color.Black, Color.Green, Color.FromArgb(128, Color.White), 5, 5, 0, 45, GradientFillPoint.Edge, Direction.None, null),
			    new PointShapeStyle(this, Shape.Rectangle, Color.FromArgb(200, Color.Lime), Color.Black, Color.Blue, Color.FromArgb(128, Color.White), 7, 7, 0, 0, GradientFillPoint.Edge, Direction.None, null),
			    new PointShapeStyle(this, Shape.Rectangle, Color.FromArgb(200, Color.SkyBlue), Color.Black, Color.Orange, Color.FromArgb(128, Color.White), 9, 9, 0, 0, GradientFillPoint.Edge, Direction.None, null),
                new PointShapeStyle(this, Shape.Rectangle, Color.FromArgb(200, Color.Red), Color.Black, Color.Red, Color.FromArgb(128, Color.White), 11, 11, 0, 0, GradientFillPoint.Edge, Direction.None, null)
		    };

            // Ascending population thresholds, one per category. At i = 3 the category gets
            // threshold 500000, the 10-point bold font and the lime style.
            uint[] populations = new uint[] { 0, 10000, 100000, 500000, 1000000, 10000000 };

            for (int i = 0; i < defaults; i++)
            {
                PopulationCategory populationCategory = new PopulationCategory(this, populations[i]);

                // Relies on the PopulationCategory constructor having created m_cityTitle. Each
                // category gets its own Font object, which the finalizer later disposes.
                populationCategory.m_cityTitle.m_font = fonts[i];
                populationCategory.m_pointStyle = pointStyles[i];
                // The style was built with these options as its owner; this re-points it to the
                // category that holds it.
                populationCategory.m_pointStyle.SetSubNodeOwners(populationCategory);

                m_listPopulationCategories.Add(populationCategory);

            }
        }

        public override string ToString()
        {
            // Returns an empty string rather than the default type name.
            return "";
        }

        [
        Description("Show cities."),
DefaultValue(CityType.Off)
        ]
        public CityType ShowCities
        {
            get
            {
                return m_cityType;
            }
            set
            {
                m_cityType = value;
                // Both city settings report code 16384, unlike the 0 used when the category list
                // is replaced.
                ChildPropertyChanged(this, this, 16384u, "");
            }
        }

        [
        Description("Major city population. City is considered major if its population is same or exceeds this value."),
DefaultValue((uint)1000000L)
        ]
        public uint MajorCityPopulation
        {
            get
            {
                return m_uiMajorCityPopulation;
            }
            set
            {
                m_uiMajorCityPopulation = value;
                ChildPropertyChanged(this, this, 16384u, "");
            }
        }

        [
        Description("Population categories.")
        ]
        public List<PopulationCategory> PopulationCategories
        {
            get
            {
                return m_listPopulationCategories;
            }
            set
            {
                // Setting null is allowed; the next SetSubNodeOwners call rebuilds the six
                // defaults.
                SetPopulationCategories(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool rVal = base.SetSubNodeOwners(ownerNode);

            // Rebuilds the defaults when the list was set to null, so the loop below never sees a
            // null list.
            if (m_listPopulationCategories == null)
                ConstructCityOptions();
            for (int i = 0; i < m_listPopulationCategories.Count; i++)
            {
                // ORs each category's result into the base result, so true comes back when any of
                // them returns true.
                rVal |= m_listPopulationCategories[i].SetSubNodeOwners(this);
            }
            return rVal;
        }


    }
  

}
/* * * * *
 * * * * *
 * LineStyle.cs
 * * * * *
 * * * * *
 */

namespace Arction.LightningChartUltimate
{

  

    /*
     * Line drawing parameters.
     */    
    [
    Serializable, 
TypeConverter(typeof(GeneralTypeConverter)), 
    Description("Line drawing parameters.")
    ]
    public class LineStyle : ChartNode
    {
        internal LineAntialias m_enumAntiAliasing;
        internal LineJointMitering m_enumJointMitering;
        internal float m_fWidth = 1.0F;
        internal LinePattern m_enumPattern = LinePattern.Solid;
        internal int m_iPatternScale = 1;
        /// <summary>
        /// The starting colour is the first entry of DefaultColors.SeriesForBlackBackground.
        /// </summary>
        internal Color m_color = DefaultColors.SeriesForBlackBackground[0];

        public LineStyle()
            : base()
        {
        }
        public LineStyle(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Runs after the object is deserialized and re-links its sub-nodes, passing this instance
        /// as owner.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            SetSubNodeOwners(this);
        }

        public override string ToString()
        {
            return "";
        }


        /*
         * Width of line.
         */
        [
        Description("Width of line."),
DefaultValue(typeof(float), "1")
        ]
        public float Width
        {
            get
            {
                return m_fWidth;
            }
            set
            {
                // Widths below 1 are raised to 1, so 0.5 or a negative value becomes 1.0. NaN
                // fails the comparison and is stored as it is.
                if (value < 1.0F)
                    value = 1.0F;

                m_fWidth = value;
                // Every LineStyle setter reports the same code, 48.
                ChildPropertyChanged(this, this, 48u, "");
            }
        }

        /*
         * Pattern of line.
         */
        [
        Description("Pattern of line."),
DefaultValue(LinePattern.Solid)
        ]
        public LinePattern Pattern
        {
            get
            {
                return m_enumPattern;
            }
            set
            {
                m_enumPattern = value;
                ChildPropertyChanged(this, this, 48u, "");
            }
        }

        [
        Description("Pattern scale."),
DefaultValue(1)
        ]
        public int PatternScale
        {
            get
            {
                return m_iPatternScale;
            }
            set
            {
                // Stores first, then clamps: 0 or -3 becomes 1, and values of 1 and above are
                // kept.
                m_iPatternScale = value;
                if (m_iPatternScale < 1)
                    m_iPatternScale = 1;

                ChildPropertyChanged(this, this, 48u, "");
            }
        }

        /*
         * Anti-aliased line.
         */
        [
        Description("Anti-aliased line."),
DefaultValue(LineAntialias.None)
        ]
        public LineAntialias AntiAliasing
        {
            get
            {
                return m_enumAntiAliasing;
            }
            set
            {
                m_enumAntiAliasing = value;
                ChildPropertyChanged(this, this, 48u, "");
            }
        }

        /*
         * Line color.
         * 
         * @see Color
         */
        [
        Description("Line color."),
DefaultValue(typeof(Color), "Yellow")
        ]
        public Color Color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
                ChildPropertyChanged(this, this, 48u, "");
            }
        }
    }
}
namespace Arction.LightningChartUltimate.MapFiles
{
    class MapFileEntry
    {
        public MapFileEntry()
        {
        }

        #region Readonly

        /// <summary>
        /// Stays -1 until a Load method reads a_width.
        /// </summary>
        internal int Width = -1;
        /// <summary>
        /// ReadBoundingBox appends to this list, so calling it twice accumulates both sets of
        /// values.
        /// </summary>
        internal List<int> BoundingBox = new List<int>();

        #endregion // Readonly


        /// <summary>
        /// ReadToFollowing moves forward to the next element of that name anywhere later in the
        /// stream and skips everything between, so fields must be requested in document order. If
        /// the name is absent, the reader ends at end of input and the content read then throws.
        /// </summary>
        protected int ReadElementInt(XmlReader reader, string elementName)
        {
            reader.ReadToFollowing(elementName);
            return reader.ReadElementContentAsInt();
        }
        protected string ReadElementString(XmlReader reader, string elementName)
        {
            reader.ReadToFollowing(elementName);
            return reader.ReadString();
        }
        protected void ReadBoundingBox(XmlReader source)
        {
            source.ReadToFollowing("a_BoundingBox");
            // The NodeType check tells whether the search found the element; when it does not, the
            // reader is at end of input and no values are added.
            if (source.NodeType == XmlNodeType.Element)
            {
                // A subtree reader confines the search for a_intN to this element, so numbered
                // elements later in the file cannot be picked up.
                XmlReader reader = source.ReadSubtree();
                int count = 1;
                // Values are numbered a_int1, a_int2 and so on, and the loop stops at the first
                // number not found. With a_int1 to a_int4 present it adds four values, count
                // reaches 5, and the search for a_int5 leaves the reader off an element.
                reader.ReadToFollowing("a_int" + count.ToString());
                while (reader.NodeType == XmlNodeType.Element)
                {
                    BoundingBox.Add(reader.ReadElementContentAsInt());
                    count++;
                    String intname = "a_int" + count.ToString();
                    reader.ReadToFollowing(intname);
                }
                // Closing the subtree reader moves the outer reader to the end of a_BoundingBox,
                // ready for the caller's next step.
                reader.Close();
            }
        }
    }
    class MapFileGroup
    {
        public MapFileGroup()
        {
        }

        #region Readonly

        internal string Name;
        internal string Description;
        /// <summary>
        /// Both indices stay -1 until assigned.
        /// </summary>
        internal int Index = -1; // int index
        internal int SubIndex = -1; // subint index
        internal List<MapFileItem> Items = new List<MapFileItem>();

        #endregion // Readonly
    }
    class MapFileItem
    {
        public MapFileItem()
        {
        }

        #region Readonly

        internal string Name; // name
        internal string Code; // code
        internal MapFileEntry Entry; // boundingbox
        internal Arction.LightningChartUltimate.Maps.MapLayer.LayerType LayerType = Arction.LightningChartUltimate.Maps.MapLayer.LayerType.Other; // type
        /// <summary>
        /// Items default to UTF-7 text until set otherwise.
        /// </summary>
        internal Encoding TextEncoding = Encoding.UTF7;

        #endregion // Readonly
    }

    // City
    class CityEntry : MapFileEntry
    {
        public CityEntry()
            : base()
        {
        }

        #region Readonly

        internal int Type = -1; // type
        internal int CharSet = -1; // charSet
        internal int Population = -1; // population
        internal int CountryIndex = -1; // countryindex

        #endregion // Readonly


        /// <summary>
        /// Reads a_type, a_width, a_population and a_countryIndex in that order, then the bounding
        /// box. Each name must appear after the previous one in the XML, or the forward search runs
        /// past the later fields.
        /// </summary>
        internal void Load(XmlReader reader)
        {
            Type = ReadElementInt(reader, "a_type");
            Width = ReadElementInt(reader, "a_width");
            Population = ReadElementInt(reader, "a_population");
            CountryIndex = ReadElementInt(reader, "a_countryIndex");

            ReadBoundingBox(reader);
            // Closes the reader it was given, so the caller cannot continue reading from it
            // afterwards.
            reader.Close();
        }
    }

    // County
    class CountyEntry : MapFileEntry
    {
        public CountyEntry()
            :base()
        {
        }

        #region Readonly

        internal int Type = -1;

        #endregion // Readonly

        /// <summary>
        /// Same pattern as CityEntry.Load, with only a_type and a_width before the bounding box.
        /// </summary>
        internal void Load(XmlReader reader)
        {
            Type = ReadElementInt(reader, "a_type");
            Width = ReadElementInt(reader, "a_width");

            ReadBoundingBox(reader);
            reader.Close();
        }
    }

    // Province
    class ProvinceEntry : MapFileEntry
    {
        public ProvinceEntry()
            :base()
        {
        }

        #region Readonly

        internal int CharSet = -1; // charSet
        internal int HasBoundingBox = -1; // hasBoundingBox
        internal int BoundingBoxMinX = -1; // bbMinX
        internal int BoundingBoxMinY = -1; // bbMinY

        #endregion // Readonly

        /// <summary>
        /// Reads a_width, a_charSet, a_hasBoundingBox, a_bbMinX and a_bbMinY in that order, then
        /// the a_intN list of ReadBoundingBox, and closes the reader. The flag and minimum fields
        /// are stored as read and are not used to decide whether the list is read.
        /// </summary>
        internal void Load(XmlReader reader)
        {
            Width = ReadElementInt(reader, "a_width");
            CharSet = ReadElementInt(reader, "a_charSet");
            HasBoundingBox = ReadElementInt(reader, "a_hasBoundingBox");
            BoundingBoxMinX = ReadElementInt(reader, "a_bbMinX");
            BoundingBoxMinY = ReadElementInt(reader, "a_bbMinY");

            ReadBoundingBox(reader);
            reader.Close();
        }
    }
}
