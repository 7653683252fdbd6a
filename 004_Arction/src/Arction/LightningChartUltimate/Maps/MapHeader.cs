/*
 * Holds a map's name, description and file name, exposed through read-only-in-effect properties;
 * ReadHeader fills only the description from a BinaryReader.
 */
using System;
using System.ComponentModel;
using System.IO;

using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate.Maps
{
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Map header.")]
	[Serializable]
	public class MapHeader
	{
		#region Variables

		internal string m_strDescription;
		internal string m_strName;
		internal string m_strFileName;

		#endregion

		public MapHeader()
		{
			;
		}

		[Description("Map description.")]
		public string Description
		{
			get
			{
				return m_strDescription;
			}
			set
			{
			}
		}

		[Description("Map name.")]
		public string Name
		{
			get
			{
				return m_strName;
			}
			set
			{
			}
		}

		[Description("Map file name.")]
		public string FileName
		{
			get
			{
				return m_strFileName;
			}
			set
			{
			}
		}

		internal void ReadHeader(BinaryReader reader)
		{
			// The first string in the stream is read and discarded, so the description is the
			// second string.
			reader.ReadString();
			m_strDescription = reader.ReadString();
		}	
	}
}
