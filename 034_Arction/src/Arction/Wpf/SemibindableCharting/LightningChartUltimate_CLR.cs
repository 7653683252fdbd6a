/*
 * Draws parts of the chart control's XY view and its title. LLD draws the map layers in two passes
 * around the series drawing. The series are drawn per X axis through EOD, and a sweeping-mode axis
 * is split into two clipped strips. MLD runs the series title auto-placement and then draws the
 * placed titles. NLD draws the chart title and its fill box in a font 90% of the title's size. The
 * methods share the QAB clip region, the VY flag that is set before OGD calls, and the KS and JS
 * fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Colorings;
using Arction.Wpf.SemibindableCharting.Customizing;
using Arction.Wpf.SemibindableCharting.Extension;
using Arction.Wpf.SemibindableCharting.ImageExporting;
using Arction.Wpf.SemibindableCharting.Licensing;
using Arction.Wpf.SemibindableCharting.Maps;
using Arction.Wpf.SemibindableCharting.Persistence;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Tools;
using Arction.Wpf.SemibindableCharting.Views;
using Arction.Wpf.SemibindableCharting.Views.ViewPie;
using Arction.Wpf.SemibindableCharting.Views.ViewPolar;
using Arction.Wpf.SemibindableCharting.Views.ViewScatter;
using Arction.Wpf.SemibindableCharting.Views.ViewSmith;
using Arction.Wpf.SemibindableCharting.Views.ViewSwiftPlot;
using Arction.Wpf.SemibindableCharting.Views.ViewTernary;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using System.Collections.Generic;
using System.Windows.Forms;
using Arction.Wpf.SemibindableCharting.Editors;
using Arction.Wpf.SemibindableCharting.SeriesBarStackedH3D;
using Arction.Wpf.SemibindableCharting.SeriesBarStackedV3D;
using Arction.Wpf.SemibindableCharting.SeriesBox3D;
using Arction.Wpf.SemibindableCharting.SeriesHeatmap;
using Arction.Wpf.SemibindableCharting.SeriesLines3D;
using Arction.Wpf.SemibindableCharting.SeriesOHLC;
using Arction.Wpf.SemibindableCharting.SeriesOHLC3D;
using Arction.Wpf.SemibindableCharting.SeriesSurfaceGrid3D;
using Arction.Wpf.SemibindableCharting.SeriesTriangle3D;
using Arction.Wpf.SemibindableCharting.SeriesVolumeLine3D;
using Arction.Wpf.SemibindableCharting.SeriesVolumeLineFilled3D;
using Arction.Wpf.SemibindableCharting.SeriesVolumeModel;
using Arction.Wpf.SemibindableCharting.SeriesVolumeModelPlane;
using Arction.Wpf.SemibindableCharting.SeriesWaterfall3D;
using Arction.Wpf.SemibindableCharting.State;
using Arction.Wpf.SemibindableCharting.Styling;
using Arction.Wpf.SemibindableCharting.TileEditors;
using Arction.Wpf.SemibindableCharting.Views.View3D;
using Arction.Wpf.SemibindableCharting.Views.View3D.WaterfallDecorators;
using Arction.Wpf.SemibindableCharting.XYEditors;
using Arction.Wpf.SemibindableCharting.XYEditors.Intensity;
using A;
using disabled;
using GLWPF;
using Arction.Wpf.SemibindableCharting.Serializing;
using Arction.Wpf.SemibindableCharting.Views._3D;
using Arction.Wpf.SemibindableCharting.SeriesTriangle;

namespace Arction.Wpf.SemibindableCharting {
    /// <summary>
    /// Chart control.
    /// </summary>
    sealed public partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// Draws map layers below m_iRenderIntensitySeriesBeforeLayerIndex, then each X axis's
        /// series, then the remaining map layers. A missing view, QAB, axis list, map or map data
        /// sets VY and returns without drawing. MapType.None returns without touching VY.
        /// </summary>
        private void LLD(bool option)
        {
            if (m_viewXY == null)
            {
                VY = true; return;
            }
            if (QAB == null || QAB.C == null)
            {
                VY = true; return;
            }
            if (m_viewXY.m_listXAxes == null)
            {
                VY = true; return;
            }
            if (m_viewXY.m_listYAxes == null)
            {
                VY = true; return;
            }
            Map map = m_viewXY.m_map;
            if (map == null)
            {
                VY = true; return;
            }
            if (map.m_mapType == MapType.None)
            {
                return;
            }
            // flag records whether OGD already ran in the null-NCB branch, so OGD runs exactly
            // once before drawing, whichever branch is taken.
            bool flag = false;
            if (map.NCB == null)
            {
                VY = true;
                flag = true;
                OGD();
            }
            if (map.NCB == null)
            {
                VY = true; return;
            }
            if (map.CF == null)
            {
                VY = true; return;
            }
            if (map.DF == null)
            {
                VY = true; return;
            }
            if (!flag)
            {
                VY = true;
                OGD();
            }
            int iBeforeMapLayerIndex = map.m_iRenderIntensitySeriesBeforeLayerIndex;
            bool flag2 = map.m_mapType != MapType.None && map.NCB != null;
            if (flag2)
            {
                // Draws layers 0 to index-1 clipped to BDC. KS and JS are then swapped for US and
                // TS while ADC and XCC are recomputed and OGD runs, and are restored afterward.
                // The axis pass below therefore uses the original KS and JS.
                QAB.YB(m_viewXY.BDC);
                HLD(map, 0, iBeforeMapLayerIndex - 1);
                QAB.YB(m_viewXY.BDC);
                // num and num2 keep KS and JS so they can be put back once OGD has run under US
                // and TS.
                int num = KS;
                int num2 = JS;
                KS = US;
                JS = TS;
                RR = KS;
                SR = JS;
                m_viewXY.ADC = m_viewXY.ZCE().SC();
                m_viewXY.XCC = m_viewXY.GetGraphSegmentInfo();
                VY = true;
                OGD();
                KS = num;
                JS = num2;
                RR = KS;
                SR = JS;
                m_viewXY.ADC = m_viewXY.ZCE().SC();
                m_viewXY.XCC = m_viewXY.GetGraphSegmentInfo();
            }
            foreach (AxisX xaxisBase in m_viewXY.m_listXAxes ?? global::A.ZB<AxisX>.A)
            {
                bool flag3 = false;
                flag3 = (xaxisBase.m_enumScrollMode == XAxisScrollMode.Sweeping);
                if (flag3)
                {
                    // num3 is 2 once the scroll position has passed maximum minus the gap,
                    // otherwise 1. It is passed to EOD as its sixth argument.
                    int num3 = 0;
                    double dMaximum = xaxisBase.m_dMaximum;
                    double num4 = xaxisBase.m_dMinimum;
                    double num5 = dMaximum - num4;
                    // num6 is the sweep gap in axis units: for a range 0..100 with a 10% gap, num5
                    // = 100 and num6 = 10.
                    double num6 = xaxisBase.m_dSweepingGapPercents * num5 / 100.0;
                    double dScrollPos = xaxisBase.m_dScrollPos;
                    if (dScrollPos > dMaximum - num6)
                    {
                        num3 = 2;
                    }
                    if (num3 == 0)
                    {
                        num3 = 1;
                    }
                    if (num3 == 1)
                    {
                        System.Drawing.Rectangle r = m_viewXY.BDC;
                        xaxisBase.UK = r;
                        QAB.YB(xaxisBase.UK);
                        EOD(xaxisBase, xaxisBase.m_dMinimum, xaxisBase.m_dMaximum, 0, xaxisBase.m_dMinimum, num3, option);
                        QAB.YB(GDIRectFEmpty);
                    }
                    else
                    {
                        // value is where the older data's strip starts. With range 0..100, gap 10
                        // and scroll position 130, value = 130 - 100 + 10 = 40.
                        double value = dScrollPos - num5 + num6;
                        xaxisBase.UK.X = MathRoutines.RoundToInt(xaxisBase.ValueToCoord(value, true));
                        xaxisBase.UK.Y = m_viewXY.BDC.Y;
                        xaxisBase.UK.Height = m_viewXY.BDC.Height;
                        // UK spans from the pixel of value to just inside the right margin. A zero
                        // or negative width skips drawing this strip.
                        xaxisBase.UK.Width = KS - m_viewXY.m_iMarginRight - xaxisBase.UK.X - 1;
                        if (xaxisBase.UK.Width > 0)
                        {
                            System.Drawing.Rectangle r = xaxisBase.UK;
                            QAB.YB(r);
                            EOD(xaxisBase, xaxisBase.m_dMinimum, xaxisBase.m_dMaximum, 0, value, num3, option);
                            // After drawing, UK is widened to the full height JS and out to the
                            // right edge KS.
                            xaxisBase.UK.Y = 0;
                            xaxisBase.UK.Height = JS;
                            xaxisBase.UK.Width = KS - xaxisBase.UK.X;
                            QAB.YB(GDIRectFEmpty);
                        }
                        xaxisBase.VK.X = m_viewXY.BDC.X;
                        xaxisBase.VK.Y = m_viewXY.BDC.Y;
                        xaxisBase.VK.Height = m_viewXY.BDC.Height;
                        // num7 is the pixel of scroll position minus the span (30 in the example
                        // above), where the newer strip ends. num8 is the gap converted to pixels
                        // from the plot width between the margins.
                        int num7 = MathRoutines.RoundToInt(xaxisBase.ValueToCoord(xaxisBase.m_dScrollPos - num5, true));
                        int num8 = MathRoutines.RoundToInt((double)((KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * xaxisBase.m_dSweepingGapPercents) / 100.0);
                        // If the gap after num7 would pass the right margin, VK's left edge is
                        // pushed right by the overflow.
                        if (num7 + num8 > KS - m_viewXY.m_iMarginRight)
                        {
                            xaxisBase.VK.X += num7 + num8 - (KS - m_viewXY.m_iMarginRight);
                        }
                        xaxisBase.VK.Width = num7 - xaxisBase.VK.X;
                        if (xaxisBase.VK.Width > 0)
                        {
                            System.Drawing.Rectangle r = xaxisBase.VK;
                            QAB.YB(r);
                            // The left strip draws the axis range shifted forward by one full
                            // span, e.g. 100..200, with strip index 1.
                            EOD(xaxisBase, xaxisBase.m_dMinimum + num5, xaxisBase.m_dMaximum + num5, 1, xaxisBase.m_dMinimum + num5, num3, option);
                            xaxisBase.VK.Height = JS;
                            QAB.YB(GDIRectFEmpty);
                        }
                    }
                }
                else
                {
                    // Non-sweeping axes are drawn once over the whole BDC with mode 1 and strip
                    // index 0.
                    int left = 0;
                    left = 1;
                    System.Drawing.Rectangle r = m_viewXY.BDC;
                    xaxisBase.UK = r;
                    QAB.YB(xaxisBase.UK);
                    EOD(xaxisBase, xaxisBase.m_dMinimum, xaxisBase.m_dMaximum, 0, xaxisBase.m_dMinimum, left, option);
                    QAB.YB(GDIRectFEmpty);
                }
            }
            // Layers from the index to the last are drawn after the series, clipped to BDC,
            // following another OGD call.
            if (flag2)
            {
                QAB.YB(m_viewXY.BDC);
                VY = true;
                OGD();
                HLD(map, iBeforeMapLayerIndex, map.NCB.Length - 1);
            }
        }

        /// <summary>
        /// Runs series title auto-placement only when it is enabled and TBC holds at least one
        /// entry, then draws the titles through NOE clipped to BDC.
        /// </summary>
        private void MLD()
        {
            if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && 0 < m_viewXY.m_autoLabelLocator.TBC.Count)
            {
                try
                {
                    // Any exception from CalculateLocations is swallowed, so NOE still draws with
                    // whatever locations the locator holds.
                    m_viewXY.m_autoLabelLocator.CalculateLocations();
                } catch (Exception)
                {
                }
                // The previous clip is saved and restored so the caller's clip region is unchanged
                // after NOE.
                System.Drawing.RectangleF prevClipRect = QAB.XB();
                QAB.YB(m_viewXY.BDC);
                m_viewXY.m_autoLabelLocator.NOE();
                QAB.YB(prevClipRect);
            }
        }

        /// <summary>
        /// Draws the visible chart title as one text batch with its shadow, after drawing its fill
        /// and border box. Nothing happens when m_title is null or hidden.
        /// </summary>
        private void NLD(ViewBase view)
        {
            if (m_title != null && m_title.m_bVisible)
            {
                // qH takes a copy of PT's position and its C and A values before drawing; PT is
                // reset to it at the end.
                QH qH = new QH();
                // PT is computed by FOD only when null and is reused on later calls.
                if (PT == null)
                {
                    PT = FOD(view);
                }
                qH.F = new PointFloat(PT.F.X, PT.F.Y);
                qH.C = PT.C;
                qH.A = PT.A;
                var list = new List<BatchTextDrawItem>();
                System.Drawing.Font fontWinforms = m_title.m_font.m_fontWinforms;
                // The title is drawn in a font 0.9 times the configured size, keeping family and
                // style.
                System.Drawing.Font font2 = new System.Drawing.Font(fontWinforms.FontFamily, fontWinforms.Size * 0.9f, fontWinforms.Style);
                // XDB is temporarily set to the measured size of the text in the smaller font, so
                // the draw item and the box use the same size. It is restored at the end.
                System.Drawing.RectangleF savedRect = m_title.XDB;
                m_title.XDB = (System.Drawing.RectangleF)TV.Invoke(m_title.m_strTitleText, font2);
                var item = new BatchTextDrawItem(m_title, m_title, m_title.m_strTitleText, PT.F, font2, m_title.m_color, PT.C, PT.A, m_title.m_dAngle, ref m_title.XDB)
                {
                    m_rectFTextMeasured = (System.Drawing.RectangleF)TV.Invoke(m_title.m_strTitleText, font2)
                };
                PointFloat pointFloat = QBD(item, TV);
                // The box is centred on the point from QBD: a point of (200, 20) with a 100 x 30
                // size gives the rectangle (150, 5, 100, 30).
                System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(pointFloat.X - m_title.XDB.Width / 2f, pointFloat.Y - m_title.XDB.Height / 2f, m_title.XDB.Width, m_title.XDB.Height);
                ZMD(rectangleF, new PointFloat(0.5f, 0.5f), m_title.m_fill, false, System.Drawing.RectangleF.Empty, m_title.m_dAngle, m_title.m_border.m_style, m_title.m_border.m_fWidth, m_title.m_border.m_color1, m_title.m_border.m_color2);
                // Shadow items go into the list before the text item, so the batch draws them
                // first.
                list.AddRange(m_title.m_shadow.RAE(item));

                list.Add(item);

                QAB.WB(list);
                m_title.XDB = savedRect;

                // PT is replaced with the copy taken before drawing, with F as a fresh PointFloat.
                PT = qH;
            }
        }
    }
}
