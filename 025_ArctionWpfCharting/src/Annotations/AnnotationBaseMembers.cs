// Members of the annotations written from their callers: 012's annotation code itself (the steps the three
// annotation kinds name differently, the selected flag and the drag offset), the views, and the chart's
// annotation drawing in both of its versions (the draw data, text places and hover states it reads), over the
// annotation's own state.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views.ViewPolar;
using PointFloat = Arction.Wpf.Charting.PointFloat;
using SizeFloat = Arction.Wpf.Charting.SizeFloat;
using PointFloatRD = Arction.RenderingDefinitions.PointFloat;
using SizeFloatRD = Arction.RenderingDefinitions.SizeFloat;

namespace Arction.Wpf.Charting.Annotations
{
    public abstract partial class AnnotationBase
    {
        #region The steps under the XY and polar annotations' names

        internal virtual PointFloat GetTargetCoord(double dXValue, double dYValue)
        {
            return RetrieveAbsoluteTargetLocation(dXValue, dYValue);
        }

        internal virtual PointFloat GetLocationCoord(double dXValue, double dYValue)
        {
            return RetrieveAbsoluteLocation1(dXValue, dYValue);
        }

        internal virtual SizeFloat GetRenderSize(double dXValue, double dYValue)
        {
            return RetrieveAbsSize(dXValue, dYValue);
        }

        internal virtual SizeFloat GetSize()
        {
            return RetrieveAbsSize();
        }

        internal virtual void RaiseLocationChangedByMouse(ref bool cancelRendering)
        {
            OnMoveValueLocationByMouse(ref cancelRendering);
        }

        internal virtual void RaiseTargetChangedByMouse(ref bool cancelRendering)
        {
            OnMoveTargetLocationByMouse(ref cancelRendering);
        }

        internal virtual void ApplyResizeByMouse(PointFloat pnLocation, PointFloat[] pnRenderBox, SizeFloat size, PointFloat pnRenderCenter, PointFloat pnLocationOnMouseDown, float fTop, float fRight, float fBottom, float fLeft)
        {
            HandleResizeMouseMove(pnLocation, pnRenderBox, size, pnRenderCenter, pnLocationOnMouseDown, fTop, fRight, fBottom, fLeft);
        }

        internal virtual PointFloat RetrieveAbsoluteTargetLocation(double dViewWidthPixels, double dViewHeightPixels)
        {
            // Right empty: the XY and polar annotations place their target themselves; nothing asks it of other kinds.
            return new PointFloat();
        }

        internal virtual PointFloat RetrieveAbsoluteLocation1(double dViewWidthPixels, double dViewHeightPixels)
        {
            // Right empty: the XY and polar annotations place themselves; nothing asks it of other kinds.
            return new PointFloat();
        }

        internal virtual SizeFloat RetrieveAbsSize(double x, double y)
        {
            return RetrieveAbsSize();
        }

        internal virtual SizeFloat RetrieveAbsSize()
        {
            // Right empty: the XY and polar annotations size themselves; nothing asks it of other kinds.
            return new SizeFloat();
        }

        internal virtual void OnMoveValueLocationByMouse(ref bool bCancel)
        {
            // Right empty: the XY and polar annotations raise their own moved events; other kinds are not moved by mouse.
        }

        internal virtual void OnMoveTargetLocationByMouse(ref bool bCancel)
        {
            // Right empty: the XY and polar annotations raise their own moved events; other kinds are not moved by mouse.
        }

        internal virtual void HandleResizeMouseMove(PointFloat pnRenderCenterMouse, PointFloat[] pnPolyCoords, SizeFloat szFixedSizeOnMouseDown, PointFloat pnRenderAbsoluteLocationOnMouseDown, PointFloat pnRenderAbsoluteTargetLocationOnMouseDown, float fRenderTargetPadding, float fRenderAbsoluteHeightOnMouseDown, float fMouseMovementVertDir, float fMouseMovementHorDir)
        {
            // Right empty: the XY and polar annotations resize themselves; other kinds are not resized by mouse.
        }

        /// <summary>
        /// Updates the annotation from its owner node after a change of the owner.
        /// </summary>
        internal virtual void UpdateNode()
        {
            // The sub nodes are linked to the annotation again and the chart is looked up from the owner.
            SetSubNodeOwners(Owner);
        }

