/*
 * Represents one city on a map layer as a Freezable map item with a point location, population and
 * country, exposed as read-only dependency properties. LoadBinaryFormat13 reads these values from
 * a binary stream into backing fields and collapses the item's bounds onto that single point. It
 * then copies the fields into the dependency properties and loads column/value pairs. The shared
 * ValueChanged callback is empty, so later property changes are not copied back into the fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using Arction.WPF.LightningChartUltimate.Collections;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Globalization;
using Arction.WPF;
using Arction.WPF.LightningChartUltimate;

namespace Arction.WPF.LightningChartUltimate.Maps
{
    /// <summary>
    /// City.
    /// </summary>
    [Serializable]
    [Description("City.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class City : MapItem
    {
        #region PUBLIC Dependency Properties
        /// <summary>
        /// Dependency Property for Location.
        /// </summary>
        public static readonly DependencyProperty LocationProperty = DependencyProperty.Register("Location", typeof(PointFloat), typeof(City), new PropertyMetadata(new PointFloat(0f, 0f), new PropertyChangedCallback(ValueChanged)));

        /// <summary>
        /// Gets location. This is a dependency property.
        /// </summary>
        [Description("Gets location. This is a dependency property.")]
        public PointFloat Location
        {
            // There is no setter; the value changes through SetCurrentValue, as LoadBinaryFormat13
            // does, or through other DependencyObject calls.
            get
            {
                return (PointFloat)this.GetValue(LocationProperty);
            }

        }

        /// <summary>
        /// Dependency Property for Population.
        /// </summary>
        public static readonly DependencyProperty PopulationProperty = DependencyProperty.Register("Population", typeof(uint), typeof(City), new PropertyMetadata((uint)0,new PropertyChangedCallback(ValueChanged)));

        /// <summary>
        /// Gets population. This is a dependency property.
        /// </summary>
        [Description("Gets population. This is a dependency property.")]
        public uint Population
        {
            get
            {
                // The registered default is 0, so a City that was never loaded reports zero
                // population.
                return (uint)this.GetValue(PopulationProperty);
            }

        }

        /// <summary>
        /// Dependency Property for Country.
        /// </summary>
        public static readonly DependencyProperty CountryProperty = DependencyProperty.Register("Country", typeof(string), typeof(City), new PropertyMetadata(null,new PropertyChangedCallback(ValueChanged)));

        /// <summary>
        /// Gets country name. This is a dependency property.
        /// </summary>
        [Description("Gets country name. This is a dependency property.")]
        public string Country
        {
            get
            {
                // Returns null until LoadBinaryFormat13 or another caller sets it, since the
                // registered default is null.
                return (string)this.GetValue(CountryProperty);
            }
        }

        #endregion
        #region "Fields"
        /// <summary>
        /// Backing copies filled by LoadBinaryFormat13 before being pushed into the dependency
        /// properties; nothing in this class writes property changes back into them.
        /// </summary>
        internal PointFloat m_pointLocation;
        internal uint m_uiPopulation;
        internal string m_strCountry;

        [NonSerialized]
        internal System.Drawing.RectangleF rectBoundingF;
        [NonSerialized]
        internal bool m_bDrawPoint = true;

        #endregion

        #region "PUBLIC Constructors"
        /// <summary>
        /// Default constructor.
        /// </summary>
        public City()
            : base(null, MapLayer.LayerType.City)
        {
        }

        /// <summary>
        /// Constructor that associates it with a map layer.
        /// </summary>
        public City(MapLayer owner)
            : base(owner, MapLayer.LayerType.City)
        {
        }

        /// <summary>
        /// Constructor that associates it with a map layer, and has a data ID.
        /// </summary>
        public City(MapLayer owner, int id):base(owner, MapLayer.LayerType.City, id)
        {
        }
        #endregion
        #region "Binary Format Read/Save"
        /// <summary>
        /// Reads the name, country, population, X, Y, the value count and then that many
        /// column/value string pairs, in exactly that order. The stream must have been written with
        /// the same order and types. A short stream makes BinaryReader throw EndOfStreamException
        /// partway through, leaving the earlier values already assigned.
        /// </summary>
        internal void LoadBinaryFormat13(System.IO.BinaryReader br)
        {
            m_strName = br.ReadString();
            m_strCountry = br.ReadString();
            m_uiPopulation = br.ReadUInt32();

            this.m_pointLocation = new PointFloat();
            this.m_pointLocation.X = br.ReadSingle();
            this.m_pointLocation.Y = br.ReadSingle();
            // All four bounds collapse onto the single location, giving the city a zero-size
            // extent.
            fMinX = m_pointLocation.X;
            fMaxX = m_pointLocation.X;
            fMinY = m_pointLocation.Y;
            fMaxY = m_pointLocation.Y;
            // SetCurrentValue changes the effective value without replacing the value source, so
            // any existing bindings on these properties are kept.
            this.SetCurrentValue(NameProperty, m_strName);
            this.SetCurrentValue(CountryProperty, m_strCountry);
            this.SetCurrentValue(PopulationProperty, m_uiPopulation);
            this.SetCurrentValue(LocationProperty, m_pointLocation);

            int valueCount = br.ReadInt32();
            // Clearing first makes a repeated load replace earlier column values instead of
            // merging with them; a count of zero or less leaves the collection empty.
            m_dictValues.Clear();
            for(int i = 0; i < valueCount; i++)
            {
                string column = br.ReadString();
                string value = br.ReadString();
                
                m_dictValues.Add(column, value);
            }
        }

        #endregion

        #region "CODE"
        /// <summary>
        /// Registered as the change callback for Location, Population and Country; it does nothing,
        /// so changing them has no side effect here.
        /// </summary>
        internal static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Freezable calls this when it needs a fresh instance, for example when cloning; the new
        /// City has no owning layer.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new City();
        }

        #endregion
    }
}
