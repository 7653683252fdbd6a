/*
 * A persistent series layer that keeps an intensity image: series are drawn one at a time into its
 * render-target texture, and a value-range palette plus legend box settings describe how intensity
 * is shown. The constructor registers the layer through the base class, sets a fully transparent
 * clear color, and builds a default palette and a title item. Property changes go through the
 * overridden SDC, which adds flags 0x20 and 0x40 and forwards the change to the owner view.
 * NewTraceIntensity and HistoryIntensityFactor hold the settings for new and existing data; their
 * setters only clamp negatives and report nothing.
 */
using A;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.TypeConverters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Media;
namespace Arction.Wpf.Charting.Views.ViewXY
{
	/// <summary>
	/// PersistentSeriesRenderingLayer represents a persistent rendering target, that can be used to
	/// render different parts of series incrementally.
	/// </summary>
	[Serializable]
	public partial class PersistentSeriesRenderingIntensityLayer : PersistentSeriesRenderingLayerBase
	{
		/* Fields */

		internal ValueRangePalette m_palette;

		internal string m_strLegendBoxValuesFormat = "";

		internal string m_strUnitsText = "";

		internal AxisValueType m_valueType = AxisValueType.Number;

		internal bool m_bShowTextInLegendBox = true;

		/// <summary>
		/// GCC and HCC start at -1, and BIC passes any non-negative value to ExtensionsClass.CC.
		/// </summary>
		[NonSerialized]
		internal int GCC = -1;

		[NonSerialized]
		internal int HCC = -1;

		internal bool m_bUseEncodeEffect = true;

		internal bool m_bUseDecodeEffect = true;

		internal bool m_bUseBeginSceneEndScene = true;

		internal LegendBoxItemTitle m_titleItem;

		internal double m_dNewTraceIntensity = 5.0;

		internal double m_dHistoryIntensityFactor = 0.9;

		/// <summary>
		/// When this is true, Clear ends with a call to RKE.
		/// </summary>
		[NonSerialized]
		internal bool ICC = true;

		/* Constructors */

		public PersistentSeriesRenderingIntensityLayer(ViewXY ownerView, AxisX xAxis)
		: base(ownerView, xAxis)
		{
			Initialize();
		}

		private void Initialize()
		{
			// Transparent black, the same color as the palette's zero step.
			m_clearColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
			CreatePalette();
			// TXD runs after every palette change: here, in SetPalette, and in SDC when flag
			// 0x1000 is set.
			m_palette.TXD();
			CreateTitle();
		}