        #endregion

        #region 012's annotation code

        /// <summary>The annotation is selected (its nibs are shown).</summary>
        internal bool O;

        /// <summary>Horizontal mouse movement of the current drag (from the press).</summary>
        internal float V
        {
            get { return m_iMouseXChange; }
        }

        /// <summary>Vertical mouse movement of the current drag (from the press).</summary>
        internal float AB
        {
            get { return m_iMouseYChange; }
        }

        /// <summary>The owner node.</summary>
        internal ChartNode A
        {
            get { return owner as ChartNode; }
        }

        #endregion

        #region Drawing state (the chart's drawing code's names)

        /// <summary>Part of the annotation being dragged.</summary>
        internal enum c
        {
            A,
            F,
            H,
            I,
            J
        }

        /// <summary>Part of the annotation under the mouse.</summary>
        internal enum f
        {
            A,
            F,
            H,
            I,
            J
        }

        /// <summary>Part of the annotation being dragged (011's drawing code), in the order of c: none, anchor, resize,
        /// rotate, target (011 draws their nibs in the places 025's JHD draws JC, FC, HC and LC).</summary>
        internal enum ksckd
        {
            None,
            xayjl,
            xayjm,
            xayjn,
            xayjo
        }

        /// <summary>Part of the annotation under the mouse (011's drawing code), in the order of f.</summary>
        internal enum kscke
        {
            None,
            ghrbu,
            ghrbv,
            ghrbw,
            ghrbx
        }

        /// <summary>Nib being dragged, by the shape the polar frame's names give it.</summary>
        internal enum NodeAttachmentState
        {
            None,
            Triangle,
            InvertedTriangle,
            Circle,
            Rectangle
        }

        /// <summary>Nib under the mouse, by the shape the polar frame's names give it (resize nibs go by index).</summary>
        internal enum ArrowAttachmentState
        {
            None,
            Triangle,
            InvertedTriangle,
            Rectangle
        }

        // The polar frame's names of the nib being dragged and the nib under the mouse (012's polar frame pairs its nibs so:
        // target = Triangle, rotate = InvertedTriangle, resize = Circle, anchor = Rectangle).
        internal NodeAttachmentState m_eStateNodeAttachment
        {
            get { return m_actionInUse == ActionInUse.TargetMove ? NodeAttachmentState.Triangle : m_actionInUse == ActionInUse.Rotate ? NodeAttachmentState.InvertedTriangle : m_actionInUse == ActionInUse.Resize ? NodeAttachmentState.Circle : m_actionInUse == ActionInUse.AnchorAdjust ? NodeAttachmentState.Rectangle : NodeAttachmentState.None; }
        }

        internal ArrowAttachmentState m_eStateArrowAttachment
        {
            get { return m_whatWasTested == WhatWasTested.TargetMoveNib ? ArrowAttachmentState.Triangle : m_whatWasTested == WhatWasTested.RotateNib ? ArrowAttachmentState.InvertedTriangle : m_whatWasTested == WhatWasTested.AnchorAdjustNib ? ArrowAttachmentState.Rectangle : ArrowAttachmentState.None; }
        }

        /// <summary>The nib being dragged (012's mouse action in use).</summary>
        internal c VC
        {
            get { return m_actionInUse == ActionInUse.AnchorAdjust ? c.F : m_actionInUse == ActionInUse.Resize ? c.H : m_actionInUse == ActionInUse.Rotate ? c.I : m_actionInUse == ActionInUse.TargetMove ? c.J : c.A; }
        }

        /// <summary>The nib under the mouse (012's last hit test).</summary>
        internal f ZC
        {
            get { return m_whatWasTested == WhatWasTested.AnchorAdjustNib ? f.F : m_whatWasTested == WhatWasTested.ResizeNib ? f.H : m_whatWasTested == WhatWasTested.RotateNib ? f.I : m_whatWasTested == WhatWasTested.TargetMoveNib ? f.J : f.A; }
        }

        /// <summary>The resize nib under the mouse (-1: none).</summary>
        internal int XC
        {
            get { return m_iMouseOverNibIndex; }
        }

