/*
 * Turns Windows touch and gesture input into zoom and pan of whichever chart view is active, and
 * exposes the chart's top-level properties and multi-touch events. WndProc hands touch messages to
 * ProcessTouchMessage. That method reads the inputs, classifies the message from their flag bits
 * and refreshes points through UpdateTouchPoints. For two-finger moves it derives a pinch ratio
 * and the average finger travel and passes them to the XY, 3D, pie, polar or Smith view. Fields
 * reset on a multi-finger down carry state across the later moves of the same gesture, and WJ is
 * restarted after each processed step so closer moves are held back. ProcessGestureMessage follows
 * a separate path that keys on the location captured at its begin case, with -1000,-1000 meaning
 * no previous location.
 */
namespace Arction.WinForms.Charting
{
	using global::System;
	using System.Runtime.CompilerServices;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.Collections.Generic;
	using System.IO;
	using System.Threading;
	using System.ComponentModel.Composition;
	
	using Arction.WinForms.Charting;
	using Arction.WinForms.Charting.Axes;
	using Arction.WinForms.Charting.Views;
	using Arction.WinForms.Charting.Views.ViewXY;
	using Arction.WinForms.Charting.Views.View3D;
	using Arction.WinForms.Charting.Views.ViewPie3D;
	using Arction.WinForms.Charting.Views.ViewPolar;
	using Arction.WinForms.Charting.Views.ViewSmith;
	using Arction.WinForms.Charting.Titles;
	using Arction.WinForms.Charting.SeriesXY;
	using Arction.RenderingDefinitions;

    [Serializable]
    [DefaultProperty("Background"), Description("Chart control.")]
	[ToolboxBitmap(typeof(LightningChartUltimate), "LightningChartUltimate")]
	public sealed partial class LightningChartUltimate : UserControl, IChartNode, A.JE, IDisposable
	{
        #region Multi-touch

        /// <summary>The control's message step: a touch message (WM_TOUCH, 0x0240) goes to ProcessTouchMessage; one it
        /// does not consume, and every other message, goes to the base.</summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == 0x0240 && ProcessTouchMessage(ref m))
                return;
            base.WndProc(ref m);
        }

