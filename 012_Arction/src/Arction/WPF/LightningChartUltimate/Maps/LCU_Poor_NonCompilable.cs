/*
 * Two map types: event data pairing a clicked map item with a layer number, and a map header whose
 * description ReadObj fills from a binary stream.
 */
using System;
using System.ComponentModel;
using System.IO;
using Arction.WPF.LightningChartUltimate.TypeConverters;
namespace Arction.WPF.LightningChartUltimate.Maps
{
    /// <summary>
    /// Click event arguments.
    /// </summary>
    [Description("Load error event arguments.")]
    public class MouseClickOnMapItemEventArgs : EventArgs
    {
        // MapItem.
        private MapItem m_mapItem = null;
        // Layer.
        private int m_nLayer = -1;

        /// <summary>
        /// MouseClickOnMapItemEventArgs constructor.
        /// </summary>
        public MouseClickOnMapItemEventArgs(MapItem mapItem, int layer)
        {
            // Both values are kept exactly as passed, so the null and -1 defaults are always
            // replaced here.
            m_mapItem = mapItem;
            m_nLayer = layer;
        }

        /// <summary>
        /// Map item.
        /// </summary>
        [Description("Map item.")]
        public MapItem MapItem
        {
            get
            {
                return m_mapItem;
            }
        }

        /// <summary>
        /// Layer.
        /// </summary>
        [Description("Layer.")]
        public int Layer
        {
            get
            {
                // Returns whatever layer number the creator passed, with no range check.
                return m_nLayer;
            }
        }
    }

    /// <summary>
    /// Contains map header.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter)), Description("Map header.")]
    public class MapHeader
    {
        #region Fields.

        // Description.
        internal string m_strDescription;
        // Name.
        internal string m_strName;
        // File name.
        internal string m_strFileName;

        #endregion

        #region Public methods.

        /// <summary>
        /// MapHeader constructor.
        /// </summary>
        public MapHeader()
        {
        }

        #endregion

        #region Public properties.

        /// <summary>
        /// Map description.
        /// </summary>
        [Description("Map description.")]
        public string Description
        {
            // Returns the text stored by ReadObj, or null until it has run.
            get { return m_strDescription; }
            set
            {
            }
        }

        /// <summary>
        /// Map name.
        /// </summary>
        [Description("Map name.")]
        public string Name
        {
            get { return m_strName; }
            set
            {
            }
        }

        /// <summary>
        /// Map file name.
        /// </summary>
        [Description("Map file name.")]
        public string FileName
        {
            get { return m_strFileName; }
            set
            {
            }
        }

        #endregion

        #region Internal methods.

        /// <summary>
        /// Read.
        /// </summary>
        internal void ReadObj(BinaryReader binaryReader)
        {
            // The first length-prefixed string is read only to move the stream past it; it is not
            // stored.
            string strtmpFileVersion = binaryReader.ReadString();
            // The second string becomes the description, and Name and FileName are left untouched.
            // A stream that ends early makes BinaryReader throw EndOfStreamException.
            m_strDescription = binaryReader.ReadString();
        }

        #endregion
    }
}