        /// <summary>The annotation's mouse state as the XY and Smith drawing compare it (normal: idle).</summary>
        internal AnnotationState I
        {
            get { return (AnnotationState)m_mouseState; }
        }

        /// <summary>The annotation is selected (the drawing's name of O): its nibs are drawn.</summary>
        internal new bool L
        {
            get { return O; }
            set { O = value; }
        }
        [NonSerialized] internal bool IF = true;
        [NonSerialized] internal bool[] UC = new bool[2];
        [NonSerialized] internal List<BatchTextDrawItem> GE = new List<BatchTextDrawItem>();

        // Places and sizes of the two parts (the view and its sub view) of the annotation.
        [NonSerialized] internal PointFloat VD;
        [NonSerialized] internal PointFloat WD;
        [NonSerialized] internal SizeFloat XD;
        [NonSerialized] internal SizeFloat YD;
        [NonSerialized] internal PointFloat KD;
        [NonSerialized] internal PointFloat LD;
        [NonSerialized] internal PointFloat MD;
        [NonSerialized] internal PointFloat ND;
        [NonSerialized] internal PointFloat ZD;
        [NonSerialized] internal System.Drawing.RectangleF EE;
        [NonSerialized] internal System.Drawing.RectangleF FE;

        // Draw data of the two parts: shadow, arrow parts, body, border, rounded body and nibs.
        [NonSerialized] internal DrawData DC;
        [NonSerialized] internal DrawData EC;
        [NonSerialized] internal DrawData RB;
        [NonSerialized] internal DrawData SB;
        [NonSerialized] internal DrawData TB;
        [NonSerialized] internal DrawData UB;
        [NonSerialized] internal DrawData VB;
        [NonSerialized] internal DrawData WB;
        [NonSerialized] internal DrawData BC;
        [NonSerialized] internal DrawData CC;
        [NonSerialized] internal DrawData XB;
        [NonSerialized] internal DrawData YB;
        [NonSerialized] internal DrawData ZB;
        [NonSerialized] internal DrawData AC;
        [NonSerialized] internal DrawData LC;
        [NonSerialized] internal DrawData MC;
        [NonSerialized] internal DrawData HC;
        [NonSerialized] internal DrawData IC;
        [NonSerialized] internal DrawData JC;
        [NonSerialized] internal DrawData KC;
        [NonSerialized] internal DrawData[] FC;
        [NonSerialized] internal DrawData[] GC;

        // GDI shapes of the vector output.
        [NonSerialized] internal global::A.QC NC;
        [NonSerialized] internal global::A.QC OC;
        [NonSerialized] internal global::A.QC PC;
        [NonSerialized] internal global::A.QC QC;
        [NonSerialized] internal object RC;
        [NonSerialized] internal object SC;

        // 011's drawing code's names: the nib being dragged (VC), the nib under the mouse (ZC) and its index (XC), the
        // mouse state and the selection (L).
        internal ksckd cjmdg { get { return (ksckd)VC; } }
        internal kscke cjmdk { get { return (kscke)ZC; } }
        internal int cjmdi { get { return XC; } }
        internal ObjectMouseState cjkkx { get { return m_mouseState; } }
        internal bool cjkla { get { return O; } }
        [NonSerialized] internal List<BatchTextDrawItem> cjmer = new List<BatchTextDrawItem>();
        [NonSerialized] internal DrawData cjmci;
        [NonSerialized] internal DrawData cjmck;
        [NonSerialized] internal DrawData cjljd;
        [NonSerialized] internal DrawData cjmcm;
        [NonSerialized] internal DrawData cjljb;
        [NonSerialized] internal DrawData cjmcw;
        [NonSerialized] internal DrawData cjmcs;
        [NonSerialized] internal DrawData cjmcu;
        [NonSerialized] internal DrawData[] cjmcq;
        [NonSerialized] internal DrawData cjmco;
        [NonSerialized] internal DrawData cjmcg;
        /// <summary>The rotation origin of the annotation's box (011's drawing of its fill and shadow).</summary>
        [NonSerialized] internal PointFloat cjmek;
        [NonSerialized] internal PointFloatRD cjmeg;
        [NonSerialized] internal PointFloatRD cjmeh;
        [NonSerialized] internal SizeFloatRD cjmei;
        [NonSerialized] internal SizeFloatRD cjmej;
        [NonSerialized] internal PointFloatRD cjmdv;
        [NonSerialized] internal PointFloatRD cjmdw;
        [NonSerialized] internal PointFloatRD cjmdx;
        [NonSerialized] internal PointFloatRD cjmdy;
        [NonSerialized] internal RectangleRD cjmeb;
        [NonSerialized] internal RectangleRD cjmec;

