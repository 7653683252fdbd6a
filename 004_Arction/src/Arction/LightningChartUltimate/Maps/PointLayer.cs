/*
 * Map layer that adds a single main color, reporting each color change up the node tree, and shows
 * as an empty string.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate.Maps
{
	#region PointLayer Class

	/// <summary>
	/// PointLayer.
	/// </summary>
	[Description("PointLayer.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	public class PointLayer : MapLayer
	{
		internal Color m_color;

		#region Public properties

		/// <summary>
		/// Main color.
		/// </summary>
		[Description("Main color.")]
		public Color Color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;
				// Reports the change through the node tree with flag value 0.
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		#endregion

		#region Construction

		/// <summary>
		/// 'Default' constructor.
		/// </summary>
		public PointLayer() : base()
		{
			;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner map</param>
		public PointLayer(Map owner) : base(owner)
		{
			;
		}

		#endregion Construction

		/// <summary>
		/// An empty string, so any display built from ToString shows no text for this layer.
		/// </summary>
		public override string ToString()
		{
			return "";
		}
	}

	#endregion
}
