/*
 * Reads converted map records from XML into plain holder objects. The base ConvertedMapData
 * supplies forward-only readers for single integer elements and for an integer list stored as
 * DataCount followed by Data1, Data2 and so on. Each derived Store method reads its fixed sequence
 * of elements in document order, fills the shared list, and closes the reader it was given.
 * ConvertedShapeFile ties a file name, a shape name, a layer type and an encoding to one record,
 * and ConvertedShapeState groups several shape files under name and id fields.
 */
using System.Collections.Generic;
using System.Text;
using System.Drawing.Drawing2D;
using System.Windows;
using Arction.RenderingDefinitions;
using System.Windows.Media;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.Wpf.Charting.Maps
{
    /// <summary>
    /// Converted map data.    
    /// </summary>
    internal class ConvertedMapData
    {
        /// <summary>
        /// Starts at -1 and is set by the derived Store methods from the ShapeType_Version element.
        /// </summary>
        internal int m_iShapeType = -1;
        /// <summary>
        /// Collects the values read by GetIntList; it is appended to, never cleared, so a second
        /// read would add after the first values.
        /// </summary>
        internal List<int> m_listInt = new List<int>();

        public ConvertedMapData()
        {
        }

        /// <summary>
        /// ReadToFollowing only moves forward, so the element must come after the reader's current
        /// position; if it is missing, the reader ends at end of file and the content read throws.
        /// </summary>
        protected int GetInt(System.Xml.XmlReader myXmlReader, string element)
        {
            myXmlReader.ReadToFollowing(element);
            return myXmlReader.ReadElementContentAsInt();
        }

        protected string GetString(System.Xml.XmlReader myXmlReader, string element)
        {
            myXmlReader.ReadToFollowing(element);
            return myXmlReader.ReadString();
        }

        /// <summary>
        /// Moves to the next Data element and reads only inside it through ReadSubtree. The first
        /// value is DataCount, then Data1, Data2 and so on, until the next numbered name is not
        /// found. For example, DataCount, Data1 and Data2 give three list entries, and the missing
        /// Data3 stops the loop.
        /// </summary>
        protected void GetIntList(System.Xml.XmlReader myXmlReader)
        {
            myXmlReader.ReadToFollowing("Data");
            if (myXmlReader.NodeType == System.Xml.XmlNodeType.Element)
            {
                System.Xml.XmlReader myXmlList = myXmlReader.ReadSubtree();
                int valueCount = 1;
                myXmlList.ReadToFollowing("DataCount");
                // The loop ends when ReadToFollowing fails to find the next name, because the
                // subtree reader then no longer sits on an element; a missing DataCount adds
                // nothing.
                while (myXmlList.NodeType == System.Xml.XmlNodeType.Element)
                {
                    m_listInt.Add(myXmlList.ReadElementContentAsInt());
                    string dataString = "Data" + valueCount.ToString();
                    myXmlList.ReadToFollowing(dataString);
                    valueCount++;
                }
                // Closing the subtree reader leaves the outer reader positioned at the end of the
                // Data element.
                myXmlList.Close();
            }
        }

    }

    /// <summary>
    /// Converted shape data.
    /// </summary>
    internal class ConvertedShapeData : ConvertedMapData
    {
        internal int m_iMapType = -1;
        internal int m_iDataType = -1;
        internal int m_iLayerType = -1;
        internal int m_iDataSource = -1;

        public ConvertedShapeData()
            : base()
        {
        }

        /// <summary>
        /// The elements are read in this order because each lookup scans forward; an element placed
        /// earlier in the file than the one before it would not be found. m_iDataType is not set
        /// here.
        /// </summary>
        internal void StoreCountryData(System.Xml.XmlReader myXmlDoc)
        {
            this.m_iMapType = GetInt(myXmlDoc, "MapType");

            this.m_iShapeType = GetInt(myXmlDoc, "ShapeType_Version");

            m_iLayerType = GetInt(myXmlDoc, "LayerType");
            m_iDataSource = GetInt(myXmlDoc, "DataSource");
            GetIntList(myXmlDoc);
            // Closes the caller's reader, so the caller cannot read anything more from it after
            // this call.
            myXmlDoc.Close();
        }

    }

    /// <summary>
    /// Converted shape state data.
    /// </summary>
    internal class ConvertedShapeState
    {

        internal string m_ShapeName_UKStateName;
        internal string m_Abbr_AreaGroup;

        internal List<ConvertedShapeFile> m_listCountry = new List<ConvertedShapeFile>();

        internal int m_iStatesNumber = -1;
        internal int m_ClassId_UKAreaSubGroup = -1;
        public ConvertedShapeState()
        {
        }
    }

    /// <summary>
    /// Converted country data.
    /// </summary>
    internal class ConvertedCountryData : ConvertedMapData
    {
        internal int m_iMapType = -1;

        public ConvertedCountryData()
            : base()
        {
        }

        /// <summary>
        /// Same pattern as the shape version, but reads only MapType and ShapeType_Version before
        /// the list.
        /// </summary>
        internal void StoreCountryData(System.Xml.XmlReader myXmlDoc)
        {
            m_iMapType = GetInt(myXmlDoc, "MapType");
            m_iShapeType = GetInt(myXmlDoc, "ShapeType_Version");
            GetIntList(myXmlDoc);
            myXmlDoc.Close();
        }

    }

    /// <summary>
    /// Converted state data.
    /// </summary>
    internal class ConvertedStateData : ConvertedMapData
    {
        internal int m_iBorderStroke = -1;
        internal int m_iClassId = -1;
        internal int m_iStateAbbr = -1;
        internal int m_iInfoBoxTextSize = -1;

        public ConvertedStateData()
            : base()
        {
        }

        /// <summary>
        /// Reads five integer elements in fixed order, then the Data list, then closes the reader.
        /// </summary>
        internal void StoreStateData(System.Xml.XmlReader myXmlDoc)
        {
            m_iShapeType = GetInt(myXmlDoc, "ShapeType_Version");
            m_iBorderStroke = GetInt(myXmlDoc, "BorderStroke");
            m_iClassId = GetInt(myXmlDoc, "ClassId");
            m_iStateAbbr = GetInt(myXmlDoc, "StateAbbr");
            m_iInfoBoxTextSize = GetInt(myXmlDoc, "InfoBoxTextSize");
            GetIntList(myXmlDoc);
            myXmlDoc.Close();
        }

    }

    /// <summary>
    /// Converted valid shape data.
    /// </summary>
    internal class ConvertedShapeFile
    {
        internal string m_strFileName;
        internal string m_strShapeName;
        internal MapLayer.LayerType m_layerType = MapLayer.LayerType.Other;
        /// <summary>
        /// The default encoding is UTF-7 unless the creator sets another.
        /// </summary>
        internal Encoding m_dataEncoding = Encoding.UTF7;

        /// <summary>
        /// Typed as the base class, so it can hold any of the Converted*Data records.
        /// </summary>
        internal ConvertedMapData m_Shape;

        public ConvertedShapeFile()
        {
        }
    }
}
