/*
 * Reads a city record from a binary stream in one pass, keeping two strings, a population count, a
 * point location and a set of string pairs. It also sets the four values LOB, MOB, NOB and OOB
 * from that point. The stream must follow the exact order SetMapFileData reads in, and the public
 * properties expose the stored fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;


namespace Arction.WinForms.Charting.Maps
{
	/// <summary>
	/// Cities property and style class.
	/// 
	/// City.
	/// </summary>
	[Serializable]
	[Description("City.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public partial class City : MapItem
	{

		#region Non-serializable members

		/// <summary>
		/// As a [NonSerialized] field it is not written by binary serialization and reads back as
		/// its default.
		/// </summary>
		[NonSerialized]
		internal RectangleF m_rectBoundsMap;

		#endregion

		/// <summary>
		/// City constructor.
		/// </summary>
		public City()
			: base(null, MapLayer.LayerType.City)
		{
		}


		/// <summary>
		/// City constructor.
		/// </summary>
		public City(MapLayer owner)
			: base(owner, MapLayer.LayerType.City)
		{
		}

		/// <summary>
		/// City constructor.
		/// </summary>
		public City(MapLayer owner, int id)
			: base(owner, MapLayer.LayerType.City, id)
		{
		}


		/// <summary>
		/// New instances start true; binary deserialization skips field initializers, so a
		/// deserialized City has false here.
		/// </summary>
		[NonSerialized]
		internal bool m_dirty = true;

		/// <summary>
		/// Reads in this order: string, string, UInt32, two Singles, an Int32 count, then that many
		/// key/value string pairs; a short stream ends in EndOfStreamException from the reader.
		/// </summary>
		internal void SetMapFileData(BinaryReader br)
		{

			//deserialize metadata
			m_strName = br.ReadString();
			m_strCountry = br.ReadString();
			m_uiPopulation = br.ReadUInt32();
			m_pointLocation = new PointFloat();
			m_pointLocation.X = br.ReadSingle();
			m_pointLocation.Y = br.ReadSingle();

			//deserialize bounds
			LOB = m_pointLocation.X;
			// The X pair and the Y pair both take the point's coordinate, giving a zero-size
			// extent at the location.
			MOB = m_pointLocation.X;
			NOB = m_pointLocation.Y;
			OOB = m_pointLocation.Y;


			int iDictCount = br.ReadInt32();
			// Cleared first, so calling this again replaces the previous pairs instead of adding
			// to them.
			m_dictValues.Clear();
			for (int i = 0; i < iDictCount; i++) {
				string strKey = br.ReadString();
				string strValue = br.ReadString();
				m_dictValues.Add(strKey, strValue);
			}
		}


		internal PointFloat m_pointLocation;
		/// <summary>
		/// Location.
		/// </summary>
		[Description("Location.")]
		public PointFloat Location {
			get { return m_pointLocation; }
			set {


			}
		}

		internal uint m_uiPopulation;
		/// <summary>
		/// Population.
		/// </summary>
		[Description("Population.")]
		public uint Population {
			get { return m_uiPopulation; }
			set {


			}
		}


		internal string m_strCountry;
		/// <summary>
		/// Country name.
		/// </summary>
		[Description("Country name.")]
		public string Country {
			get { return m_strCountry; }
			set {


			}
		}

	}
}
