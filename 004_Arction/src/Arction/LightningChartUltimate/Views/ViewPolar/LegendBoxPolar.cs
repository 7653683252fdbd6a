/*
 * Extends the shared legend box for the polar view with two mouse-over events, category settings
 * and read-only access to the value and units styles that the base class stores. Both constructors
 * run Construct, which calls the base setup and then creates the default category font. The
 * legend's own code calls FireMouseMoveOver to raise whichever of the two events matches the mouse
 * state. The Categorization, CategoryFont and CategoryColor setters store the value and then
 * report the change through ChildPropertyChanged. Dispose releases the category font after the
 * base resources.
 */
namespace Arction.LightningChartUltimate.Views.ViewPolar
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing.Design;

	using Arction.LightningChartUltimate;
	using Arction.LightningChartUltimate.TypeConverters;
	using Arction.LightningChartUltimate.UITypeEditors;
	using Arction.LightningChartUltimate.Extensions;

	/// <summary>
	/// Legend box shows the series names and line/point styles in a box.
	/// </summary>

	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[System.ComponentModel.Description("Legend box shows the series names and line/point styles in a box.")]
	//Legend box
	public class LegendBoxPolar : LegendBoxBase
	{
		#region public event SeriesTitleMouseMoveOverOnHandler SeriesTitleMouseMoveOverOn

		/// <summary>
		/// The field holds the event's subscriber list and is marked NonSerialized, so handlers are
		/// left out when the Serializable legend box is serialized.
		/// </summary>
		[NonSerialized]
		SeriesTitleMouseMoveOverOnHandler m_seriesTitleMouseMoveOverOn;

		/// <summary>
		/// Mouse is moved over on series title.
		/// </summary>
		[Category("Chart")]
		[System.ComponentModel.Description("Mouse is moved over on series title.")]
		public event SeriesTitleMouseMoveOverOnHandler SeriesTitleMouseMoveOverOn
		{
			// Lock-free add: take a snapshot of the list, combine the new handler into it, and
			// store the result only if the field still equals the snapshot. CompareExchange
			// returns the field's current value, and a mismatch means another thread changed it,
			// so the loop retries from that value. If two threads add at once, one retry keeps
			// both handlers.
			add
			{
				SeriesTitleMouseMoveOverOnHandler seriesTitleMouseMoveOverOn = this.m_seriesTitleMouseMoveOverOn;
				SeriesTitleMouseMoveOverOnHandler comparand;
				do
				{
					comparand = seriesTitleMouseMoveOverOn;
					SeriesTitleMouseMoveOverOnHandler value2 = (SeriesTitleMouseMoveOverOnHandler)Delegate.Combine(comparand, value);
					seriesTitleMouseMoveOverOn = System.Threading.Interlocked.CompareExchange<SeriesTitleMouseMoveOverOnHandler>(ref this.m_seriesTitleMouseMoveOverOn, value2, comparand);
				}
				while((object)seriesTitleMouseMoveOverOn!=(object)comparand);
			}
			// Same compare-and-swap loop using Delegate.Remove. Removing a handler that was never
			// added returns the list unchanged, and the loop ends after one pass.
			remove
			{
				SeriesTitleMouseMoveOverOnHandler seriesTitleMouseMoveOverOn = this.m_seriesTitleMouseMoveOverOn;
				SeriesTitleMouseMoveOverOnHandler comparand;
				do
				{
					comparand = seriesTitleMouseMoveOverOn;
					SeriesTitleMouseMoveOverOnHandler value2 = (SeriesTitleMouseMoveOverOnHandler)Delegate.Remove(comparand, value);
					seriesTitleMouseMoveOverOn = System.Threading.Interlocked.CompareExchange<SeriesTitleMouseMoveOverOnHandler>(ref this.m_seriesTitleMouseMoveOverOn, value2, comparand);
				}
				while((object)seriesTitleMouseMoveOverOn!=(object)comparand);
			}
		}
		#endregion

		#region public event SeriesTitleMouseMoveOverOffHandler SeriesTitleMouseMoveOverOff

		/// <summary>
		/// Subscriber list for the mouse-leave event, also excluded from serialization.
		/// </summary>
		[NonSerialized]
		SeriesTitleMouseMoveOverOffHandler m_seriesTitleMouseMoveOverOff;

		/// <summary>
		/// Mouse is moved over off series title.
		/// </summary>
		[Category("Chart")]
		[System.ComponentModel.Description("Mouse is moved over off series title.")]
		public event SeriesTitleMouseMoveOverOffHandler SeriesTitleMouseMoveOverOff
		{
			// Same retry loop as the SeriesTitleMouseMoveOverOn add accessor.
			add
			{
				SeriesTitleMouseMoveOverOffHandler seriesTitleMouseMoveOverOff = this.m_seriesTitleMouseMoveOverOff;
				SeriesTitleMouseMoveOverOffHandler comparand;
				do
				{
					comparand = seriesTitleMouseMoveOverOff;
					SeriesTitleMouseMoveOverOffHandler value2 = (SeriesTitleMouseMoveOverOffHandler)Delegate.Combine(comparand, value);
					seriesTitleMouseMoveOverOff = System.Threading.Interlocked.CompareExchange<SeriesTitleMouseMoveOverOffHandler>(ref this.m_seriesTitleMouseMoveOverOff, value2, comparand);
				}
				while((object)seriesTitleMouseMoveOverOff!=(object)comparand);
			}
			remove
			{
				SeriesTitleMouseMoveOverOffHandler seriesTitleMouseMoveOverOff = this.m_seriesTitleMouseMoveOverOff;
				SeriesTitleMouseMoveOverOffHandler comparand;
				do
				{
					comparand = seriesTitleMouseMoveOverOff;
					SeriesTitleMouseMoveOverOffHandler value2 = (SeriesTitleMouseMoveOverOffHandler)Delegate.Remove(comparand, value);
					seriesTitleMouseMoveOverOff = System.Threading.Interlocked.CompareExchange<SeriesTitleMouseMoveOverOffHandler>(ref this.m_seriesTitleMouseMoveOverOff, value2, comparand);
				}
				while((object)seriesTitleMouseMoveOverOff!=(object)comparand);
			}
		}
		#endregion

		/// <summary>
		/// The category font is not created here; Construct creates it.
		/// </summary>
		internal Color m_colorCategory = DefaultColors.LegendBoxCategory;
		internal Font m_fontCategory;
		internal PolarLegendBoxCategorization m_enumCategorization;

		/// <summary>
		/// Delegate for event SeriesTitleMouseMoveOverOff.
		/// </summary>
		[System.ComponentModel.Description("Delegate for event Zoomed.")]
		public delegate void SeriesTitleMouseMoveOverOffHandler(MouseMoveItem series);

		/// <summary>
		/// Delegate for event SeriesTitleMouseMoveOverOn.
		/// </summary>
		[System.ComponentModel.Description("Delegate for event Zoomed.")]
		public delegate void SeriesTitleMouseMoveOverOnHandler(MouseMoveItem series);

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner node.</param>
		public LegendBoxPolar(IChartNode owner) : base(owner)
		{
			// Both constructors call Construct, so the category font exists whichever constructor
			// creates the object.
			Construct();
		}

		/// <summary>
		/// Default constructor.
		/// The Owner of this chart object is supposed to be set separately.
		/// </summary>
		public LegendBoxPolar() : base()
		{
			Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		protected override void Construct()
		{
			// The base setup runs first, and then the category font is created.
			base.Construct();

			this.ConstructLegendBoxAdditional();
		}

		/// <summary>
		/// Releases resources.
		/// </summary>
		public override void Dispose()
		{
			// The legend box disposes whatever font CategoryFont holds, including one a caller
			// assigned, so callers should not keep using that font afterward.
			base.Dispose();

			if(m_fontCategory != null)
			{
				m_fontCategory.Dispose();
				// Setting the field to null makes a second Dispose call skip the font.
				m_fontCategory = null;
			}
		}

		/// <summary>
		/// When mouseOn is true only SeriesTitleMouseMoveOverOn fires, and when it is false only
		/// SeriesTitleMouseMoveOverOff fires. The null checks skip raising an event that has no
		/// subscribers.
		/// </summary>
		internal void FireMouseMoveOver(bool mouseOn, MouseMoveItem series)
		{
			// Fire the mouse enter or leave event.
			if(mouseOn)
			{
				if(null != this.m_seriesTitleMouseMoveOverOn)
				{
					this.m_seriesTitleMouseMoveOverOn(series);
				}
			}
			else
			{
				if(null != this.m_seriesTitleMouseMoveOverOff)
				{
					this.m_seriesTitleMouseMoveOverOff(series);
				}
			}
		}

		/// <summary>
		/// Series value label font.
		/// </summary>
		[System.ComponentModel.Description("Series value label font.")]
		[Browsable(false)]
		public Font ValueLabelFont
		{
			get
			{
				// Returns the font held in the base class's field. Setting it is not possible
				// through this property.
				return m_fontValueText;
			}
		}

		/// <summary>
		/// Series value label color.
		/// </summary>
		[System.ComponentModel.Description("Series value label color.")]
		[Browsable(false)]
		public Color ValueLabelColor
		{
			get
			{
				// The base class's stored value is converted to a Color on every read.
				return ConversionRoutines.ToColor(m_colorSeriesValue);
			}
		}

		/// <summary>
		/// Units text font.
		/// </summary>
		[System.ComponentModel.Description("Units text font.")]
		[Browsable(false)]
		public Font UnitsFont
		{
			get
			{
				return m_fontUnitsText;
			}
		}

		/// <summary>
		/// Units text color.
		/// </summary>
		[System.ComponentModel.Description("Units text color.")]
		[DefaultValue(typeof(Color), "White")]
		[Browsable(false)]
		public Color UnitsColor
		{
			get
			{
				return ConversionRoutines.ToColor(m_colorUnits);
			}
		}

		/// <summary>
		/// ToString.
		/// </summary>
		/// <returns>string.</returns>
		public override string ToString()
		{
			// Returns an empty string, so any display that uses ToString shows no text for this
			// object.
			return "";
		}

		/// <summary>
		/// Categorization.
		/// </summary>
		[System.ComponentModel.Description("Categorization.")]
		[DefaultValue(PolarLegendBoxCategorization.None)]
		public PolarLegendBoxCategorization Categorization
		{
			get
			{
				return (PolarLegendBoxCategorization)m_enumCategorization;
			}
			set
			{
				m_enumCategorization = value;

				// Reports the change with flag 16u, the same flag CategoryFont uses. CategoryColor
				// passes 0u instead.
				ChildPropertyChanged(this, this, 16u, "");
			}
		}

		/// <summary>
		/// Category font.
		/// </summary>
		[System.ComponentModel.Description("Category font.")]
		public Font CategoryFont
		{
			get
			{
				return m_fontCategory;
			}
			set
			{
				m_fontCategory = value;

				// Assigning null does not leave the font null. It creates a new default bold
				// 10-point sans-serif font, so the getter returns a font until Dispose runs.
				if(m_fontCategory == null)
				{
					//Restore default font.
					ConstructLegendBoxAdditional();
				}

				// This call runs after the null case is handled, so the report always follows a
				// font being set.
				ChildPropertyChanged(this, this, 16u, "");
			}
		}

		/// <summary>
		/// Category title color.
		/// </summary>
		[System.ComponentModel.Description("Category title color.")]
		[DefaultValue(typeof(Color), "White")]
		public Color CategoryColor
		{
			get
			{
				return m_colorCategory;
			}
			set
			{
				m_colorCategory = value;

				// Unlike the font and categorization setters, this setter passes flag 0u.
				ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Construct calls this helper, and so does the CategoryFont setter when it is given null.
		/// Each call makes a new font and overwrites the field without disposing the old one.
		/// </summary>
		void ConstructLegendBoxAdditional()
		{
			//Set default font for category
			m_fontCategory = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
		}
	}
}
