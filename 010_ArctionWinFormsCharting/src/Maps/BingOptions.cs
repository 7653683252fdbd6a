using System;
using System.ComponentModel;

using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting.Maps
{
	/// <summary>
	/// Bing maps options.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class BingOptions : ChartNode
	{
		/// <summary>
		/// BingOptions Constructor.
		/// </summary>
		public BingOptions()
			: base()
		{

		}

		/// <summary>
		/// BingOptions Constructor.
		/// </summary>
		public BingOptions(TileLayer owner)
			: base(owner)
		{

		}


		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}


		#region Public properties


		internal string m_strLicenseKey;
		/// <summary>
		/// Map license key.
		/// </summary>
		[Description("Map license key.")]
		public string LicenseKey {
			get { return m_strLicenseKey; }
			set {
				m_strLicenseKey = value;
				// Change notification sent after the key is stored.
				WEC(this, this, 0u, "");
			}
		}

		#endregion

	}
}