        /// <summary>Fill of the border (011's drawing code).</summary>
        [NonSerialized] internal Fill m_fillBorder;

        // Mouse handling state of the views.
        [NonSerialized] internal bool m_bDrawMouseHighlightLineSides;
        [NonSerialized] internal bool m_bOnMouseMoveRequireRefreshGraphics;
        [NonSerialized] internal bool m_meShowPieToolTip;

        internal ObjectMouseState m_omsObjectMouseState
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        /// <summary>The arrow is drawn (the style is not None).</summary>
        internal bool hxnrr()
        {
            return m_style == AnnotationStyle.Arrow || m_style == AnnotationStyle.Callout;
        }

        /// <summary>The body is filled.</summary>
        internal bool hxnrs()
        {
            return m_style != AnnotationStyle.Arrow;
        }

        /// <summary>
        /// Frees the draw data; it is rebuilt on the next frame.
        /// </summary>
        internal override void GEC()
        {
            Release(ref DC, ref RB, ref TB, ref VB, ref BC, ref XB, ref ZB, ref LC, ref HC, ref JC, FC);
            Release(ref EC, ref SB, ref UB, ref WB, ref CC, ref YB, ref AC, ref MC, ref IC, ref KC, GC);
            FC = GC = null;
            cjmci = cjmck = cjljd = cjmcm = cjljb = cjmcw = cjmcs = cjmcu = cjmco = cjmcg = null;
            cjmcq = null;
            UC[0] = UC[1] = true;
        }

        /// <summary>
        /// Measures the text before it is drawn (012's MeasureText): its rows, their widths and the text's size, with the GDI
        /// painter when bUseGraphicsRenderer is set and the chart has one, else with the chart's text measure.
        /// </summary>
        internal void NJC(bool bUseGraphicsRenderer)
        {
            LightningChart chart = B;
            MeasureText(bUseGraphicsRenderer && chart != null && chart.QAB != null);
            // 012 takes the row height from a sample string of its hidden table (none here): the rows themselves are measured.
            if (m_fRowHeight <= 0f && m_sRowStrings != null && chart != null && chart.TV != null && m_textStyle.m_font.m_fontWinforms != null)
            {
                foreach (string row in m_sRowStrings)
                    m_fRowHeight = Math.Max(m_fRowHeight, string.IsNullOrEmpty(row) ? 0f : chart.TV(row, m_textStyle.m_font.m_fontWinforms).Height);
                m_rectTextMeasured.Height = m_fRowHeight * m_iRowCount;
            }
        }

