/*
 * Holds a polar series' points in a growable array and turns them into fill, line and point draw
 * data against an assigned polar axis. Points enter through the Points setter, AddPoints, Clear or
 * LoadFromCSV, and each of these raises the IZ flag. UpdateDrawData later reads the first NZ
 * points, maps them through the axis into screen coordinates and rebuilds the draw data, then
 * lowers IZ. The axis is kept both as a reference (FP) and as an index into the polar view's axis
 * list, and YEC or the AssignPolarAxisIndex setter resolve the index into a reference once an
 * owner is known. Point edits hold m_lockDataPoints, and the chart is notified only after the lock
 * is released.
 */
namespace Arction.WinForms.Charting.SeriesPolar
{
    using Arction.WinForms.Charting;
    using Arction.WinForms.Charting.SeriesRound;
    using Arction.WinForms.Charting.Views.ViewPolar;
    using Arction.WinForms.Charting.Views.ViewRound;
    using Arction.WinForms.Charting.Axes;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Arction.RenderingDefinitions;

    [Serializable, Description("PolarSeries base class.")]
    public abstract partial class SeriesBasePolar : SeriesBaseRound, IDisposable
    {
        /// <summary>
        /// Backing store whose length can exceed the number of valid points, because AddPoints
        /// grows it ahead of need. Only the first NZ entries are meaningful, and entries past NZ
        /// are default values.
        /// </summary>
        internal PolarSeriesPoint[] m_aPoints = new PolarSeriesPoint[0];
        /// <summary>Number of valid points in m_aPoints (written for this build from its uses).</summary>
        internal int NZ;

        /// <summary>The polar axis the series is drawn against (written for this build from its uses).</summary>
        [NonSerialized]
        internal AxisPolar FP;

        /// <summary>
        /// Draw data of the area fill, the line and the points (the round series' fields, which its hit test reads), and the rebuild flag (written for this build from the series' drawing and the chart's).
        /// </summary>
        internal Arction.RenderingEngine.DrawData FLB { get { return m_DrawDataFill as Arction.RenderingEngine.DrawData; } }
        /// <summary>
        /// Line draw data is read without a cast, while the fill and point draw data go through an
        /// "as" cast, so those two read as null when the stored object is not a RenderingEngine
        /// DrawData.
        /// </summary>
        internal Arction.RenderingEngine.DrawData GLB { get { return m_DrawDataLine; } }
        internal Arction.RenderingEngine.DrawData HLB { get { return m_DrawDataPoints as Arction.RenderingEngine.DrawData; } }
        /// <summary>
        /// Marks the draw data as stale. Point edits, center clipping changes and QEC set it, and
        /// only a completed UpdateDrawData clears it. It starts true so the first frame builds draw
        /// data.
        /// </summary>
        [NonSerialized]
        internal bool IZ = true;