		/* Inherited methods */

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_palette != null)
				{
					m_palette.Dispose();
				}
				if (m_titleItem != null)
				{
					m_titleItem.Dispose();
				}
			}
			m_palette = null;
			m_titleItem = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// A null value is replaced by a new default palette, so m_palette is non-null after this
		/// call. SDC depends on that when it calls TXD without a null check.
		/// </summary>
		private void SetPalette(ValueRangePalette value)
		{
			if (m_palette != null && m_palette != value)
			{
				m_palette.Dispose();
			}
			m_palette = value;
			if (m_palette != null)
			{
				m_palette.TDC(this);
			}
			else
			{
				CreatePalette();
			}
			m_palette.TXD();
		}

		/// <summary>
		/// As with the palette, a null title is replaced by a new default title.
		/// </summary>
		private void SetTitle(LegendBoxItemTitle value)
		{
			if (m_titleItem != null && m_titleItem != value)
			{
				m_titleItem.Dispose();
			}
			m_titleItem = value;
			if (m_titleItem != null)
			{
				m_titleItem.TDC(this);
			}
			else
			{
				CreateTitle();
			}
		}

		/* Methods */

		/// <summary>
		/// Clears the render target.
		/// </summary>
		public void Clear()
		{
			// Clears the texture directly on the device instead of through QKE. This needs the
			// owner view, a chart that passes the TB check, and a rendering engine.
			if (QB != null && ExtensionsClass.TB(QB.H, false) && QB.H.m_rd != null)
			{
				LightningChart chart = QB.H;
				IRenderingEngine rd = chart.m_rd;
				if (rd.IsValidDevice())
				{
					// The current render target is saved and restored after the clear, so later
					// drawing goes where it did before. If OM is still -1, the texture is first
					// created at the chart's KS by JS size.
					int renderTarget = rd.GetRenderTarget();
					if (OM < 0)
					{
						OM = rd.CreateRenderTargetTexture(chart.KS, chart.JS);
					}
					rd.SetRenderTarget(0, ref OM, false);
					rd.Clear(m_clearColor, 1f, 0);
					rd.SetRenderTarget(0, ref renderTarget, true);
					renderTarget = -1;
				}
				else
				{
					// When the device is not valid, the texture handle is passed to
					// ExtensionsClass.CC instead of being cleared.
					ExtensionsClass.CC(H, ref OM);
				}
			}
			if (ICC)
			{
				RKE();
			}
		}

		/// <summary>
		/// Renders list of series to the target.
		/// </summary>
		/// <param name="seriesList">Series list.</param>
		/// <returns>Status of the rendering process.</returns>
		public PersistentRenderingResult RenderSeries(List<PointLineSeriesBase> seriesList)
		{
			// Each series is rendered in its own QKE call. The result is Ok only if every call
			// returned Ok; otherwise the last failure wins, so Ok, InvalidXAxis, Ok returns
			// InvalidXAxis. An empty list returns Ok without rendering anything.
			PersistentRenderingResult persistentRenderingResult = PersistentRenderingResult.Ok;
			foreach (PointLineSeriesBase series in seriesList)
			{
				List<PointLineSeriesBase> list = new List<PointLineSeriesBase>();
				list.Add(series);
				PersistentRenderingResult persistentRenderingResult2 = QKE(list);
				if (persistentRenderingResult2 != PersistentRenderingResult.Ok)
				{
					persistentRenderingResult = persistentRenderingResult2;
				}
			}
			return persistentRenderingResult;
		}

		/// <summary>
		/// Create new palette and update layer legend box entry.
		/// </summary>
		protected virtual void CreatePalette()
		{
			// Builds a palette from 0 to 100: transparent at 0, blue at 30, yellow at 60 and red
			// at 100. SXD is called before the steps are added and TDC after.
			if (m_palette != null)
			{
				m_palette.Dispose();
			}
			m_palette = new ValueRangePalette(this);
			m_palette.SXD();
			m_palette.m_dMinValue = 0.0;
			m_palette.m_listSteps.Add(new PaletteStep(m_palette, System.Windows.Media.Color.FromArgb(0, 0, 0, 0), 0.0));
			m_palette.m_listSteps.Add(new PaletteStep(m_palette, System.Windows.Media.Color.FromArgb(byte.MaxValue, 0, 0, byte.MaxValue), 30.0));
			m_palette.m_listSteps.Add(new PaletteStep(m_palette, System.Windows.Media.Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0), 60.0));
			m_palette.m_listSteps.Add(new PaletteStep(m_palette, System.Windows.Media.Color.FromArgb(byte.MaxValue, byte.MaxValue, 0, 0), 100.0));
			m_palette.TDC(this);
		}

		private void CreateTitle()
		{
			m_titleItem = new LegendBoxItemTitle(this);
		}

		/// <summary>
		/// Releases the base class resources first, then the two handles that only this layer
		/// holds.
		/// </summary>
		internal override void BIC()
		{
			base.BIC();
			if (0 <= HCC)
			{
				ExtensionsClass.CC(H, ref HCC);
			}
			if (0 <= GCC)
			{
				ExtensionsClass.CC(H, ref GCC);
			}
		}

		/// <summary>
		/// Does not call the base TDC. It only makes sure a title exists, and it always returns
		/// false.
		/// </summary>
		internal override bool TDC(A.A owner)
		{
			if (m_titleItem == null)
			{
				CreateTitle();
			}
			return false;
		}

		internal override void SDC(object sender, object source, uint flags, string info)
		{
			// When flag 0x1000 is set, the palette gets TXD before the notification is forwarded.
			// Flags 0x20 and 0x40 are added to every notification, and nothing is sent when there
			// is no owner view.
			if ((flags & 0x1000u) == 4096)
			{
				m_palette.TXD();
			}
			flags |= 0x20u;
			flags |= 0x40u;
			if (QB != null)
			{
				QB.SDC(this, source, flags, info);
			}
		}

		/* Properties */

		[Description("Color palette for value information.")]
		public ValueRangePalette ValueRangePalette
		{
			get
			{
				return m_palette;
			}
			set
			{
				SetPalette(value);
				// Passes flag 0x20, which SDC would add in any case.
				SDC(this, this, 0x20u, "");
			}
		}

		[Description("LegendBox value format.")]
		public string LegendBoxValueFormat
		{
			get
			{
				return m_strLegendBoxValuesFormat;
			}
			set
			{
				m_strLegendBoxValuesFormat = value;
				SDC(this, this, 0u, "");
			}
		}

		[Description("Units text.")]
		public string UnitsText
		{
			get
			{
				return m_strUnitsText;
			}
			set
			{
				m_strUnitsText = value;
				SDC(this, this, 0u, "");
			}
		}

		[Description("Value type: time, numeric or coordinates. Affects legend box value formatting.")]
		[DefaultValue(typeof(AxisValueType), "Number")]
		public AxisValueType LegendBoxValueType
		{
			get
			{
				return m_valueType;
			}
			set
			{
				m_valueType = value;
				SDC(this, this, 0u, "");
			}
		}

		[Description("Layer title.")]
		public LegendBoxItemTitle Title
		{
			get
			{
				return m_titleItem;
			}
			set
			{
				SetTitle(value);
				// Title changes pass flag 16.
				SDC(this, this, 16u, "");
			}
		}

		[Description("Show text in legend box.")]
		public bool ShowTextInLegendBox
		{
			get
			{
				return m_bShowTextInLegendBox;
			}
			set
			{
				m_bShowTextInLegendBox = value;
				SDC(this, this, 0u, "");
			}
		}

		[Description("New trace intensity.")]
		public double NewTraceIntensity
		{
			get
			{
				return m_dNewTraceIntensity;
			}
			set
			{
				// Negative values become 0. There is no upper limit, and no SDC call follows.
				if (value < 0.0)
				{
					value = 0.0;
				}
				m_dNewTraceIntensity = value;
			}
		}

		[Description("Current layer data intensity factor.")]
		public double HistoryIntensityFactor
		{
			get
			{
				return m_dHistoryIntensityFactor;
			}
			set
			{
				if (value < 0.0)
				{
					value = 0.0;
				}
				m_dHistoryIntensityFactor = value;
			}
		}
	}
}