        /// <summary>
        /// Builds a part's geometry for the X range (dMin, dMax) it is drawn in: 012's shapes of the annotation (MakeRenderPerView:
        /// box, callout, rounded box, ellipse or triangle, arrow and nibs, which the mouse tests read) become the draw data the
        /// XY frame draws through the engine: shadow (DC), arrow line and tips (RB, TB, VB), body (BC), border (XB), rounded
        /// outline (ZB) and nibs (resize FC, rotate HC, anchor JC, target LC), with the box's centre and size (VD, XD) and the
        /// text's place and anchor (KD, MD); part 1 (the other sweep page) keeps its own (EC, SB, ...). While the vector export
        /// runs, its drawer's shapes are made too (ExportShapes).
        /// </summary>
        internal void DGC(double dMin, double dMax, int iPart)
        {
            int part = iPart == 1 ? 1 : 0;
            UC[part] = false;
            LightningChart chart = B;
            if (chart == null || chart.m_rd == null)
                return;
            IRenderingEngine engine = chart.m_rd;
            // An automatically sized box takes the text's size: it is measured first when it is not yet.
            if (m_rectTextMeasured.IsEmpty)
                NJC(false);
            MakeRenderPerView(dMin, dMax, part);
            PointFloat location = part == 0 ? m_pnLocationMain : m_pnLocationSub;
            PointFloat target = part == 0 ? m_pnTargetMain : m_pnTargetSub;
            PointFloat center = part == 0 ? m_pnRenderBoxCenter0 : m_pnRenderBoxCenter1;
            SizeFloat size = part == 0 ? m_sizMain : m_sizSub;
            PointFloatRD[] fill = Points(part == 0 ? m_rdXIMainBottom : m_rdXISubBottom);
            PointFloatRD[] border = Points(part == 0 ? m_rdXIMainBorder : m_rdXISubBorder);
            PointFloatRD[] outline = Points(part == 0 ? m_rdXIMainOutline : m_rdXISubOutline);
            bool arrow = (part == 0 ? m_rdXIMainArrowLine : m_rdXISubArrowLine) != null;

            // The text's alignment point in the box (padding inside its edges), turned with the box about the location, and
            // which point of the text block sits there.
            float alignX = m_textStyle.m_enumHorizAlign == AlignmentHorizontal.Left ? 0f : m_textStyle.m_enumHorizAlign == AlignmentHorizontal.Right ? 1f : 0.5f;
            float alignY = m_textStyle.m_enumVertAlign == AlignmentVertical.Top ? 0f : m_textStyle.m_enumVertAlign == AlignmentVertical.Bottom ? 1f : 0.5f;
            float dx = (alignX - m_pnAnchor.m_fX) * size.Width + (1f - 2f * alignX) * (alignX == 0.5f ? 0f : m_iAutoSizePadding);
            float dy = (alignY - m_pnAnchor.m_fY) * size.Height + (1f - 2f * alignY) * (alignY == 0.5f ? 0f : m_iAutoSizePadding);
            double angle = m_dAngle * Math.PI / 180.0;
            PointFloat textPlace = new PointFloat(location.X + (float)(dx * Math.Cos(angle) + dy * Math.Sin(angle)), location.Y + (float)(dy * Math.Cos(angle) - dx * Math.Sin(angle)));

            // The engine's draw data, made anew.
            DrawData body = null, shadow = null, borderLine = null, rounded = null, arrowLine = null, arrowBegin = null, arrowEnd = null;
            if (fill != null)
            {
                engine.MakeTriangleListDrawData(ref body, fill, m_ciStencilColor);
                shadow = engine.ShiftDrawData2D(body, m_shadow.m_offset.m_iX, m_shadow.m_offset.m_iY);
            }
            if (border != null)
                borderLine = engine.MakeLineDrawData(border, false, m_lineStyleBorder.m_fWidth, m_lineStyleBorder.m_enumPattern, m_lineStyleBorder.m_iPatternScale, m_lineStyleBorder.m_enumAntiAliasing, m_lineStyleBorder.m_color.ToArgb(), LineJointMitering.Miter, true, true);
            if (outline != null)
                rounded = engine.MakeLineDrawData(outline, false, 1f, LinePattern.Solid, 1, LineAntialias.Normal, System.Drawing.Color.White.ToArgb(), LineJointMitering.Miter, true, true);
            if (arrow)
            {
                engine.MakeLineAndArrowTips(new PointFloatRD[] { location, target }, m_lineStyleArrow.m_fWidth, m_lineStyleArrow.m_enumPattern, m_lineStyleArrow.m_iPatternScale, m_lineStyleArrow.m_enumAntiAliasing,
                    LineJointMitering.Default, m_lineStyleArrow.m_color.ToArgb(), (Arction.RenderingDefinitions.ArrowStyle)m_arrowStyleBegin, (Arction.RenderingDefinitions.ArrowStyle)m_arrowStyleEnd, m_fArrowEndAspectRatio,
                    ref arrowLine, ref arrowBegin, ref arrowEnd);
            }

            // The nibs of a selected annotation (012's MakeNibs made their places): corner nibs turned 45 degrees, side nibs,
            // the rotate flag, the anchor circle and the target cross.
            A.XI[] resizePlaces = part == 0 ? m_rdXIMainNibsResize : m_rdXISubNibsResize;
            DrawData[] resizeNibs = null;
            if (resizePlaces != null)
            {
                resizeNibs = new DrawData[resizePlaces.Length];
                for (int i = 0; i < resizePlaces.Length; i++)
                    resizeNibs[i] = NibDrawData(engine, resizePlaces[i], Shape.Rectangle, 7f, 7f, (float)m_dAngle + (i < 4 ? 45f : 0f));
            }
            DrawData rotateNib = NibDrawData(engine, part == 0 ? m_rdXIMainNibRotate : m_rdXISubNibRotate, Shape.Flag, 12f, 14f, (float)m_dAngle);
            DrawData anchorNib = NibDrawData(engine, part == 0 ? m_rdXIMainNibAnchorAdjust : m_rdXISubNibAnchorAdjust, Shape.Circle, 13f, 13f, (float)m_dAngle);
            DrawData targetNib = NibDrawData(engine, part == 0 ? m_rdXIMainNibTargetMove : m_rdXISubNibTargetMove, Shape.Cross, 11f, 11f, 0f);

            System.Drawing.RectangleF box = new System.Drawing.RectangleF(center.X - size.Width / 2f, center.Y - size.Height / 2f, size.Width, size.Height);
            if (part == 0)
            {
                Release(ref DC, ref RB, ref TB, ref VB, ref BC, ref XB, ref ZB, ref LC, ref HC, ref JC, FC);
                DC = shadow; RB = arrowLine; TB = arrowBegin; VB = arrowEnd; BC = body; XB = borderLine; ZB = rounded;
                LC = targetNib; HC = rotateNib; FC = resizeNibs; JC = anchorNib;
                VD = center; XD = size; KD = textPlace; MD = new PointFloat(alignX, alignY); EE = box;
            }
            else
            {
                Release(ref EC, ref SB, ref UB, ref WB, ref CC, ref YB, ref AC, ref MC, ref IC, ref KC, GC);
                EC = shadow; SB = arrowLine; UB = arrowBegin; WB = arrowEnd; CC = body; YB = borderLine; AC = rounded;
                MC = targetNib; IC = rotateNib; GC = resizeNibs; KC = anchorNib;
                WD = center; YD = size; LD = textPlace; ND = new PointFloat(alignX, alignY); FE = box;
            }
            // The fill and shadow are turned about the box's own centre (the middle of the rectangle drawn).
            ZD = new PointFloat(0.5f, 0.5f);
            if (chart.wtenx != null)
                ExportShapes(chart.wtenx, part, fill, border, location, target, arrow, center, size, textPlace, new PointFloat(alignX, alignY));
        }

