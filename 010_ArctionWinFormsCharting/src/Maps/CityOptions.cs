/*
 * Holds a map node's city display settings: a CityType choice, a major-city population threshold
 * and an owned list of population categories, each built from one population value with its own
 * title font and point style. Both constructors run Reset, which builds six defaults created with
 * this node; CreateDefaultPopulationCategories builds a matching list with no owner and fixed
 * sans-serif fonts. The list setter, YEC and Dispose pass through to every non-null category, and
 * each property setter ends by calling WEC with this node as both first arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Maps
{
	/// <summary>
	/// City options class.
	/// </summary>
	[Serializable]
	[Description("CityOptions.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class CityOptions : ChartNode
	{

		/// <summary>
		/// City type to show on map.
		/// </summary>
		[Description("Cities type.")]
		public enum CityType
		{
			/// <summary>
			/// Don't show cities.
			/// </summary>
			Off,

			/// <summary>
			/// Show major cities.
			/// </summary>
			Major,

			/// <summary>
			/// Show all cities.
			/// </summary>
			All
		}


		/// <summary>
		/// Default CityOptions Constructor.
		/// </summary>
		public CityOptions()
			: base()
		{
			Reset();
		}

		/// <summary>
		/// CityOptions Constructor.
		/// </summary>
		/// <param name="mapData">Owner map.</param>
		public CityOptions(Map mapData)
			: base(mapData)
		{
			Reset();
		}


		/// <summary>
		/// Not initialized, so it starts at Off, the first member, which matches the DefaultValue
		/// on ShowCities.
		/// </summary>
		internal CityOptions.CityType m_cityType;

		#region Population category properties

		/// <summary>
		/// Categories in this list are disposed by this node when a different list is assigned and
		/// when the node is disposed.
		/// </summary>
		internal List<PopulationCategory> m_listPopulationCategories;

		/// <summary>
		/// Disposes and clears the current list, unless the same list is given again, before taking
		/// the new one and attaching each non-null category to this node.
		/// </summary>
		private void SetPopulationCategories(List<PopulationCategory> value)
		{
			// Assigning the current list again must not detach it, since detaching disposes and
			// clears that same list; its categories are only re-attached.
			if (!ReferenceEquals(value, m_listPopulationCategories)) {
				DetachPopulationCategories();
			}
			// A null list is allowed; YEC, Dispose and later detaches all check for it.
			m_listPopulationCategories = value;
			if (m_listPopulationCategories != null) {
				foreach (PopulationCategory cat in m_listPopulationCategories) {
					if (cat != null) {
						// Each non-null category gets YEC with this node; null entries are skipped
						// here and wherever the list is walked.
						cat.YEC(this);
					}
				}
			}
		}

		private void DetachPopulationCategories()
		{
			if (m_listPopulationCategories != null) {
				foreach (PopulationCategory cat in m_listPopulationCategories) {
					if (cat != null) {
						cat.Dispose();
					}
				}
				// The list object is cleared in place, so a caller still holding the old list
				// finds it empty, with its former categories disposed.
				m_listPopulationCategories.Clear();
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// Categories are disposed only when disposing is true, and before base.Dispose runs.
			if (disposing) {
				if (m_listPopulationCategories != null) {
					DetachPopulationCategories();
				}
			}
			base.Dispose(disposing);
		}


		private void Reset()
		{
			// fonts, defPointStyles and uiPopulations below each hold exactly this many entries
			// and are read with the same index i.
			int count = 6;

			// Reset is private and called only from the constructors, where the list is still
			// null, so this detach does nothing there.
			DetachPopulationCategories();
			m_listPopulationCategories = new List<PopulationCategory>(count);

			//	default population cat
			Font[] fonts = new Font[] {
				A.EB.C(A.DB.GC),
				A.EB.C(A.DB.HC),
				A.EB.C(A.DB.IC),
				A.EB.C(A.DB.JC),
				A.EB.C(A.DB.KC),
				A.EB.C(A.DB.LC)};


			// Only the RGB parts are used: each style below takes one of these with alpha 200,
			// plus white at alpha 128.
			Color clrCityWhite = Color.White;
			Color clrCityCyan = Color.Cyan;
			Color clrCityGreen = Color.Green;
			Color clrCityLime = Color.Lime;
			Color clrCitySkyBlue = Color.SkyBlue;
			Color clrCityRed = Color.Red;

			//	Default point styles
			PointShapeStyle[] defPointStyles = new PointShapeStyle[] {
				new PointShapeStyle(null,
									Shape.Rectangle,
									Color.FromArgb(200,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									Color.Black,
									Color.Black,
									Color.FromArgb(128,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									3,
									3,
									0,45,1,
									GradientFillPoint.Edge,
									Direction.None,
									null),

				new PointShapeStyle(null,
									Shape.Rectangle,
									Color.FromArgb(200,clrCityCyan.R,clrCityCyan.G,clrCityCyan.B),
									Color.Black,
									Color.Black,
									Color.FromArgb(128,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									5,
									5,
									0,45,1,
									GradientFillPoint.Edge,
									Direction.None,
									null),

				new PointShapeStyle(null,
									Shape.Rectangle,
									Color.FromArgb(200,clrCityGreen.R,clrCityGreen.G,clrCityGreen.B),
									Color.Black,
									Color.Green,
									Color.FromArgb(128,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									5,
									5,
									0,45,1,
									GradientFillPoint.Edge,
									Direction.None,
									null),

				new PointShapeStyle(null,
									Shape.Rectangle,
									Color.FromArgb(200,clrCityLime.R,clrCityLime.G,clrCityLime.B),
									Color.Black,
									Color.Blue,
									Color.FromArgb(128,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									7,
									7,
									0,0,1,
									GradientFillPoint.Edge,
									Direction.None,
									null),

				new PointShapeStyle(null,
									Shape.Rectangle,
									Color.FromArgb(200,clrCityRed.R,clrCityRed.G,clrCityRed.B),
									Color.Black,
									Color.Orange,
									Color.FromArgb(128,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									9,
									9,
									0,0,1,
									GradientFillPoint.Edge,
									Direction.None,
									null),

				new PointShapeStyle(null,
									Shape.Rectangle,
									Color.FromArgb(200,clrCitySkyBlue.R,clrCitySkyBlue.G,clrCitySkyBlue.B),
									Color.Black,
									Color.Red,
									Color.FromArgb(128,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									11,
									11,
									0,0,1,
									GradientFillPoint.Edge,
									Direction.None,
									null)


						};


			//pop categories
			uint[] uiPopulations = new uint[] { 
												0,        //city class 0
												10000,    //city class 1
												100000,    //city class 2
												500000,    //city class 3
												1000000,   //city class 4
												10000000}; //city class 5

			// Category i pairs uiPopulations[i] with fonts[i] and defPointStyles[i]; for example i
			// = 4 takes 1000000, the fifth font and the red style, and i = 5 takes 10000000 and
			// the sky-blue one, since the style array does not follow the order the colors are
			// declared in.
			for (int i = 0; i < count; i++) {
				PopulationCategory nx = new PopulationCategory(this,
																uiPopulations[i]
																);

				// m_cityTitle is dereferenced unchecked, so the PopulationCategory constructor
				// must leave it set; whatever font it made is disposed before fonts[i] takes its
				// place.
				if (nx.m_cityTitle.m_font != null) {
					nx.m_cityTitle.m_font.Dispose();
					nx.m_cityTitle.m_font = null;
				}
				nx.m_cityTitle.m_font = fonts[i];

				// The same swap is done for the point style: the category's own style is disposed,
				// the default one stored, and YEC is called with the category.
				if (nx.m_pointStyle != null) {
					nx.m_pointStyle.Dispose();
					nx.m_pointStyle = null;
				}
				nx.m_pointStyle = defPointStyles[i];
				nx.m_pointStyle.YEC(nx);

				// Unlike SetPopulationCategories, nothing calls YEC on the category here; it was
				// given this node through its constructor.
				m_listPopulationCategories.Add(nx);
			}
		}


		/// <summary>
		/// Returns an empty string.
		/// </summary>
		/// <returns>Empty string.</returns>
		public override string ToString()
		{
			return "";
		}


		/// <summary>
		/// Uses |= so every non-null category is visited even after one returns true; the call
		/// returns true if the base or any category does.
		/// </summary>
		internal override bool YEC(A.JE loNewParent)
		{
			bool bResult = base.YEC(loNewParent);

			// A null list counts as zero categories.
			int count = (m_listPopulationCategories != null) ? m_listPopulationCategories.Count : 0;
			for (int i = 0; i < count; i++) {
				if (m_listPopulationCategories[i] != null) {
					bResult |= m_listPopulationCategories[i].YEC(this);
				}
			}
			return bResult;
		}

		/// <summary>
		/// Creates the default population categories.
		/// </summary>
		public static List<PopulationCategory> CreateDefaultPopulationCategories()
		{
			// Uses the same six populations and point styles as Reset, but with fonts built right
			// here (GenericSansSerif bold at 8, 8, 9, 10, 11 and 12 points) and no owner node.
			int count = 6;
			List<PopulationCategory> listPopulationCategories = new List<PopulationCategory>(count);

			//	default population cat
			Font[] fonts = new Font[] {
				new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold),
				new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold),
				new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold),
				new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold),
				new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold),
				new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold)};


			Color clrCityWhite = Color.White;
			Color clrCityCyan = Color.Cyan;
			Color clrCityGreen = Color.Green;
			Color clrCityLime = Color.Lime;
			Color clrCitySkyBlue = Color.SkyBlue;
			Color clrCityRed = Color.Red;

			//	Default point styles
			PointShapeStyle[] defPointStyles = new PointShapeStyle[] {
				new PointShapeStyle(null,
									Shape.Rectangle,
									Color.FromArgb(200,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									Color.Black,
									Color.Black,
									Color.FromArgb(128,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									3,
									3,
									0,45,1,
									GradientFillPoint.Edge,
									Direction.None,
									null),

				new PointShapeStyle(null,
									Shape.Rectangle,
									Color.FromArgb(200,clrCityCyan.R,clrCityCyan.G,clrCityCyan.B),
									Color.Black,
									Color.Black,
									Color.FromArgb(128,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									5,
									5,
									0,45,1,
									GradientFillPoint.Edge,
									Direction.None,
									null),

				new PointShapeStyle(null,
									Shape.Rectangle,
									Color.FromArgb(200,clrCityGreen.R,clrCityGreen.G,clrCityGreen.B),
									Color.Black,
									Color.Green,
									Color.FromArgb(128,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									5,
									5,
									0,45,1,
									GradientFillPoint.Edge,
									Direction.None,
									null),

				new PointShapeStyle(null,
									Shape.Rectangle,
									Color.FromArgb(200,clrCityLime.R,clrCityLime.G,clrCityLime.B),
									Color.Black,
									Color.Blue,
									Color.FromArgb(128,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									7,
									7,
									0,0,1,
									GradientFillPoint.Edge,
									Direction.None,
									null),

				new PointShapeStyle(null,
									Shape.Rectangle,
									Color.FromArgb(200,clrCityRed.R,clrCityRed.G,clrCityRed.B),
									Color.Black,
									Color.Orange,
									Color.FromArgb(128,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									9,
									9,
									0,0,1,
									GradientFillPoint.Edge,
									Direction.None,
									null),

				new PointShapeStyle(null,
									Shape.Rectangle,
									Color.FromArgb(200,clrCitySkyBlue.R,clrCitySkyBlue.G,clrCitySkyBlue.B),
									Color.Black,
									Color.Red,
									Color.FromArgb(128,clrCityWhite.R,clrCityWhite.G,clrCityWhite.B),
									11,
									11,
									0,0,1,
									GradientFillPoint.Edge,
									Direction.None,
									null)


						};


			//pop categories
			uint[] uiPopulations = new uint[] { 
												0,        //city class 0
												10000,    //city class 1
												100000,    //city class 2
												500000,    //city class 3
												1000000,   //city class 4
												10000000}; //city class 5

			for (int i = 0; i < count; i++) {
				// These categories get a null owner and belong to no node until the list is
				// assigned through PopulationCategories, whose setter calls YEC on each.
				PopulationCategory nx = new PopulationCategory(null,
																uiPopulations[i]
																);

				if (nx.m_cityTitle.m_font != null) {
					nx.m_cityTitle.m_font.Dispose();
					nx.m_cityTitle.m_font = null;
				}
				nx.m_cityTitle.m_font = fonts[i];

				if (nx.m_pointStyle != null) {
					nx.m_pointStyle.Dispose();
					nx.m_pointStyle = null;
				}
				nx.m_pointStyle = defPointStyles[i];
				nx.m_pointStyle.YEC(nx);

				listPopulationCategories.Add(nx);
			}

			// Every call creates new fonts and styles, so returned lists share no objects with
			// each other or with any node's list.
			return listPopulationCategories;
		}





		#region Public properties

		/// <summary>
		/// Population categories.
		/// </summary>
		[Description("Population categories.")]
		public List<PopulationCategory> PopulationCategories {
			// Returns the live list; adding or replacing entries through it skips
			// SetPopulationCategories and WEC, so new entries are not attached.
			get { return m_listPopulationCategories; }
			set {
				//Detacth previous
				SetPopulationCategories(value);
				// The new list is attached before WEC runs, with 0u as the third argument where
				// the other two setters pass 16384u.
				WEC(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Being a uint, the threshold cannot be negative; the initializer and the DefaultValue
		/// attribute both give 1000000.
		/// </summary>
		internal uint m_uiMajorCityPopulation = 1000000;
		/// <summary>
		/// Major city population. City is considered major if its population is same or exceeds this value.
		/// </summary>
		[DefaultValue(1000000L)]
		[Description("Major city population. City is considered major if its population is same or exceeds this value.")]
		public uint MajorCityPopulation {
			get { return m_uiMajorCityPopulation; }
			set {
				this.m_uiMajorCityPopulation = value;
				WEC(this, this, 16384u, "");
			}
		}


		/// <summary>
		/// Show cities.
		/// </summary>
		[DefaultValue(CityType.Off)]
		[Description("Show cities.")]
		public CityOptions.CityType ShowCities {
			get { return m_cityType; }
			set {
				m_cityType = value;
				WEC(this, this, 16384u, "");
			}
		}


		#endregion


	}
}
