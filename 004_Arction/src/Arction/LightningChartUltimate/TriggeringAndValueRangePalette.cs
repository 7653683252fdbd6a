/*
 * Holds two chart option nodes and a property converter. Triggering is tied to an X axis (NJB) and
 * a trigger series (OJB). Its setters call UpdateTrigger, which runs SeekToTrigger to find a level
 * crossing in a window behind the scroll position. SeekToTrigger then moves the axis so the
 * crossing sits at the configured percentage of the graph width, and passes the result to
 * TriggeringPositionChanged. ValueRangePalette keeps the user's steps, a sorted copy filtered by
 * MinValue (QJB) and a lookup list (PJB). UYC rebuilds the lookup list: values are converted for
 * 3D surface series, then sorted and deduplicated. GetColorByValue reads that list. Both nodes
 * forward changes to their owner through ChildPropertyChanged.
 */
using SharpDX;
using SharpDX.Direct3D9;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
namespace Arction.LightningChartUltimate
{
	[Serializable, Description("Triggered oscilloscope view options."), TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	public class Triggering : ChartNode
	{
		/// <summary>
		/// The parameters match, in order, the object array that SeekToTrigger hands over with this
		/// handler.
		/// </summary>
		[Description("Delegate for event OnTrigPosChanged.")]
		public delegate void TrigPositionChangedHandler(bool trigPosFound, double trigLevel, double triggeredXPosition, SeriesXY.PointLineSeriesBase triggerSeries, LightningChartUltimate chart);

		/// <summary>
		/// The owning X axis. Its A is cast to ViewXY to look up series lists, and its B is the
		/// chart used for the event call.
		/// </summary>
		[NonSerialized]
		internal Axes.AxisX NJB;

		[NonSerialized]
		internal global::A.U AH;

		[NonSerialized]
		internal global::A.U BH;

		/// <summary>
		/// The series searched for the trigger. It is null when the index is -1 or no axis has been
		/// attached yet.
		/// </summary>
		[NonSerialized]
		internal SeriesXY.ILevelTriggable OJB;

		internal bool m_bTriggeringActive;

		internal TriggeringSeriesType m_enumTriggerSeriesType = TriggeringSeriesType.SampleDataSeries;

		/// <summary>
		/// The index as last set. The getter returns it only while no axis, view or series is
		/// attached.
		/// </summary>
		internal int m_iTriggerLineSeriesIndex = -1;

		/// <summary>
		/// Percentage of the axis width, kept between 0 and 100 by the setter.
		/// </summary>
		internal double m_dTrigXPos = 30.0;

		internal double m_dTrigLevel = 10.0;

		internal TriggeringEdge m_enumEdge;

		internal StaticXGrid m_staticXGridMajorOptions;

		internal StaticXGrid m_staticXGridMinorOptions;

		[Description("The triggering position has been changed."), Category("Events")]
		public event TrigPositionChangedHandler TriggeringPositionChanged;

		[Description("Triggering series type."), DefaultValue(TriggeringSeriesType.SampleDataSeries)]
		public TriggeringSeriesType TriggerSeriesType
		{
			get
			{
				return this.m_enumTriggerSeriesType;
			}
			set
			{
				this.m_enumTriggerSeriesType = value;
				// Reassigning the index re-runs SetTriggerSeriesIndex under the new type, so OJB
				// is taken from the matching list. This throws if the current index is out of
				// range for the new list.
				this.TriggerLineSeriesIndex = this.TriggerLineSeriesIndex;
			}
		}

		[DefaultValue(-1), Description("Index of series used for triggering. Give -1 when you don't want to assign it.")]
		public int TriggerLineSeriesIndex
		{
			get
			{
				// While attached, the index is read live from the series' position in its view
				// list. Reordering the series changes the result, and a series that was removed
				// yields -1.
				if (this.NJB != null && this.NJB.A != null && this.OJB != null)
				{
					if (this.OJB is SeriesXY.PointLineSeries)
					{
						return ((Views.ViewXY.ViewXY)this.NJB.A).m_listPointLineSeries.IndexOf((SeriesXY.PointLineSeries)this.OJB);
					}
					return ((Views.ViewXY.ViewXY)this.NJB.A).m_listSampleDataSeries.IndexOf((SeriesXY.SampleDataSeries)this.OJB);
				}
				return this.m_iTriggerLineSeriesIndex;
			}
			set
			{
				this.SetTriggerSeriesIndex(value);
			}
		}

		[DefaultValue(false), Description("Is triggering active.")]
		public bool TriggeringActive
		{
			get
			{
				return this.m_bTriggeringActive;
			}
			set
			{
				this.m_bTriggeringActive = value;
				this.UpdateTrigger();
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		[DefaultValue(TriggeringEdge.Raising), Description("Triggering edge.")]
		public TriggeringEdge Edge
		{
			get
			{
				return this.m_enumEdge;
			}
			set
			{
				this.m_enumEdge = value;
				this.UpdateTrigger();
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		[DefaultValue(typeof(double), "30"), Description("Percents of graph width where the triggered position is drawn.")]
		public double TriggeringXPosition
		{
			get
			{
				return this.m_dTrigXPos;
			}
			set
			{
				// Out-of-range input is clamped rather than rejected, for example 120 becomes 100.
				if (value < 0.0)
				{
					value = 0.0;
				}
				if (value > 100.0)
				{
					value = 100.0;
				}
				this.m_dTrigXPos = value;
				this.UpdateTrigger();
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		[DefaultValue(typeof(double), "10"), Description("Trigger level in units of Y axis of triggering line series.")]
		public double TriggerLevel
		{
			get
			{
				return this.m_dTrigLevel;
			}
			set
			{
				this.m_dTrigLevel = value;
				this.UpdateTrigger();
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		[Description("Major grid options for static X major grid.")]
		public StaticXGrid StaticMajorXGridOptions
		{
			get
			{
				return this.m_staticXGridMajorOptions;
			}
			set
			{
				this.SetMajorGridOptions(value);
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		[Description("Major grid options for static X minor grid.")]
		public StaticXGrid StaticMinorXGridOptions
		{
			get
			{
				return this.m_staticXGridMinorOptions;
			}
			set
			{
				this.SetMinorGridOptions(value);
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		public Triggering()
		{
			this.Init();
		}

		public Triggering(Axes.AxisX axisX)
		{
			this.NJB = axisX;
			this.Init();
		}

		~Triggering()
		{
			if (this.BH != null && this.BH.I != null)
			{
				this.BH.I.Dispose();
				this.BH.I = null;
			}
			if (this.AH != null && this.AH.I != null)
			{
				this.AH.I.Dispose();
				this.AH.I = null;
			}
			this.BH = null;
			this.AH = null;
			this.OJB = null;
			this.NJB = null;
		}

		private void Init()
		{
			this.CreateMajorGridOptions();
			this.CreateMinorGridOptions();
		}

		private void CreateMajorGridOptions()
		{
			this.m_staticXGridMajorOptions = new StaticXGrid(this);
			this.m_staticXGridMajorOptions.m_bBehind = false;
			this.m_staticXGridMajorOptions.m_uiDivCount = 10u;
			this.m_staticXGridMajorOptions.m_enumPattern = LinePattern.Dot;
			this.m_staticXGridMajorOptions.m_iPatternScale = 2;
			this.m_staticXGridMajorOptions.m_bVisible = false;
			this.m_staticXGridMajorOptions.m_color = Color.FromArgb(160, Color.Orange);
		}

		private void CreateMinorGridOptions()
		{
			this.m_staticXGridMinorOptions = new StaticXGrid(this);
			this.m_staticXGridMinorOptions.m_bBehind = false;
			this.m_staticXGridMinorOptions.m_uiDivCount = 3u;
			this.m_staticXGridMinorOptions.m_enumPattern = LinePattern.Dot;
			this.m_staticXGridMinorOptions.m_iPatternScale = 1;
			this.m_staticXGridMinorOptions.m_bVisible = false;
			this.m_staticXGridMinorOptions.m_color = Color.FromArgb(50, Color.Orange);
		}

		/// <summary>
		/// Reattaches the grid option nodes to this node after deserialization.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			this.SetSubNodeOwners(this);
		}

		/// <summary>
		/// When attached, -1 clears the series; any other index must be valid for the list of the
		/// current series type, or an exception is thrown and the stored index stays unchanged.
		/// Without an axis, the index is stored unchecked.
		/// </summary>
		private void SetTriggerSeriesIndex(int index)
		{
			if (this.NJB != null && this.NJB.A != null)
			{
				Views.ViewXY.ViewXY viewXY = (Views.ViewXY.ViewXY)this.NJB.A;
				// Keeps the previous series so a change notice is sent only when the series object
				// actually differs.
				SeriesXY.PointLineSeriesBase pointLineSeriesBase = (SeriesXY.PointLineSeriesBase)this.OJB;
				bool flag = false;
				if (index == -1)
				{
					this.OJB = null;
					flag = true;
				}
				else if (this.m_enumTriggerSeriesType == TriggeringSeriesType.PointLineSeries)
				{
					if (index >= 0 && index < viewXY.m_listPointLineSeries.Count)
					{
						this.OJB = viewXY.m_listPointLineSeries[index];
						flag = true;
					}
				}
				else if (this.m_enumTriggerSeriesType == TriggeringSeriesType.SampleDataSeries && index >= 0 && index < viewXY.m_listSampleDataSeries.Count)
				{
					this.OJB = viewXY.m_listSampleDataSeries[index];
					flag = true;
				}
				if (!flag)
				{
					throw new Exception(global::A.TI.B(41837));
				}
				if (this.OJB != pointLineSeriesBase)
				{
					this.ChildPropertyChanged(this, this, 0u, "");
				}
			}
			this.m_iTriggerLineSeriesIndex = index;
			this.UpdateTrigger();
		}

		/// <summary>
		/// A null grid is replaced by freshly created defaults, so the options are never null. The
		/// minor version below works the same way.
		/// </summary>
		private void SetMajorGridOptions(StaticXGrid grid)
		{
			this.m_staticXGridMajorOptions = grid;
			if (this.m_staticXGridMajorOptions != null)
			{
				this.m_staticXGridMajorOptions.SetSubNodeOwners(this);
				return;
			}
			this.CreateMajorGridOptions();
		}

		private void SetMinorGridOptions(StaticXGrid grid)
		{
			this.m_staticXGridMinorOptions = grid;
			if (this.m_staticXGridMinorOptions != null)
			{
				this.m_staticXGridMinorOptions.SetSubNodeOwners(this);
				return;
			}
			this.CreateMinorGridOptions();
		}

		/// <summary>
		/// Returns false, without passing anything to WAC, when there is no series, the series' DB
		/// is null, or triggering is off.
		/// </summary>
		public bool SeekToTrigger(out double triggeredXPosition)
		{
			triggeredXPosition = 0.0;
			if (this.OJB == null || ((SeriesXY.PointLineSeriesBase)this.OJB).DB == null || !this.m_bTriggeringActive)
			{
				return false;
			}
			double num = this.NJB.m_dMaximum - this.NJB.m_dMinimum;
			double dSearchLevel = this.m_dTrigLevel;
			// The search window starts two axis widths behind the scroll position, plus the
			// trigger offset. Example: axis range 100, scroll position 500 and 30 percent give a
			// window from 330 to 500.
			double num2 = this.NJB.m_dScrollPos - 2.0 * num + this.m_dTrigXPos / 100.0 * num;
			double foundPosition;
			bool flag = this.OJB.SeekTriggerPos(out foundPosition, dSearchLevel, num2, this.NJB.m_dScrollPos, this.m_enumEdge);
			double maximum;
			// A crossing at 400 with range 100 and 30 percent sets the axis to 370..470. The
			// minimum is written directly to the field, and WAC is called before Maximum is
			// assigned through its property.
			if (flag)
			{
				triggeredXPosition = foundPosition;
				maximum = triggeredXPosition + (100.0 - this.m_dTrigXPos) / 100.0 * num;
				this.NJB.m_dMinimum = triggeredXPosition - this.m_dTrigXPos / 100.0 * num;
				this.NJB.B.WAC(this.TriggeringPositionChanged, new object[]
				{
					true,
					this.m_dTrigLevel,
					triggeredXPosition,
					this.OJB,
					this.NJB.B
				});
				this.NJB.Maximum = maximum;
				return true;
			}
			this.NJB.B.WAC(this.TriggeringPositionChanged, new object[]
			{
				false,
				this.m_dTrigLevel,
				triggeredXPosition,
				this.OJB,
				this.NJB.B
			});
			return false;
		}

		/// <summary>
		/// Seeks only while triggering is active. Inactive setters just store their value.
		/// </summary>
		private void UpdateTrigger()
		{
			if (this.m_bTriggeringActive)
			{
				double num;
				this.SeekToTrigger(out num);
			}
		}

		/// <summary>
		/// A major grid change clears both U fields, while a minor change clears only AH. Every
		/// change is then forwarded to the axis with this node as the relayer.
		/// </summary>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			if (source == this.m_staticXGridMajorOptions)
			{
				this.BH = null;
				this.AH = null;
			}
			else if (source == this.m_staticXGridMinorOptions)
			{
				this.AH = null;
			}
			if (this.NJB != null)
			{
				this.NJB.ChildPropertyChanged(this, source, flags, param);
			}
		}

		/// <summary>
		/// The first owner other than this node becomes the axis, and it must be an AxisX or the
		/// cast throws. Returns true if any owner link changed.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool flag = base.SetSubNodeOwners(ownerNode);
			if (ownerNode != this && this.NJB == null)
			{
				this.NJB = (Axes.AxisX)ownerNode;
				flag = true;
			}
			flag |= this.m_staticXGridMajorOptions.SetSubNodeOwners(this);
			return flag | this.m_staticXGridMinorOptions.SetSubNodeOwners(this);
		}

		public override string ToString()
		{
			return "";
		}
	}
}
namespace Arction.LightningChartUltimate.TypeConverters
{
	[Serializable, Description("General type converter.")]
	public class GeneralTypeConverter : TypeConverter
	{
		public GeneralTypeConverter()
		{
		}

		/// <summary>
		/// Returns the properties of the value's runtime type. An empty name list makes Sort order
		/// them alphabetically by name.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			Type type = value.GetType();
			return TypeDescriptor.GetProperties(type, attributes).Sort(new string[0]);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
namespace Arction.LightningChartUltimate
{
	[Serializable, TypeConverter(typeof(TypeConverters.GeneralTypeConverter)), Description("Value range palette")]
	public class ValueRangePalette : ChartNode
	{
		/// <summary>
		/// Step count at the last owner pass. SetSubNodeOwners revisits the steps only when this
		/// count changes.
		/// </summary>
		internal int m_iListStepLastCount;

		/// <summary>
		/// Steps whose maximum is below this value are removed from the sorted copy.
		/// </summary>
		internal double m_dMinValue;

		internal List<PaletteStep> m_listSteps;

		internal PaletteType m_type = PaletteType.Gradient;

		internal bool m_bShowMinValueLegendLabel = true;

		/// <summary>
		/// Lookup list used by GetColorByValue. It holds copies of the steps, sorted ascending,
		/// with converted values and no duplicates.
		/// </summary>
		[NonSerialized]
		internal List<PaletteStep> PJB = new List<PaletteStep>();

		/// <summary>
		/// Sorted copy of the user's steps with those below m_dMinValue dropped. It is not
		/// serialized.
		/// </summary>
		[NonSerialized]
		internal List<PaletteStep> QJB = new List<PaletteStep>();

		[Description("Palette steps.")]
		public List<PaletteStep> Steps
		{
			get
			{
				return this.m_listSteps;
			}
			// Assigning null restores the four default steps. Non-null steps are attached to this
			// palette, then both derived lists are rebuilt.
			set
			{
				this.m_listSteps = value;
				if (this.m_listSteps != null)
				{
					foreach (PaletteStep current in this.m_listSteps)
					{
						current.SetSubNodeOwners(this);
					}
				}
				else
				{
					this.CreateDefaultSteps();
				}
				this.UYC();
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		[DefaultValue(typeof(double), "0"), Description("Step minimum value.")]
		public double MinValue
		{
			get
			{
				return this.m_dMinValue;
			}
			set
			{
				this.m_dMinValue = value;
				this.UpdateSortedSteps();
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		[DefaultValue(PaletteType.Gradient), Description("Palette coloring type.")]
		public PaletteType Type
		{
			get
			{
				return this.m_type;
			}
			set
			{
				this.m_type = value;
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		[DefaultValue(true), Description("Show palette step minimum label.")]
		public bool ShowMinValueLegendLabel
		{
			get
			{
				return this.m_bShowMinValueLegendLabel;
			}
			set
			{
				this.m_bShowMinValueLegendLabel = value;
				this.ChildPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Does not call UYC, so PJB stays empty until SetSubNodeOwners sees the count mismatch (4
		/// against 0) and rebuilds it.
		/// </summary>
		public ValueRangePalette()
		{
			this.Init();
		}

		public ValueRangePalette(IChartNode ownerSeries) : base(ownerSeries)
		{
			this.Init();
			this.UYC();
		}

		private void Init()
		{
			this.CreateDefaultSteps();
			this.m_type = PaletteType.Gradient;
			this.m_dMinValue = 0.0;
		}

		/// <summary>
		/// Defaults map values up to 25 to red, up to 50 to blue, up to 75 to lime and up to 100 to
		/// white.
		/// </summary>
		private void CreateDefaultSteps()
		{
			this.m_listSteps = new List<PaletteStep>();
			this.m_listSteps.Add(new PaletteStep(this, Color.Red, 25.0));
			this.m_listSteps.Add(new PaletteStep(this, Color.Blue, 50.0));
			this.m_listSteps.Add(new PaletteStep(this, Color.Lime, 75.0));
			this.m_listSteps.Add(new PaletteStep(this, Color.White, 100.0));
		}

		~ValueRangePalette()
		{
			this.Dispose();
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Rebuilds PJB from the user's steps. Copies are made so the user's PaletteStep objects
		/// keep their own values.
		/// </summary>
		internal void UYC()
		{
			if (this.m_listSteps != null)
			{
				this.UpdateSortedSteps();
				if (this.PJB == null)
				{
					this.PJB = new List<PaletteStep>();
				}
				else
				{
					this.PJB.Clear();
				}
				List<PaletteStep> list = new List<PaletteStep>();
				double num = 0.0;
				foreach (PaletteStep current in this.m_listSteps)
				{
					if (current.A == null)
					{
						current.SetSubNodeOwners(this);
					}
					// For a surface series with a view, each step's maximum is passed as a Y
					// coordinate through the view's RBD, and the resulting Y is kept. Other owners
					// use the value unchanged.
					PointDouble3D pointDouble3D = new PointDouble3D(0.0, current.m_dMaxValue, 0.0);
					if (this.A is Series3D.SurfaceSeries3DBase)
					{
						Series3D.SurfaceSeries3DBase surfaceSeries3DBase = this.A as Series3D.SurfaceSeries3DBase;
						if (surfaceSeries3DBase.A != null)
						{
							num = (surfaceSeries3DBase.A as Views.View3D.View3D).RBD(pointDouble3D.X, pointDouble3D.Y, pointDouble3D.Z, surfaceSeries3DBase).Y;
						}
					}
					else
					{
						num = current.m_dMaxValue;
					}
					PaletteStep paletteStep = new PaletteStep(this);
					paletteStep.m_dMaxValue = num;
					paletteStep.m_color = current.m_color;
					list.Add(paletteStep);
				}
				Comparison<PaletteStep> comparison = new Comparison<PaletteStep>(ValueRangePalette.CompareSteps);
				list.Sort(comparison);
				// On a surface whose ME is reversed, an extra step at the converted MinValue is
				// appended after the sort. In Gradient mode it takes the last color. In discrete
				// mode every color moves up one step, so colors [R,B] plus the extra step become
				// [R,R,B].
				if (this.A is Series3D.SurfaceSeries3DBase)
				{
					Series3D.SurfaceSeries3DBase surfaceSeries3DBase2 = this.A as Series3D.SurfaceSeries3DBase;
					if (surfaceSeries3DBase2.ME != null && surfaceSeries3DBase2.ME.m_bReversed)
					{
						PointDouble3D pointDouble3D = new PointDouble3D(0.0, this.m_dMinValue, 0.0);
						double dMaxValue = (surfaceSeries3DBase2.A as Views.View3D.View3D).RBD(pointDouble3D.X, pointDouble3D.Y, pointDouble3D.Z, surfaceSeries3DBase2).Y;
						PaletteStep paletteStep2 = new PaletteStep(this);
						paletteStep2.m_dMaxValue = dMaxValue;
						int count = list.Count;
						if (this.m_type == PaletteType.Gradient)
						{
							if (count > 0)
							{
								paletteStep2.m_color = list[count - 1].m_color;
							}
							list.Add(paletteStep2);
						}
						else
						{
							list.Add(paletteStep2);
							count = list.Count;
							for (int i = count - 1; i > 0; i--)
							{
								list[i].m_color = list[i - 1].m_color;
							}
						}
					}
				}
				// A step is kept only if it is the first one or its value exceeds the previous
				// step's value. Values 10, 10, 20 leave 10 and 20.
				double num2 = -1.7976931348623157E+308;
				int num3 = 0;
				foreach (PaletteStep current2 in list)
				{
					bool flag2 = false;
					if (num3 == 0)
					{
						flag2 = true;
					}
					else
					{
						flag2 = (current2.m_dMaxValue > num2);
					}
					num3++;
					num2 = current2.m_dMaxValue;
					if (flag2)
					{
						this.PJB.Add(current2);
					}
				}
			}
		}

		/// <summary>
		/// Example: with MinValue 30 and the default steps, QJB becomes 50, 75 and 100.
		/// </summary>
		private void UpdateSortedSteps()
		{
			if (this.m_listSteps != null)
			{
				if (this.QJB == null)
				{
					this.QJB = new List<PaletteStep>();
				}
				else
				{
					this.QJB.Clear();
				}
				this.QJB.AddRange(this.m_listSteps);
				Comparison<PaletteStep> comparison = new Comparison<PaletteStep>(ValueRangePalette.CompareSteps);
				this.QJB.Sort(comparison);
				while (0 < this.QJB.Count && this.QJB[0].m_dMaxValue < this.m_dMinValue)
				{
					this.QJB.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Orders steps by ascending maximum value. Equal values compare as 0, so their relative
		/// order after List.Sort is not fixed.
		/// </summary>
		private static int CompareSteps(PaletteStep first, PaletteStep second)
		{
			int result;
			if (first.m_dMaxValue < second.m_dMaxValue)
			{
				result = -1;
			}
			else if (first.m_dMaxValue == second.m_dMaxValue)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
			return result;
		}

		/// <summary>
		/// An empty lookup returns false with a transparent color. A single step returns its color
		/// for any value. For surfaces, the value is converted first, and the lookup is rebuilt if
		/// its count differs from the user's steps.
		/// </summary>
		public bool GetColorByValue(double value, out Color color)
		{
			color = ConversionRoutines.A(Color.Transparent);
			int count = this.PJB.Count;
			bool result;
			if (count == 0)
			{
				result = false;
				return result;
			}
			if (count == 1)
			{
				color = ConversionRoutines.A(this.PJB[0].m_color);
				result = true;
				return result;
			}
			if (this.A is Series3D.SurfaceSeries3DBase)
			{
				Series3D.SurfaceSeries3DBase surfaceSeries = (Series3D.SurfaceSeries3DBase)this.A;
				value = (surfaceSeries.A as Views.View3D.View3D).RBD(0.0, value, 0.0, surfaceSeries).Y;
			}
			if (this.PJB.Count != this.m_listSteps.Count)
			{
				this.UYC();
				count = this.PJB.Count;
			}
			if (this.m_type == PaletteType.Gradient)
			{
				// Gradient mode blends between the step below and the first step at or above the
				// value. Example: 40 between red at 25 and blue at 50 gives (40-25)/(50-25)*100 =
				// 60 percent toward blue. Values at or below the first step get its color.
				for (int i = 0; i < count; i++)
				{
					if (value <= this.PJB[i].m_dMaxValue)
					{
						if (i > 0)
						{
							double num = (value - this.PJB[i - 1].m_dMaxValue) / (this.PJB[i].m_dMaxValue - this.PJB[i - 1].m_dMaxValue) * 100.0;
							color = ConversionRoutines.A(ChartTools.CalcGradient(this.PJB[i - 1].m_color, this.PJB[i].m_color, num));
							result = true;
							return result;
						}
						color = ConversionRoutines.A(this.PJB[i].m_color);
						result = true;
						return result;
					}
				}
				// A value above every step gets the last color, but the method still returns
				// false.
				color = ConversionRoutines.A(this.PJB[count - 1].m_color);
			}
			else if (this.m_type == PaletteType.DiscreteSteps)
			{
				// Discrete mode uses the color of the first step whose maximum is at or above the
				// value, with no blending.
				for (int i = 0; i < count; i++)
				{
					if (value <= this.PJB[i].m_dMaxValue)
					{
						color = ConversionRoutines.A(this.PJB[i].m_color);
						result = true;
						return result;
					}
				}
				color = ConversionRoutines.A(this.PJB[count - 1].m_color);
			}
			result = false;
			return result;
		}

		/// <summary>
		/// Reattaches steps only when their count changed since the last pass. PJB is rebuilt
		/// whenever any owner changed or its size differs from the step list.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool flag = base.SetSubNodeOwners(ownerNode);
			if (this.m_listSteps.Count != this.m_iListStepLastCount)
			{
				foreach (PaletteStep current in this.m_listSteps)
				{
					flag |= current.SetSubNodeOwners(this);
				}
				this.m_iListStepLastCount = this.m_listSteps.Count;
			}
			if (flag || this.m_listSteps.Count != this.PJB.Count)
			{
				this.UYC();
			}
			return flag;
		}

		/// <summary>
		/// A change in any step rebuilds the lookup before the notice goes up, so colors are
		/// current when the owner reacts.
		/// </summary>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			if (source is PaletteStep)
			{
				this.UYC();
			}
			base.ChildPropertyChanged(this, source, flags, param);
		}

		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Non-serialized fields come back null after deserialization, so the sorted and lookup
			// lists are created here. UYC creates the lookup list when it is null.
			this.QJB = new List<PaletteStep>();
			this.PJB = new List<PaletteStep>();
		}

		public override string ToString()
		{
			return "";
		}
	}
}