        /// <summary>
        /// A segment's X range (025's segment or 011's range part) for the annotation's geometry (sized by axis value boundaries).
        /// </summary>
        internal void DGC(object segment, int iPart, bool bOption)
        {
            global::A.VH page = segment as global::A.VH;
            fxplx range = segment as fxplx;
            if (page != null)
                DGC(page.m_min, page.m_max, iPart);
            else if (range != null)
                DGC(range.jrdug, range.jrduh, iPart);
        }

        /// <summary>The export's shapes of the part (011's names, which its annotation drawing reads), through its drawer.</summary>
        private void ExportShapes(fxpqq painter, int part, PointFloatRD[] fill, PointFloatRD[] border, PointFloat location, PointFloat target, bool arrow, PointFloat center, SizeFloat size, PointFloat textPlace, PointFloat textAnchor)
        {
            AnnotationXY annotation = this as AnnotationXY;
            if (annotation == null)
                return;
            annotation.cjmdc = fill != null ? painter.qpnio(fill, ColorRD.White, false) : null;
            annotation.cjmdd = null;
            if (fill != null)
                annotation.cjmdd = painter.qpnio(Array.ConvertAll(fill, point => new PointFloatRD(point.X + m_shadow.m_offset.m_iX, point.Y + m_shadow.m_offset.m_iY)), ColorRD.White, false);
            annotation.cjmdb = border != null ? painter.qpnhv(border, false, m_lineStyleBorder, false) : null;
            annotation.cjmcy = annotation.cjmcz = annotation.cjmda = null;
            if (arrow)
                painter.qpnit(new PointFloatRD[] { location, target }, m_lineStyleArrow, m_arrowStyleBegin, m_arrowStyleEnd, out annotation.cjmcy, out annotation.cjmcz, out annotation.cjmda);
            RectangleRD borderBounds = part == 0 ? (RectangleRD)m_rectRenderBoundMain : (RectangleRD)m_rectRenderBoundSub;
            if (part == 0)
            {
                cjmeg = center; cjmei = new SizeFloatRD(size.Width, size.Height); cjmdv = textPlace; cjmdx = textAnchor; cjmeb = borderBounds;
            }
            else
            {
                cjmeh = center; cjmej = new SizeFloatRD(size.Width, size.Height); cjmdw = textPlace; cjmdy = textAnchor; cjmec = borderBounds;
            }
            cjmek = new PointFloat(0.5f, 0.5f);
            // The border of a translucent colour is filled through its shape with this fill (RenderAnnotationBorder).
            if (m_fillBorder == null)
                m_fillBorder = new Fill(null) { m_enumStyle = RectFillStyle.ColorOnly, m_enumGradientFillType = GradientFill.Solid };
            annotation.cjmfi = IF;
        }