        /// <summary>
        /// Returns true when the chart consumes the message and base.WndProc must not see it.
        /// Single-finger downs, ups and moves return false, as do failed reads and fully processed
        /// two-finger moves. Multi-finger downs and ups, throttled moves, moves under the travel
        /// threshold and moves cut short by a missing view return true.
        /// </summary>
        private bool ProcessTouchMessage(ref System.Windows.Forms.Message message)
        {
            // The count comes from EKC applied to WParam; a negative count makes the array
            // allocation throw, which the catch below turns into a false return.
            int inputCount = this.EKC(message.WParam.ToInt32());
            A.WD[] inputs;
            try
            {
                inputs = new A.WD[inputCount];
            }
            catch (Exception)
            {
                // YJC is called on LParam on each exit path, once the inputs are read or
                // abandoned; returning false lets the base control handle the message.
                this.YJC(message.LParam);
                return false;
            }
            // XJC fills inputs from LParam using touchInputSize per record; on failure nothing is
            // classified.
            if (!this.XJC(message.LParam, inputCount, inputs, touchInputSize))
            {
                this.YJC(message.LParam);
                return false;
            }
            this.YJC(message.LParam);
            // touchMessage starts as the raw message id and is replaced by LI, MI or KI from the
            // first input's flags; if none of bits 1, 2 and 4 is set it keeps the raw id.
            int touchMessage = message.Msg;
            bool singleTouch = false;
            // With zero inputs no flags are read and singleTouch stays false.
            if (0 < inputCount)
            {
                A.WD input = inputs[0];
                // A lone input is stored in NJ[0] at hundredth precision with float division and
                // no client conversion (raw 12345 becomes 123.45), and MJ is synced to NJ so no
                // stale travel remains.
                if (inputCount == 1)
                {
                    this.NJ[0].X = input.A / 100f;
                    this.NJ[0].Y = input.C / 100f;
                    this.MJ[0] = this.NJ[0];
                    this.MJ[1] = this.NJ[1];
                    singleTouch = true;
                }
                // Bit 2 is tested first, then bit 4, then bit 1, so an input carrying both 2 and 1
                // is classified as LI.
                if ((input.I & 2) != 0)
                {
                    touchMessage = LI;
                }
                else if ((input.I & 4) != 0)
                {
                    touchMessage = MI;
                }
                else if ((input.I & 1) != 0)
                {
                    touchMessage = KI;
                }
                // When the first input only moved, a second input's bit 2 or 4 takes over, so a
                // second finger landing or lifting counts as LI or MI while the first is mid-move.
                if (touchMessage == KI && 1 < inputCount)
                {
                    input = inputs[1];
                    if ((input.I & 2) != 0)
                    {
                        touchMessage = LI;
                    }
                    else if ((input.I & 4) != 0)
                    {
                        touchMessage = MI;
                    }
                }
            }
            // For two or more inputs, resets the state the following moves read: SJ and TJ become
            // true, the XJ/YJ totals restart at 0, UJ and VJ return to 0 and 1, and PJ false makes
            // the next move capture fresh start points.
            if (touchMessage == LI)
            {
                if (!singleTouch)
                {
                    this.SJ = true;
                    this.PJ = false;
                    this.TJ = true;
                    this.UJ = 0f;
                    this.VJ = 1f;
                    this.XJ = 0f;
                    this.YJ = 0f;
                }
                if (this.m_chartType == ActiveView.ViewXY)
                {
                    this.m_viewXY.SMD();
                    this.m_viewXY.AGC();
                }
                // Points are refreshed and WJ restarted, so the first move after this down must
                // wait 16 ms before it is acted on.
                this.UpdateTouchPoints(inputs);
                this.WJ.Stop();
                this.WJ.Reset();
                this.WJ.Start();
                // MultiTouchDown subscribers, held in GO, are raised only for multi-finger downs.
                if (!singleTouch && this.GO != null)
                {
                    MultiTouchEventArgs multiTouchEventArgs = new MultiTouchEventArgs();
                    multiTouchEventArgs.Chart = this;
                    this.GO(this, multiTouchEventArgs);
                }
                return !singleTouch;
            }
            else if (touchMessage == MI)
            {
                // PJ false makes the next two-finger move capture new start points; WJ is stopped
                // without a reset.
                this.PJ = false;
                this.WJ.Stop();
                if (!singleTouch)
                {
                    // For multi-finger ups VKC runs, RB's AGC is called when RB is present, and an
                    // XY view gets the same SMD/AGC pair as on down.
                    this.VKC();
                    if (this.RB != null)
                    {
                        this.RB.AGC();
                    }
                    if (this.m_chartType == ActiveView.ViewXY)
                    {
                        this.m_viewXY.SMD();
                        this.m_viewXY.AGC();
                    }
                }
                if (!singleTouch && this.IO != null)
                {
                    MultiTouchEventArgs multiTouchEventArgs2 = new MultiTouchEventArgs();
                    multiTouchEventArgs2.Chart = this;
                    this.IO(this, multiTouchEventArgs2);
                }
                return !singleTouch;
            }
            else
            {
                // Moves with a single input are left to the base control.
                if (singleTouch)
                {
                    return false;
                }
                bool handled = false;
                bool hasPoints = this.UpdateTouchPoints(inputs);
                // Moves less than 16 ms after WJ's last restart are consumed and ignored; the
                // points were already refreshed above, so the next accepted move sees the latest
                // positions. At most about 62 moves per second (1000 / 16) pass this check.
                if (this.WJ.ElapsedMilliseconds < 16L)
                {
                    return true;
                }
                if (hasPoints)
                {
                    bool changed = false;
                    // Angle of the line from NJ[0] to NJ[1] in degrees, later passed to NMD; if it
                    // is NaN the previous points are synced and the move is consumed with no view
                    // change.
                    double angle = MathRoutines.RadiansAsDegrees(MathRoutines.CalcAngleOfLineVectorDouble(this.NJ[0], this.NJ[1]));
                    if (double.IsNaN(angle))
                    {
                        this.MJ[0] = this.NJ[0];
                        this.MJ[1] = this.NJ[1];
                        return true;
                    }
                    List<AxisX> xAxes = new List<AxisX>(1);
                    List<AxisY> yAxes = new List<AxisY>(1);
                    // panXY decides whether BMD receives the axis lists.
                    bool panXY = this.m_chartType == ActiveView.ViewXY && this.m_viewXY.m_zoomPanOptions.m_bMultiTouchPanEnabled;
                    // On the first accepted move of a gesture, MJ and OJ take the current points
                    // and the midpoint goes to NG/OG. The int cast happens before the division, so
                    // X values 101.0 and 200.0 give (int)301.0 / 2 = 150.
                    if (!this.PJ)
                    {
                        this.PJ = true;
                        this.MJ[0] = this.NJ[0];
                        this.MJ[1] = this.NJ[1];
                        this.OJ[0] = this.NJ[0];
                        this.OJ[1] = this.NJ[1];
                        this.NG = (int)(this.NJ[0].X + this.NJ[1].X) / 2;
                        this.OG = (int)(this.NJ[0].Y + this.NJ[1].Y) / 2;
                        if (panXY)
                        {
                            // The two lists start empty and are passed to BMD, with true and the
                            // start midpoint only on the first move, and later to AMD when
                            // panning.
                            this.m_viewXY.BMD(xAxes, yAxes, true, (int)this.NG, (int)this.OG);
                        }
                    }
                    else if (panXY)
                    {
                        this.m_viewXY.BMD(xAxes, yAxes, false, 0, 0);
                    }
                    // Current midpoint, used as the anchor for AMD.
                    this.PG = (int)(this.NJ[0].X + this.NJ[1].X) / 2;
                    this.QG = (int)(this.NJ[0].Y + this.NJ[1].Y) / 2;
                    // Non-XY views use a fixed sensitivity of 2; XY views use their own setting.
                    double sensitivity = 2.0;
                    if (this.m_chartType == ActiveView.ViewXY)
                    {
                        sensitivity = this.m_viewXY.m_zoomPanOptions.m_dMultiTouchSensitivity;
                    }
                    // The summed travel of both fingers since MJ must reach RJ times sensitivity,
                    // otherwise the move is consumed and MJ kept, so small moves add up until they
                    // pass. With a product of 10, travels of 3 and 4 are skipped; a later position
                    // 6 and 6 away from the same MJ passes.
                    if (MathRoutines.DistanceOfPoints(this.NJ[0], this.MJ[0]) + MathRoutines.DistanceOfPoints(this.NJ[1], this.MJ[1]) < this.RJ * sensitivity)
                    {
                        return true;
                    }
                    // panX averages MJ minus NJ on X, so moving both fingers left is positive;
                    // panY averages NJ minus MJ on Y, so moving down is positive. Fingers going
                    // from X 100 and 200 to 90 and 190 give (10 + 10) / 2 = 10.
                    float panX = (this.MJ[0].X - this.NJ[0].X + this.MJ[1].X - this.NJ[1].X) / 2f;
                    float panY = (this.NJ[0].Y - this.MJ[0].Y + this.NJ[1].Y - this.MJ[1].Y) / 2f;
                    this.MJ[0] = this.NJ[0];
                    this.MJ[1] = this.NJ[1];
                    bool zoomEnabled = false;
                    bool panEnabled = false;
                    // Each zoom or pan step below raises DG under the TE lock, and DG is set back
                    // to savedCounter at the end on both the changed and unchanged paths; WEC runs
                    // while it is still raised.
                    int savedCounter = this.DG;
                    if (this.m_chartType == ActiveView.ViewXY)
                    {
                        // A missing view or options object for the active view ends the move as
                        // consumed without restarting WJ.
                        if (this.m_viewXY == null || this.m_viewXY.m_zoomPanOptions == null)
                        {
                            return true;
                        }
                        ZoomPanOptions zoomPanOptions = this.m_viewXY.m_zoomPanOptions;
                        zoomEnabled = zoomPanOptions.m_bMultiTouchZoomEnabled;
                        panEnabled = zoomPanOptions.m_bMultiTouchPanEnabled;
                    }
                    else if (this.m_chartType == ActiveView.View3D)
                    {
                        if (this.m_view3D == null || this.m_view3D.m_zoomPanOptions == null)
                        {
                            return true;
                        }
                        ZoomPanOptions3D zoomPanOptions2 = this.m_view3D.m_zoomPanOptions;
                        zoomEnabled = zoomPanOptions2.m_bMultiTouchZoomEnabled;
                        panEnabled = zoomPanOptions2.m_bMultiTouchPanEnabled;
                    }
                    else if (this.m_chartType == ActiveView.ViewPie3D)
                    {
                        if (this.m_viewPie3D == null || this.m_viewPie3D.m_zoomPanOptions == null)
                        {
                            return true;
                        }
                        ZoomPanOptionsPie3D zoomPanOptions3 = this.m_viewPie3D.m_zoomPanOptions;
                        zoomEnabled = zoomPanOptions3.m_bMultiTouchZoomEnabled;
                        panEnabled = zoomPanOptions3.m_bMultiTouchPanEnabled;
                    }
                    else if (this.m_chartType == ActiveView.ViewPolar || this.m_chartType == ActiveView.ViewSmith)
                    {
                        zoomEnabled = true;
                        panEnabled = true;
                    }
                    // updateFlags stays 0 and reaches WEC unchanged.
                    uint updateFlags = 0U;
                    if (zoomEnabled)
                    {
                        object syncRoot = this.TE;
                        lock (syncRoot)
                        {
                            this.DG++;
                        }
                        // Distance between the OJ points over the current distance: spreading
                        // fingers from 100 to 200 apart gives 0.5, pinching gives more than 1.
                        // Only the 3D and pie branches read it.
                        double zoomRatio = MathRoutines.DistanceOfPoints(this.OJ[0], this.OJ[1]) / MathRoutines.DistanceOfPoints(this.NJ[0], this.NJ[1]);
                        if (this.m_chartType == ActiveView.ViewXY)
                        {
                            // With pan off, NMD runs only when the fingers moved in different
                            // directions on both X and Y since OJ. Finger 0 going right and down
                            // (+1,+1) with finger 1 going left and up (-1,-1) zooms; both moving
                            // right does not. A sign of 0 against ±1 also counts as different.
                            if (!panEnabled)
                            {
                                int directionX0 = Math.Sign(this.NJ[0].X - this.OJ[0].X);
                                int directionX1 = Math.Sign(this.NJ[1].X - this.OJ[1].X);
                                int directionY0 = Math.Sign(this.NJ[0].Y - this.OJ[0].Y);
                                int directionY1 = Math.Sign(this.NJ[1].Y - this.OJ[1].Y);
                                if (directionX0 != directionX1 && directionY0 != directionY1)
                                {
                                    this.m_viewXY.NMD(this.NJ[0], this.NJ[1], angle);
                                    changed = this.m_viewXY.UT;
                                }
                            }
                            else
                            {
                                this.m_viewXY.NMD(this.NJ[0], this.NJ[1], angle);
                                changed = this.m_viewXY.UT;
                            }
                            // OJ advances to the current points, so the next direction test
                            // compares against this move. Panning is then dropped for this move if
                            // OU or NU is set, and GLD runs.
                            this.OJ[0] = this.NJ[0];
                            this.OJ[1] = this.NJ[1];
                            panEnabled &= (this.m_viewXY.OU == null && this.m_viewXY.NU == null);
                            this.m_viewXY.GLD();
                        }
                        else if (this.m_chartType == ActiveView.View3D)
                        {
                            // 3D and pie views zoom by a fixed step each move, m_dZoomFactor to
                            // the power 0.7 (a factor of 2 gives about 1.62). The direction is -1
                            // when the fingers are farther apart than at the gesture's first move
                            // and +1 otherwise; OJ is not moved here, so the comparison stays with
                            // that first move.
                            this.m_view3D.TVD(Math.Pow(this.m_view3D.m_zoomPanOptions.m_dZoomFactor, 0.7), (zoomRatio < 1.0) ? -1 : 1);
                            changed = true;
                        }
                        else if (this.m_chartType == ActiveView.ViewPie3D)
                        {
                            this.m_viewPie3D.TVD(Math.Pow(this.m_viewPie3D.m_zoomPanOptions.m_dZoomFactor, 0.7), (zoomRatio < 1.0) ? -1 : 1);
                            changed = true;
                        }
                        else if (this.m_chartType == ActiveView.ViewPolar || this.m_chartType == ActiveView.ViewSmith)
                        {
                            Arction.WinForms.Charting.Views.ViewRound.ViewRoundBase roundView;
                            if (this.m_chartType != ActiveView.ViewPolar)
                            {
                                roundView = this.m_viewSmith;
                            }
                            else
                            {
                                roundView = this.m_viewPolar;
                            }
                            float zoomScale = float.NaN;
                            PointInt zoomCenter = default(PointInt);
                            PointFloat[] points = this.NJ;
                            if (1 < points.Length)
                            {
                                this.OJ[0] = points[0];
                                this.OJ[1] = points[1];
                                // The first zoom move after a down only records the finger
                                // distance in UJ and the view's scale in VJ; later moves scale
                                // against that baseline rather than stepping.
                                if (this.TJ)
                                {
                                    this.TJ = false;
                                    this.UJ = (float)Math.Sqrt(ExtensionsClass.DistanceSquareTo(this.OJ[0], this.OJ[1]));
                                    this.VJ = roundView.m_fZoomScale;
                                }
                                else
                                {
                                    float distance = (float)Math.Sqrt(ExtensionsClass.DistanceSquareTo(this.OJ[0], this.OJ[1]));
                                    // The distance must differ from UJ by more than 2 pixels; then
                                    // the scale is distance / UJ * VJ about the fingers' midpoint,
                                    // so UJ 100, VJ 1.5 and distance 150 give 2.25. Smaller
                                    // changes leave zoomScale NaN and MOD is skipped.
                                    if (2f < Math.Abs(distance - this.UJ))
                                    {
                                        zoomCenter = new PointInt((int)((points[0].X + points[1].X) / 2f), (int)((points[0].Y + points[1].Y) / 2f));
                                        zoomScale = (float)(distance / this.UJ * this.VJ);
                                    }
                                }
                            }
                            if (!float.IsNaN(zoomScale) && roundView != null)
                            {
                                roundView.MOD(zoomCenter, zoomScale);
                                roundView.ZoomPanState = Arction.WinForms.Charting.Views.View2D.YE.A;
                                changed = true;
                            }
                        }
                    }
                    // Panning needs nonzero average travel, but the int casts below truncate, so a
                    // panX of 0.5 passes this test yet reaches AMD as 0.
                    if (panEnabled && (panX != 0f || panY != 0f))
                    {
                        if (this.m_chartType == ActiveView.ViewXY)
                        {
                            // DG is raised for the pan only if no zoom change was reported. The
                            // zoom branch raises DG even when nothing changed, so DG can rise
                            // twice, and the final restore covers both.
                            if (!changed)
                            {
                                object syncRoot = this.TE;
                                lock (syncRoot)
                                {
                                    this.DG++;
                                }
                            }
                            this.m_viewXY.AMD((int)this.PG, (int)this.QG, (int)panX, (int)panY, false, xAxes, yAxes);
                            changed = true;
                        }
                        else if (this.m_chartType == ActiveView.View3D || this.m_chartType == ActiveView.ViewPie3D)
                        {
                            bool validCenter = true;
                            double sumX = 0.0;
                            double sumY = 0.0;
                            double count = 0.0;
                            // The loop always averages exactly the two NJ points, so center is
                            // their midpoint and count ends at 2.
                            for (int i = 0; i < 2; i++)
                            {
                                PointFloat point = this.NJ[i];
                                sumX += point.X;
                                sumY += point.Y;
                                count += 1.0;
                            }
                            PointInt center = new PointInt((int)(sumX / count), (int)(sumY / count));
                            if (count < 2.0)
                            {
                                validCenter = false;
                            }
                            if (!changed)
                            {
                                object syncRoot = this.TE;
                                lock (syncRoot)
                                {
                                    this.DG++;
                                }
                            }
                            // The first pan after a down starts at the center through RGC with
                            // MouseButtonAction3D.Pan and clears SJ; later moves continue it
                            // through CWD.
                            if (this.SJ)
                            {
                                this.RB.RGC(center.X, center.Y, MouseButtonAction3D.Pan);
                                this.SJ = false;
                            }
                            else if (validCenter)
                            {
                                this.RB.CWD(center.X, center.Y);
                            }
                            changed = true;
                        }
                        else if (this.m_chartType == ActiveView.ViewPolar)
                        {
                            if (!changed)
                            {
                                object syncRoot = this.TE;
                                lock (syncRoot)
                                {
                                    this.DG++;
                                }
                                changed = true;
                            }
                            // Polar pans pass running totals: XJ and YJ grow with every move since
                            // the down, and APD receives -XJ and YJ, so moves with panX 10 then 5
                            // give APD(-15, …). The first pan also calls ZOD at the OJ midpoint,
                            // which the zoom branch has just set to the current points.
                            this.XJ += panX;
                            this.YJ += panY;
                            if (this.SJ)
                            {
                                this.m_viewPolar.ZOD((float)((this.OJ[0].X + this.OJ[1].X) / 2f), (float)((this.OJ[0].Y + this.OJ[1].Y) / 2f));
                                this.SJ = false;
                            }
                            this.m_viewPolar.APD(-this.XJ, this.YJ);
                        }
                        else if (this.m_chartType == ActiveView.ViewSmith)
                        {
                            // Same accumulation and first-pan ZOD call as the polar branch,
                            // applied to the Smith view.
                            if (!changed)
                            {
                                object syncRoot = this.TE;
                                lock (syncRoot)
                                {
                                    this.DG++;
                                }
                                changed = true;
                            }
                            this.XJ += panX;
                            this.YJ += panY;
                            if (this.SJ)
                            {
                                this.m_viewSmith.ZOD((float)((this.OJ[0].X + this.OJ[1].X) / 2f), (float)((this.OJ[0].Y + this.OJ[1].Y) / 2f));
                                this.SJ = false;
                            }
                            this.m_viewSmith.APD(-this.XJ, this.YJ);
                        }
                    }
                    // On a change, WEC runs with DG still raised, DG is restored, MultiTouchMove
                    // subscribers held in HO are raised, and VLC runs last.
                    if (changed)
                    {
                        this.WEC(this, this, updateFlags, "");
                        object syncRoot = this.TE;
                        lock (syncRoot)
                        {
                            this.DG = savedCounter;
                        }
                        if (this.HO != null)
                        {
                            MultiTouchEventArgs multiTouchEventArgs3 = new MultiTouchEventArgs();
                            multiTouchEventArgs3.Chart = this;
                            this.HO(this, multiTouchEventArgs3);
                        }
                        this.VLC();
                    }
                    else
                    {
                        object syncRoot = this.TE;
                        lock (syncRoot)
                        {
                            this.DG = savedCounter;
                        }
                    }
                    // WJ restarts only after a move got this far, so the 16 ms gap is measured
                    // from the last processed move or down.
                    this.WJ.Stop();
                    this.WJ.Reset();
                    this.WJ.Start();
                }
                // handled keeps its initial false, so a move that reaches here also goes on to
                // base.WndProc.
                return handled;
            }
        }
        /// <summary>
        /// Writes at most NJ.Length points: each raw coordinate is divided by 100 with integer
        /// division and then converted from screen to client coordinates, so 45678 becomes 456
        /// before conversion. Returns whether any point was written, false for an empty array.
        /// </summary>
        private bool UpdateTouchPoints(A.WD[] inputs)
        {
            int count = inputs.Length;
            if (this.NJ.Length < count)
            {
                count = this.NJ.Length;
            }
            for (int i = 0; i < count; i++)
            {
                A.WD input = inputs[i];
                Point point = base.PointToClient(new Point(input.A / 100, input.C / 100));
                this.NJ[i] = new PointFloat(point.X, point.Y);
            }
            return 0 < count;
        }
        /// <summary>
        /// Keeps the lower 32 bits, so 0x0000000500000003 gives 3.
        /// </summary>
        internal static uint GetLowDword(ulong value)
        {
            return (uint)(value & 0xFFFFFFFFUL);
        }
        /// <summary>
        /// Keeps the upper 32 bits, so 0x0000000500000003 gives 5.
        /// </summary>
        internal static uint GetHighDword(ulong value)
        {
            return (uint)(value >> 32 & 0xFFFFFFFFUL);
        }
        /// <summary>
        /// Arithmetic shift then a short cast gives the upper 16 bits as a signed value: 0x00050003
        /// gives 5, and 0xFFFE0000 read as a negative int gives -2.
        /// </summary>
        internal static short GetHighWord(int value)
        {
            return (short)(value >> 16);
        }
        /// <summary>
        /// Computes (value + 2π) / 4π * 65535 and truncates to ushort, so 0 gives 32767.
        /// </summary>
        internal static ushort EncodeAngle(ushort value)
        {
            return (ushort)((value + 6.283185307179586) / 12.566370614359172 * 65535.0);
        }
        /// <summary>
        /// Maps 0 to 65535 linearly onto -2π to 2π: 0 gives -2π, 65535 gives 2π, and 32767.5 would
        /// give 0.
        /// </summary>
        internal static double DecodeAngle(ushort value)
        {
            return value / 65535.0 * 4.0 * 3.141592653589793 - 6.283185307179586;
        }
        /// <summary>
        /// Converts the gesture position (I.A, I.C) from screen to client coordinates without
        /// scaling, then dispatches on F. Case 1 captures state, 3 zooms, 4 pans, and the rest
        /// track location. Zoom and pan switches are read only at case 1, so option changes
        /// mid-gesture apply from the next gesture.
        /// </summary>
        private void ProcessGestureMessage(A.UD gesture)
        {
            Point location = base.PointToClient(new Point(gesture.I.A, gesture.I.C));
            switch (gesture.F)
            {
                case 1:
                    {
                        // Only XY, 3D and pie views record the switches; for polar and Smith both
                        // fields keep what the previous gesture left.
                        if (this.m_chartType == ActiveView.ViewXY)
                        {
                            this.m_bWasZoomEnabledOnGestureGegin = this.m_viewXY.m_zoomPanOptions.m_bMultiTouchZoomEnabled;
                            this.m_bWasPanEnabledOnGestureGegin = this.m_viewXY.m_zoomPanOptions.m_bMultiTouchPanEnabled;
                        }
                        else if (this.m_chartType == ActiveView.View3D)
                        {
                            this.m_bWasZoomEnabledOnGestureGegin = this.m_view3D.m_zoomPanOptions.m_bMultiTouchZoomEnabled;
                            this.m_bWasPanEnabledOnGestureGegin = this.m_view3D.m_zoomPanOptions.m_bMultiTouchPanEnabled;
                        }
                        else if (this.m_chartType == ActiveView.ViewPie3D)
                        {
                            this.m_bWasZoomEnabledOnGestureGegin = this.m_viewPie3D.m_zoomPanOptions.m_bMultiTouchZoomEnabled;
                            this.m_bWasPanEnabledOnGestureGegin = this.m_viewPie3D.m_zoomPanOptions.m_bMultiTouchPanEnabled;
                        }
                        // The last location is set and then overwritten with -1000,-1000, the
                        // marker later cases test for no previous location.
                        this.m_pointGestureLastLocation = new Point(location.X, location.Y);
                        this.m_pointGestureStartLocation = new Point(location.X, location.Y);
                        this.m_pointIntGestureStartLocation = new PointInt(location.X, location.Y);
                        // The low 32 bits of L become the zoom baseline, and its low 16 bits go to
                        // m_lastArguments.
                        this.m_dwLastArguments = LightningChartUltimate.GetLowDword(gesture.L);
                        this.m_pointGestureLastLocation.X = -1000;
                        this.m_pointGestureLastLocation.Y = -1000;
                        this.m_lastArguments = (ushort)gesture.L;
                        return;
                    }
                case 2:
                    {
                        // Case 2 only calls VKC, the same call made on a multi-finger touch up.
                        this.VKC();
                        return;
                    }
                case 3:
                    {
                        if (this.m_bWasZoomEnabledOnGestureGegin)
                        {
                            Point current = new Point(location.X, location.Y);
                            // Zoom center is the midpoint of the start and current locations, or
                            // the current location alone on the first update after begin.
                            PointInt pointCenter = new PointInt((current.X + this.m_pointGestureStartLocation.X) / 2, (current.Y + this.m_pointGestureStartLocation.Y) / 2);
                            bool noLastLocation = this.m_pointGestureLastLocation.X == -1000 && this.m_pointGestureLastLocation.Y == -1000;
                            if (noLastLocation)
                            {
                                pointCenter = new PointInt(current.X, current.Y);
                            }
                            // A ratio is applied only with a nonzero baseline and a previous
                            // location, so the first update after begin, or after the default case
                            // cleared the baseline, only records values. The ratio is current over
                            // previous, e.g. 300 / 250 = 1.2.
                            if (this.m_dwLastArguments != 0U && !noLastLocation)
                            {
                                double zoomRatio = LightningChartUltimate.GetLowDword(gesture.L) / (double)this.m_dwLastArguments;
                                if (this.m_chartType == ActiveView.ViewXY)
                                {
                                    this.m_viewXY.WMD(pointCenter, zoomRatio, true, true, false, false);
                                }
                                else if (this.m_chartType == ActiveView.View3D)
                                {
                                    // 3D and pie views ignore ratios from 0.99 to 1.01 and
                                    // otherwise step by the square root of m_dZoomFactor (4 gives
                                    // 2), direction -1 below 0.99 and 1 above 1.01.
                                    if (zoomRatio < 0.99)
                                    {
                                        this.m_view3D.TVD(Math.Sqrt(this.m_view3D.m_zoomPanOptions.m_dZoomFactor), -1);
                                    }
                                    else if (1.01 < zoomRatio)
                                    {
                                        this.m_view3D.TVD(Math.Sqrt(this.m_view3D.m_zoomPanOptions.m_dZoomFactor), 1);
                                    }
                                }
                                else if (this.m_chartType == ActiveView.ViewPie3D)
                                {
                                    if (zoomRatio < 0.99)
                                    {
                                        this.m_viewPie3D.TVD(Math.Sqrt(this.m_viewPie3D.m_zoomPanOptions.m_dZoomFactor), -1);
                                    }
                                    else if (1.01 < zoomRatio)
                                    {
                                        this.m_viewPie3D.TVD(Math.Sqrt(this.m_viewPie3D.m_zoomPanOptions.m_dZoomFactor), 1);
                                    }
                                }
                                this.m_dLastZoomFactor3DView = zoomRatio;
                                this.WEC(this, this, 0U, "");
                            }
                        }
                        // Baseline and location advance on every update, even with zoom off, so
                        // each ratio compares consecutive updates.
                        this.m_dwLastArguments = LightningChartUltimate.GetLowDword(gesture.L);
                        this.m_pointGestureLastLocation = new Point(location.X, location.Y);
                        return;
                    }
                case 4:
                    {
                        if (this.m_bWasPanEnabledOnGestureGegin)
                        {
                            bool noLastLocation = this.m_pointGestureLastLocation.X == -1000 && this.m_pointGestureLastLocation.Y == -1000;
                            // The delta is the move since the previous update, or zero on the
                            // first one after begin; moving from (100,50) to (105,53) gives (5,3)
                            // and, for XY, Pan(-5, 3).
                            Size panSize = noLastLocation ? new Size(0, 0) : new Size(location.X - this.m_pointGestureLastLocation.X, location.Y - this.m_pointGestureLastLocation.Y);
                            // m_panVelocity takes its width from EKC and its height from
                            // GetHighWord, both applied to the high 32 bits of L.
                            uint velocityArguments = LightningChartUltimate.GetHighDword(gesture.L);
                            this.m_panVelocity = new Size(this.EKC((int)velocityArguments), LightningChartUltimate.GetHighWord((int)velocityArguments));
                            if (this.m_chartType == ActiveView.ViewXY)
                            {
                                this.m_viewXY.Pan(-panSize.Width, panSize.Height);
                                this.WEC(this, this, 0U, "");
                            }
                            else if (this.m_chartType == ActiveView.View3D || this.m_chartType == ActiveView.ViewPie3D)
                            {
                                // 3D and pie views start a pan through RGC on the first update and
                                // continue with CWD, as the two-finger touch path does.
                                if (noLastLocation)
                                {
                                    this.RB.RGC(location.X, location.Y, MouseButtonAction3D.Pan);
                                }
                                else
                                {
                                    this.RB.CWD(location.X, location.Y);
                                }
                                this.WEC(this, this, 0U, "");
                            }
                        }
                        this.m_pointGestureLastLocation = new Point(location.X, location.Y);
                        return;
                    }
                case 6:
                    {
                        this.m_pointGestureLastLocation = new Point(location.X, location.Y);
                        return;
                    }
                // Case 7 only records location; every other value also clears m_dwLastArguments,
                // so the next zoom update starts a new baseline instead of dividing by an old one.
                default:
                    {
                        if (gesture.F != 7)
                        {
                            this.m_dwLastArguments = 0U;
                            this.m_pointGestureLastLocation = new Point(location.X, location.Y);
                        }
                        else
                        {
                            this.m_pointGestureLastLocation = new Point(location.X, location.Y);
                        }
                        return;
                    }
            }
        }
        /// <summary>
        /// Only when ZE equals HC.K does it switch ZE to HC.J, set YE and invalidate the control;
        /// any other ZE value leaves all three untouched.
        /// </summary>
        private void ResumeRendering()
        {
            if (this.ZE == HC.K)
            {
                this.ZE = HC.J;
                this.YE = true;
                base.Invalidate();
            }
        }
        #endregion

