/*
 * Represents one step of a value-range palette: a color paired with a maximum value, plus a flag
 * for showing the step's legend label. Each step keeps a back reference to its owning
 * ValueRangePalette. The constructors that take a color and a value ask that owner to run
 * CalcMinMax right after storing them. Two flags record whether the step came from user code
 * through a public constructor or from the palette through the internal one. The owner reference
 * is not serialized; TDC restores it from Owner, and Dispose drops it. The property setters only
 * store the value and raise OnPropertyChanged; none of them calls CalcMinMax.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Windows.Media;

using Arction.Wpf.Charting.TypeConverters;
using System.Drawing;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Palette step.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Palette step.")]
	public partial class PaletteStep : ChartNode
	{
		#region fields

		// When palette step is created with PaletteStep-constructor this member is set true
		internal bool m_bIsCreatedByPaletteContructor = false;
		// Has this object been created by user code to desingtime object collection?
		internal bool m_bIsCreatedByUserCode = false;

		// Owner object
		[NonSerialized]
		internal ValueRangePalette m_valueRangePalette = null;

		// Step color
		internal System.Drawing.Color m_color = System.Drawing.Color.LightGray;

		// Step maximum value
		internal double m_dMaxValue = 0;

		/// <summary>
		/// Whether the legend shows a label for this step; true by default.
		/// </summary>
		internal bool m_bShowLegendLabel = true;

		#endregion

		#region Constructors and ToString()

		public PaletteStep(ValueRangePalette owner) : base(owner)
		{
			// This constructor keeps the LightGray default color and a maximum of 0, and it does
			// not call CalcMinMax.
			m_valueRangePalette = owner;
			m_bIsCreatedByUserCode = true;
		}


		public PaletteStep(ValueRangePalette owner, System.Windows.Media.Color color, double value)
			: base(owner)
		{
			m_bIsCreatedByUserCode = true;
			m_valueRangePalette = owner;
			m_color = color.C();
			m_dMaxValue = value;
			// CalcMinMax runs after m_dMaxValue is set, so the owner sees the new value. The owner
			// must not be null here.
			m_valueRangePalette.CalcMinMax();
		}



		internal PaletteStep(ValueRangePalette owner, System.Windows.Media.Color color, double value, bool bIsCreatedByPaletteContructor)
			: base(owner)
		{
			// This constructor never sets m_bIsCreatedByUserCode, so the flag stays false for
			// steps the palette creates.
			m_bIsCreatedByPaletteContructor = bIsCreatedByPaletteContructor;
			m_color = color.C();
			m_dMaxValue = value;
			m_valueRangePalette = owner;
			m_valueRangePalette.CalcMinMax();

		}


		/// <summary>
		/// Default constructor.
		/// </summary>
		public PaletteStep()
		{ }

		#endregion

		#region Color
		/// <summary>
		/// Step color.
		/// </summary>
		[DefaultValue(typeof(System.Windows.Media.Color), "LightGray")]
		[Description("Step color.")]
		public System.Windows.Media.Color Color
		{
			get { return m_color.ToWpfColor(); }
			set
			{
				// The color is stored as a System.Drawing color through C(), and the getter
				// converts it back with ToWpfColor.
				m_color = value.C();
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region  MaxValue
		/// <summary>
		/// Step maximum value.
		/// </summary>
		[DefaultValue(typeof(double), "0.0")]
		[Description("Step maximum value.")]
		public double MaxValue
		{
			get { return m_dMaxValue; }
			set
			{
				// Unlike the constructors, this setter does not ask the owner to run CalcMinMax.
				m_dMaxValue = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region ShowLegendLabel
		/// <summary>
		/// Step VALUE-text display.
		/// </summary>
		[Description("Show palette step labels.")]
		[DefaultValue(true)]
		public bool ShowLegendLabel
		{
			get { return m_bShowLegendLabel; }
			set
			{
				m_bShowLegendLabel = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region ClassDestructor

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			// Only the reference is cleared; the owning palette itself is not disposed.
			m_valueRangePalette = null;
			base.Dispose(disposing);
		}
		#endregion

		#region DesigntimeProperty stuff below

		/// <inheritdoc/>
		internal override bool TDC(IChartNodeInternal node)
		{
			bool changeState = base.TDC(node);
			// If the owner is not a ValueRangePalette, the as-cast leaves m_valueRangePalette
			// null.
			m_valueRangePalette = Owner as ValueRangePalette;
			return changeState;
		}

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
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "OK")]
		public override string ToString()
		{
			return "";
		}
		#endregion
	}

}