        /// <summary>The screen points of one of 012's primitives (null when it has none).</summary>
        private static PointFloatRD[] Points(A.XI primitive)
        {
            if (primitive == null)
                return null;
            if (primitive.C != null)
                return primitive.C.Length == 0 ? null : Array.ConvertAll(primitive.C, point => new PointFloatRD(point.B, point.C));
            return primitive.B == null || primitive.B.Length == 0 ? null : Array.ConvertAll(primitive.B, point => new PointFloatRD(point.B, point.C));
        }

        /// <summary>One nib at its place (012's MakeNibs), in the nib style's colours: the colour, its tenth as the fill and its half as the outline.</summary>
        private DrawData NibDrawData(IRenderingEngine engine, A.XI place, Shape shape, float width, float height, float angle)
        {
            PointFloatRD[] points = Points(place);
            if (points == null)
                return null;
            System.Drawing.Color color = m_nibStyle.m_color;
            int half = System.Drawing.Color.FromArgb(m_nibStyle.m_iAlpha, color.R / 2, color.G / 2, color.B / 2).ToArgb();
            int dark = System.Drawing.Color.FromArgb(m_nibStyle.m_iAlpha, color.R / 10, color.G / 10, color.B / 10).ToArgb();
            float factor = (float)m_nibStyle.m_dSizeFactor;
            DrawData nib = null;
            engine.MakeShapeListDrawData(ref nib, new PointFloatRD[] { points[0] },
                new PointShapeData(shape, width * factor, height * factor, color.ToArgb(), dark, System.Drawing.Color.Transparent.ToArgb(), half, 1f, angle), false, false);
            return nib;
        }

        /// <summary>Frees the draw data of a part before it is made again.</summary>
        private static void Release(ref DrawData shadow, ref DrawData arrowLine, ref DrawData arrowBegin, ref DrawData arrowEnd, ref DrawData body, ref DrawData border, ref DrawData rounded,
            ref DrawData targetNib, ref DrawData rotateNib, ref DrawData anchorNib, DrawData[] resizeNibs)
        {
            DrawData.DisposeAndNull(ref shadow);
            DrawData.DisposeAndNull(ref arrowLine);
            DrawData.DisposeAndNull(ref arrowBegin);
            DrawData.DisposeAndNull(ref arrowEnd);
            DrawData.DisposeAndNull(ref body);
            DrawData.DisposeAndNull(ref border);
            DrawData.DisposeAndNull(ref rounded);
            DrawData.DisposeAndNull(ref targetNib);
            DrawData.DisposeAndNull(ref rotateNib);
            DrawData.DisposeAndNull(ref anchorNib);
            for (int i = 0; resizeNibs != null && i < resizeNibs.Length; i++)
                DrawData.DisposeAndNull(ref resizeNibs[i]);
        }

        /// <summary>
        /// Sets the mouse cursor for the part of the annotation under the mouse.
        /// </summary>
        internal void AttemptToSetAnnotationProperCursor()
        {
            SetProperCursor();
        }

        #endregion

        /// <summary>The polar axis the annotation is drawn by (011's drawing's name); none for an annotation of
        /// another view.</summary>
        internal virtual Axes.AxisPolar cjklt
        {
            get { return null; }
        }
    }
}