        /// <summary>Frees the series' draw data; it is made again before the next frame (the polar view's name; the polar view passes
        /// whether the device is being made or the chart disposed, which frees the same).</summary>
        internal void QEC(bool creatingDeviceOrDisposing = false)
        {
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_DrawDataFill);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_DrawDataLine);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_DrawDataPoints);
            IZ = true;
        }

        /// <summary>
        /// Decides whether amplitudes on the center side of the axis range are clamped to a
        /// boundary amplitude when projected. Only None switches the clamping off.
        /// </summary>
        private CenterClipping m_CenterClipping = CenterClipping.Center;

        /// <summary>
        /// Parameterless constructor leaves FP null and the axis index at its field default. YEC
        /// resolves the axis once the series is attached.
        /// </summary>
        protected SeriesBasePolar()
        {
        }

        /// <summary>
        /// Records both the axis reference and its position in the owner's polar axis list, so the
        /// axis can be found again after the series is moved or deserialized, since FP is not
        /// serialized.
        /// </summary>
        protected SeriesBasePolar(ViewPolar owner, AxisPolar axisPolar) : 
                base(owner)
        {
            this.FP = axisPolar;
            if ((axisPolar != null) && (owner != null))
            {
                this.m_iAssignPolarAxisIndex = owner.TV.IndexOf(axisPolar);
            }
            else
            {
                // Without an owner or an axis, the index falls back to 0, so the first axis of a
                // later owner is picked up by YEC.
                this.m_iAssignPolarAxisIndex = 0;
            }
        }

        internal override bool YEC(A.JE parent)
        {
            // The owner is captured before the base call so that a change of owner made by that
            // call can be detected afterwards.
            A.JE b = this.M;
            bool a = base.YEC(parent);
            // Re-resolves the axis from the stored index when the reparented owner differs from
            // the one before the base call, or when no axis is assigned yet, unless the index is
            // -1 (no axis).
            if (this.m_iAssignPolarAxisIndex >= 0 && (b != M || this.FP == null))
            {
                if (this.O == null)
                {
                    // A series with no chart cannot resolve its axis, so it reports false even
                    // when the base call succeeded.
                    return false;
                }
                // If the stored index is past the end of the axis list, FP keeps its previous
                // value and the base result is returned unchanged.
                if (this.O.m_viewPolar.TV != null && this.O.m_viewPolar.TV.Count > this.m_iAssignPolarAxisIndex)
                {
                    this.FP = this.O.m_viewPolar.TV[this.m_iAssignPolarAxisIndex];
                    a = true;
                }
            }
            return a;
        }

        /// <summary>
        /// Derived series override this to return true when they supply custom per-point line
        /// colors. That makes UpdateDrawData build an identity index map for the hook.
        /// </summary>
        protected virtual bool IsCustomLinePointColorsAndShapingSubscribedTo()
        {
            return false;
        }

        /// <summary>
        /// Hook that may return per-vertex colors and may replace the coordinate array or reorder
        /// the index map. The default returns null, which leaves the line in its single style
        /// color.
        /// </summary>
        protected virtual int[] GetCustomLinePointColorsAndShaping(ref PointFloat[] coords, bool canModifyCoords, bool canModifyColors, ref int[] dataPointIndices)
        {
            return null;
        }

        /// <summary>
        /// Rebuilds the fill, line and point draw data from the first NZ points. The value argument
        /// is not read here.
        /// </summary>
        internal override void UpdateDrawData(double value = 0)
        {
            // With no axis, a missing style or title, or no points, the method returns before
            // anything is disposed, so the previous draw data and the IZ flag stay as they were.
            if ((this.FP == null) || (this.m_lineStyle == null) || (this.m_pointStyle == null) || (this.m_title == null) || (this.NZ < 1))
            {
                return;
            }
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.m_DrawDataFill);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.m_DrawDataLine);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.m_DrawDataPoints);
            int length = this.NZ;
            PointFloat[] floatArray = null;
            // The two axis values fetched here are passed unchanged to every PJE projection call,
            // and the second one also scales the center-clipping boundary.
            this.FP.OJE(out double num, out double num2);
            bool flag = false;
            bool flag2 = false;
            // A point-line series closes its outline only when m_bClosedLine is set. An area
            // series is always closed and always filled.
            if (this is PointLineSeriesPolar)
            {
                flag = (this as PointLineSeriesPolar).m_bClosedLine;
            }
            else if (this is AreaSeriesPolar)
            {
                flag2 = true;
                flag = true;
            }
            if (flag)
            {
                // Closing adds one slot for a repeated first vertex. For example, 4 points become
                // 5 coordinates, and coordinate 4 equals coordinate 0.
                length++;
            }
            PolarColorStyle colorStyle = this.ColorStyle;
            // Without a palette, or with a palette that has no steps, paletted styles fall back to
            // the plain line style, so no per-vertex value array is allocated.
            if ((this.m_palette == null) || (this.m_palette.Steps.Count == 0))
            {
                colorStyle = PolarColorStyle.LineStyle;
            }
            floatArray = new PointFloat[length];
            float[] values = null;
            if (colorStyle != PolarColorStyle.LineStyle)
            {
                values = new float[length];
            }
            int index = 0;
            float num4 = 0f;
            float num5 = 0f;
            while (index < this.NZ)
            {
                float num6;
                float num7;
                PolarSeriesPoint point = this.m_aPoints[index];
                // When clipping is on, a point whose amplitude lies beyond the boundary on the
                // center side is drawn at the boundary amplitude but keeps its own angle. The
                // boundary is EXB/2 divided by the negated axis value, added to the maximum
                // amplitude for a normal axis and to the minimum amplitude for a reversed one.
                if ((this.m_CenterClipping != CenterClipping.None) && (!this.FP.AmplitudeReversed && (point.Amplitude < (((this.FP.EXB / 2.0) / -num2) + this.FP.m_dMaxAmplitude))))
                {
                    this.FP.PJE(point.Angle, ((this.FP.EXB / 2.0) / -num2) + this.FP.m_dMaxAmplitude, num, num2, out num6, out num7, false);
                }
                else if ((this.m_CenterClipping != CenterClipping.None) && this.FP.AmplitudeReversed && (point.Amplitude > (((this.FP.EXB / 2.0) / num2) + this.FP.m_dMinAmplitude)))
                {
                    this.FP.PJE(point.Angle, ((this.FP.EXB / 2.0) / num2) + this.FP.m_dMinAmplitude, num, num2, out num6, out num7, false);
                }
                else
                {
                    this.FP.PJE(point.Angle, point.Amplitude, num, num2, out num6, out num7, false);
                }
                // The screen coordinates are summed to find the centroid where the series title is
                // placed.
                num4 += num6;
                num5 += num7;
                floatArray[index].X = num6;
                floatArray[index].Y = num7;
                if (colorStyle == PolarColorStyle.PalettedByAmplitude)
                {
                    // The value that drives the palette color follows ColorStyle: amplitude, angle
                    // or the point's Value field. It is stored as float.
                    values[index] = (float) point.Amplitude;
                }
                else if (colorStyle == PolarColorStyle.PalettedByAngle)
                {
                    values[index] = (float) point.Angle;
                }
                else if (colorStyle == PolarColorStyle.PalettedByValue)
                {
                    values[index] = (float) point.Value;
                }
                index++;
            }
            if (this.m_title.m_bVisible)
            {
                // The title position is the mean of the NZ projected points and excludes the
                // closing duplicate. The guard above ensures NZ is at least 1, so the division is
                // never by zero. For example, points projected to (0,0) and (10,20) put the title
                // at (5,10).
                this.JLB = new PointFloat(num4 / NZ, num5 / NZ);
            }
            if (flag)
            {
                // At this point index equals NZ, which is the extra slot reserved for closing. The
                // first vertex, and its palette value when there is one, is copied into it.
                floatArray[index] = floatArray[0];
                if (values != null)
                {
                    values[index] = values[0];
                }
            }
            if (flag2)
            {
                // The area fill is built as triangles centered on the axis draw center from the
                // closed outline, using the series fill color and the axis reversed flag.
                this.m_DrawDataFill = this.O.m_rd.MakeCenteredTriangleDrawData(this.FP.DrawCenter, floatArray, (this as AreaSeriesPolar).m_fillColor, this.FP.m_bReversed);
            }
            if (colorStyle == PolarColorStyle.LineStyle)
            {
                bool isNotPalettedArea = true;
                bool isSolidLine = this.m_lineStyle.m_enumPattern == LinePattern.Solid;
                int[] pointOrderIndices = null;
                if (this.IsCustomLinePointColorsAndShapingSubscribedTo())
                {
                    // Identity map (0, 1, 2, ...) that lets the custom coloring hook report which
                    // original vertex each coordinate came from if it reorders or replaces
                    // coordinates.
                    pointOrderIndices = new int[floatArray.Length];
                    for (int i = 0; i < pointOrderIndices.Length; i++)
                    {
                        pointOrderIndices[i] = i;
                    }
                }
                // The hook receives flags telling it that coordinates and colors may be changed.
                // The coordinate array passed by reference may come back replaced, and the later
                // line and point building uses that returned array.
                int[] numArray3 = this.GetCustomLinePointColorsAndShaping(ref floatArray, isNotPalettedArea, isSolidLine, ref pointOrderIndices);
                bool flag5 = true;
                // Custom colors combined with a line wider than 1 send the coordinates and colors
                // through A.KE.M and A.KE.P before the line is built, with the ninth argument set
                // to true. Every other case uses the arrays directly.
                if ((numArray3 != null) && (this.m_lineStyle.m_fWidth > 1.0))
                {
                    flag5 = false;
                }
                if (this.m_bLineVisible)
                {
                    Arction.RenderingEngine.DrawData dst = null;
                    if (flag5)
                    {
                        this.O.m_rd.MakeLineDrawData(floatArray, false, this.m_lineStyle.m_fWidth, this.m_lineStyle.m_enumPattern, this.m_lineStyle.m_iPatternScale, this.m_lineStyle.m_enumAntiAliasing, this.m_lineStyle.m_color.ToArgb(), (LineJointMitering)this.m_lineStyle.KO, false, false, numArray3, ref dst);
                    }
                    else
                    {
                        PointFloat[] points = global::A.KE.M(floatArray);
                        int[] numArray2 = global::A.KE.P(numArray3);
                        this.O.m_rd.MakeLineDrawData(points, false, this.m_lineStyle.m_fWidth, this.m_lineStyle.m_enumPattern, this.m_lineStyle.m_iPatternScale, this.m_lineStyle.m_enumAntiAliasing, this.m_lineStyle.m_color.ToArgb(), (LineJointMitering)this.m_lineStyle.KO, true, false, numArray2, ref dst);
                    }
                    this.m_DrawDataLine = dst;
                }
            }
            else if (this.m_bLineVisible)
            {
                // Paletted line: the per-vertex values built above go to the renderer together
                // with the coordinates, so the colors come from those values rather than from the
                // line color.
                this.O.m_rd.MakeLineDrawData(ref this.m_DrawDataLine, floatArray, false, this.m_lineStyle.m_fWidth, this.m_lineStyle.m_enumPattern, this.m_lineStyle.m_iPatternScale, this.m_lineStyle.m_enumAntiAliasing, this.m_lineStyle.m_color.ToArgb(), (LineJointMitering)this.m_lineStyle.KO, true, false, values);
            }
            if (this.m_bPointsVisible)
            {
                // A bitmap point shape needs a renderer texture. The texture is created when none
                // has been assigned (J is negative) or when the renderer reports that it was
                // disposed, for example after the device was recreated.
                if ((this.m_pointStyle.m_enumShape == Shape.Bitmap) && ((this.m_pointStyle.J < 0) || this.O.m_rd.IsTextureDisposed(this.m_pointStyle.J)))
                {
                    this.m_pointStyle.J = this.O.m_rd.CreateTexture(this.m_pointStyle.m_bitmapImage, this.m_pointStyle.m_btBitmapAlphaLevel, false);
                }
                if (this.IsHighlighted())
                {
                    System.Drawing.Color highlightGradientColor;
                    if (this.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        // Blink highlighting increments the chart's O.ar counter and takes the
                        // chart's O.ad color. Other highlight modes use a fixed gradient color.
                        this.O.ar++;
                        highlightGradientColor = this.O.ad;
                    }
                    else
                    {
                        highlightGradientColor = DefaultColors.SimpleHighlightGradient;
                    }
                    // Temporary style for highlighted points: each of the three colors is blended
                    // 50 toward the highlight color, and the width and height grow by 2 so the
                    // highlighted points draw larger. Border and the remaining settings are copied
                    // unchanged.
                    PointShapeStyle renderingStyleHighlight = new PointShapeStyle(null, this.m_pointStyle.m_enumShape, ExtensionsClass.CalculateGradient2(this.m_pointStyle.m_color1, highlightGradientColor, 50), ExtensionsClass.CalculateGradient2(this.m_pointStyle.m_color2, highlightGradientColor, 50), ExtensionsClass.CalculateGradient2(this.m_pointStyle.m_color3, highlightGradientColor, 50), this.m_pointStyle.BorderColor, this.m_pointStyle.m_fWidth + 2f, this.m_pointStyle.m_fHeight + 2f, this.m_pointStyle.m_fBorderWidth, this.m_pointStyle.m_fAngle, this.m_pointStyle.m_fBodyThickness, this.m_pointStyle.m_enumGradientFill, this.m_pointStyle.m_enumLinearGradientDirection, null) {
                        LP = false
                    };
                    if (this.m_pointStyle.m_bitmapImage != null)
                    {
                        // The bitmap is cloned so that the temporary style has its own image when
                        // it is disposed below.
                        renderingStyleHighlight.m_bitmapImage = (System.Drawing.Image) this.m_pointStyle.m_bitmapImage.Clone();
                    }
                    renderingStyleHighlight.JP = this.m_pointStyle.JP;
                    renderingStyleHighlight.KP = this.m_pointStyle.KP;
                    // A valid texture index is shared with the temporary style, so no second
                    // texture is created for the highlight.
                    if (0 <= this.m_pointStyle.J)
                    {
                        renderingStyleHighlight.J = this.m_pointStyle.J;
                    }
                    renderingStyleHighlight.m_colorBitmapImageTint = ExtensionsClass.CalculateGradient(this.m_pointStyle.m_colorBitmapImageTint, highlightGradientColor, 50);
                    this.O.m_rd.MakeShapeListDrawData(ref this.m_DrawDataPoints, floatArray, ExtensionsClass.XC(renderingStyleHighlight), !this.m_bMouseInteraction, false, null, default(PointColoringTarget));
                    renderingStyleHighlight.Dispose();
                    renderingStyleHighlight = null;
                }
                else
                {
                    // Point draw data is built from the same coordinates as the line, closing
                    // duplicate included when the series is closed. The fourth argument is the
                    // negation of m_bMouseInteraction.
                    this.O.m_rd.MakeShapeListDrawData(ref this.m_DrawDataPoints, floatArray, ExtensionsClass.XC(this.m_pointStyle), !this.m_bMouseInteraction, false, null, default(PointColoringTarget));
                }
            }
            // The stale flag is cleared only on this path. The early return leaves it set.
            this.IZ = false;
        }

        /// <summary>
        /// Returns the angle and amplitude of the data point nearest to a screen coordinate by
        /// asking the axis's round view. The result is true unless the view's first output is NaN.
        /// </summary>
        public bool SolveNearestDataPointByCoord(double xCoordinate, double yCoordinate, out double nearestAngleValue, out double nearestAmplitudeValue)
        {
            AxisPolar axis = this.FP;
            ViewRoundBase view = null;
            if (axis != null)
            {
                view = axis.m_ViewBase;
            }
            if (view != null)
            {
                view.GGC(new PointFloat((float) xCoordinate, (float) yCoordinate), this, out double num, out double num2, out double num3);
                nearestAngleValue = num2;
                nearestAmplitudeValue = num3;
                return !double.IsNaN(num);
            }
            // With no axis, or an axis without a view, both outputs are NaN and the result is
            // false.
            nearestAngleValue = double.NaN;
            nearestAmplitudeValue = double.NaN;
            return false;
        }

        /// <summary>
        /// Finds the amplitude range of points whose angle lies in [minAngle, maxAngle]. The scan
        /// relies on points ordered by ascending angle: it skips leading points below minAngle and
        /// stops at the first point above maxAngle.
        /// </summary>
        public bool GetMinMaxFromAngleRange(out double minAmplitude, out double maxAmplitude, double minAngle, double maxAngle)
        {
            int index = 0;
            while (index < this.NZ)
            {
                if (this.m_aPoints[index].Angle >= minAngle)
                {
                    break;
                }
                index++;
            }
            // Start values of double.MaxValue and its negative make any first amplitude replace
            // both. If no point falls in the range, the result is false and these extremes are
            // returned unchanged.
            double num2 = 1.7976931348623157E+308;
            double num3 = -1.7976931348623157E+308;
            bool flag = false;
            for (int i = index; i < this.NZ; i++)
            {
                if (this.m_aPoints[i].Angle > maxAngle)
                {
                    break;
                }
                double num5 = this.m_aPoints[i].Amplitude;
                if (num5 > num3)
                {
                    num3 = num5;
                }
                if (num5 < num2)
                {
                    num2 = num5;
                }
                flag = true;
            }
            minAmplitude = num2;
            maxAmplitude = num3;
            return flag;
        }

        /// <summary>
        /// For a polar series the X range is interpreted as an angle range.
        /// </summary>
        public override bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax)
        {
            return this.GetMinMaxFromAngleRange(out yMin, out yMax, xRangeMin, xRangeMax);
        }

        private int CountPointsToAngle(double angleValue)
        {
            int index = 0;
            while (index < this.NZ)
            {
                double angle = this.m_aPoints[index].Angle;
                index++;
            }
            return index;
        }

        /// <summary>
        /// Gives the title text, or null when there is no title, and returns whether the series
        /// appears in the legend box.
        /// </summary>
        internal bool VGC(out string title)
        {
            if (this.m_title != null)
            {
                title = this.m_title.m_strTitleText;
            }
            else
            {
                title = null;
            }
            return this.m_bShowInLegendBox;
        }

        /// <summary>
        /// Returns true only when the value actually changes, and marks the draw data stale in that
        /// case. An unchanged value triggers neither a rebuild nor a notification.
        /// </summary>
        private bool SetCenterClipping(CenterClipping clipping)
        {
            if (clipping == this.m_CenterClipping)
            {
                return false;
            }
            this.m_CenterClipping = clipping;
            this.IZ = true;
            return true;
        }

        /// <summary>
        /// Writes an "Angle" and "Amplitude" header followed by one line for each of the first NZ
        /// points. The separator choice provides both the field separator and the decimal separator
        /// used to format numbers.
        /// </summary>
        public virtual bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            char sepChar;
            char digitSepChar;
            if (File.Exists(fileName))
            {
                // An existing file is deleted first, so the output never contains old content.
                // Exceptions from the file calls are not caught here and reach the caller.
                File.Delete(fileName);
            }
            bool flag = false;
            using (StreamWriter writer = File.CreateText(fileName))
            {
                if (this.m_aPoints != null)
                {
                    ChartTools.O(separator, out sepChar, out digitSepChar);
                    writer.WriteLine("Angle" + sepChar.ToString() + "Amplitude");
                    for (int i = 0; i < this.NZ; i++)
                    {
                        PolarSeriesPoint point = this.m_aPoints[i];
                        string str = string.Format("{0}" + sepChar.ToString() + "{1}", ChartTools.P(point.Angle, digitSepChar), ChartTools.P(point.Amplitude, digitSepChar));
                        writer.WriteLine(str);
                    }
                }
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Reads the format that SaveToCSV writes. The first line is skipped as the header, and the
        /// points replace the current ones only when the whole file parses.
        /// </summary>
        public virtual bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }
            bool flag = true;
            System.Collections.Generic.List<PolarSeriesPoint> list = new System.Collections.Generic.List<PolarSeriesPoint>();
            try
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                    char sepChar;
                    char digitSepChar;
                    ChartTools.O(separator, out sepChar, out digitSepChar);
                    string str = reader.ReadLine();
                    str = reader.ReadLine();
                    while (str != null)
                    {
                        string[] strArray = str.Split(new char[] { sepChar });
                        // Any line that does not split into exactly two fields stops reading and
                        // fails the load, leaving the current points untouched. A file containing
                        // only a header loads as an empty series.
                        if (strArray.Length != 2)
                        {
                            flag = false;
                            break;
                        }
                        PolarSeriesPoint item = new PolarSeriesPoint();
                        item.Angle = ParseDouble(strArray[0]);
                        item.Amplitude = ParseDouble(strArray[1]);
                        list.Add(item);
                        str = reader.ReadLine();
                    }
                }
            }
            catch
            {
                // Read and parse exceptions are turned into a false result. The series is not
                // modified in that case.
                flag = false;
            }
            if (flag)
            {
                // Assigning through the Points property sets NZ, marks the draw data stale and
                // notifies the chart.
                this.Points = list.ToArray();
            }
            return flag;
        }

        /// <summary>
        /// Appends points after the NZ valid entries and returns the new count. The points argument
        /// must not be null, because its Length is read first.
        /// </summary>
        public int AddPoints(PolarSeriesPoint[] points, bool invalidateChart)
        {
            lock (this.m_lockDataPoints)
            {
                PolarSeriesPoint[] destinationArray;
                if ((this.NZ + points.Length) > this.m_aPoints.Length)
                {
                    // The array grows to 1.5 times the needed count, so repeated small appends do
                    // not reallocate each time. For example, NZ 100 plus 20 new points gives 120 ×
                    // 6 / 4 = 180 slots.
                    int length = ((6 * (this.NZ + points.Length)) / 4);
                    try
                    {
                        destinationArray = new PolarSeriesPoint[length];
                    }
                    catch (OutOfMemoryException)
                    {
                        // After a first out-of-memory failure a garbage collection is forced and
                        // the allocation is tried once more.
                        GC.Collect();
                        try
                        {
                            destinationArray = new PolarSeriesPoint[length];
                        }
                        catch (OutOfMemoryException exception2)
                        {
                            if (ExtensionsClass.SB(this.O, false))
                            {
                                this.O.GJC(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, "AddPoints" + Environment.NewLine + "Out of memory error!", exception2.StackTrace, false, exception2);
                            }
                            // If the retry also fails, the error is reported through the chart
                            // when SB accepts it, and the old count is returned without adding any
                            // points.
                            return this.NZ;
                        }
                    }
                    // Only the NZ valid entries are copied into the new array. The slots past them
                    // stay default.
                    Array.Copy(this.m_aPoints, destinationArray, this.NZ);
                    this.m_aPoints = destinationArray;
                }
                Array.Copy(points, 0, this.m_aPoints, this.NZ, points.Length);
                this.NZ += points.Length;
                this.IZ = true;
            }
            // The chart is notified after the lock is released, and only when the caller asks for
            // it, so a batch of appends can end with a single invalidation.
            if (invalidateChart)
            {
                this.WEC(this, this, 0, "");
            }
            return this.NZ;
        }
    
        [Description("Series points.")]
        public PolarSeriesPoint[] Points
        {
            get
            {
                // Returns the backing array itself, which after AddPoints may be longer than NZ.
                // Only the first NZ entries are valid.
                return this.m_aPoints;
            }
            set
            {
                lock (this.m_lockDataPoints)
                {
                    // A null value becomes an empty array, and every element of the assigned array
                    // counts as a valid point.
                    this.m_aPoints = value ?? new PolarSeriesPoint[0];
                    this.NZ = this.m_aPoints.Length;
                    this.IZ = true;
                }
                this.WEC(this, this, 32, "");
            }
        }

        public virtual void Clear()
        {
            lock (this.m_lockDataPoints)
            {
                // A fresh empty array replaces the old one, so any capacity kept by AddPoints is
                // released.
                this.m_aPoints = new PolarSeriesPoint[0];
                this.NZ = 0;
                this.IZ = true;
            }
            this.WEC(this, this, 32, "");
        }

        [DefaultValue(0), Description("Index of polar axis assigned to this series.")]
        public int AssignPolarAxisIndex
        {
            get
            {
                return this.m_iAssignPolarAxisIndex;
            }
            set
            {
                // The index is stored even when there is no usable chart. In that case YEC
                // resolves the axis later.
                this.m_iAssignPolarAxisIndex = value;
                if (ExtensionsClass.SB(this.O, false))
                {
                    AxisPolar oldAxis = this.FP;
                    // An index of -1 detaches the series from every axis. Any other out-of-range
                    // index throws.
                    if (this.m_iAssignPolarAxisIndex == -1)
                    {
                        this.FP = null;
                    }
                    else if ((this.m_iAssignPolarAxisIndex >= 0) && (this.m_iAssignPolarAxisIndex < this.O.m_viewPolar.TV.Count))
                    {
                        this.FP = this.O.m_viewPolar.TV[this.m_iAssignPolarAxisIndex];
                    }
                    else
                    {
                        throw new System.Exception("AsignPolarAxisIndex" + Environment.NewLine + "Invalid assign axis index." + Environment.NewLine + "Operation:" + Environment.NewLine + "Chart.Views.ViewPolar.SeriesCollection.CustomAdd(Arction.WinForms.Charting.SeriesPolar.SeriesBasePolar series, int index)");
                    }
                    // The chart is notified only when the resolved axis actually changes.
                    if (FP != oldAxis)
                    {
                        this.WEC(this, this, 96, "");
                    }
                }
            }
        }

        [Description("List of assignable axes.")]
        public string[] AssignablePolarAxes
        {
            get
            {
                // Returns null without an owner. Otherwise it returns one entry per axis, made of
                // the axis title and units text joined by " , ", in the same order as the indexes
                // that AssignPolarAxisIndex accepts.
                if (this.O == null)
                {
                    return null;
                }
                int count = this.O.m_viewPolar.TV.Count;
                string[] strArray = new string[count];
                for (int i = 0; i < count; i++)
                {
                    strArray[i] = this.O.m_viewPolar.TV[i].m_title.m_strTitleText + " , " + this.O.m_viewPolar.TV[i].m_units.m_strTitleText;
                }
                return strArray;
            }
        }

        [Description("Defines how the series should be clipped at the center of the graph."), DefaultValue(Arction.WinForms.Charting.CenterClipping.Center)]
        public CenterClipping CenterClipping
        {
            get
            {
                return this.m_CenterClipping;
            }
            set
            {
                // The chart is notified only when the clipping mode actually changed.
                if (this.SetCenterClipping(value))
                {
                    this.WEC(this, this, 32, "");
                }
            }
        }
}

}
