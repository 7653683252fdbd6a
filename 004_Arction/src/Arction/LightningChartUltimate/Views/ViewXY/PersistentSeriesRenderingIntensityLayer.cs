/*
 * Keeps a chart layer whose render target gathers series traces as intensity values and maps them
 * to colors through a value-range palette, with legend-box text settings and intensity parameters.
 * Construction sets a transparent clear color, builds the default palette with its gradient
 * texture, and creates a legend title. The palette and title setters replace null with fresh
 * defaults, so both references stay non-null. Clear recreates and blanks the render target,
 * RenderSeries draws each series in its own pass, and property changes are relayed to the owner
 * view with extra flag bits. Two effect images are released before the render target is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Arction.WinForms.Charting.Views.ViewXY
{
   /// <summary>
   /// PersistentSeriesRenderingIntensityLayer. Allows to access intensity (power) values of series.
   /// </summary>
   [Serializable]
   public partial class PersistentSeriesRenderingIntensityLayer : PersistentSeriesRenderingLayerBase
   {
      #region Fields

      [NonSerialized]
      internal DXRenderImage m_fxEncode;
      [NonSerialized]
      internal DXRenderImage m_fxDecode;

      internal bool m_bUseEncodeEffect = true;
      internal bool m_bUseDecodeEffect = true;
      internal bool m_bUseBeginSceneEndScene = true;
      internal string m_strLegendBoxValuesFormat = "F0";
      internal string m_strUnitsText = "%";
      internal AxisValueType m_valueType = AxisValueType.Number;
      internal ValueRangePalette m_palette;
      internal Titles.LegendBoxItemTitle m_titleItem;
      internal bool m_bShowTextInLegendBox = true;

      internal double m_dNewTraceIntensity = 5; // 5%
      internal double m_dHistoryIntensityFactor = 0.9;
      
      #endregion

      #region Constructors

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="ownerView"></param>
      /// <param name="xAxis"></param>
      public PersistentSeriesRenderingIntensityLayer(ViewXY ownerView, Arction.WinForms.Charting.Axes.AxisX xAxis)
         : base(ownerView, xAxis)
      {
         Init();
      }
      private void Init()
      {
         // Alpha 0 with black channels, so a cleared target holds no intensity; Clear uses this
         // color.
         m_clearColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
         // The palette must exist before its gradient texture is built, and CreatePalette is
         // virtual, so a subclass may supply other steps.
         this.CreatePalette();
         m_palette.CreateGradientTexture();
         CreateTitle();
      }

      /// <summary>
      /// Create default palette.
      /// </summary>
      protected virtual void CreatePalette()
      {
         // Gradient palette
         m_palette = new ValueRangePalette(this);
         // The list is emptied so only the four steps below form the gradient: transparent at 0,
         // opaque blue at 30, yellow at 60 and red at 100; a value of 45 falls between the blue
         // and yellow steps.
         m_palette.m_listSteps.Clear();
         m_palette.m_dMinValue = 0;
         m_palette.m_listSteps.Add(new PaletteStep(m_palette, Color.FromArgb(0, 0, 0, 0), 0));
         m_palette.m_listSteps.Add(new PaletteStep(m_palette, Color.FromArgb(255, 0, 0, 255), 30));
         m_palette.m_listSteps.Add(new PaletteStep(m_palette, Color.FromArgb(255, 255, 255, 0), 60));
         m_palette.m_listSteps.Add(new PaletteStep(m_palette, Color.FromArgb(255, 255, 0, 0), 100));
         // Makes this layer the owner of the new palette's sub-nodes.
         m_palette.SetSubNodeOwners(this);
      }

      private void SetPalette(ValueRangePalette value)
      {
         m_palette = value;
         // A null palette is replaced by the default one, so m_palette is never left null for
         // ChildPropertyChanged to use.
         if (m_palette != null)
         {
            m_palette.SetSubNodeOwners(this);
         }
         else
         {
            this.CreatePalette();
         }
         // Runs on both branches, so an assigned palette gets its gradient texture rebuilt as
         // well.
         m_palette.CreateGradientTexture();
      }

      private void CreateTitle()
      {
         m_titleItem = new Titles.LegendBoxItemTitle(this);
      }

      private void SetTitle(Titles.LegendBoxItemTitle value)
      {
         m_titleItem = value;
         // Null resets to a new default title; a supplied title is re-owned by this layer.
         if (m_titleItem == null)
         {
            CreateTitle();
         }
         else
         {
            m_titleItem.SetSubNodeOwners(this);
         }
      }

      #endregion

      #region Methods - Public

      /// <summary>
      /// Clear
      /// </summary>
      public void Clear()
      {
          #region Clear DirectX buffers

          // Free old resources.
          if (m_DXRenderImage != null && m_DXRenderImage.Disposed == false)
          {
              // The live target is released and nulled; a new one is made only when the chart's
              // DirectX resources exist.
              m_DXRenderImage.Dispose();
              m_DXRenderImage = null;
          }

          // Create layer rendering texture.
          if (m_ownerView != null && m_ownerView.Chart != null && m_ownerView.Chart.m_dxResources != null)
          {
              LightningChartUltimate chart = m_ownerView.Chart;
              Direct3D9Init dx = chart.m_dxResources;

              // Create render image to render-to in background layers.
              m_DXRenderImage = dx.GetTemporaryRenderTarget(chart.m_nRenderWidth, chart.m_nRenderHeight);

              // Clear layer buffer.
              if (dx.D3dDevice != null)
              {
                  // Old backbuffer.
                  SharpDX.Direct3D9.Surface oldBackBuffer = dx.GetBackBuffer();
                  // Level 0 is the texture's full-size surface; binding it as render target 0 lets
                  // the device Clear blank the layer image instead of the screen.
                  SharpDX.Direct3D9.Surface newBackBuffer = m_DXRenderImage.Texture.GetSurfaceLevel(0);

                  // Set render target and clear.
                  dx.D3dDevice.SetRenderTarget(0, newBackBuffer);
                  // Only the color target is cleared, to m_clearColor; the depth 1.0 and stencil 0
                  // arguments have no effect with this flag.
                  dx.D3dDevice.Clear(SharpDX.Direct3D9.ClearFlags.Target, new SharpDX.ColorBGRA(m_clearColor.ToArgb()), 1.0f, 0);

                  // Restore backbuffer.
                  dx.D3dDevice.SetRenderTarget(0, oldBackBuffer);
                  // Both surface references came from getter calls and are released once the
                  // original back buffer is bound again.
                  oldBackBuffer.Dispose();
                  newBackBuffer.Dispose();
              }
          }
          #endregion

          // Runs even when no target could be made, so the chart redraws either way.
          InvalidateChart();
      }

      /// <summary>
      /// Render series.
      /// </summary>
      /// <param name="seriesList"></param>
      public PersistentRenderingResult RenderSeries(List<Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase> seriesList)
      {
         PersistentRenderingResult result = PersistentRenderingResult.Ok;
         foreach (Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase pointLineSeriesBase in seriesList)
         {
            // Each series is wrapped in its own one-item list, so DoRenderSeries handles one
            // series per call.
            List<Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase> list = new List<Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase>();
            list.Add(pointLineSeriesBase);
            PersistentRenderingResult renderingResult = DoRenderSeries(list);
            // A failure does not stop the loop, and the last non-Ok result wins: Ok, A, Ok, B
            // returns B, and an empty list returns Ok.
            if (renderingResult != PersistentRenderingResult.Ok)
               result = renderingResult;
         }
         return result;
      }

      /// <summary>
      /// Set owner node to this. Take care of its subnodes.
      /// </summary>
      /// <param name="ownerNode">The node to become owner.</param>
      /// <returns>False.</returns>
      public override bool SetSubNodeOwners(IChartNode ownerNode)
      {
         // Only the title is checked here; ownerNode is not used and false is always returned.
         if (m_titleItem == null)
         {
            CreateTitle();
         }
         return false;
      }

      /// <summary>
      /// Child property changed.
      /// </summary>
      public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
      {
         // When bit 4096 is set, the palette's gradient texture is rebuilt before relaying, and
         // bits 32 and 64 are then added to every relayed notification.
         if ((flags & 4096u) == 4096u)
         {
            m_palette.CreateGradientTexture();
         }
         flags |= 32u;
         flags |= 64u;
         // The layer puts itself in as relayer; without an owner view the change stops here.
         if (m_ownerView != null)
         {
            m_ownerView.ChildPropertyChanged(this, source, flags, param);
         }
      }

      /// <summary>
      /// Color palette for value information.
      /// </summary>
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
            // SetPalette has already rebuilt the gradient texture, so flag 32 alone is passed; the
            // relay adds bit 64.
            ChildPropertyChanged(this, this, 32, "");
         }
      }
      /// <summary>
      /// LegendBox value format.
      /// </summary>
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
            ChildPropertyChanged(this, this, 0u, "");
         }
      }
      /// <summary>
      /// Units text
      /// </summary>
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
            ChildPropertyChanged(this, this, 0u, "");
         }
      }

      /// <summary>
      /// Value type: time, numeric or coordinates. Affects legend box value formatting.
      /// </summary>
      [DefaultValue(typeof(AxisValueType), "Number")]
      [Description("Value type: time, numeric or coordinates. Affects legend box value formatting.")]
      public AxisValueType LegendBoxValueType
      {
         get
         {
            return m_valueType;
         }
         set
         {
            m_valueType = value;
            ChildPropertyChanged(this, this, 0u, "");
         }
      }
      /// <summary>
      /// Title
      /// </summary>
      [Description("Layer title.")]
      public Titles.LegendBoxItemTitle Title
      {
         get
         {
            return m_titleItem;
         }
         set
         {
            SetTitle(value);
            // Title replacement uses flag 16; the other text setters pass 0, to which the relay
            // still adds bits 32 and 64.
            ChildPropertyChanged(this, this, 16, "");
         }
      }
      /// <summary>
      /// Show text in legend box.
      /// </summary>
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
            ChildPropertyChanged(this, this, 0u, "");
         }
      }
      /// <summary>
      /// New trace intensity.
      /// </summary>
      [Description("New trace intensity.")]
      public double NewTraceIntensity
      {
         get
         {
            return m_dNewTraceIntensity;
         }
         set
         {
            // Negative values clamp to 0, so -2 becomes 0; there is no upper limit, and unlike the
            // other setters no change notification is sent.
            if (value < 0)
               value = 0;
            m_dNewTraceIntensity = value;
         }
      }
      /// <summary>
      /// Current layer data intensity factor.
      /// </summary>
      [Description("Current layer data intensity factor.")]
      public double HistoryIntensityFactor
      {
         get
         {
            return m_dHistoryIntensityFactor;
         }
         set
         {
            // Same clamp as NewTraceIntensity: -0.5 becomes 0, values above 1 are kept, and no
            // notification is raised.
            if (value < 0)
               value = 0;
            m_dHistoryIntensityFactor = value;
         }
      }
      #endregion

      #region Methods - Internal
      /// <summary>
      /// Before render target disposal
      /// </summary>
      internal override void OnBeforeRenderTargetDisposal()
      {
          base.OnBeforeRenderTargetDisposal();
          if (m_fxDecode != null)
          {
              if (m_ownerView != null && m_ownerView.Chart != null && m_ownerView.Chart.m_dxResources != null)
              {
                  // Each effect image is given the chart's current DirectX resources before
                  // Dispose when they exist, and is nulled afterwards so a repeated call skips it.
                  m_fxDecode.DXResources = m_ownerView.Chart.m_dxResources;
              }
              m_fxDecode.Dispose();
              m_fxDecode = null;
          }
          if (m_fxEncode != null)
          {
              if (m_ownerView != null && m_ownerView.Chart != null && m_ownerView.Chart.m_dxResources != null)
              {
                  m_fxEncode.DXResources = m_ownerView.Chart.m_dxResources;
              }
              m_fxEncode.Dispose();
              m_fxEncode = null;
          }
      }
      #endregion
   }

}
