using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Series3D;

namespace Arction.LightningChartUltimate.Views.View3D
{
	/// <summary>
	/// Legend box in 3D shows the series names and draw styles in box.
	/// </summary>
	/// <remarks>
	/// <image url="Pictures/Settings in Designer/Chart Level/View 3D methods and events/View3D.LegendBox.png" scale="1.0"/>
	/// 
	/// LegendBox.
	/// 
	/// </remarks>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Legend box shows the series names and draw styles in a box.")]
	public class LegendBox3D : LegendBoxBase
	{
		//3D Event Handler
		/// <summary>
		/// Delegate for event SeriesTitleMouseMoveOverOn.
		/// </summary>
		[Description("Delegate for event Zoomed.")]
		public delegate void SeriesTitleMouseMoveOverOnHandler(SeriesBase3D series);

		/// <summary>
		/// Delegate for event SeriesTitleMouseMoveOverOff.
		/// </summary>
		[Description("Delegate for event Zoomed.")]
		public delegate void SeriesTitleMouseMoveOverOffHandler(SeriesBase3D series);

		/// <summary>
		/// Event is user is moving mouse over this title.
		/// <param name="series">Series with the title</param>
		/// </summary>
		[Description("Mouse is moved over on series title.")]
		[Category("Chart")]
		[field: NonSerialized]
		public new event SeriesTitleMouseMoveOverOnHandler SeriesTitleMouseMoveOverOn;

		/// <summary>
		/// Event is user is moving mouse off this title.
		/// <param name="series">Series with the title</param>
		/// </summary>
		[Description("Mouse is moved over off series title.")]
		[Category("Chart")]
		[field: NonSerialized]
		public new event SeriesTitleMouseMoveOverOffHandler SeriesTitleMouseMoveOverOff;


		/// <summary>
		/// Changes to categorization or the category font are sent with flag 16, while color and
		/// scale changes are sent with 0.
		/// </summary>
		internal LegendBox3DCategorization m_enumCategorization = LegendBox3DCategorization.None;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public LegendBox3D()
		{
			Construct();
		}

		/// <summary>
		/// Sets the owner.
		/// </summary>
		/// <param name="owner">Owner of the chart values</param>
		public LegendBox3D(IChartNode owner)
			: base(owner)
		{
			Construct();
		}

		/// <summary>
		/// Construct this LegendBox3D.
		/// </summary>
		protected override void Construct()
		{
			// The base class constructs first, then the category font and the surface scales are
			// created.
			base.Construct();
			Construct_0();
			Construct_1();
		}

		private void Construct_1()
		{
			// Surface scales are never left null; the setter recreates them from here when given
			// null.
			m_legendBoxSurfaceScale = new LegendBoxSurfaces(this);
		}

		/// <summary>
		/// Releases all resources used by this LegendBox.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			// The fonts are disposed after the base class cleanup and set to null so a second
			// Dispose call does nothing.
			if (m_fontCategory != null)
			{
				m_fontCategory.Dispose();
				m_fontCategory = null;
			}

			if (m_fontSeriesTitle != null)
			{
				m_fontSeriesTitle.Dispose();
				m_fontSeriesTitle = null;
			}

			if (m_fontUnitsText != null)
			{
				m_fontUnitsText.Dispose();
				m_fontUnitsText = null;
			}
		}

		internal System.Drawing.Font m_fontCategory = null;
		internal System.Drawing.Color m_colorCategory = DefaultColors.LegendBoxCategory;
		internal LegendBoxSurfaces m_legendBoxSurfaceScale = null;

		/// <summary>
		/// Gets or sets the Category Legend Box categorizataion.
		/// </summary>
		[Description("Categorization."), DefaultValue(LegendBox3DCategorization.None)]
		public LegendBox3DCategorization Categorization
		{
			get { return m_enumCategorization; }
			set
			{
				m_enumCategorization = value;
				ChildPropertyChanged(this, this, 16u, "");
			}
		}

		/// <summary>
		/// Gets or sets category font.
		/// </summary>
		[Description("Category font.")]
		public System.Drawing.Font CategoryFont
		{
			get { return m_fontCategory; }
			set
			{
				// A caller-supplied font is kept by reference and disposed along with this legend
				// box.
				m_fontCategory = value;
				if (m_fontCategory == null)
				{
					// A null value is replaced with the default bold sans-serif font at size 10,
					// so the property never reads null.
					Construct_0();
				}
				ChildPropertyChanged(this, this, 16u, "");
			}
		}

		/// <summary>
		/// Gets or sets the Text Color.
		/// </summary>
		[Description("Category title color."), DefaultValue(typeof(Color), "White")]
		public System.Drawing.Color CategoryColor
		{
			get { return m_colorCategory; }
			set
			{
				m_colorCategory = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets legend box scale population strategy.
		/// </summary>
		[Description("Surface scales.")]
		public LegendBoxSurfaces SurfaceScales
		{
			get { return m_legendBoxSurfaceScale; }
			set 
			{
				m_legendBoxSurfaceScale = value;
				if (m_legendBoxSurfaceScale != null)
				{
					m_legendBoxSurfaceScale.SetSubNodeOwners(this);
				}
				else
				{
					Construct_1();
				}
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Initialize member variables.
		/// </summary>
		private void Construct_0()
		{
			m_fontCategory = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Bold);
		}

		/// <summary>
		/// on selects which event is raised; nothing happens when that event has no subscribers.
		/// </summary>
		internal void InvokeSeriesTitleMouseMove(bool on, SeriesBase3D series)
		{
			if (on)
			{
				if (SeriesTitleMouseMoveOverOn != null)
				{
					SeriesTitleMouseMoveOverOn(series);
				}
			}
			else
			{
				if (SeriesTitleMouseMoveOverOff != null)
				{
					SeriesTitleMouseMoveOverOff(series);
				}
			}
		}

		/// <summary>
		/// Gets string description of LegendBox3D.
		/// </summary>
		/// <returns>This method returns empty string.</returns>
		public override string ToString()
		{
			return "";
		}

	}
}
