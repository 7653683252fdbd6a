/*
 * Parses map configuration XML into plain holder objects using a forward-only XmlReader. Each item
 * kind reads its own named integer settings first and then the shared field list. Values are found
 * by searching forward, so the elements must appear in the order each ReadFromXml asks for them.
 * Index and color fields hold -1 until they are read.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Arction.Wpf.SemibindableCharting.Maps.Configuration
{
	class ItemConfigurationBase
	{
		internal List<int> m_listFields = new List<int>();
		internal int m_iNameFieldIndex = -1;	

		public ItemConfigurationBase()
		{
		}

		/// <summary>
		/// ReadToFollowing skips ahead to the next element with this name; if there is none, the
		/// reader ends up at end of input and the content read throws.
		/// </summary>
		protected int ReadXmlNodeValueAsInt(XmlReader xmlReader, string s)
		{
			xmlReader.ReadToFollowing(s);
			return xmlReader.ReadElementContentAsInt();
		}

		protected string ReadXmlNodeValueAsString(XmlReader xmlReader, string s)
		{
			xmlReader.ReadToFollowing(s);
			return xmlReader.ReadString();
		}

		/// <summary>
		/// Collects the integers under "fields" in the sequence f0, f1, f2 and so on, and stops at
		/// the first missing number, so f0=3, f1=7, f3=9 yields [3, 7].
		/// </summary>
		protected void ReadFields(XmlReader xml)
		{
			xml.ReadToFollowing("fields");
			if (xml.NodeType == XmlNodeType.Element)
			{				
				// The subtree reader confines the search to this element, so a missing fN ends the
				// loop instead of matching later content.
				System.Xml.XmlReader xh = xml.ReadSubtree();				

				int iIndex = 1;
				xh.ReadToFollowing("f0");

				// A failed ReadToFollowing leaves the subtree reader at its end, where NodeType is
				// no longer Element.
				while (xh.NodeType == XmlNodeType.Element)
				{
					m_listFields.Add(xh.ReadElementContentAsInt());
					string str = "f" + iIndex.ToString();
					xh.ReadToFollowing(str);
					iIndex++;
				}
				xh.Close();
			}
		}
	}

	class PolygonConfiguration : ItemConfigurationBase
	{
		internal int m_iPopulationFieldIndex = -1;
		internal int m_iColor1 = -1;
		internal int m_iColor2 = -1;
		internal int m_iBorderColor = -1;

		public PolygonConfiguration()
		{
		}

		internal void ReadFromXml(XmlReader xml)
		{
			m_iNameFieldIndex = ReadXmlNodeValueAsInt(xml, "namefield");
			m_iPopulationFieldIndex = ReadXmlNodeValueAsInt(xml, "populationfield");
			m_iColor1 = ReadXmlNodeValueAsInt(xml, "color1");
			m_iColor2 = ReadXmlNodeValueAsInt(xml, "color2");
			m_iBorderColor = ReadXmlNodeValueAsInt(xml, "bordercolor");
			base.ReadFields(xml);
			// The reader is closed after parsing, so callers cannot read anything further from it.
			xml.Close();
		}
	}

	class PointConfiguration : ItemConfigurationBase
	{
		internal int m_iColor = -1;

		public PointConfiguration()
		{
		}

		internal void ReadFromXml(XmlReader xml)
		{
			m_iColor = ReadXmlNodeValueAsInt(xml, "color");
			m_iNameFieldIndex = ReadXmlNodeValueAsInt(xml, "namefield");
			base.ReadFields(xml);
			xml.Close();
		}
	}

	class LineConfiguration : ItemConfigurationBase
	{
		internal int m_iColor = -1;
		internal int m_iPopulationFieldIndex = -1;
		internal int m_iCountryFieldIndex = -1;
		internal int m_iLineStrokeWidthField = -1;
		public LineConfiguration()
		{
		}

		internal void ReadFromXml(XmlReader xml)
		{
			m_iColor = ReadXmlNodeValueAsInt(xml, "color");
			m_iNameFieldIndex = ReadXmlNodeValueAsInt(xml, "namefield");	
			m_iCountryFieldIndex = ReadXmlNodeValueAsInt(xml, "countryfield");
			m_iLineStrokeWidthField = ReadXmlNodeValueAsInt(xml, "linestrokewidth");
			base.ReadFields(xml);
			xml.Close();
		}
	}

	class LayerConfiguration
	{
		internal string m_strFilename;
		internal string m_strName;
		internal MapLayer.LayerType m_layerType = MapLayer.LayerType.Other;
		internal ItemConfigurationBase m_layerData;
		internal Encoding m_encoding = Encoding.UTF7;

		public LayerConfiguration()
		{
		}
	}

	class MapConfiguration
	{
		internal int m_iVersion = -1;
		internal string m_strFilename;
		internal string m_strDescription;	
		internal int m_iBaseLayerIndex = -1;
		internal List<LayerConfiguration> m_listLayers = new List<LayerConfiguration>();

		public MapConfiguration()
		{
		}
	}
}
