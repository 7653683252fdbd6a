/*
 * Renders two parts of the chart's frame: the legend box of the 3D pie view and the whole polar
 * view. RED lays the 3D pie legend out in a grid of rows and columns, and DrawPieLegendItem draws
 * each slice's checkbox, icon and title inside it. SED runs the polar frame in a fixed order: axis
 * grids behind the series, the series passes, grids in front of the series, then axis lines,
 * titles and units on top. The polar methods share the renderer m_rd and m_viewPolar, and each one
 * resets the anti-alias state it changes. UED caches a circle-sector stencil and rebuilds it only
 * when its geometry changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Arction.DirectX;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.CommonInterfaces;
using Arction.Wpf.SemibindableCharting.Extensions;
using Arction.Wpf.SemibindableCharting.LaunchPad;
using Arction.Wpf.SemibindableCharting.Series;
using Arction.Wpf.SemibindableCharting.Series.Heatmaps;
using Arction.Wpf.SemibindableCharting.Series.ThreeD;
using Arction.Wpf.SemibindableCharting.Series_ArcDiagram;
using Arction.Wpf.SemibindableCharting.Series_PieGauge;
using Arction.Wpf.SemibindableCharting.Series_StackedBar;
using Arction.Wpf.SemibindableCharting.Series_StackedBar3D;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Views;
using Arction.Wpf.SemibindableCharting.Views.ViewLogarithmic;
using Arction.Wpf.SemibindableCharting.Views.ViewPie;
using Arction.Wpf.SemibindableCharting.Views.ViewPolar;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Arction.Wpf.SemibindableCharting.Views.ViewXYZ;
using Arction.Wpf.SemibindableCharting.Axes.AxisCommon;
using Arction.Wpf.SemibindableCharting.Projection3D;
using Arction.Wpf.SemibindableCharting.Views.ViewArc;
using Arction.Wpf.SemibindableCharting.Views.ViewDashboard;
using Arction.Wpf.SemibindableCharting.Views.ViewPie3D;
using Arction.Wpf.SemibindableCharting.Series_BoxSeries;
using Arction.Wpf.SemibindableCharting.PathFitting;
using Arction.Wpf.SemibindableCharting.Views.ViewRound;
using Arction.Wpf.SemibindableCharting.Views.ViewSmith;
using Grid = System.Windows.Controls.Grid;

namespace Arction.Wpf.SemibindableCharting
{
  #region Documentation
  /// <exclude />
  #endregion Documentation
  public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, Arction.Wpf.SemibindableCharting.CommonInterfaces.IChartNode
  {
    #region Rendering / Legendbox3DPie
   
    #region Methods (2)

    // Private Methods (2) 

    private void RED(A.AI legendLayout)
    {
        // Nothing is drawn without a renderer or a visible 3D pie legend box. Anti-aliasing is
        // switched off for the legend and switched back on at the end of the method.
        if(m_rd == null || m_viewPie3D.m_legendBox3DPie == null || m_viewPie3D.m_legendBox3DPie.m_bVisible == false) { return; }


        m_rd.EnableAntiAlias(false);

        Arction.Wpf.SemibindableCharting.Views.LegendBoxBase lgb = m_viewPie3D.m_legendBox3DPie;


        // Init component specific fonts
        if(lgb.F == null || lgb.H == null)
        {
            // Fonts are prepared lazily when either font member is still unset, so the first
            // legend render pays for font creation.
            lgb.XDC(m_viewPie3D);
        }

        // The legend box frame is drawn before any items so the checkboxes, icons and titles
        // appear on top of it.
        ZYC(lgb, legendLayout.A, legendLayout.C, legendLayout.F, legendLayout.H, legendLayout.I, false);
        
        // A null slice list counts as zero items, so the outer loop does not run and only the
        // frame is drawn.
        int nPieItems = m_viewPie3D.m_listPieItems != null ? m_viewPie3D.m_listPieItems.Count : 0;

        // Draw titles
        for(int i = 0; i < nPieItems; i++)
        {
            Arction.Wpf.SemibindableCharting.Views.ViewPie3D.PieSlice Pie = m_viewPie3D.m_listPieItems[i];

            // listTitles and listRenders are filled in step, so an index into one points at the
            // same slice in the other.
            List<global::A.JH> listTitles = new List<global::A.JH>();
            List<Arction.Wpf.SemibindableCharting.Views.ViewPie3D.PieSlice> listRenders = new List<Arction.Wpf.SemibindableCharting.Views.ViewPie3D.PieSlice>();

            // Collect visible titles
            int iTitle = 0;
            IList<Arction.Wpf.SemibindableCharting.Views.ViewPie3D.PieSlice> pieItems = m_viewPie3D.m_listPieItems;
            if(pieItems == null)
            {
                pieItems = new Arction.Wpf.SemibindableCharting.Views.ViewPie3D.PieSlice[0];
            }

            foreach(Arction.Wpf.SemibindableCharting.Views.ViewPie3D.PieSlice Series in pieItems)
            {
                Arction.Wpf.SemibindableCharting.Titles.SeriesTitle3DBase series_title = Series.m_title;

                // Only slices flagged m_bShowInLegendBox take a legend cell. Hidden slices leave
                // no gap in the grid.
                if(Series.m_bShowInLegendBox == true)
                {
                    listTitles.Add(new global::A.JH(series_title.m_strTitleText, System.Drawing.Rectangle.Empty, false));
                    listRenders.Add(Series);
                }
            }

            // Title text is not drawn one item at a time. DrawPieLegendItem appends each title to
            // this batch, and the batch is drawn once under a clip after the grid loop.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> listBatchOfTextdrawItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

            // iSeriesIndex decides when the loops stop, and iTitle picks the slice from
            // listRenders. Both advance together, once per drawn cell.
            int iSeriesIndex = 0;

            var rcTitles = new PointInt();

            // Draw titles
            switch(lgb.m_layout)
            {
                // Horizontal layouts fill row by row. If the row loop runs twice, the column loop
                // three times and there are four titles, the cells used are (row 0: columns 0, 1,
                // 2) then (row 1: column 0).
                case LegendBoxLayout.Horizontal:
                case LegendBoxLayout.HorizontalRowSpan:
                {
                    // RN -> Real coordinate on panel
                    // VN -> Virtual coordinate on legendbox

                    // Scroll values
                    int iHScrollValue = m_viewPie3D.m_legendBox3DPie.m_horizontalScrollBar != null ? (int)m_viewPie3D.m_legendBox3DPie.m_horizontalScrollBar.Value : 0;
                    // Scroll offsets are taken from the legend's scrollbars, or 0 when a scrollbar
                    // is absent. They are passed to the cell placement call so virtual cells map
                    // onto the visible panel.
                    int iVScrollValue = m_viewPie3D.m_legendBox3DPie.m_verticalScrollBar != null ? (int)m_viewPie3D.m_legendBox3DPie.m_verticalScrollBar.Value : 0;


                    for(int iRow = 0; iRow < legendLayout.J; iRow++)
                    {
                        for(int iColumn = 0; iColumn < legendLayout.L; iColumn++)
                        {
                            // The break only leaves the column loop. The next row's column loop
                            // then breaks at once, so extra rows draw nothing.
                            if(iSeriesIndex >= listTitles.Count)
                                break;


                            // Start drawing titles
                            // -------------------------

                            // Get title text color
                            System.Drawing.Color clrTitle = lgb.m_colorSeriesTitle;

                            // Per-series title colors replace the legend-wide title color when
                            // m_bUseSeriesTitlesColors is set. DrawPieLegendItem can still replace
                            // either with the highlight color.
                            if(lgb.m_bUseSeriesTitlesColors == true)
                            {
                                clrTitle = listRenders[iTitle].m_title.m_color;
                            }

                            // Draw title text.
                            if(lgb.m_fontSeriesTitle.m_fontWinforms == null)
                            {
                                // The WinForms font is created on demand because DrawPieLegendItem
                                // passes it both for measuring and for the batched text.
                                lgb.m_fontSeriesTitle.LSE();
                            }

                            int nRN_X; int nRN_Y; int iRN_W; int iRN_H; int iVN_X; int iVN_Y; int iVN_W; int iVN_H;

                            // BYC works out the real panel position (RN values) and the virtual
                            // legend position (VN values) of this row and column. rcTitles is
                            // passed by ref across all cells.
                            this.BYC(lgb, legendLayout.A, legendLayout.C, legendLayout.I, iHScrollValue, iVScrollValue, iRow, iColumn, legendLayout.K, legendLayout.M, legendLayout.O, false, false, out nRN_X, out nRN_Y,
                              out iRN_W, out iRN_H, out iVN_X, out iVN_Y, out iVN_W, out iVN_H, ref rcTitles);


                            // The VN point places the icon, the RN point places the text, and
                            // iRN_W and iRN_H are passed as the checkbox position parameters.
                            this.DrawPieLegendItem(listRenders[iTitle], iVN_X, iVN_Y, legendLayout.NB, legendLayout.OB, iRN_W, iRN_H, lgb.PTB, lgb.m_fontSeriesTitle.m_fontWinforms, nRN_X, nRN_Y, clrTitle, ref listBatchOfTextdrawItems);

                            // Increment series index & visible title index
                            iSeriesIndex++;
                            iTitle++;
                        }
                    }

                    // Guard against drawing inside legendbox title area...
                    System.Drawing.RectangleF rcLgbContents = this.IKD(lgb, false);

                    // If the contents rectangle has no area, the batched titles are never drawn,
                    // though checkboxes and icons drawn directly earlier remain.
                    if(rcLgbContents.Height > 0 && rcLgbContents.Width > 0)
                    {
                        // The caller's clip rectangle is saved and restored so clipping to the
                        // legend contents does not leak into later drawing.
                        System.Drawing.RectangleF rcClip = m_rd.GetClipRect();
                        m_rd.SetClipRect(rcLgbContents);

                        m_rd.DrawRotatedStringBatch(listBatchOfTextdrawItems, false);

                        m_rd.SetClipRect(rcClip);
                    }


                    break;
                }



                // Vertical layouts fill column by column. With the same two row and three column
                // passes and four titles, the cells used are (column 0: rows 0, 1) then (column 1:
                // rows 0, 1).
                case LegendBoxLayout.Vertical:
                case LegendBoxLayout.VerticalColumnSpan:
                {
                    // RN -> Real coordinate on panel
                    // VN -> Virtual coordinate on legendbox

                    // Scroll values
                    int iHScrollValue = m_viewPie3D.m_legendBox3DPie.m_horizontalScrollBar != null ? (int)m_viewPie3D.m_legendBox3DPie.m_horizontalScrollBar.Value : 0;
                    int iVScrollValue = m_viewPie3D.m_legendBox3DPie.m_verticalScrollBar != null ? (int)m_viewPie3D.m_legendBox3DPie.m_verticalScrollBar.Value : 0;


                    for(int iColumn = 0; iColumn < legendLayout.L; iColumn++)
                    {
                        for(int iRow = 0; iRow < legendLayout.J; iRow++)
                        {
                            // This break leaves only the row loop, so the remaining columns each
                            // stop at their first row.
                            if(iSeriesIndex >= listTitles.Count)
                                break;


                            // Start drawing titles
                            // -------------------------

                            // Get title text color
                            System.Drawing.Color clrTitle = lgb.m_colorSeriesTitle;

                            if(lgb.m_bUseSeriesTitlesColors == true)
                            {
                                clrTitle = listRenders[iTitle].m_title.m_color;
                            }

                            // Draw title text.
                            if(lgb.m_fontSeriesTitle.m_fontWinforms == null)
                            {
                                lgb.m_fontSeriesTitle.LSE();
                            }


                            int nRN_X; int nRN_Y; int iRN_W; int iRN_H; int iVN_X; int iVN_Y; int iVN_W; int iVN_H;

                            // CYC is the column-first counterpart of BYC. It takes the same
                            // arguments and fills the same RN and VN outputs.
                            CYC(lgb, legendLayout.A, legendLayout.C, legendLayout.I, iHScrollValue, iVScrollValue, iRow, iColumn, legendLayout.K, legendLayout.M, legendLayout.O, false, false,
                              out nRN_X, out nRN_Y, out iRN_W, out iRN_H, out iVN_X, out iVN_Y, out iVN_W, out iVN_H, ref rcTitles);

                            DrawPieLegendItem(listRenders[iTitle], iVN_X, iVN_Y, legendLayout.NB, legendLayout.OB, iRN_W, iRN_H, lgb.PTB, lgb.m_fontSeriesTitle.m_fontWinforms, nRN_X, nRN_Y, clrTitle, ref listBatchOfTextdrawItems);

                            // Increment series index & visible title index
                            iSeriesIndex++;
                            iTitle++;

                        }
                    }

                    // Guard against title area...
                    System.Drawing.RectangleF rcLgbContents = this.IKD(lgb, false);

                    // Titles are clipped to the contents rectangle from IKD so scrolled items
                    // cannot spill into the legend box's title area.
                    if(rcLgbContents.Height > 0 && rcLgbContents.Width > 0)
                    {
                        System.Drawing.RectangleF rcClip = m_rd.GetClipRect();
                        m_rd.SetClipRect(rcLgbContents);

                        m_rd.DrawRotatedStringBatch(listBatchOfTextdrawItems, false);

                        m_rd.SetClipRect(rcClip);
                    }
                        
                    break;
                }
            }
        }

        // The clip is cleared and anti-aliasing is turned on unconditionally, whatever state the
        // caller had before RED.
        m_rd.SetClipRect(System.Drawing.Rectangle.Empty);
        m_rd.EnableAntiAlias(true);
    }


    /// <summary>
    /// Draws one slice's checkbox and icon right away, but only queues its title text into
    /// listBatchOfTextdrawItems for the caller to draw. Each part is first passed through HKD, and
    /// HIB.A and HIB.C record the rectangles HKD returned, or Empty when HKD rejected them.
    /// </summary>
    private void DrawPieLegendItem(Arction.Wpf.SemibindableCharting.Views.ViewPie3D.PieSlice pie_item, int X, int Y, int iIconWidth, int iIconHeight, 
        int W, int H, int iCheckBoxSize, System.Drawing.Font font, int iTextX, int iTextY, 
        System.Drawing.Color clrSeriesTitle /*Series title text color */, ref List<Arction.RenderingDefinitions.BatchTextDrawItem> listBatchOfTextdrawItems)
    {
        System.Drawing.RectangleF rcClip;
        // Draw checkbox
        if(m_viewPie3D.m_legendBox3DPie.m_bShowCheckboxes == true)
        {
            // The checkbox is a square of iCheckBoxSize whose corner comes from the W and H
            // parameters.
            System.Drawing.RectangleF rcRN = new System.Drawing.RectangleF(W, H, iCheckBoxSize, iCheckBoxSize);

            // HKD may change rcRN by ref. The changed rectangle, not the requested one, is what
            // gets stored and used as the clip.
            if(HKD(m_viewPie3D.m_legendBox3DPie, ref rcRN, false) == true)
            {
                pie_item.HIB.A = new System.Drawing.Rectangle((int)rcRN.X, (int)rcRN.Y, (int)rcRN.Width, (int)rcRN.Height);

                rcClip = m_rd.GetClipRect();
                m_rd.SetClipRect(rcRN);
                // The checkbox's checked state is taken from the slice's m_bExplode flag.
                m_rd.DrawCheckBox(W, H, iCheckBoxSize, m_viewPie3D.m_legendBox3DPie.OTB, pie_item.m_bExplode, 
                    m_viewPie3D.m_legendBox3DPie.m_colorCheckBox, m_viewPie3D.m_legendBox3DPie.m_colorCheckMark);
                m_rd.SetClipRect(rcClip);
            }
            else
            {
                // Not visible...
                pie_item.HIB.A = System.Drawing.Rectangle.Empty;
            }
        }

        // Draw icon
        if(m_viewPie3D.m_legendBox3DPie.m_bShowIcons == true)
        {
            // The icon draw data is built once, when pie_item.GIB is still null, using m_colorPie
            // for both colors. Later calls reuse it as it is.
            if(pie_item.GIB == null && m_viewPie3D.m_legendBox3DPie.m_bShowIcons == true)
            {
                // Init icon rectangle render object.
                m_rd.MakeRectangle(new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), new Arction.RenderingDefinitions.PointFloat(X + iIconWidth / 2, Y), iIconWidth, iIconHeight, 0.0f, pie_item.m_colorPie, pie_item.m_colorPie, ref pie_item.GIB);
            }

            // Draw Icon
            System.Drawing.RectangleF rcRN = new System.Drawing.RectangleF(X, Y - iIconHeight / 2, iIconWidth, iIconHeight);


            // The icon rectangle is centered vertically on Y, so it spans Y - iIconHeight/2 to Y +
            // iIconHeight/2.
            if(HKD(m_viewPie3D.m_legendBox3DPie, ref rcRN, false) == true)
            {
                m_rd.DrawWithDrawData(pie_item.GIB);
            }


        }

        // Draw text
        System.Drawing.RectangleF rcRN_Text = System.Drawing.RectangleF.Empty;

        System.Drawing.Color clrTitle = clrSeriesTitle;



        // The highlight title color applies either when the mouse is idle over the item and
        // highlighting on mouse-over is enabled, or when the slice reports IsHighlighted.
        if(((pie_item.I == MouseItemBase.ObjectMouseState.IdleMouseOver) && (m_viewPie3D.m_legendBox3DPie.m_bHighlightSeriesWhenMouseOverTitle == true)) || pie_item.IsHighlighted() == true)
        {
            clrTitle = m_viewPie3D.m_legendBox3DPie.m_colorHighlightSeriesTitle;
        }

        string strText = pie_item.m_title.m_strTitleText;

        // Get title's width
        System.Drawing.Rectangle rectangle_WidthAndHeight = TV(strText, font);

        // The text rectangle starts at the requested size of the full title text. If HKD narrows
        // it, the text is shortened to fit.
        System.Drawing.RectangleF rcRC_new = new System.Drawing.RectangleF(iTextX, iTextY, rectangle_WidthAndHeight.Width, rectangle_WidthAndHeight.Height);


        if(HKD(m_viewPie3D.m_legendBox3DPie, ref rcRC_new, false) == true)
        {
            // cut the title if its width does not fits the limits
            if(rcRC_new.Width < rectangle_WidthAndHeight.Width)
            {
                // FKD shortens strText by ref to fit the narrowed rcRC_new width, so the batch
                // item holds the cut text, not the full title.
                FKD(ref strText, font, TV, ref rcRC_new);
            }

            // Text is aligned Near on both axes with rotation 0, so iTextX and iTextY are its
            // top-left corner.
            listBatchOfTextdrawItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(pie_item.m_title, pie_item.m_title, strText,
                new Arction.RenderingDefinitions.PointFloat(iTextX, iTextY), font, clrTitle,
                Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, 0.0, ref rcRN_Text));


            // HIB.C keeps the rectangle after HKD, which may be narrower than the text's full
            // size.
            pie_item.HIB.C = new System.Drawing.Rectangle((int)rcRC_new.X, (int)rcRC_new.Y, (int)rcRC_new.Width, (int)rcRC_new.Height);
        }
        else
        {
            pie_item.HIB.C = System.Drawing.Rectangle.Empty;
        }
    }

    #endregion Methods
    #endregion Rendering / Legendbox3DPie

    #region Rendering / ViewPolar

    #region Methods (5)

    // Private Methods (5) 

    private void SED()
    {
        // The XY draw setup runs even when there is no polar view, before the null check returns.
        m_rd.InitializeXYDraw();

        if(m_viewPolar == null) { return; }

        // Init component specific fonts
        if(m_viewPolar.F == null || m_viewPolar.H == null)
        {
            // Polar view fonts are created lazily when either font member is missing.
            m_viewPolar.XDC(this);
        }

        m_viewPolar.AME();

        // Anti-aliasing is on only for levels above 1. Level 1 gives false, level 2 gives true.
        m_rd.EnableAntiAlias(1 < m_renderOptions.m_uiAntiAliasLevel);

        if(m_viewPolar.AIC())
        {
            m_viewPolar.GHC();
        }

        try
        {
            // Batched labels placed in an earlier frame are discarded so each render starts from
            // an empty label set.
            m_viewPolar.IBC.Clear();     // clear placed batched labels


            RZC();

            // The map from BKE is held for the whole frame and handed to DFD near the end.
            var viewPolarMap = m_viewPolar.BKE(this.XU, this.TV);
            

            m_rd.SetMargins(m_viewPolar.m_iMarginLeft, m_viewPolar.m_iMarginTop, m_viewPolar.m_iMarginRight, m_viewPolar.m_iMarginBottom);

            // The view diameter is copied before the client area is saved and the drawing passes
            // run.
            UpdatePolarDiameter();

            // Save client area
            System.Drawing.RectangleF rcClient = m_viewPolar.EME();

            this.FFD(m_viewPolar);

            
            // The first grid pass draws axes whose grids sit behind the series. The matching pass
            // with false runs after the series passes.
            DrawPolarAxesGrid(true);

            // DrawPolarAxesGrid leaves anti-aliasing set to the last drawn axis's own setting, so
            // the chart-wide level is applied again before the series passes.
            m_rd.EnableAntiAlias(1 < m_renderOptions.m_uiAntiAliasLevel);

            // ZED is called with true before XED and EFD, and with false after them, so these
            // three series steps come between the rear and front grid passes.
            ZED(true);
            XED();
            EFD(m_viewPolar);
            ZED(false);
            DrawPolarAxesGrid(false);

            // Axis lines, titles and units are drawn after both grid passes, so they sit on top of
            // the grids and series.
            DrawPolarAxesOverlay();

            AFD();

            // Restore client area
            m_viewPolar.EME(rcClient);

            m_viewPolar.OCE();
            
            CFD();  // Common

            DFD(viewPolarMap);
            m_viewPolar.ZHC();
        }
        catch(Exception e)
        {
            // Any exception during the passes is reported as a warning through IIC and does not
            // propagate. The cleanup below still runs.
            IIC(MessageSeverity.Warning, MessageType.DrawingOfImageFailed, this, e.ToString(), e.StackTrace, false, e);
        }

        // Turn anti-aliasing off
        m_rd.EnableAntiAlias(false);
        // Anti-aliasing is turned off and MCE runs on both the normal path and the exception path.
        m_viewPolar.MCE();
    }
    

    /// <summary>
    /// NY takes m_viewPolar.Diameter only when NR is a ViewRoundBase. Otherwise nothing changes.
    /// </summary>
    private void UpdatePolarDiameter()
    {
        var view = this.NR as ViewRoundBase;

        if(view != null)
        {
            this.NY = m_viewPolar.Diameter;
        }
    }
    

    /// <summary>
    /// Builds a circle sector into a stencil. The sector draw data is rebuilt only when there is
    /// none yet or the center, radius, start angle or end angle differs from the cached values, so
    /// repeated calls with the same geometry reuse it.
    /// </summary>
    private void UED(
            Arction.RenderingDefinitions.PointFloat center, float radius, double startAngle, double endAngle)
    {
        if(this.OY == null || this.PY != center || this.QY != radius || this.SY != startAngle || this.TY != endAngle)
        {
            if(this.OY != null)
            {
                // The old draw data is disposed before being replaced, so only one sector object
                // is kept.
                Arction.RenderingEngine.DrawData.Dispose(this.OY);
            }

            Arction.RenderingDefinitions.PointFloat[] listRaysInArcs = null;

            // Prepare sector.
            System.Drawing.RectangleF sectorRect = default(System.Drawing.RectangleF);
            // The sector is filled white because it is only drawn into the stencil, not shown in
            // color. The radius is passed twice, and both inner values are 0.0.
            m_rd.MakeCircleSectorDrawData(center, startAngle, endAngle, 0.0, 0.0, radius, System.Drawing.Color.White, System.Drawing.Color.White, radius, ref listRaysInArcs, ref sectorRect, ref this.OY);

            // The cached geometry is updated only after a rebuild, so the next comparison checks
            // against the geometry of the data that is now held.
            this.PY = center;
            this.QY = radius;
            this.SY = startAngle;
            this.TY = endAngle;
        }

        if(this.OY != null)
        {
            // The stencil is cleared to 0 first so it holds only this sector and none from earlier
            // calls.
            m_rd.ClearStencil(this.SU, 0);
            m_rd.DrawDataAsStencil(this.OY);
        }
    }

    /// <summary>
    /// Draws the grid and axis pieces of each visible polar axis, in one of two passes. With
    /// bRearOfSeries true it draws axes whose GridVisibilityOrder is not FrontOfSeries, and with
    /// false only the FrontOfSeries ones. Each visible axis is therefore drawn in exactly one pass.
    /// </summary>
    private void DrawPolarAxesGrid(bool bRearOfSeries)
    {
        global::A.NM.A((this.m_viewPolar != null), global::A.FN.C(33724));


        for(int i = 0; i < m_viewPolar.m_listAxesPolar.Count; i++)
        {
            Arction.Wpf.SemibindableCharting.Axes.AxisPolar axis = m_viewPolar.m_listAxesPolar[i];

            if(axis.m_bVisible)
            {
                if((axis.GridVisibilityOrder == GridVisibilityOrder.FrontOfSeries) != bRearOfSeries)
                {
                    if(axis.XH)
                    {
                        // GPC runs only while XH is set. JOC(false) then runs every time before
                        // drawing.
                        axis.GPC();
                    }
                    axis.JOC(false);
                    // Each axis applies its own anti-alias flag, which stays set after the loop
                    // ends. SED sets its level again after calling this method.
                    m_rd.EnableAntiAlias(axis.m_bAntialiasing);
                    // The angular grid is drawn only when its options exist and are visible and
                    // its draw data was built.
                    if(axis.m_gridOptionsAngular != null && axis.m_gridOptionsAngular.m_bVisible)
                    {
                        if(axis.ZH != null)
                        {
                            m_rd.DrawWithDrawData(axis.ZH);
                        }
                    }
                    if(axis.m_bAngularAxisCircleVisible && axis.BI != null)
                    {
                        m_rd.DrawWithDrawData(axis.BI);
                    }
                    if(axis.NI != null)
                    {
                        foreach(object drawData in axis.NI)
                        {
                            m_rd.DrawWithDrawData(drawData);
                        }
                    }
                    if(axis.MI != null)
                    {
                        foreach(object drawData in axis.MI)
                        {
                            m_rd.DrawWithDrawData(drawData);
                        }
                    }
                    if(axis.AI != null)
                    {
                        m_rd.DrawWithDrawData(axis.AI);
                    }
                    if(axis.EI != null)
                    {
                        // The axis's batched strings go out last, above its lines and grid.
                        m_rd.DrawRotatedStringBatch(axis.EI, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws the parts of each visible polar axis that go above the series: title, units, the axis
    /// line bar and the scaling nibs. The title and unit labels are also collected into
    /// viewPolar.HBC for the frame.
    /// </summary>
    private void DrawPolarAxesOverlay()
    {
        // Nothing is drawn, and HBC is not cleared, when the view has no polar axes.
        if(m_viewPolar.m_listAxesPolar.Count < 1) { return; }
        
        var viewPolar = m_viewPolar;

        Arction.RenderingDefinitions.PointFloat drawingCenter = viewPolar.DrawingCenter;


        // HBC is cleared once per call and then refilled from each axis's title and unit labels.
        viewPolar.HBC.Clear();

        int n = 0; // num axes kept now
        foreach(Arction.Wpf.SemibindableCharting.Axes.AxisPolar axis in viewPolar.m_listAxesPolar)
        {
            ++n;

            if(!axis.m_bVisible)
            {
                continue;
            }

            // Init component specific fonts
            if(axis.F == null || axis.H == null)
            {
                axis.XDC(viewPolar);
            }

            var batchLabels = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

            // Draw title and units...
            double dCurRenderedAngle_title = axis.m_dAmplitudeAxisRenderedAngleRad;
            double dCurRenderedAngle_units = axis.m_dAngularAxisRenderedAngleRad;

            // The title rests at the amplitude axis's rendered angle, while the units below use
            // the angular axis's rendered angle.
            if(axis.m_title != null && axis.m_title.m_bVisible)
            {
                // The title size is measured only while XDB is Empty. Later frames reuse the
                // stored size.
                if(axis.m_title.XDB == RectangleF.Empty)
                {
                    axis.m_title.XDB = this.TV(axis.m_title.m_strTitleText, axis.m_title.m_font.m_fontWinforms);
                }

                // GFD builds the title's text item and can add labels to batchLabels, which are
                // copied into HBC.
                Arction.RenderingDefinitions.BatchTextDrawItem title = this.GFD(viewPolar, axis, axis.m_title, drawingCenter, axis.DI, dCurRenderedAngle_title, axis.m_innerCircleRadiusPercentage, ref batchLabels);

                viewPolar.HBC.AddRange(batchLabels);

                // Get text rect
                PointFloat rcTitleOrigin = this.QBD(title, this.TV);
                // The rectangle is centered on the origin from QBD. An origin of (100, 50) with a
                // 40 x 10 title gives a rectangle at (80, 45), 40 x 10.
                RectangleF rcNewTitle = new RectangleF( rcTitleOrigin.X - axis.m_title.XDB.Width / 2, rcTitleOrigin.Y - axis.m_title.XDB.Height / 2,
                                                                                            axis.m_title.XDB.Width, axis.m_title.XDB.Height );
                axis.m_title.m_rectDraw = new System.Drawing.Rectangle((int)rcNewTitle.Left, (int)rcNewTitle.Top, (int)rcNewTitle.Width, (int)rcNewTitle.Height);
                axis.m_title.TQD();

                double f64Ang = axis.m_title.m_dAngle;

                if(axis.m_bReversed)
                {
                    // On a reversed axis the title's own angle is negated. The rendered axis
                    // angle, converted from radians to degrees, is then added for the fill and
                    // border.
                    f64Ang = -axis.m_title.m_dAngle;
                }

                this.IHD(rcNewTitle, new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, System.Drawing.RectangleF.Empty,
                    f64Ang + Arction.Wpf.SemibindableCharting.Extensions.Extensions.RadToDeg(dCurRenderedAngle_title), axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth,
                    axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false);

                // m_dDrawAngle stores only the title angle after the reversal step, without the
                // rendered axis angle.
                axis.m_title.m_dDrawAngle = f64Ang;
            }


            // Units follow the same steps as the title: measure once, build a label, center the
            // rectangle, negate the angle on reversed axes, draw the fill and border, and store
            // the angle.
            if(axis.m_units != null && axis.m_units.m_bVisible)
            {
                if(axis.m_units.XDB == RectangleF.Empty)
                {
                    axis.m_units.XDB = this.TV(axis.m_units.m_strTitleText, axis.m_units.m_font.m_fontWinforms);
                }

                Arction.RenderingDefinitions.BatchTextDrawItem units = this.GFD(viewPolar, axis, axis.m_units, drawingCenter, axis.DI, dCurRenderedAngle_units, axis.m_innerCircleRadiusPercentage, ref batchLabels);

                viewPolar.HBC.AddRange(batchLabels);

                // Get text rect
                PointFloat rcUnitsOrigin = this.QBD(units, this.TV);
                RectangleF rcNewUnits = new RectangleF( rcUnitsOrigin.X - axis.m_units.XDB.Width / 2, rcUnitsOrigin.Y - axis.m_units.XDB.Height / 2,
                                                                                            axis.m_units.XDB.Width, axis.m_units.XDB.Height );
                axis.m_units.m_rectDraw = new System.Drawing.Rectangle((int)rcNewUnits.Left, (int)rcNewUnits.Top, (int)rcNewUnits.Width, (int)rcNewUnits.Height);
                axis.m_units.TQD();

                double f_units_angle = axis.m_units.m_dAngle;

                if(axis.m_bReversed)
                {
                    f_units_angle = -axis.m_units.m_dAngle;
                }

                this.IHD(rcNewUnits, new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, System.Drawing.RectangleF.Empty,
                    f_units_angle + Arction.Wpf.SemibindableCharting.Extensions.Extensions.RadToDeg(dCurRenderedAngle_units), axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth,
                    axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false);

                axis.m_units.m_dDrawAngle = f_units_angle;
            }


            // Check if scaling nibs are needed
            if(axis.WH || axis.m_bAllowMouseScaling)
            {
                // Update nibs
                axis.CFC();
            }


            // Draw lines on top of series...
            if(axis.m_bDiamAxisLineVisible)
            {
                m_rd.EnableAntiAlias(axis.m_bAntialiasing);

                if(axis.OI != null)
                {
                    m_rd.DrawWithDrawData(axis.OI);
                }

                if(axis.LI != null)
                {
                    m_rd.DrawWithDrawData(axis.LI);
                }


                if(axis.CI != null)
                {
                    m_rd.DrawWithDrawData(axis.CI);
                }

                Arction.RenderingDefinitions.PointFloat ed2TL = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);

                Arction.RenderingDefinitions.PointFloat ed2Position = new Arction.RenderingDefinitions.PointFloat((float)axis.m_rectAxisLine.X, (float)axis.m_rectAxisLine.Y);
                Arction.RenderingDefinitions.SizeFloat ed2DOtherPlane = new Arction.RenderingDefinitions.SizeFloat(axis.m_rectAxisLine.Width, axis.m_rectAxisLine.Height);

                // Get axis line color with mouse over
                System.Drawing.Color rectColor;

                // The axis bar is highlighted when interaction and highlighting are on and either
                // TH equals n.C, or the mouse is over the line while TH is n.A and scrolling is
                // allowed.
                if(axis.m_bMouseInteraction && axis.m_mouseHighlight != MouseOverHighlight.None && (axis.TH == Arction.Wpf.SemibindableCharting.Axes.AxisRoundBase.n.C
                    || (axis.m_mouseOverState == Arction.Wpf.SemibindableCharting.Axes.AxisRoundBase.p.C && axis.TH == Arction.Wpf.SemibindableCharting.Axes.AxisRoundBase.n.A && axis.m_bAllowMouseScrolling)))
                {
                    // Mouse over
                    if(axis.m_mouseHighlight == MouseOverHighlight.Simple)
                    {
                        // Simple highlight blends the axis color with white at weight 50. Other
                        // highlight modes blend it with UR, and the idle state blends it with
                        // black.
                        rectColor = ExtensionsClass.CalculateGradient(axis.m_axisColor, System.Drawing.Color.White, 50);
                    }
                    else
                    {
                        IS++;
                        rectColor = ExtensionsClass.CalculateGradient(axis.m_axisColor, UR, 50);
                    }

                }
                else
                {
                    // Idle
                    rectColor = ExtensionsClass.CalculateGradient(axis.m_axisColor, System.Drawing.Color.Black, 50);
                }


                // The bar is rotated by the amplitude axis's rendered angle around its center, set
                // by the (0.5, 0.5) anchor, and drawn with a border width of 0.
                m_rd.DrawRotatedRectBordered(ed2TL, ed2Position, ed2DOtherPlane, rectColor, rectColor, Arction.RenderingDefinitions.Direction.Clockwise,
                    axis.AmplitudeAxisRenderedAngle, Arction.RenderingDefinitions.BorderType.Solid1, 0, axis.m_axisColor, axis.m_axisColor);

                // Draw scaling nibs...
                if(axis.m_bAllowMouseScaling)
                {
                    // The min nib and the max nib are drawn with the same anchor and the same
                    // m_dAngleScaleNib rotation. Each is lightened toward white only when its own
                    // state is active or hovered, and darkened toward black otherwise.
                    ed2TL = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
                    ed2Position = new Arction.RenderingDefinitions.PointFloat((float)axis.m_rectScaleNibMin.Left, (float)axis.m_rectScaleNibMin.Top);
                    ed2DOtherPlane = new Arction.RenderingDefinitions.SizeFloat((float)axis.m_rectScaleNibMin.Size.Width, (float)axis.m_rectScaleNibMin.Size.Height);

                    // Get axis nib for scaling color with mouse over...
                    if(axis.m_bMouseInteraction && (axis.TH == Arction.Wpf.SemibindableCharting.Axes.AxisRoundBase.n.H
                        || (axis.m_mouseOverState == Arction.Wpf.SemibindableCharting.Axes.AxisRoundBase.p.H && axis.TH == Arction.Wpf.SemibindableCharting.Axes.AxisRoundBase.n.A)))
                    {
                        rectColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, System.Drawing.Color.White, 50);
                    }
                    else
                    {
                        rectColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, System.Drawing.Color.Black, 50);
                    }

                    m_rd.DrawRotatedRectBordered(ed2TL, ed2Position, ed2DOtherPlane, rectColor, rectColor, Arction.RenderingDefinitions.Direction.Clockwise,
                        axis.m_dAngleScaleNib, Arction.RenderingDefinitions.BorderType.Solid1, 1.0f, axis.m_scaleNib.m_color, axis.m_scaleNib.m_color);


                    ed2Position = new Arction.RenderingDefinitions.PointFloat((float)axis.m_rectScaleNibMax.Left, (float)axis.m_rectScaleNibMax.Top);
                    ed2DOtherPlane = new Arction.RenderingDefinitions.SizeFloat((float)axis.m_rectScaleNibMax.Size.Width, (float)axis.m_rectScaleNibMax.Size.Height);

                    // Get axis nib for scaling color with mouse over...
                    if(axis.m_bMouseInteraction && (axis.TH == Arction.Wpf.SemibindableCharting.Axes.AxisRoundBase.n.I
                        || (axis.m_mouseOverState == Arction.Wpf.SemibindableCharting.Axes.AxisRoundBase.p.I && axis.TH == Arction.Wpf.SemibindableCharting.Axes.AxisRoundBase.n.A)))
                    {
                        rectColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, System.Drawing.Color.White, 50);
                    }
                    else
                    {
                        rectColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, System.Drawing.Color.Black, 50);
                    }

                    m_rd.DrawRotatedRectBordered(ed2TL, ed2Position, ed2DOtherPlane, rectColor, rectColor, Arction.RenderingDefinitions.Direction.Clockwise,
                        axis.m_dAngleScaleNib, Arction.RenderingDefinitions.BorderType.Solid1, 1.0f, axis.m_scaleNib.m_color, axis.m_scaleNib.m_color);
                }
            }

            // The axis's prepared label batch is drawn after the bar and nibs, so the labels stay
            // readable over them.
            if(axis.PI != null && 0 < axis.PI.Count)
            {
                m_rd.DrawRotatedStringBatch(axis.PI, false);
            }

            // The title and unit labels collected for this axis are drawn last, on top of
            // everything else for the axis.
            if(0 < batchLabels.Count)
            {
                m_rd.DrawRotatedStringBatch(batchLabels, false);
            }
        }
    }

    #endregion Methods
    #endregion Rendering / ViewPolar
    

  }
}
