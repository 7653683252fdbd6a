/*
 * Smith-chart legend box that takes all its behaviour from LegendBoxRound. Both constructors call
 * setDefaultTitle, whose body is empty, and ToString returns an empty string.
 */
using System;

using Arction.Wpf.SemibindableCharting.TypeConverters;
using Arction.Wpf.SemibindableCharting.Views.ViewRound;


namespace Arction.Wpf.SemibindableCharting.Views.ViewSmith
{
	[Serializable()]
	[System.ComponentModel.Description("LegendBox shows the series names and line/point styles in a box.")]
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	public class LegendBoxSmith : LegendBoxRound
	{
		#region Constructors (2) 

		/// <summary>
		/// Hands owner to the base constructor; the parameterless form below uses the base's
		/// parameterless constructor instead.
		/// </summary>
		public LegendBoxSmith(IChartNode owner) : base(owner)
		{
			setDefaultTitle();
		}

		public LegendBoxSmith()
		{
			setDefaultTitle();
		}

		private void setDefaultTitle()
		{
		}

		#endregion Constructors 

		#region Methods (2) 

		// Protected Methods (1) 

		protected override void Dispose(bool disposing)
		{
			// Adds no cleanup of its own; disposal is left to LegendBoxRound.
			base.Dispose(disposing);
		}


		// Public Methods (1) 

		public override string ToString()
		{
			return "";
		}

		#endregion Methods 


	}
}
