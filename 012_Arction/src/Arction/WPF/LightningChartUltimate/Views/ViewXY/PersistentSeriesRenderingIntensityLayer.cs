using System;
using System.ComponentModel;
using System.Drawing;
using SharpDX.Direct3D9;
using System.Collections.Generic;
using System.Windows;

using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.SeriesXY;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
	/// <summary>
	/// This is a layer type commonly used in intensity graphs. Such images are typically used 
	/// to display waterfall spectrograms, electrocardiography, radio frequencies, etc.
	/// Each layer has a color palette suitable for displaying values as colors using this object: 
	/// <see cref="ValueRangePalette">ValueRangePalette</see>. 
	/// New traces are drawn with the intensity given by <see cref="NewTraceIntensity">NewTraceIntensity</see>, 
	/// which follows the scale defined in the value palette. The intensity of the existing layer data 
	/// is weighted by <see cref="HistoryIntensityFactor">HistoryIntensityFactor</see>.
	/// </summary>
	[Serializable]
	public class PersistentSeriesRenderingIntensityLayer
		: PersistentSeriesRenderingLayerBase
	{
		#region Fields

		[NonSerialized]
		internal DrawingObject m_primaryDrawingObject;
		[NonSerialized]
		internal DrawingObject m_secondaryDrawingObject;
		internal bool m_bUseEncodeEffect = true;
		internal bool m_bUseDecodeEffect = true;
		internal bool m_bUseBeginSceneEndScene = true;
		internal ValueRangePalette m_palette = null;
		internal LegendBoxItemTitle m_titleItem = null;
		internal string m_strLegendBoxValuesFormat = "#0.000"; //Text format string for LegendBox point value. See string formatting also in .NET documentation.
		internal string m_strUnitsText = "dB"; // Units displayed in LegendBox next to the Value range
		internal AxisValueType m_valueType = AxisValueType.Number;
		internal bool m_bShowTextInLegendBox = true;
		internal double m_dNewTraceIntensity = 5; //Sets the new spectrum / trace intensity, relative to scale defined in ValueRangePalette
		internal double m_dHistoryIntensityFactor = 0.9;	//Sets the intensity factor of current layer data. Typically use 0.5 - 1.0

		#endregion



		#region Constructors

		public PersistentSeriesRenderingIntensityLayer(ViewXY ownerView, Axes.AxisX xAxis)
			: base(ownerView, xAxis)
		{
			Init();
		}

		#endregion



		#region Dependency properties

		#region ValueRangePalette

		/// <summary>
		/// Identifies the <see cref="ValueRangePalette"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ValueRangePaletteProperty =
			DependencyProperty.Register("ValueRangePalette",
			typeof(ValueRangePalette), typeof(PersistentSeriesRenderingIntensityLayer),
			new PropertyMetadata(null, new PropertyChangedCallback(ValueRangePaletteChanged)));

		/// <summary>
		/// Gets or sets color palette for value information. This is a dependency property.
		/// </summary>
		[Description("Gets or sets color palette for value information. This is a dependency property.")]
		public ValueRangePalette ValueRangePalette
		{
			get { return (ValueRangePalette)this.GetValue(ValueRangePaletteProperty); }
			set { this.SetValue(ValueRangePaletteProperty, value); }
		}

		internal static void ValueRangePaletteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PersistentSeriesRenderingIntensityLayer obj = (PersistentSeriesRenderingIntensityLayer)d;
			ValueRangePalette newVal = (ValueRangePalette)e.NewValue;
			// Returning early when the palette is unchanged keeps ChartPalette from calling
			// SetDefaultValues and raising a data redraw for nothing.
			if (obj.m_palette == newVal) return;
			// ChartPalette also handles null by building the default palette, so the layer always
			// keeps a palette after this call.
			obj.ChartPalette(newVal);
			obj.NotifyPropertyChanged((uint)RenderFlags.Data);

		}

		#endregion

		#region LegendBoxValueFormat

		/// <summary>
		/// Identifies the <see cref="LegendBoxValueFormat"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LegendBoxValueFormatProperty =
			DependencyProperty.Register("LegendBoxValueFormat",
			typeof(string), typeof(PersistentSeriesRenderingIntensityLayer),
			new PropertyMetadata(@"", new PropertyChangedCallback(LegendBoxValueFormatChanged)));

		/// <summary>
		/// Gets or sets legendBox value format. This is a dependency property.
		/// </summary>
		[Description("Gets or sets legendBox value format. This is a dependency property.")]
		public string LegendBoxValueFormat
		{
			get { return (string)this.GetValue(LegendBoxValueFormatProperty); }
			set { this.SetValue(LegendBoxValueFormatProperty, value); }
		}

		/// <summary>
		/// The registered default is an empty string, while the backing field starts as "#0.000".
		/// They only match once the property has been set.
		/// </summary>
		internal static void LegendBoxValueFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PersistentSeriesRenderingIntensityLayer obj = (PersistentSeriesRenderingIntensityLayer)d;
			string newVal = (string)e.NewValue;
			if (obj.m_strLegendBoxValuesFormat == newVal) return;
			obj.m_strLegendBoxValuesFormat = newVal;
			// A zero flag is passed because legend text changes do not touch the layer image, so
			// no data render is requested.
			obj.NotifyPropertyChanged(0u);
		}

		#endregion

		#region UnitsText

		/// <summary>
		/// Identifies the <see cref="UnitsText"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty UnitsTextProperty =
			DependencyProperty.Register("UnitsText",
			typeof(string), typeof(PersistentSeriesRenderingIntensityLayer),
			new PropertyMetadata("dB", new PropertyChangedCallback(UnitsTextChanged)));

		/// <summary>
		/// Gets or sets units text. This is a dependency property.
		/// </summary>
		[Description("Gets or sets units text. This is a dependency property.")]
		public string UnitsText
		{
			get { return (string)this.GetValue(UnitsTextProperty); }
			set { this.SetValue(UnitsTextProperty, value); }
		}

		internal static void UnitsTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PersistentSeriesRenderingIntensityLayer obj = (PersistentSeriesRenderingIntensityLayer)d;
			string newVal = (string)e.NewValue;
			if (obj.m_strUnitsText == newVal) return;
			obj.m_strUnitsText = newVal;
			obj.NotifyPropertyChanged(0u);
		}

		#endregion

		#region LegendBoxValueType

		/// <summary>
		/// Identifies the <see cref="LegendBoxValueType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LegendBoxValueTypeProperty =
			DependencyProperty.Register("LegendBoxValueType",
			typeof(AxisValueType), typeof(PersistentSeriesRenderingIntensityLayer),
			new PropertyMetadata(AxisValueType.Number, new PropertyChangedCallback(LegendBoxValueTypeChanged)));

		/// <summary>
		/// Gets or sets value type: time, numeric or coordinates. Affects legend box value formatting.
		/// This is a dependency property.
		/// </summary>
		[DefaultValue(typeof(AxisValueType), "Number")]
		[Description("Gets or sets value type: time, numeric or coordinates. Affects legend box value formatting. This is a dependency property.")]
		public AxisValueType LegendBoxValueType
		{
			get { return (AxisValueType)this.GetValue(LegendBoxValueTypeProperty); }
			set { this.SetValue(LegendBoxValueTypeProperty, value); }
		}

		internal static void LegendBoxValueTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PersistentSeriesRenderingIntensityLayer obj = (PersistentSeriesRenderingIntensityLayer)d;
			AxisValueType newVal = (AxisValueType)e.NewValue;
			if (obj.m_valueType == newVal) return;
			obj.m_valueType = newVal;
			obj.NotifyPropertyChanged(0u);
		}

		#endregion

		#region Title

		/// <summary>
		/// Identifies the <see cref="Title"/> dependency property
		/// </summary>
		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title",
			typeof(LegendBoxItemTitle), typeof(PersistentSeriesRenderingIntensityLayer),
			new PropertyMetadata(null, new PropertyChangedCallback(TitleChanged)));

		/// <summary>
		/// Gets or sets layer title. This is a dependency property.
		/// </summary>
		[Description("Gets or sets layer title. This is a dependency property.")]
		public LegendBoxItemTitle Title
		{
			get { return (LegendBoxItemTitle)this.GetValue(TitleProperty); }
			set { this.SetValue(TitleProperty, value); }
		}

		internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PersistentSeriesRenderingIntensityLayer obj = (PersistentSeriesRenderingIntensityLayer)d;
			LegendBoxItemTitle newVal = (LegendBoxItemTitle)e.NewValue;
			if (obj.m_titleItem == newVal) return;
			obj.ChartTitle(newVal);
			// Flag 16 is passed instead of the Data flag used for the palette, because a title
			// change affects the legend and not the layer image.
			obj.NotifyPropertyChanged(16u);
		}

		#endregion

		#region ShowTextInLegendBox

		/// <summary>
		/// Identifies the <see cref="ShowTextInLegendBox"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ShowTextInLegendBoxProperty =
			DependencyProperty.Register("ShowTextInLegendBox",
			typeof(bool), typeof(PersistentSeriesRenderingIntensityLayer),
			new PropertyMetadata(true, new PropertyChangedCallback(ShowTextInLegendBoxChanged)));

		/// <summary>
		/// Gets or sets if show text in legend box. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if show text in legend box. This is a dependency property.")]
		public bool ShowTextInLegendBox
		{
			get { return (bool)this.GetValue(ShowTextInLegendBoxProperty); }
			set { this.SetValue(ShowTextInLegendBoxProperty, value); }
		}

		internal static void ShowTextInLegendBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PersistentSeriesRenderingIntensityLayer obj = (PersistentSeriesRenderingIntensityLayer)d;
			bool newVal = (bool)e.NewValue;
			if (obj.m_bShowTextInLegendBox == newVal) return;
			obj.m_bShowTextInLegendBox = newVal;
			obj.NotifyPropertyChanged(0u);
		}

		#endregion

		#region NewTraceIntensity

		/// <summary>
		/// Identifies the <see cref="NewTraceIntensity"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty NewTraceIntensityProperty =
			DependencyProperty.Register("NewTraceIntensity",
			typeof(double), typeof(PersistentSeriesRenderingIntensityLayer),
			new PropertyMetadata(5.0, new PropertyChangedCallback(NewTraceIntensityChanged), new CoerceValueCallback(NewTraceIntensityCoerceValue)));

		/// <summary>
		/// Gets or sets new trace intensity. Follows scale defined in ValueRangePalette. This is a dependency property.
		/// </summary>
		[Description("Gets or sets new trace intensity. Follows scale defined in ValueRangePalette. This is a dependency property.")]
		public double NewTraceIntensity
		{
			get { return (double)this.GetValue(NewTraceIntensityProperty); }
			set { this.SetValue(NewTraceIntensityProperty, value); }
		}

		/// <summary>
		/// Unlike the other callbacks, there is no equality check here. The value is only stored,
		/// and nothing is notified, so the next rendered trace picks it up.
		/// </summary>
		internal static void NewTraceIntensityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PersistentSeriesRenderingIntensityLayer obj = (PersistentSeriesRenderingIntensityLayer)d;
			obj.m_dNewTraceIntensity = (double)e.NewValue;
		}

		internal static object NewTraceIntensityCoerceValue(DependencyObject d, Object baseValue)
		{
			// Negative intensities are clamped to 0. There is no upper limit, so values above the
			// palette's top step are allowed.
			double fValue = (double)baseValue;
			if (fValue < 0) fValue = 0;
			return fValue;
		}

		#endregion

		#region HistoryIntensityFactor

		/// <summary>
		/// Identifies the <see cref="HistoryIntensityFactor"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty HistoryIntensityFactorProperty =
			DependencyProperty.Register("HistoryIntensityFactor",
			typeof(double), typeof(PersistentSeriesRenderingIntensityLayer),
			new PropertyMetadata(0.9, new PropertyChangedCallback(HistoryIntensityFactorChanged), new CoerceValueCallback(HistoryIntensityFactorCoerceValue)));

		/// <summary>
		/// Gets or sets current layer data intensity factor. Typically, keep 0.5 to 1.0. This is a dependency property.
		/// </summary>
		[Description("Gets or sets current layer data intensity factor. Typically, keep 0.5 to 1.0. This is a dependency property.")]
		public double HistoryIntensityFactor
		{
			get { return (double)this.GetValue(HistoryIntensityFactorProperty); }
			set { this.SetValue(HistoryIntensityFactorProperty, value); }
		}

		/// <summary>
		/// Nothing is notified here either. The factor is read when the next trace is blended with
		/// the existing data.
		/// </summary>
		internal static void HistoryIntensityFactorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PersistentSeriesRenderingIntensityLayer obj = (PersistentSeriesRenderingIntensityLayer)d;
			obj.m_dHistoryIntensityFactor = (double)e.NewValue;
		}

		/// <summary>
		/// Only the lower bound is enforced. A factor above 1 is accepted and would make older data
		/// grow stronger rather than fade.
		/// </summary>
		internal static object HistoryIntensityFactorCoerceValue(DependencyObject d, Object baseValue)
		{
			double fValue = (double)baseValue;
			if (fValue < 0) fValue = 0;
			return fValue;
		}

		#endregion

		#endregion



		#region Initialization and deinitialization

		void Init()
		{
			// The clear color has zero alpha, so a freshly cleared layer is fully transparent over
			// the chart.
			this.m_clearColor = Color.FromArgb(0, 0, 0, 0);
			//Set default palette.
			CreatePalette();
			m_palette.SetDefaultValues();
			CreateTitle();
		}

		/// <summary>
		/// This keeps the invariant that m_palette is never null afterwards: a null argument is
		/// replaced by the default palette.
		/// </summary>
		private void ChartPalette(ValueRangePalette o)
		{
			m_palette = o;
			if (m_palette != null)
			{
				m_palette.SetSubNodeOwners(this);
			}
			else
			{
				CreatePalette();
			}
			// This runs for both the assigned and the newly created palette, so either one is
			// brought to its default values.
			m_palette.SetDefaultValues();
		}

		/// <summary>
		/// A null title is replaced by a new default one, so m_titleItem stays non-null.
		/// </summary>
		private void ChartTitle(LegendBoxItemTitle o)
		{
			this.m_titleItem = o;
			if (m_titleItem == null)
			{
				CreateTitle();
			}
			else
			{
				this.m_titleItem.SetSubNodeOwners(this);
			}
		}

		/// <summary>
		/// Clear discards the old surface and allocates a new one at the chart's current surface
		/// size. A chart resize therefore takes effect here.
		/// </summary>
		public void Clear()
		{
			if ((m_surfaceLocal != null) && !m_surfaceLocal.IsDisposed)
			{
				m_surfaceLocal.Dispose();
				m_surfaceLocal = null;
			}
			// Without a chart and a render device, the old surface is dropped and no new one is
			// made. m_surfaceLocal then stays null until the next call.
			if ((m_oViewXYBase != null) && (m_oViewXYBase.m_oLightningChartUltimate != null) && (m_oViewXYBase.m_oLightningChartUltimate.m_rd != null))
			{
				LightningChartUltimate chart = m_oViewXYBase.m_oLightningChartUltimate;
				RenderDevice rd = chart.m_rd;
			
				m_surfaceLocal = rd.CreatePersistentSurface(chart.SurfaceWidth, chart.SurfaceHeight);
				if (rd.Device != null)
				{
					// The current render target is saved so the device can be restored after
					// clearing the new surface. Both surface handles are then disposed because
					// GetRenderTarget and GetSurfaceLevel return references that must be released.
					SharpDX.Direct3D9.Surface oldSurf = rd.GetRenderTarget();
					SharpDX.Direct3D9.Surface newSurf = m_surfaceLocal.Texture.GetSurfaceLevel(0);
					rd.Device.SetRenderTarget(0, newSurf);
					// Only the color target is cleared. The depth value 1.0 and stencil 0 are
					// ignored with ClearFlags.Target.
					rd.Device.Clear(ClearFlags.Target, new SharpDX.ColorBGRA(m_clearColor), 1.0f, 0);
					rd.Device.SetRenderTarget(0, oldSurf);
					oldSurf.Dispose();
					newSurf.Dispose();
				}
			}
			//Set the render tasks.
			SetLayout();
		}

		/// <summary>
		/// Accepts the series list and renders each series separately.
		/// </summary>
		/// <param name="seriesList">See PointLineSeriesBase class for description.</param>
		public PersistentRenderingResult RenderSeries(List<PointLineSeriesBase> seriesList)
		{
			PersistentRenderingResult result = PersistentRenderingResult.Ok;
			foreach (PointLineSeriesBase oSeries in seriesList)
			{
				List<PointLineSeriesBase> oSingleSeriesList = new List<PointLineSeriesBase>();
				oSingleSeriesList.Add(oSeries);
				PersistentRenderingResult singleSeriesResult = RenderSeriesInternal(oSingleSeriesList);
				// A failing series does not stop the loop. The result is the last non-Ok result,
				// or Ok if every series succeeded.
				if (singleSeriesResult != PersistentRenderingResult.Ok) result = singleSeriesResult;
			}
			return result;
		}

		#endregion



		#region Called dynamically by the owner view

		/// <summary>
		/// The default palette runs from transparent at 0, through blue at 30 and yellow at 60, to
		/// red at 100. Values near 0 leave the background visible.
		/// </summary>
		protected virtual void CreatePalette()
		{
			this.m_palette = new ValueRangePalette(this);
			m_palette.m_listSteps.Clear();
            m_palette.m_dMinValue = 0;
			m_palette.m_listSteps.Add(new PaletteStep(this.m_palette, System.Windows.Media.Color.FromArgb(0, 0, 0, 0), 0));
			m_palette.m_listSteps.Add(new PaletteStep(this.m_palette, System.Windows.Media.Color.FromArgb(255, 0, 0, 255), 30));
			m_palette.m_listSteps.Add(new PaletteStep(this.m_palette, System.Windows.Media.Color.FromArgb(255, 255, 255, 0), 60));
			m_palette.m_listSteps.Add(new PaletteStep(this.m_palette, System.Windows.Media.Color.FromArgb(255, 255, 0, 0), 100));

			// SetCurrentValue publishes the palette through the dependency property without
			// replacing a local value or binding. Its changed callback then returns early because
			// m_palette already equals the new value.
			this.SetCurrentValue(ValueRangePaletteProperty, m_palette);
			m_palette.SetSubNodeOwners(this);
		}

		void CreateTitle()
		{
			m_titleItem = new LegendBoxItemTitle(this);
			this.SetCurrentValue(TitleProperty, m_titleItem);
		}

		/// <summary>
		/// Before each drawing object is disposed, it is given the current render device when one
		/// is reachable. The objects are NonSerialized and are never restored from a stream.
		/// </summary>
		internal override void DisposeObjects()
		{
			base.DisposeObjects();

			if (m_secondaryDrawingObject != null)
			{
				if ((m_oViewXYBase != null) && (m_oViewXYBase.m_oOwnerChart != null) && (m_oViewXYBase.m_oLightningChartUltimate.m_rd != null))
					m_secondaryDrawingObject.Renderer = m_oViewXYBase.m_oLightningChartUltimate.m_rd;
				m_secondaryDrawingObject.Dispose();
				m_secondaryDrawingObject = null;
			}
			if (m_primaryDrawingObject != null)
			{
				if ((m_oViewXYBase != null) && (m_oViewXYBase.m_oOwnerChart != null) && (m_oViewXYBase.m_oLightningChartUltimate.m_rd != null))
					m_primaryDrawingObject.Renderer = m_oViewXYBase.m_oLightningChartUltimate.m_rd;
				m_primaryDrawingObject.Dispose();
				m_primaryDrawingObject = null;
			}
		}

		/// <summary>
		/// This only makes sure a title exists. It always returns false, and ownerNode is not used.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			if (m_titleItem == null)
			{
				CreateTitle();
			}
            return false;
		}

		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// The palette is reset to its defaults only when the child change carries the
			// UpdatePalette flag.
			if ((flags & (uint)RenderFlags.UpdatePalette) == (uint)RenderFlags.UpdatePalette)
			{
				this.m_palette.SetDefaultValues();
			}
			// Every child change is escalated to a data and layout redraw before it is forwarded
			// to the owning view.
			flags |= (uint)RenderFlags.Data;
			flags |= (uint)RenderFlags.ControlLayout;
			if (m_oViewXYBase != null)
				((ViewXY)m_oViewXYBase).ChildPropertyChanged(this, source, flags, param);
		}

		#endregion
		
	}
}
