/*
 * Abstract base for round-chart points that holds two doubles, m_X and m_Y, whose meaning is set
 * by each derived class through its required SetValues override. For example, PointPolar keeps the
 * amplitude in m_X and the angle in radians in m_Y. OnDeserialized restores ownership links
 * through HandleOwnershipArray.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ComponentModel;

using Arction.Wpf.Charting.TypeConverters;


namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Round chart point.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Round chart point.")]
	public abstract class PointRound : ChartNode, IPointRound
	{
		#region fields

		/// <summary>
		/// X-value.
		/// </summary>
		protected double m_X;

		/// <summary>
		/// Y-value.
		/// </summary>
		protected double m_Y;

		#endregion

		#region Methods

		/// <inheritdoc/>
		public abstract void SetValues(double X, double Y);

		#endregion

		#region Constructors

		/// <summary>
		/// Passes a null owner and leaves both values at zero.
		/// </summary>
		public PointRound()
			: base(null)
		{

		}
		public PointRound(IChartNode owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Derived classes use this constructor to set both values at creation; with no owner
		/// given, the owner is null.
		/// </summary>
		internal PointRound(double x, double y, IChartNode owner = null)
			: base(owner)
		{
			m_X = x;
			m_Y = y;
		}

		#endregion

		#region ClassDestructor

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion

		#region DesigntimeProperty stuff below

		/// <summary>
		/// Restores ownership links after deserialization.
		/// </summary>
		/// <param name="context">serialization context object</param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			HandleOwnershipArray(this);
		}


		/// <inheritdoc/>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "Is CA-tool bug?")]
		public override string ToString()
		{
			// Returns an empty string unless a derived class overrides it.
			return "";
		}
		#endregion
	}

}
