/*
 * Holds a map's name, description and file name and exposes them as properties. Read fills the
 * description from a binary stream.
 */
using System;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;
using System.IO;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Map header.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Map header.")]
    public class MapHeader
    {
        #region members
        /// <summary>
        /// Set by Read and returned by the Description property.
        /// </summary>
        internal String m_strDescription;
        internal String m_strName;
        internal String m_strFileName;
        #endregion

        #region public intermediate

        /// <summary>
        /// Constructor.
        /// </summary>
        public MapHeader()
        {
        }

        /// <summary>
        /// Title description.
        /// </summary>
        [Description("Map description.")]
        public String Description
        {
            get
            {
                return m_strDescription;
            }
            set
            {
            }
        }

        /// <summary>
        /// Title name.
        /// </summary>
        [Description("Map name.")]
        public String Name
        {
            get
            {
                return m_strName;
            }
            set
            {
            }
        }

        /// <summary>
        /// Map file name.
        /// </summary>
        [Description("Map file name.")]
        public String FileName
        {
            get
            {
                return m_strFileName;
            }
            set
            {
            }
        }
        #endregion

        #region internal intermediate
        /// <summary>
        /// Reads and discards the first length-prefixed string, then keeps the second as the
        /// description. The stream must sit at the header's start and ends just past the two
        /// strings.
        /// </summary>
        internal void Read(BinaryReader reader)
        {
            reader.ReadString();
            m_strDescription = reader.ReadString();
        }

        /// <summary>Read under the name the map calls it by.</summary>
        internal void ReadFromStream(BinaryReader reader)
        {
            Read(reader);
        }
        #endregion
    }
}
