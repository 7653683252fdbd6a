/*
 * Smith-chart view that owns one AxisSmith and a zoom center held as a PointSmith, kept in step
 * with the base class's unit-circle center m_pucZoomCenter. A user-set center is converted by
 * ApplyZoomCenter and passed to base.SetZoomCenter. Changes coming from the base flow back through
 * ZoomCenterChanged and UpdateZoomCenterFromUnitCircle. The m_bSettingZoomCenter flag stops these
 * two paths from echoing each other. HandleViewChanged derives the pixel diameter and radius
 * values from the natural diameter and zoom scale. The view also routes mouse input to the axis,
 * raises cancellable panning events, measures data bounds for auto-fit and computes the legend box
 * layout.
 */
using A;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.SeriesPolar;
using Arction.Wpf.Charting.SeriesRound;
using Arction.Wpf.Charting.SeriesSmith;
using Arction.Wpf.Charting.TypeConverters;
using System;
using System.Collections.Generic;

namespace Arction.Wpf.Charting.Views.ViewSmith
{
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
    public class ViewSmith : ViewSmithBase
    {
        /// <summary>
        /// Replaced with a new AxisSmith whenever null is assigned through Axis, but cleared by
        /// Dispose, so most members still check for null.
        /// </summary>
        internal Axes.AxisSmith m_Axis;

        /// <summary>
        /// The center in Smith values; mirrors m_pucZoomCenter, which holds the same center on the
        /// unit circle.
        /// </summary>
        private PointSmith m_pointZoomCenter;

        /// <summary>
        /// True only while ApplyZoomCenter is inside base.SetZoomCenter. ZoomCenterChanged and SDC
        /// read it to avoid converting the same change back.
        /// </summary>
        private bool m_bSettingZoomCenter;

        [System.ComponentModel.Category("Chart")]
        [System.ComponentModel.Description("Panning is about to start.")]
        [field: NonSerialized]
        public event ViewSmith.BeforePanningEventHandler BeforePanning;

        [System.ComponentModel.Category("Chart")]
        [System.ComponentModel.Description("Panning has ended.")]
        [field: NonSerialized]
        public event ViewSmith.PannedEventHandler Panned;

        public ViewSmith()
        {
        }

        public ViewSmith(LightningChart owner) : base(owner)
        {
        }

        [System.ComponentModel.Category("Chart")]
        [System.ComponentModel.Description("Smith axis.")]
        public Axes.AxisSmith Axis
        {
            get
            {
                return this.m_Axis;
            }
            // The old axis is disposed only when a different instance replaces it; reassigning the
            // same axis just re-attaches it. Null creates a default axis. Afterwards a change
            // notification with zero flags is sent and the geometry is recomputed.
            set
            {
                if (this.m_Axis != null && this.m_Axis != value)
                {
                    this.m_Axis.Dispose();
                }
                this.m_Axis = value;
                if (this.m_Axis != null)
                {
                    this.m_Axis.TDC(this);
                }
                else
                {
                    this.m_Axis = new Axes.AxisSmith(this);
                }
                SDC(this, this, 0u, "");
                HandleViewChanged();
            }
        }

        [System.ComponentModel.Category("Chart")]
        [System.ComponentModel.Description("View center coordinates")]
        public PointSmith ZoomCenter
        {
            get
            {
                return this.m_pointZoomCenter;
            }
            set
            {
                SetZoomCenterValue(value);
            }
        }

        [System.ComponentModel.Description("The delegate to use for handlers that receive the BeforePanning event.")]
        public delegate void BeforePanningEventHandler(object sender, BeforePanningSmithEventArgs e);

        [System.ComponentModel.Description("The delegate to use for handlers that receive the Panned event.")]
        public delegate void PannedEventHandler(object sender, PannedSmithEventArgs e);


        /// <summary>
        /// The zoom center starts at real 50, imaginary 0. Assigning null through the Axis setter
        /// creates the default axis and runs HandleViewChanged.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            this.m_pointZoomCenter = new PointSmith(50, 0, this);
            this.Axis = null;
        }

