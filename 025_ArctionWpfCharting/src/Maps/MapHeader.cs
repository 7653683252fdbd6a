/*
 * Holds a map's name, description and file name for display in property grids. A forwards to
 * ReadFrom, which reads two strings from a BinaryReader and keeps only the second as the
 * description.
 */
using System;

namespace Arction.Wpf.Charting.Maps
{
	[Serializable]
	[System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	[System.ComponentModel.Description("Map header.")]
	public class MapHeader
	{
		internal string m_strDescription;
		internal string m_strName;
		internal string m_strFileName;

		public MapHeader()
		{
		}

		[System.ComponentModel.Description("Map description.")]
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

		[System.ComponentModel.Description("Map name.")]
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

		[System.ComponentModel.Description("Map file name.")]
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

		// 012's Map's name of ReadFrom.
		internal void A(System.IO.BinaryReader reader)
		{
			ReadFrom(reader);
		}

		internal void ReadFrom(System.IO.BinaryReader reader)
		{
			// Consumes the leading string so the reader advances to the description. Its value is
			// not stored.
			reader.ReadString();
			m_strDescription = reader.ReadString();
		}
	}
}
