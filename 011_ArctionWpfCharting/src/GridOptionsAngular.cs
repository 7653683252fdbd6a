namespace Arction.Wpf.Charting
{
	using System;
	using System.ComponentModel;

	using Arction.Wpf.Charting.SeriesXY;
	using Arction.Wpf.Charting.Views;
	using Arction.Wpf.Charting.Views.ViewXY;
	using Arction.Wpf.Charting.Views.ViewPolar;
	using Arction.Wpf.Charting.Views.View3D;
	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.TypeConverters;
	using Arction.Wpf.Charting.Legends;
	using Arction.Wpf.Charting.Tools;


	/// <summary>
	/// This class represents grid options for angular grid. 
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Grid options for angular grid.")]
	public class GridOptionsAngular : GridOptionsRound
	{

		#region public Methods and Properties

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public GridOptionsAngular()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owning IChartNode.</param>
		public GridOptionsAngular(IChartNode owner) : base(owner)
		{
		}

		#endregion
		#endregion
	}
}