        /// <summary>
        /// Deserialized views re-attach their axis and zoom center through TDC(null), then rebuild
        /// the geometry that depends on them.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            base.OnDeserialized(context);
            TDC(null);
            HandleViewChanged();
        }

        /// <summary>
        /// Only the disposing path disposes the axis and calls UB on the zoom center; both
        /// references are cleared either way before the base runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.m_Axis != null)
                {
                    this.m_Axis.Dispose();
                    this.m_Axis = null;
                }
                this.m_pointZoomCenter.UB();
            }
            this.m_pointZoomCenter = null;
            this.m_Axis = null;
            base.Dispose(disposing);
        }

        internal override void YGC()
        {
            if (this.m_Axis != null)
            {
                this.m_Axis.GEC();
            }
        }

        /// <summary>
        /// H is captured before base.TDC so the view can tell whether the base replaced it. Results
        /// from the axis and zoom center are OR-ed in, and geometry is recomputed only when H
        /// changed.
        /// </summary>
        internal override bool TDC(global::A.A node)
        {
            object obj = this.H;
            bool result = base.TDC(node);
            bool flag2 = obj != this.H;
            if (this.m_Axis != null)
            {
                result |= this.m_Axis.TDC(this);
            }
            if (this.m_pointZoomCenter != null)
            {
                result |= this.m_pointZoomCenter.TDC(this);
            }
            if (flag2)
            {
                HandleViewChanged();
            }
            return result;
        }

        internal override void SDC(object source, object item, uint flags, string propertyName)
        {
            if (source == this.m_Axis)
            {
                // The mask has every bit set except 524288, so only that bit is removed; bit 1024
                // passes through to the base.
                if ((flags & 1024U) != 0 || (flags & 524288U) != 0U)
                {
                    flags &= 4294443007U;
                }
                // An axis change can alter the value-to-unit-circle mapping, so the Smith center
                // is recomputed from the unchanged unit-circle center.
                UpdateZoomCenterFromUnitCircle(this.m_pointZoomCenter, this.m_pucZoomCenter);
            }
            // Edits made directly on the zoom center object are pushed to the base view, bracketed
            // by H.RUC and H.SUC; edits coming from ApplyZoomCenter are skipped.
            if (item == this.m_pointZoomCenter && !this.m_bSettingZoomCenter)
            {
                this.H.RUC();
                ApplyZoomCenter(this.m_pointZoomCenter);
                this.H.SUC();
            }
            base.SDC(source, item,  flags, propertyName);
        }

        protected override double CalcRadius(double zoomFactor)
        {
            if (this.m_Axis == null)
            {
                return 0.0;
            }
            // Passes the natural diameter, the radius and the zoom factor to NL.K, then computes
            // the radius again for the return value.
            NL.K(DM.C(71714), new object[]
            {
                m_fDiameterNaturalPx,
                base.CalcRadius(zoomFactor, this.m_Axis),
                zoomFactor
            });
            return base.CalcRadius(zoomFactor, this.m_Axis);
        }

        protected override void HandleViewChanged()
        {
            if (this.m_Axis != null)
            {
                AxisSmith axisSmith = this.m_Axis;
                // For example, a natural diameter of 400 px and a zoom scale of 1.5 give 600 px.
                // SAC comes from the axis's YMC of that value, and TAC is half of SAC.
                double num = this.m_fDiameterNaturalPx * this.m_fZoomScale;
                double num2 = axisSmith.YMC(num);
                this.SAC = num2;
                this.TAC = (float)(this.SAC / 2.0);
                axisSmith.DI = num2;
                if (double.IsInfinity(this.SAC))
                {
                    // The check comes after SAC, TAC and the axis DI have already been assigned.
                    throw new ArgumentException(DM.C(71781));
                }
                this.RAC = num;
                // Squared outer radius, so point tests avoid a square root: 600 px gives 300² =
                // 90000.
                this.m_dOuterRadSq = Math.Pow(RAC / 2.0, 2.0);
                this.m_Axis.WH = this.m_Axis.m_bDiamAxisLineVisible;
                this.m_Axis.XH = true;
                this.m_bContentMaskDirty = true;
            }
            base.HandleViewChanged();
            SHC();
            if (this.m_Axis != null)
            {
                // Set after base.HandleViewChanged and SHC so the axis receives the updated
                // drawing center.
                this.m_Axis.DrawCenter = this.DrawingCenter;
            }
            if (this.m_listSmithLineSeries != null)
            {
                foreach (PointLineSeriesSmith pointLineSeriesSmith in this.m_listSmithLineSeries)
                {
                    // Every line series gets VG set after a geometry change.
                    pointLineSeriesSmith.VG = true;
                }
            }
        }

        protected override void MouseCheckStarting()
        {
            // Resets the axis hover state before the base check; m_Axis is used without a null
            // check here.
            this.m_Axis.m_mouseOverState = AxisRoundBase.n.A;
            base.MouseCheckStarting();
        }

        protected override bool HandleMouseMoved(ObjectType type, System.Windows.Input.MouseEventArgs eventArguments, bool bIsOutsideGraphArea, MouseItemBase mibHandled, bool front = true)
        {
            if (type == ObjectType.Axis)
            {
                AxisSmithBase axis = this.m_Axis;
                // Skipped when the axis is already the item handled in this pass; returns as soon
                // as the axis consumes the move.
                if (axis != mibHandled && this.HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, axis))
                {
                    return true;
                }
            }
            return base.HandleMouseMoved(type, eventArguments, bIsOutsideGraphArea, mibHandled, true);
        }

        protected override bool MouseDownCheck(ObjectType type, System.Windows.Input.MouseEventArgs eventArguments, bool bIsOutsideGraphArea,  bool front = true)
        {
            if (type == ObjectType.Axis)
            {
                AxisSmithBase axis = this.m_Axis;
                // The axis takes the press when visible, and also when both its diameter line and
                // angular circle are hidden.
                if (axis.m_bVisible || (!axis.m_bDiamAxisLineVisible && !axis.m_bAngularAxisCircleVisible))
                {
                    if (this.HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, axis))
                    {
                        return true;
                    }
                }
            }
            return base.MouseDownCheck(type, eventArguments, bIsOutsideGraphArea, true);
        }

        protected override void MouseUpCheck(ObjectType type, System.Windows.Input.MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit,  bool front = true)
        {
            if (type == ObjectType.Axis)
            {
                AxisSmithBase axis = this.m_Axis;
                if (axis.m_bVisible || (!axis.m_bDiamAxisLineVisible && !axis.m_bAngularAxisCircleVisible))
                {
                    this.HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, axis);
                    // bExit set by the axis stops the event before the base view sees it.
                    if (bExit)
                    {
                        return;
                    }
                }
            }
            base.MouseUpCheck(type, eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, true);
        }

        protected override bool MouseClickCheck(ObjectType type, System.Windows.Input.MouseEventArgs eventArguments, MouseEventType eventType, bool bIsOutsideGraphArea, bool Front = true)
        {
            if (base.MouseClickCheck(type, eventArguments, eventType, bIsOutsideGraphArea, Front))
            {
                return true;
            }
            if (type == ObjectType.Axis)
            {
                this.m_Axis.AEC(eventArguments, eventType, CC.F, false, bIsOutsideGraphArea, false);
                if (this.m_Axis.I != AxisSmithBase.EDC.F)
                {
                    this.RUB.Item = this.m_Axis;
                    return true;
                }
            }
            return false;
        }

        protected override bool FireBeforePanningEvent(PointUnitCircle newCenter)
        {
            // The proposed unit-circle center is converted to Smith values with the axis reference
            // value. The handler's Cancel is returned, so true vetoes the pan; with no handler or
            // no axis nothing is cancelled.
            if (this.BeforePanning != null && this.m_Axis != null)
            {
                PointSmith pointSmith = this.m_Axis.FOC(newCenter.YQD().FB());
                pointSmith.CRD(this.m_Axis.m_dRefValue);
                BeforePanningSmithEventArgs beforePanningSmithEventArgs = new BeforePanningSmithEventArgs
                {
                    Cancel = false,
                    NewValue = pointSmith,
                    OldValue = this.m_pointZoomCenter
                };
                this.BeforePanning(this, beforePanningSmithEventArgs);
                return beforePanningSmithEventArgs.Cancel;
            }
            return false;
        }

        protected override bool FirePannedEvent(PointUnitCircle oldCenter)
        {
            if (this.Panned != null && this.m_Axis != null)
            {
                // The old unit-circle center is converted the same way; NewValue is the current
                // zoom center object, and the handler's CancelRendering is returned.
                PointSmith pointSmith = this.m_Axis.FOC(oldCenter.YQD().FB());
                pointSmith.CRD(this.m_Axis.m_dRefValue);
                PannedSmithEventArgs pannedSmithEventArgs = new PannedSmithEventArgs
                {
                    CancelRendering = false,
                    NewValue = this.m_pointZoomCenter,
                    OldValue = pointSmith
                };
                this.Panned(this, pannedSmithEventArgs);
                return pannedSmithEventArgs.CancelRendering;
            }
            return false;
        }

        /// <summary>
        /// Bounding box in pixels of points from series with IncludeInAutoFit. For ClipInsideGraph
        /// series, points whose squared distance from the drawing center exceeds (SAC/2)² are left
        /// out. Points (10,20) and (50,5) give X 10, Y 5, W 40, H 15. With no points, both corners
        /// stay default and the result is a zero rectangle.
        /// </summary>
        protected override System.Drawing.RectangleF GetDataBounds()
        {
            PointFloat pf = default;
            PointFloat pf2 = default;
            PointFloat pf3;
            bool firstPoint = true;

            var drawingCenter = DrawingCenter;
            double circRadiusSqr = Math.Pow(SAC / 2.0, 2);

            foreach (var track in m_listSmithLineSeries)
            {
                
                if(track.IncludeInAutoFit)
                {
                    foreach (var po in track.Points)
                    {
                        pf3 = Axis.ValueToCoord(po, false);
                        if (!track.ClipInsideGraph || !(pf3.DistanceSquareTo(drawingCenter) > circRadiusSqr))
                        {
                            if (firstPoint)
                            {
                                firstPoint = false;
                                pf = (pf2 = pf3);
                            }
                            else
                            {
                                if (pf3.X < pf.X)
                                {
                                    pf.X = pf3.X;
                                }
                                if (pf3.Y < pf.Y)
                                {
                                    pf.Y = pf3.Y;
                                }
                                if (pf3.X > pf2.X)
                                {
                                    pf2.X = pf3.X;
                                }
                                if (pf3.Y > pf2.Y)
                                {
                                    pf2.Y = pf3.Y;
                                }
                            }
                        }
                    }
                }
            }

            PointFloat temp = pf2 - pf;
            return new System.Drawing.RectangleF(pf.X, pf.Y, temp.X, temp.Y);
        }


        /// <summary>
        /// Changes the view to specified area.
        /// </summary>
        /// <param name="corner1">First corner of the area.</param>
        /// <param name="corner2">Opposite corner of the area.</param>
        public void Zoom(PointSmith corner1, PointSmith corner2)
        {
            if (this.m_Axis == null)
            {
                return;
            }
            PointFloat pointFloat = this.m_Axis.ValueToCoord(corner1, false);
            PointFloat pointFloat2 = this.m_Axis.ValueToCoord(corner2, false);
            // Width and height are signed differences, so corner order decides their sign before
            // FixAspectRatio adjusts the rectangle for IHE.
            System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(pointFloat.X, pointFloat.Y, pointFloat2.X - pointFloat.X, pointFloat2.Y - pointFloat.Y);
            FixAspectRatio(ref rectangleF, true);
            IHE(rectangleF);
        }

        /// <summary>
        /// Gets coordinates of view corners.
        /// </summary>
        /// <param name="leftTopCorner">Left top corner coordinates.</param>
        /// <param name="rightBottomCorner">Right bottom corner coordinates.</param>
        public void GetViewCornerValues(out PointSmith leftTopCorner, out PointSmith rightBottomCorner)
        {
            // Maps pixel (0,0) and the full view size back to Smith values; m_Axis is not
            // null-checked.
            leftTopCorner = this.m_Axis.CoordToValue(new PointFloat(0f, 0f), false);
            rightBottomCorner = this.m_Axis.CoordToValue(ViewSize, false);
        }

        public void GetViewCornerValues(out PointSmith leftTopCorner, out PointSmith rightTopCorner, out PointSmith rightBottomCorner, out PointSmith leftBottomCorner)
        {
            PointFloat viewSize = ViewSize.CB();
            leftTopCorner = this.m_Axis.CoordToValue(new PointFloat(0f, 0f), false);
            rightTopCorner = this.m_Axis.CoordToValue(new PointFloat(viewSize.X, 0f), false);
            rightBottomCorner = this.m_Axis.CoordToValue(viewSize, false);
            leftBottomCorner = this.m_Axis.CoordToValue(new PointFloat(0f, viewSize.Y), false);
        }

        /// <summary>
        /// Reassigning the current instance does nothing. Null becomes a point at the axis
        /// reference value with imaginary 0. A point still in its default state takes the current
        /// center's values instead of moving the view. The new point is attached to the view and
        /// stored whether or not the view moved.
        /// </summary>
        private void SetZoomCenterValue(PointSmith pointSmith)
        {
            if (!object.ReferenceEquals(pointSmith, this.m_pointZoomCenter))
            {
                if (this.m_Axis == null)
                {
                    throw new ArgumentException(DM.C(71931));
                }
                if (pointSmith == null)
                {
                    pointSmith = new PointSmith(this.m_Axis.m_dRefValue, 0.0, null);
                }
                if (pointSmith.m_bDefaultState)
                {
                    pointSmith.ZQD(this.m_pointZoomCenter.RealValue, this.m_pointZoomCenter.ImgValue);
                }
                else
                {
                    this.ApplyZoomCenter(pointSmith);
                }
                pointSmith.TDC(this);
                this.m_pointZoomCenter = pointSmith;
            }
        }

        private bool ApplyZoomCenter(PointSmith pointSmith)
        {
            if (this.m_Axis == null)
            {
                throw new ArgumentException(DM.C(72016));
            }
            // Works on a copy, so ARD with the reference value does not alter the caller's point
            // before it is converted to the unit circle by EOC.
            PointSmith pointSmith2 = new PointSmith(pointSmith);
            pointSmith2.ARD(this.m_Axis.m_dRefValue);
            PointUnitCircle newZoomCenter = new PointUnitCircle(this.m_Axis.EOC(pointSmith2));
            this.m_bSettingZoomCenter = true;
            bool result = base.SetZoomCenter(newZoomCenter, true);
            this.m_bSettingZoomCenter = false;
            // When the base rejects the new center, the caller's point is overwritten with the
            // center that is actually in effect.
            if (!result)
            {
                this.UpdateZoomCenterFromUnitCircle(pointSmith, this.m_pucZoomCenter);
            }
            return result;
        }


        protected override void ZoomCenterChanged()
        {
            base.ZoomCenterChanged();
            if (this.m_Axis == null)
            {
                return;
            }
            // A change started by ApplyZoomCenter is skipped, since the Smith center already holds
            // the requested value.
            if (this.m_bSettingZoomCenter)
            {
                return;
            }
            this.UpdateZoomCenterFromUnitCircle(this.m_pointZoomCenter, this.m_pucZoomCenter);
        }

        private void UpdateZoomCenterFromUnitCircle(PointSmith target, PointUnitCircle unitCirclePoint)
        {
            if (this.m_Axis == null)
            {
                throw new ArgumentException(DM.C(72168));
            }
            PointSmith pointSmith = this.m_Axis.FOC(unitCirclePoint.YQD().FB());
            pointSmith.CRD(this.m_Axis.m_dRefValue);
            // Values are written into the existing target instead of replacing it, so the target
            // object stays attached to this view.
            if (pointSmith != target)
            {
                target.ZQD(pointSmith.RealValue, pointSmith.ImgValue);
            }
        }


        internal override bool UHC()
        {
            return false;
        }


        internal override void JHC()
        {
            // Null collections are iterated as empty. Annotation and series-title bitmap fills get
            // MRC and event marker symbols get VQD, before the base does its part.
            foreach (AnnotationSmith annotationSmith in this.m_listAnnotations ?? VB<AnnotationSmith>.A)
            {
                if (annotationSmith.m_fill != null && annotationSmith.m_fill.m_bitmapFill != null)
                {
                    annotationSmith.m_fill.m_bitmapFill.MRC();
                }
            }
            foreach (SmithEventMarker smithEventMarker in this.m_listEventMarkers ?? VB<SmithEventMarker>.A)
            {
                if (smithEventMarker.m_symbol != null)
                {
                    smithEventMarker.m_symbol.VQD();
                }
            }
            foreach (PointLineSeriesSmith pointLineSeriesSmith in this.m_listSmithLineSeries ?? VB<PointLineSeriesSmith>.A)
            {
                if (pointLineSeriesSmith.m_title != null && pointLineSeriesSmith.m_title.m_fill != null && pointLineSeriesSmith.m_title.m_fill.m_bitmapFill != null)
                {
                    pointLineSeriesSmith.m_title.m_fill.m_bitmapFill.MRC();
                }
            }
            base.JHC();
        }

        protected override void HandleMarginsChanged()
        {
            base.HandleMarginsChanged();
        }

        /// <summary>
        /// Returns null when F is not a LightningChart. Only titles of series with
        /// m_bShowInLegendBox set and GIC false are measured, and layouts other than the four
        /// listed skip both sizing branches.
        /// </summary>
        internal global::A.NH VFE(float size, LightningChart.BD context) //CalculateLegendBoxLayout
        {
            NH nh = new NH(this.m_legendBox, context, size);
            LightningChart lightningChartUltimate = this.F as LightningChart;
            if (lightningChartUltimate == null)
            {
                return null;
            }
            LegendBoxBase legendBox = this.m_legendBox;
            List<SeriesBaseRound> list = this.ZHC();
            List<string> list2 = new List<string>();
            foreach (SeriesBaseRound seriesBaseRound in list)
            {
                if (!seriesBaseRound.GIC && seriesBaseRound.m_bShowInLegendBox)
                {
                    list2.Add(seriesBaseRound.m_title.m_strTitleText);
                }
            }
            if (legendBox.m_layout == default(LegendBoxLayout) || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
            {
                int num = 0;
                foreach (string str in list2)
                {
                    num++;
                    ViewBase.EZD(context, legendBox, nh, str);
                }
                nh.M = nh.CB + 4;
                nh.L = num;
                nh.J = 1;
                // For example, M = 100, 7 items and KS = 300 give J = ceil(700/300) = 3 and L =
                // floor(7/3) = 2. Since 2·3 < 7, J grows to 4. J is capped at the item count.
                if (nh.M * num > lightningChartUltimate.KS && legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    nh.J = (int)Math.Ceiling((double)(nh.M * (float)num / lightningChartUltimate.KS));
                    if (nh.J > num)
                    {
                        nh.J = num;
                    }
                    nh.L = (int)Math.Floor((double)(num / (float)nh.J));
                    if (0 < nh.L)
                    {
                        while (nh.L * nh.J < num)
                        {
                            nh.J++;
                        }
                    }
                }
            }
            else if (legendBox.m_layout == LegendBoxLayout.Vertical || legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
            {
                int num2 = 0;
                foreach (string text in list2)
                {
                    ViewBase.EZD(context, legendBox, nh, text);
                    // num2 adds nh.K after each EZD call, giving the total height of the measured
                    // entries.
                    num2 += nh.K;
                }
                int num3 = 0;
                int num4 = num2 + num3;
                nh.M = nh.CB + 4;
                nh.L = 1;
                nh.J = (int)(num4 / (float)nh.K);
                // For example, 5 items with K = 20 give 100. With JS = 60, L = ceil(100/60) = 2
                // and J = (int)(100/2/20) = 2. Since 2·2 < 5, L grows to 3.
                if (num4 > lightningChartUltimate.JS && legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    nh.L = (int)Math.Ceiling((double)(num4 / (float)lightningChartUltimate.JS));
                    nh.J = (int)(num4 / (float)nh.L / nh.K);
                    if (0 < nh.J)
                    {
                        while (nh.L * nh.J < num4 / nh.K)
                        {
                            nh.L++;
                        }
                    }
                }
            }

            // HK.AC fills the remaining output fields A, C, F and H of nh from the final L, M, J
            // and K values.
            HK.AC(lightningChartUltimate, legendBox, nh.L, nh.M, nh.J, nh.K, out nh.A, out nh.C, out nh.F, out nh.H, nh.I);
            return nh;
        }
    }
}