		/// <summary>
		/// Returns null when FQC reports false or m_rd is absent. A given aaOptions is copied field
		/// by field into the rendering engine's own option type, otherwise null is passed, and the
		/// engine's result becomes a Bitmap through BitmapDataWinForms.GetImage.
		/// </summary>
		public Bitmap CaptureToBitmap(BitmapAntialiasOptions aaOptions = null)
		{
			if(!this.FQC())
			{
				return null;
			}
			if(this.m_rd != null)
			{
				if(aaOptions != null)
				{
                    Arction.RenderingDefinitions.BitmapAntialiasOptions options = new Arction.RenderingDefinitions.BitmapAntialiasOptions();
					options.ActualPixelWeight = aaOptions.ActualPixelWeight;
					options.BlurRadius = aaOptions.BlurRadius;
					options.ResolutionDivider = aaOptions.ResolutionDivider;
					return Arction.RenderingEngine.BitmapDataWinForms.GetImage(this.m_rd.CaptureToBitmap(options));
				}
                return Arction.RenderingEngine.BitmapDataWinForms.GetImage(this.m_rd.CaptureToBitmap(null));
			}
			return null;
		}
		[DefaultValue(ColorTheme.Dark), Description("Color theme."), Category("Chart")]
		public ColorTheme ColorTheme
		{
			get
			{
				return this.m_colorTheme;
			}
			// Stores the theme, applies it through KQC, then calls WEC with flag 1024, where the
			// other WEC calls in this file pass 0.
			set
			{
				this.m_colorTheme = value;
				this.KQC(value);
				this.WEC(this, this, 1024u, "");
			}
		}
		[Description("Horizontal scroll bars."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Chart")]
		public List<HorizontalScrollBar> HorizontalScrollBars
		{
			get
			{
				return this.m_listHorizontalScrollBars;
			}
			// A null list is replaced with an empty one, so the getter does not return null after
			// a set; each non-null bar gets YEC(this), null entries are skipped, and MPC(this)
			// runs last.
			set
			{
				this.m_listHorizontalScrollBars = value;
				if(this.m_listHorizontalScrollBars != null)
				{
					foreach(HorizontalScrollBar current in this.m_listHorizontalScrollBars)
					{
						if(current != null)
						{
							current.YEC(this);
						}
					}
				}
				else
				{
					this.m_listHorizontalScrollBars = new List<HorizontalScrollBar>();
				}
				this.MPC(this);
			}
		}
		[Description("Vertical scroll bars."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Chart")]
		public List<VerticalScrollBar> VerticalScrollBars
		{
			get
			{
				return this.m_listVerticalScrollBars;
			}
			// Same handling as HorizontalScrollBars.
			set
			{
				this.m_listVerticalScrollBars = value;
				if(this.m_listVerticalScrollBars != null)
				{
					foreach(VerticalScrollBar current in this.m_listVerticalScrollBars)
					{
						if(current != null)
						{
							current.YEC(this);
						}
					}
				}
				else
				{
					this.m_listVerticalScrollBars = new List<VerticalScrollBar>();
				}
				this.MPC(this);
			}
		}
		[Browsable(false), Description("Background image. It has no meaning in this control.")]
		public override Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
		}
		/// <summary>
		/// Only the getter is overridden, so assignments such as the one in Background's setter
		/// still reach the base setter.
		/// </summary>
		[Browsable(false), Description("BackColor image. It has no meaning in this control. Use Background property.")]
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
		}
		[Category("Chart"), Description("Manages charts cooperation and memory freeing")]
		public Arction.WinForms.Charting.ChartManager.ChartManager ChartManager
		{
			get
			{
				return this.m_chartManager;
			}
			// A non-null manager is stored and receives this chart through T. Assigning null calls
			// U with this chart on the current manager, if any, before the field is cleared.
			set
			{
				if(value != null)
				{
					this.m_chartManager = value;
					if(this.m_chartManager != null)
					{
						this.m_chartManager.T(this);
						return;
					}
				}
				else
				{
					if(this.m_chartManager != null)
					{
						this.m_chartManager.U(this);
					}
					this.m_chartManager = null;
				}
			}
		}
		[Description("Hide BackgroundImageLayout from VS property editor, because it has no meaning")]
		[Browsable(false)]
		public override ImageLayout BackgroundImageLayout
		{
			get
			{
				return base.BackgroundImageLayout;
			}
			set
			{
				base.BackgroundImageLayout = value;
			}
		}
		[Category("Chart"), Description("Background fill")]
		public Fill Background
		{
			get
			{
				return this.m_fillBackground;
			}
			// ALC handles the new fill, then BackColor is set from m_fillBackground's color so the
			// base control's color follows the fill.
			set
			{
				this.ALC(value);
				BackColor = this.m_fillBackground.m_color;
				this.MPC(this);
			}
		}
		[Category("Chart"), Description("Title of the chart")]
		public ChartTitle Title
		{
			get
			{
				return this.m_title;
			}
			// A non-null title gets YEC(this); null calls QKC instead. PLC and MPC run in both
			// cases.
			set
			{
				this.m_title = value;
				if(this.m_title != null)
				{
					this.m_title.YEC(this);
				}
				else
				{
					this.QKC();
				}
				this.PLC();
				this.MPC(this);
			}
		}
		[Category("Chart"), Description("3D chart view")]
		public View3D View3D
		{
			get
			{
				return this.m_view3D;
			}
			// Each view setter passes the value to its own helper (FLC here; CLC, DLC, ELC and GLC
			// for the others) and then calls MPC(this).
			set
			{
				this.FLC(value);
				this.MPC(this);
			}
		}
		[Description("XY graph view"), Category("Chart")]
		public ViewXY ViewXY
		{
			get
			{
				return this.m_viewXY;
			}
			set
			{
				this.CLC(value);
				this.MPC(this);
			}
		}
		[Description("Polar chart view"), Category("Chart")]
		public ViewPolar ViewPolar
		{
			get
			{
				return this.m_viewPolar;
			}
			set
			{
				this.DLC(value);
				this.MPC(this);
			}
		}
		[Description("Smith chart view"), Category("Chart")]
		public ViewSmith ViewSmith
		{
			[DebuggerStepThrough]
			get
			{
				return this.m_viewSmith;
			}
			set
			{
				this.ELC(value);
				this.MPC(this);
			}
		}
		[Description("3D pie chart view"), Category("Chart")]
		public ViewPie3D ViewPie3D
		{
			get
			{
				return this.m_viewPie3D;
			}
			set
			{
				this.GLC(value);
				this.MPC(this);
			}
		}
		[Description("The active view selection"), DefaultValue(ActiveView.ViewXY), Category("Chart")]
		public ActiveView ActiveView
		{
			get
			{
				return this.m_chartType;
			}
			// HLC applies the selection; the getter returns m_chartType, which the touch and
			// gesture handlers branch on.
			set
			{
				this.HLC(value);
				this.MPC(this);
			}
		}
		[Category("Chart"), Description("Effect animation controller")]
		public System.Windows.Forms.Timer EffectAnimator
		{
			get
			{
				return this.m_effectControllerTimer;
			}
			// Setting null also calls RKC; a non-null timer is only stored.
			set
			{
				this.m_effectControllerTimer = value;
				if(this.m_effectControllerTimer == null)
				{
					this.RKC();
				}
			}
		}
		[Category("Chart"), Description("Rendering options.")]
		public RenderOptionsCommon RenderOptions
		{
			get
			{
				return this.m_renderOptions;
			}
			set
			{
				// JLC here and ILC in Options take the value, then WEC runs with no flags.
				this.JLC(value);
				this.WEC(this, this, 0u, "");
			}
		}
		[Description("Generic chart options."), Category("Chart")]
		public ChartOptions Options
		{
			get
			{
				return this.m_chartOptions;
			}
			set
			{
				this.ILC(value);
				this.WEC(this, this, 0u, "");
			}
		}
		[Category("Chart"), Description("Stream to write the rendered frame bitmaps to.")]
		public Stream OutputStream
		{
			get
			{
				return this.m_streamOutput;
			}
			// UQC alone handles the new stream; the getter reads m_streamOutput.
			set
			{
				this.UQC(value);
			}
		}
		#region multi-touch event

		[Category("Chart"), Description("Occurs when multi-touch is starting.")]
		public event MultiTouchDownEventHandler MultiTouchDown
		{
			// Reads GO, builds the combined delegate and swaps it in with
			// Interlocked.CompareExchange only if GO still holds what was read; if another thread
			// changed it in between, the loop retries with the newer value.
			add
			{
				MultiTouchDownEventHandler multiTouchDownEventHandler = this.GO;
				MultiTouchDownEventHandler multiTouchDownEventHandler2;
				do
				{
					multiTouchDownEventHandler2 = multiTouchDownEventHandler;
                    MultiTouchDownEventHandler value2 = (MultiTouchDownEventHandler)Delegate.Combine(multiTouchDownEventHandler2, value);
                    multiTouchDownEventHandler = Interlocked.CompareExchange<MultiTouchDownEventHandler>(ref this.GO, value2, multiTouchDownEventHandler2);
				}
				while(multiTouchDownEventHandler != (object)multiTouchDownEventHandler2);
			}
			// Removal uses the same retry loop with Delegate.Remove.
			remove
			{
				MultiTouchDownEventHandler multiTouchDownEventHandler = this.GO;
				MultiTouchDownEventHandler multiTouchDownEventHandler2;
				do
				{
					multiTouchDownEventHandler2 = multiTouchDownEventHandler;
                    MultiTouchDownEventHandler value2 = (MultiTouchDownEventHandler)Delegate.Remove(multiTouchDownEventHandler2, value);
                    multiTouchDownEventHandler = Interlocked.CompareExchange<MultiTouchDownEventHandler>(ref this.GO, value2, multiTouchDownEventHandler2);
				}
				while(multiTouchDownEventHandler != (object)multiTouchDownEventHandler2);
			}
		}

		[Category("Chart"), Description("Occurs during multi-touch moving.")]
		public event MultiTouchMoveEventHandler MultiTouchMove
		{
			// Same compare-and-swap loop on HO as MultiTouchDown uses on GO; ProcessTouchMessage
			// raises HO after a two-finger move changes the view.
			add
			{
				MultiTouchMoveEventHandler multiTouchMoveEventHandler = this.HO;
				MultiTouchMoveEventHandler multiTouchMoveEventHandler2;
				do
				{
					multiTouchMoveEventHandler2 = multiTouchMoveEventHandler;
                    MultiTouchMoveEventHandler value2 = (MultiTouchMoveEventHandler)Delegate.Combine(multiTouchMoveEventHandler2, value);
                    multiTouchMoveEventHandler = Interlocked.CompareExchange<MultiTouchMoveEventHandler>(ref this.HO, value2, multiTouchMoveEventHandler2);
				}
				while(multiTouchMoveEventHandler != (object)multiTouchMoveEventHandler2);
			}
			remove
			{
				MultiTouchMoveEventHandler multiTouchMoveEventHandler = this.HO;
				MultiTouchMoveEventHandler multiTouchMoveEventHandler2;
				do
				{
					multiTouchMoveEventHandler2 = multiTouchMoveEventHandler;
                    MultiTouchMoveEventHandler value2 = (MultiTouchMoveEventHandler)Delegate.Remove(multiTouchMoveEventHandler2, value);
                    multiTouchMoveEventHandler = Interlocked.CompareExchange<MultiTouchMoveEventHandler>(ref this.HO, value2, multiTouchMoveEventHandler2);
				}
				while(multiTouchMoveEventHandler != (object)multiTouchMoveEventHandler2);
			}
		}
		#endregion
    }
}
