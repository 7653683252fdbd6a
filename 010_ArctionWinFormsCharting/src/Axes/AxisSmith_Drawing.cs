/*
 * Builds the render data for a Smith chart axis: the outer circle, the resistance and reactance
 * grid arcs with their labels, and the horizontal model-impedance axis line. DrawBaseAxis takes
 * one of two paths depending on GridType. TickCount takes precomputed GridDrawData from GridData
 * and turns each entry into an arc with HandleGridLine and a label with HandleLabel. DivCount
 * calls GenerateGridLines, which takes values from NormalDrawSet plus the custom lines and builds
 * each arc and label in CreateGridLineMeta. Work is redone only while the dirty flags are set, and
 * old draw data is disposed before its list is replaced.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using Arction.WinForms.Charting.Extensions;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

using System.Text;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Views.ViewSmith;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Axes
{
    public partial class AxisSmith
    {
        /// <summary>
        /// DrawSmith axis
        /// </summary>
        internal void DrawBaseAxis()
        {
            // A NaN diameter is an error rather than a silent skip; a diameter below 1 returns
            // quietly further down.
            if (double.IsNaN(m_ViewSmith.CircleDiameter))
            {
                throw new ArgumentException(Strings.Undefined());
            }
            if(!m_bVisible || CheckIfInvalidRefAndComplain(OwnerChart) || CheckIfInvalidRefAndComplain(OwnerChart.MeasureTextBounds) || CheckIfInvalidRefAndComplain(OwnerChart.m_rd))
            {
                return;
            }
            // d is the radius of the outer circle, which is the circleSize the grid builders
            // receive.
            double size = m_ViewSmith.CircleDiameter;
            double d = size / 2;

            var font = m_labelsFont;
            _ = (RectangleF)OwnerChart.MeasureTextBounds.Invoke(Strings.Label1(), font);
            _ = m_ViewSmith.ViewSize;
            var clientRect = m_ViewBase.ClientArea;
            if (size < 1) return;

            #region Drawing of AngularAxisCircle
            // The outer circle is a full 0 to 2π sector whose radius is widened by the axis
            // thickness.
            if (m_bAngularAxisCircleVisible)
            {
                Arction.RenderingDefinitions.PointFloat[] axisArch = null;
                System.Drawing.RectangleF axisArchBounds = default;
                int axisThickness = m_iAxisThickness;
                OwnerChart.m_rd.MakeCircleSectorDrawData(m_drawCenter, 0, 2 * Math.PI, 0, 0, (d + axisThickness), m_axisColor,
                    m_axisColor, m_iAxisThickness, ref axisArch, ref axisArchBounds, ref m_edAxisArcGraphic);

            }
            #endregion

            #region grid lines 

            double[] realDrawSet = null, imgDrawSet = null;
            Arction.RenderingDefinitions.PointFloat[] realArrowHeads = null, imgArrowHeads = null;
            // TickCount rebuilds everything when any of the three dirty flags is set. DivCount
            // tracks the real and imaginary grids separately.
            if (GridType == GridTypeSmith.TickCount)
            {
                if (m_bGridPropertyDirty || m_GridOptionsReal.m_bIsGridlineSettingsDirty || m_GridOptionsImg.m_bIsGridlineSettingsDirty)
                {
                    // Destroy old graphics objects
                    ExtensionsClass.DisposeItems(m_gridLinesHardKey_DrawData);
                    // The old draw data of all three lists is disposed before any new data is
                    // made.
                    ExtensionsClass.DisposeItems<Arction.RenderingDefinitions.BatchTextDrawItem>(m_gridLabelsHardKey_DrawData);
                    ExtensionsClass.DisposeItems<Arction.RenderingDefinitions.BatchTextDrawItem>(m_gridLabelsHardKey_DrawData2);
                    // One shared style per family is used for every ordinary line; it is disposed
                    // after the loop.
                    LineStyle gridLineRealStyle = new LineStyle(null);
                    gridLineRealStyle.m_color = m_GridOptionsReal.m_color;
                    gridLineRealStyle.m_colorSliderType = ColorSliderType.None;
                    gridLineRealStyle.m_enumPattern = m_GridOptionsReal.m_enumPattern;
                    gridLineRealStyle.m_iPatternScale = m_GridOptionsReal.m_iPatternScale;
                    gridLineRealStyle.m_fWidth = m_GridOptionsReal.m_fLineWidth;

                    LineStyle gridLineImgStyle = new LineStyle(null);
                    gridLineImgStyle.m_color = m_GridOptionsImg.m_color;
                    gridLineImgStyle.m_colorSliderType = ColorSliderType.None;
                    gridLineImgStyle.m_enumPattern = m_GridOptionsImg.m_enumPattern;
                    gridLineImgStyle.m_iPatternScale = m_GridOptionsImg.m_iPatternScale;
                    gridLineImgStyle.m_fWidth = m_GridOptionsImg.m_fLineWidth;

                    // GridData is loaded with the current radius, reference value and spacing,
                    // then marked changed before RadiusCache recomputes it for this client area.
                    // Note that m_bNormal and m_bAbsRealValues are set to the negation of their
                    // source settings.
                    GridData gd = m_gd;
                    gd.radius = d;
                    gd.RefVal = m_dRefValue;
                    gd.GridDivSpacing = GridDivSpacing;
                    gd.m_gridSkip = m_gridSkip;
                    gd.m_diamterToPxRatio = m_diamterToPxRatio;
                    gd.m_divCount = (int)m_divCount;
                    gd.m_bNormal = !m_bDrawGridOutside;
                    gd.m_bAbsRealValues = !ShowAbsoluteValues;
                    gd.m_hasChanges = true;
                    gd.RadiusCache(clientRect);

                    // Lines are gathered in a fixed order: real normal, real custom, imaginary
                    // normal, imaginary custom. Each family is included only when its options are
                    // visible and its Source has the flag.
                    GridDrawData[] gridLines = new GridDrawData[0];
                    if (m_GridOptionsReal.Visible)
                    {
                        if (m_GridOptionsReal.Source.HasFlag(GridLineSource.Normal))
                        {
                            gridLines = gridLines.Concat(gd.m_gridValues[0]).ToArray();
                        }

                        if (m_GridOptionsReal.Source.HasFlag(GridLineSource.Custom))
                        {
                            gridLines = gridLines.Concat(gd.GetCustomGridLines(axis_type.res_smith_axis, clientRect)).ToArray();
                        }
                    }

                    if (m_GridOptionsImg.Visible)
                    {
                        if (m_GridOptionsImg.Source.HasFlag(GridLineSource.Normal))
                        {
                            gridLines = gridLines.Concat(gd.m_gridValues[1]).ToArray();
                        }

                        if (m_GridOptionsImg.Source.HasFlag(GridLineSource.Custom))
                        {
                            gridLines = gridLines.Concat(gd.GetCustomGridLines(axis_type.imp_smith_axis, clientRect)).ToArray();
                        }

                    }

                    object gdata = null;
                    Arction.RenderingDefinitions.BatchTextDrawItem text = null;
                    System.Collections.Generic.List<object> gridLinesDrawData = new System.Collections.Generic.List<object>();
                    System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> labelDrawData = new System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                    //Drawing of all lines as paths - paired as img and real parts for Smith chart
                    System.Drawing.Color[] colors = new System.Drawing.Color[] { System.Drawing.Color.Red };
                    int imgCount = 0;
                    int realCount = 0;
                    GridOptionsSmith gridOpt = null;
                    foreach (var item in gridLines)
                    {

                        if (!item.m_bVisible)
                        {
                            continue;
                        }

                        // Options come from the item's axis type, and items that are not imaginary
                        // use the real options.
                        gridOpt = (item.m_axisType == axis_type.imp_smith_axis) ? m_GridOptionsImg : m_GridOptionsReal;
                        if (item.m_axisType == axis_type.imp_smith_axis)
                        {
                            ++imgCount;
                        }
                        if (item.m_axisType == axis_type.res_smith_axis)
                        {
                            ++realCount;
                        }
                        LineStyle gridStyle;
                        // Custom lines with their own settings get a temporary style and label
                        // color; that style is disposed at the end of the iteration.
                        if (item.ExtraLine != null)
                        {
                            GridOptionsRound ext = item.ExtraLine;
                            gridStyle = new LineStyle(null);
                            gridStyle.m_color = ext.m_color;
                            gridStyle.m_colorSliderType = ColorSliderType.None;
                            gridStyle.m_enumPattern = ext.m_enumPattern;
                            gridStyle.m_iPatternScale = ext.m_iPatternScale;
                            gridStyle.m_fWidth = ext.m_fLineWidth;
                            colors[0] = item.ExtraLine.m_colLabelColor;
                        }
                        else
                        {
                            gridStyle = (item.m_axisType == axis_type.imp_smith_axis) ? gridLineImgStyle : gridLineRealStyle;
                            colors[0] = gridOpt.m_colLabelColor;
                        }

                        // Draw data and label are made independently; the label is built only when
                        // the family's LabelsVisible is set.
                        gdata = HandleGridLine(item, gridStyle);
                        text = null;
                        if (gridOpt.LabelsVisible)
                        {
                            text = HandleLabel(item, font, colors[0], clientRect);
                        }

                        if (gdata != null)
                        {
                            gridLinesDrawData.Add(gdata);
                        }

                        if (text != null)
                        {
                            labelDrawData.Add(text);
                        }
                        if (item.ExtraLine != null)
                        {
                            gridStyle.Dispose();
                        }
                    }
                    // The shared styles are disposed once all lines are built.
                    gridLineRealStyle.Dispose();
                    gridLineImgStyle.Dispose();

                    m_GridOptionsReal.m_bIsGridlineSettingsDirty = false;
                    m_GridOptionsImg.m_bIsGridlineSettingsDirty = false;

                    // In this mode both families' lines and labels go into the first pair of
                    // lists. The label assignment goes through the ref property into
                    // m_labelItemsReal.
                    m_gridLinesHardKey_DrawData = gridLinesDrawData;
                    m_gridLabelsHardKey_DrawData = labelDrawData;
                }       
            }
            else if (GridType == GridTypeSmith.DivCount)
            {
                // The real and imaginary grids are rebuilt independently, each under its own dirty
                // flag. m_bGridPropertyDirty is cleared only at the end, so both blocks see it
                // during the same call.
                if (m_bGridPropertyDirty || m_GridOptionsReal.m_bIsGridlineSettingsDirty)
                {
                    // Destroy old graphics objects
                    ExtensionsClass.DisposeItems(m_gridLinesHardKey_DrawData);
                    if (m_gridLabelsHardKey_DrawData != null)
                    {
                        ExtensionsClass.DisposeItems<Arction.RenderingDefinitions.BatchTextDrawItem>(m_gridLabelsHardKey_DrawData);
                    }

                    // When the real grid is hidden, its old draw data is only disposed and no new
                    // list is built.
                    if (m_GridOptionsReal.m_bVisible)
                    {
                        LineStyle gridLineRealStyle = new LineStyle(null);
                        gridLineRealStyle.m_color = m_GridOptionsReal.m_color;
                        gridLineRealStyle.m_colorSliderType = ColorSliderType.None;
                        gridLineRealStyle.m_enumPattern = m_GridOptionsReal.m_enumPattern;
                        gridLineRealStyle.m_iPatternScale = m_GridOptionsReal.m_iPatternScale;
                        gridLineRealStyle.m_fWidth = m_GridOptionsReal.m_fLineWidth;

                        // The out arguments write directly into the stored lists; the label list
                        // is written through the ref-returning property.
                        GenerateGridLines(GridLinesType.Real, gridLineRealStyle, font, m_GridOptionsReal.m_colLabelColor, clientRect, d,
                            out m_gridLinesHardKey_DrawData, out m_gridLabelsHardKey_DrawData, ref realDrawSet, out realArrowHeads);
                        m_GridOptionsReal.m_bIsGridlineSettingsDirty = false;
                        gridLineRealStyle.Dispose();
                        gridLineRealStyle = null;
                    }

                }

                if (m_bGridPropertyDirty || m_GridOptionsImg.m_bIsGridlineSettingsDirty)
                {
                    // Destroy old graphics objects
                    ExtensionsClass.DisposeItems(m_gridLinesHardKey_DrawData2);
                    ExtensionsClass.DisposeItems<Arction.RenderingDefinitions.BatchTextDrawItem>(m_gridLabelsHardKey_DrawData2);

                    if (m_GridOptionsImg.m_bVisible)
                    {
                        LineStyle gridLineStyle = new LineStyle(null);
                        gridLineStyle.m_colorSliderType = ColorSliderType.None;
                        gridLineStyle.m_color = m_GridOptionsImg.m_color;
                        gridLineStyle.m_enumPattern = m_GridOptionsImg.m_enumPattern;
                        gridLineStyle.m_iPatternScale = m_GridOptionsImg.m_iPatternScale;
                        gridLineStyle.m_fWidth = m_GridOptionsImg.m_fLineWidth;

                        GenerateGridLines(GridLinesType.Image, gridLineStyle, font, m_GridOptionsImg.m_colLabelColor, clientRect, d,
                            out m_gridLinesHardKey_DrawData2, out m_gridLabelsHardKey_DrawData2, ref imgDrawSet, out imgArrowHeads);

                        m_GridOptionsImg.m_bIsGridlineSettingsDirty = false;
                        gridLineStyle.Dispose();
                        gridLineStyle = null;
                    }
                }
            }
            else
            {
                throw new NotImplementedException(Strings.InvalidSmithTickType());
            }

            // Called on every draw whatever the dirty state, after the grid branch has run.
            RebuildAngularGrid(); 
            #endregion
            
            // Cleared last, so both grid branches have seen the flag before it is reset.
            m_bGridPropertyDirty = false;               
        }

        /// <summary>
        /// Creates DrawGridLine for axis line
        /// </summary>
        /// <param name="p"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        private object HandleGridLine(GridDrawData p, LineStyle style)
        {
            // The arc center is stored in unit-circle coordinates and is converted to screen
            // coordinates here.
            var center = ExtensionsClass.Convert(m_ViewSmith.UCValueToCoord(ExtensionsClass.Convert(p.m_arc.m_centerPC), false));
            // Radius is the arc's offset times the line length. Math.Abs below keeps it positive
            // when the product is negative.
            double radius = p.m_arc.m_offset * p.m_gridDrawSize.m_gridLineLen;
            Arction.RenderingDefinitions.PointFloat[] indes = null;
            RectangleF bounds = default;
            object gdata = null;
            // Arc start and end are stored in degrees and converted to radians for the renderer.
            OwnerChart.m_rd.MakeArcSectorDrawData(center, Extensions.Extensions.DegToRad(p.m_arc.m_arcStart), Extensions.Extensions.DegToRad(p.m_arc.m_arcEnd),
                    0, 0, Math.Abs(radius), style.m_color, style.m_color,
                    style.m_fWidth, false,
                    ExtensionsClass.Convert(style.Pattern), style.PatternScale,
                    ref indes, ref bounds, ref gdata);
            return gdata;
        }

        /// <summary>
        /// Creates the arc and the label of one grid value
        /// </summary>
        bool CreateGridLineMeta(double value, GridLinesType gridLinesType, LineStyle style, System.Drawing.Font font,
            System.Drawing.Color format, System.Drawing.RectangleF clientRect, double circleSize,
            out object gdata, out Arction.RenderingDefinitions.BatchTextDrawItem text, ref double drawSize,
            out Arction.RenderingDefinitions.PointFloat arrowHead)
        {
            // All outputs are reset first, so a NaN value returns false with empty outputs.
            text = null;
            gdata = null;
            drawSize = 0;
            arrowHead = default;
            Arction.RenderingDefinitions.PointFloat unitPoint = new Arction.RenderingDefinitions.PointFloat(1f, 0f) * (float)circleSize;
            if (double.IsNaN(value))
            {
                return false;
            }
            Arction.RenderingDefinitions.PointFloat arcCenter;
            double arcRadius;
            PointFloat edgePoint;
            double arcEnd = 360;
            double arcStart = 0;
            GridOptionsSmith options;
            if (gridLinesType == GridLinesType.Real)
            {
                // A resistance circle of radius r is centered at drawCenter.X + R - r, so it
                // passes through the rightmost point of the outer circle of radius R.
                arcRadius = AxisSmithBase.TransformValue(value, 1) * circleSize;
                arcCenter = new Arction.RenderingDefinitions.PointFloat((float)(m_drawCenter.X + circleSize - arcRadius), m_drawCenter.Y);
                edgePoint = ToUnitCirclePoint(new PointSmith(value, 0, false, null)) * (float)circleSize;
                drawSize = arcRadius;
                arrowHead = arcCenter;
                options = m_GridOptionsReal;
            }
            else
            {
                // A reactance arc is centered above or below the right edge point by the signed
                // radius. drawSize keeps the absolute value.
                arcRadius = AxisSmithBase.TransformImgValue(value, 1) * circleSize;
                arcCenter = new Arction.RenderingDefinitions.PointFloat((float)(m_drawCenter.X + circleSize), (float)(m_drawCenter.Y - arcRadius));
                if (arcRadius < 0)
                {
                    drawSize = -arcRadius;
                }
                else
                {
                    drawSize = arcRadius;
                }
                arrowHead = arcCenter;
                edgePoint = ToUnitCirclePoint(new PointSmith(0, -value, null)) * (float)circleSize;
                // When the grid is kept inside, the full 360° sweep is replaced by one bounded by
                // 90° or -90° and the angle toward the edge point. C# % keeps the sign. Examples:
                // edge below with arcEnd 30 gives 90 to 30; otherwise arcEnd -30 gives start -390
                // % 360 = -30 and end -90.
                if (!m_bDrawGridOutside)
                {
                    arcEnd = Extensions.Extensions.RadToDeg(Math.Atan2(-edgePoint.Y - arcRadius, edgePoint.X - unitPoint.X));
                    if (edgePoint.Y > 0)
                    {
                        arcEnd += 360;
                        arcStart = 90;
                    }
                    else
                    {
                        arcStart = arcEnd - 360;
                        arcEnd = -90;
                    }
                    arcEnd %= 360;
                    arcStart %= 360;
                }
                options = m_GridOptionsImg;
            }

            bool showLabel = options.m_bLabelsVisible;
            string textVal = "";
            Arction.RenderingDefinitions.PointFloat labelPos = default;
            double textRot = 0;
            RectangleF bounds = default;
            if (showLabel)
            {
                PointFloat labelAnchor = edgePoint + m_drawCenter;
                double angRot = 0;
                labelPos = ExtensionsClass.ToRenderingPoint(labelAnchor);
                // The shown value is AbsReal(value) when absolute values are on; otherwise it is
                // the raw value.
                double drawVal = m_bShowAbsValues ? AbsReal(value) : value;
                textVal = drawVal.ToString(Strings.ValueFormat());
                // With auto formatting off, the matching event lets handlers replace the formatted
                // string before it is measured.
                if (!m_bAutoFormatLabels)
                {
                    if (gridLinesType == GridLinesType.Image)
                    {
                        SupplyCustomImgStringEventArgs e = new SupplyCustomImgStringEventArgs(drawVal, this);
                        e.ImgValueAsString = textVal;
                        AxisEventToString(this, e);
                        textVal = e.ImgValueAsString;
                    }
                    else if (gridLinesType == GridLinesType.Real)
                    {
                        SupplyCustomRealStringEventArgs e = new SupplyCustomRealStringEventArgs(drawVal, this);
                        e.RealValueAsString = textVal;
                        AxisEventToString(this, e);
                        textVal = e.RealValueAsString;
                    }
                }
                RectangleF textBounds = (RectangleF)OwnerChart.MeasureTextBounds.Invoke(textVal, font);
                // Real labels are turned 90°, so their width and height are swapped. They sit
                // above the anchor, raised by the axis line's height that DrawModelAxis stores.
                if (gridLinesType == GridLinesType.Real)
                {
                    bounds = new RectangleF(labelAnchor.X - textBounds.Height / 2f,
                        labelAnchor.Y - textBounds.Width - m_rectAxisLine.Height, textBounds.Height, textBounds.Width);
                    angRot = 0;
                    textRot = 90;
                }
                else
                {
                    angRot = Extensions.Extensions.RadToDeg(Math.Atan2(-arcRadius - (labelAnchor.Y - m_drawCenter.Y), labelAnchor.X - m_drawCenter.X - circleSize));
                    // Turns the text perpendicular to the radial angle while staying within ±90°.
                    // For example, angRot 30 gives -60, and -120 gives -30.
                    textRot = angRot + 90 * ((angRot > 0) ? -1 : 1);
                    bounds = OwnerChart.m_rd.CalcRotatedRectBoundsRect((Arction.RenderingDefinitions.SizeFloat)textBounds.Size,
                        textRot, new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), labelPos);
                    // The label is pushed out by half the diagonal of its rotated bounds, toward
                    // the side given by the edge point's Y.
                    double diametar = (ExtensionsClass.GetSizeVector(bounds) / 2f).Length();
                    double offset = (edgePoint.Y > 0) ? 1 : -1;
                    labelPos.X += (float)(diametar * Math.Sin(Extensions.Extensions.DegToRad(angRot)) * offset);
                    labelPos.Y += (float)(diametar * Math.Cos(Extensions.Extensions.DegToRad(angRot)) * offset);
                    bounds = ExtensionsClass.OffsetBy(bounds, labelPos);
                }
                labelPos = ExtensionsClass.GetCenter(bounds);

                // A label outside the client area is moved to the nearest point where the arc's
                // circle meets the shrunk client rectangle. It is then re-rotated there and hidden
                // unless its squared distance to the center is under R².
                if (!clientRect.Contains(bounds))
                {
                    labelPos = ExtensionsClass.Nearest(ExtensionsClass.CircleIntersections(
                        ExtensionsClass.Shrink(clientRect, ExtensionsClass.GetDiagonal(textBounds).Length()), arcCenter, Math.Abs(arcRadius)), labelPos);
                    angRot = Extensions.Extensions.RadToDeg(Math.Atan2(-(labelPos.Y - arcCenter.Y), labelPos.X - arcCenter.X));
                    textRot = angRot + 90 * ((angRot > 0) ? -1 : 1);
                    bounds = OwnerChart.m_rd.CalcRotatedRectBoundsRect((Arction.RenderingDefinitions.SizeFloat)textBounds.Size,
                        textRot, new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), labelPos);
                    labelPos = ExtensionsClass.GetCenter(bounds);
                    showLabel = labelPos.DistanceCbSquareTo(m_drawCenter) < Math.Pow(circleSize, 2);
                }
            }

            Arction.RenderingDefinitions.PointFloat[] indices = null;
            RectangleF arcBounds = default;
            // The arc is built even when its label is hidden.
            OwnerChart.m_rd.MakeArcSectorDrawData(arcCenter, Extensions.Extensions.DegToRad(arcStart), Extensions.Extensions.DegToRad(arcEnd),
                0, 0, Math.Abs(arcRadius), style.m_color, style.m_color,
                style.m_fWidth, false,
                ExtensionsClass.Convert(style.Pattern), style.m_iPatternScale,
                ref indices, ref arcBounds, ref gdata);

            if (showLabel)
            {
                // Bounds are remeasured for the unrotated text before the text item is created.
                bounds = (RectangleF)OwnerChart.MeasureTextBounds.Invoke(textVal, font);
                text = new Arction.RenderingDefinitions.BatchTextDrawItem(m_AngularTickStyle, null, textVal,
                    labelPos, font, format,
                    Arction.RenderingDefinitions.Alignment.Middle, Arction.RenderingDefinitions.Alignment.Middle,
                    textRot, ref bounds);
            }

            return true;
        }

        /// <summary>
        /// Builds the arcs and labels for one family. drawSet and arrowHeads receive one entry per
        /// value, covering the normal values and then the custom lines. Only successful items with
        /// non-null data are added to the output lists.
        /// </summary>
        bool GenerateGridLines(GridLinesType gridLinesType, LineStyle style, System.Drawing.Font font,
            System.Drawing.Color format, System.Drawing.RectangleF clientRect,
            double circleSize, out List<object> gridLinesDrawData, out List<Arction.RenderingDefinitions.BatchTextDrawItem> labelDrawData,
            ref double[] drawSet, out Arction.RenderingDefinitions.PointFloat[] arrowHeads)
        {
            // Infinite or NaN sizes throw, because every arc radius is scaled by circleSize.
            if (double.IsInfinity(circleSize) || double.IsNaN(circleSize))
            {
                throw new ArgumentException(Strings.InvalidCircleSize());
            }
            if (gridLinesType == GridLinesType.Normal)
            {
                gridLinesDrawData = new List<object>();
                labelDrawData = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                arrowHeads = new Arction.RenderingDefinitions.PointFloat[0];
                return false;
            }
            // Image normal sets hold +v, -v pairs, so each reactance value makes two arcs.
            double[] normalDrawSet = NormalDrawSet(circleSize * 2, gridLinesType);
            int normalCount = normalDrawSet.Length;
            var options = (gridLinesType == GridLinesType.Real) ? m_GridOptionsReal : m_GridOptionsImg;
            // Custom lines count only when the family's source has the Custom flag and the list
            // exists.
            int customGridLinesCount = options.m_GridSource.HasFlag(GridLineSource.Custom) && (options.CustomGridLines != null) ? options.CustomGridLines.Count : 0;
            int totalValues = normalCount + customGridLinesCount;
            gridLinesDrawData = new List<object>();
            labelDrawData = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            drawSet = new double[totalValues];
            arrowHeads = new Arction.RenderingDefinitions.PointFloat[totalValues];
            object gdata = null;
            Arction.RenderingDefinitions.BatchTextDrawItem text = null;
            double normalizeToGrid;

            for (int i = 0; i < totalValues; ++i)
            {
                bool success = false;

                if (i < normalCount)
                {
                    normalizeToGrid = normalDrawSet[i];
                    success = CreateGridLineMeta(normalizeToGrid, gridLinesType, style, font, format, clientRect, circleSize, out gdata, out text, ref drawSet[i], out arrowHeads[i]);
                }
                else
                {
                    // Custom values are normalized with NormReal and drawn with a style built from
                    // that line's own color, pattern, scale and width.
                    GridOptionsSmithExtraLine grid = options.CustomGridLines[i - normalCount];
                    normalizeToGrid = NormReal(grid.Value);
                    var format1 = grid.m_colLabelColor;
                    var style1 = new LineStyle(null);
                    style1.m_color = ExtensionsClass.ToWinFormsColor(grid.Color);
                    style1.m_enumPattern = grid.Pattern;
                    style1.m_iPatternScale = grid.PatternScale;
                    style1.m_fWidth = grid.LineWidth;
                    style1.m_colorSliderType = ColorSliderType.None;

                    success = CreateGridLineMeta(normalizeToGrid, gridLinesType, style1, font, format1, clientRect, circleSize, out gdata, out text, ref drawSet[i], out arrowHeads[i]);
                }

                // A false result comes from a NaN value; that item's drawSet and arrowHeads
                // entries stay reset.
                if (success)
                {
                    if (gdata != null)
                    {
                        gridLinesDrawData.Add(gdata);
                    }

                    if (text != null)
                    {
                        labelDrawData.Add(text);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Sets options for label text
        /// </summary>
        /// <param name="item"></param>
        /// <param name="font"></param>
        /// <param name="format"></param>
        /// <param name="clientRect"></param>
        /// <returns></returns>
        Arction.RenderingDefinitions.BatchTextDrawItem HandleLabel(GridDrawData item, System.Drawing.Font font, System.Drawing.Color format, System.Drawing.RectangleF clientRect)
        {
            // Hidden items, a NaN or infinite line length, and a NaN reference value all produce
            // no label.
            if (!item.m_bVisible)
            {
                return null;
            }
            if (double.IsInfinity(item.m_gridDrawSize.m_gridLineLen) || double.IsNaN(item.m_gridDrawSize.m_gridLineLen))
            {
                return null;
            }

            double val = item.m_refVal;
            if (double.IsNaN(val))
            {
                return null;
            }
            // Preset text from the grid data wins; otherwise the value, or its absolute value, is
            // formatted with the default ToString.
            string textVal = item.m_imgAxisText;

            double drawVal = (m_bShowAbsValues) ? AbsReal(val) : val;

            if (string.IsNullOrEmpty(textVal))
            {
                textVal = drawVal.ToString();
            }
            
            System.Drawing.RectangleF bounds;
            if (!m_bAutoFormatLabels)
            {
                if (item.m_axisType == axis_type.imp_smith_axis)
                {
                    Axes.SupplyCustomImgStringEventArgs e = new SupplyCustomImgStringEventArgs(drawVal, this);
                    e.ImgValueAsString = textVal;
                    AxisEventToString(this, e);
                    textVal = e.ImgValueAsString;
                }
                else
                {
                    Axes.SupplyCustomRealStringEventArgs e = new SupplyCustomRealStringEventArgs(drawVal, this);
                    e.RealValueAsString = textVal;
                    AxisEventToString(this, e);
                    textVal = e.RealValueAsString;
                }
            }

            double scaledData = item.m_gridDrawSize.m_gridLineLen;

            double radius = item.m_arc.m_offset * scaledData;

            // fp is the tick point and sp the arc center, both converted to screen coordinates.
            Arction.RenderingDefinitions.PointFloat fp = m_ViewSmith.ToScreenCoord(item.m_tickPC, false);
            Arction.RenderingDefinitions.PointFloat sp = m_ViewSmith.ToScreenCoord(item.m_arc.m_centerPC, false);

            bool showLabel = true;
            Arction.RenderingDefinitions.BatchTextDrawItem text = null;
            RectangleF textBounds = (RectangleF)OwnerChart.MeasureTextBounds.Invoke(textVal, font);

            double angRot;
            double textRot;
            if (item.m_axisType == axis_type.res_smith_axis)
            {
                // Real labels use the same upright-90° placement as CreateGridLineMeta, raised by
                // m_rectAxisLine's height.
                bounds = new RectangleF(fp.X - textBounds.Height / 2f,
                            fp.Y - textBounds.Width - m_rectAxisLine.Height, textBounds.Height, textBounds.Width);
                angRot = 0;
                textRot = 90;
            }
            else
            {
                angRot = Extensions.Extensions.RadToDeg(Math.Atan2(-radius - (fp.Y - m_drawCenter.Y), fp.X - m_drawCenter.X - scaledData));
                textRot = angRot + 90 * ((angRot > 0) ? -1 : 1);
                bounds = OwnerChart.m_rd.CalcRotatedRectBoundsRect((Arction.RenderingDefinitions.SizeFloat)textBounds.Size,
             textRot, new Arction.RenderingDefinitions.PointFloat(
                    0.5f, 0.5f), fp);
                var diametar = (ExtensionsClass.GetSizeVector(bounds) / 2f).Length();

                // The outward push depends on the item's direction instead of the edge point.
                double offset = (item.m_direction.Y < 0) ? 1.0 : -1.0;
                double offsetX = diametar * Math.Sin(Extensions.Extensions.DegToRad(angRot)) * offset;
                double offsetY = diametar * Math.Cos(Extensions.Extensions.DegToRad(angRot)) * offset;
                fp.X += (float)offsetX;
                fp.Y += (float)offsetY;
                bounds = ExtensionsClass.OffsetBy(bounds, fp);
            }
            fp = ExtensionsClass.GetCenter(bounds);

            // The fallback is the same as in CreateGridLineMeta, but the rotation is taken from
            // sp.AngleToPoint, negated. Bounds are recomputed only if the label survives the
            // distance check against scaledData².
            if (!clientRect.Contains(bounds))
            {
                fp = ExtensionsClass.Nearest(ExtensionsClass.CircleIntersections(
                    ExtensionsClass.Shrink(clientRect, ExtensionsClass.GetDiagonal(textBounds).Length()), sp, Math.Abs(radius)), fp);
                angRot = Extensions.Extensions.RadToDeg(sp.AngleToPoint(fp, false)) * -1;
                textRot = angRot + 90 * ((angRot > 0) ? -1 : 1);
                showLabel = fp.DistanceCbSquareTo(m_drawCenter) < Math.Pow(scaledData, 2);
                if (showLabel)
                {
                    bounds = OwnerChart.m_rd.CalcRotatedRectBoundsRect((Arction.RenderingDefinitions.SizeFloat)textBounds.Size,
                 textRot, new Arction.RenderingDefinitions.PointFloat(
                        0.5f, 0.5f), fp);

                    fp = ExtensionsClass.GetCenter(bounds);
                }
            }

            if (showLabel)
            {
                _ = (RectangleF)OwnerChart.MeasureTextBounds.Invoke(textVal, font);
                // The grid item itself is passed to the text item as its first argument.
                text = new Arction.RenderingDefinitions.BatchTextDrawItem(item, null, textVal,
                    fp, font, format,
                    Arction.RenderingDefinitions.Alignment.Middle, Arction.RenderingDefinitions.Alignment.Middle,
                    textRot, ref bounds);
            }

            return text;
        }

        /// <summary>
        /// Draws the model impedance acis
        /// </summary>
        internal virtual void DrawModelAxis()
        {
            // Missing chart or view references stop the call before anything is measured or drawn.
            if (CheckIfInvalidRefAndComplain(OwnerChart) || CheckIfInvalidRefAndComplain(m_ViewSmith))
            {
                return;
            }
             _ = (RectangleF)OwnerChart.MeasureTextBounds.Invoke(Strings.Label0(), m_labelsFont);
            double size = m_ModelImpArchRadius;
            // Both checks run after the measurement, so hidden or tiny axes still pay for it.
            if (!m_bVisible || size < 1) return;
            Arction.RenderingDefinitions.PointFloat[] arch1 = new Arction.RenderingDefinitions.PointFloat[2];

            double d = size;
            double curr_pos = 0;
            // The line runs horizontally through the center, from -d/2 to +d/2.
            arch1[0] = new Arction.RenderingDefinitions.PointFloat((float)(m_drawCenter.X - d / 2), m_drawCenter.Y);
            arch1[1] = new Arction.RenderingDefinitions.PointFloat((float)(m_drawCenter.X + d / 2), m_drawCenter.Y);
            // The rectangle starts at the center (arch1[0].X + d/2) and is as tall as the axis
            // thickness. HandleLabel and CreateGridLineMeta read that height to lift real labels.
            m_rectAxisLine = new RectangleF(arch1[0].X + (float)d / 2f,
                arch1[0].Y, (float)d, m_iAxisThickness);
            Arction.RenderingDefinitions.PointFloat linePoint = new Arction.RenderingDefinitions.PointFloat(m_rectAxisLine.X, m_rectAxisLine.Y);
            // curr_pos is 0, so the rotations leave the points where they are and the nib angle is
            // 0°.
            AxisRoundBase.RotatePoint(m_drawCenter, ref linePoint, curr_pos);
            m_rectAxisLine.Location = new PointF(linePoint.X, linePoint.Y);

            float nibWidth = m_scaleNib.m_size.Width;
            float nibHeight = m_scaleNib.m_size.Height;
            // The scale nib is centered horizontally on the right end of the line.
            Arction.RenderingDefinitions.PointFloat point4 = new Arction.RenderingDefinitions.PointFloat(arch1[1].X - nibWidth / 2f, arch1[1].Y + nibHeight / 2f - 2);
            AxisRoundBase.RotatePoint(m_drawCenter, ref point4, curr_pos);
            m_rectScaleNibMax = new RectangleF(point4.X, point4.Y, nibWidth, nibHeight);
            m_dAngleScaleNib = MathRoutines.RadiansAsDegrees(curr_pos);
            // Destroy old graphics objects
            ExtensionsClass.DisposeDrawData(m_edAxisLineGraphic);
            m_edAxisLineGraphic = OwnerChart.m_rd.MakeLineDrawData(arch1, true, m_iAxisThickness, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, m_axisColor.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.Flat, true,
            false);
            m_bAxisPropertyDirty = false;
        }
    }
}
