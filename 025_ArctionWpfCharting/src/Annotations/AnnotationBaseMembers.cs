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

        /// <summary>Horizontal mouse movement of the current drag.</summary>
        internal float V
        {
            get { return m_itemDragOffsetX; }
        }

        /// <summary>Vertical mouse movement of the current drag.</summary>
        internal float AB
        {
            get { return m_itemDragOffsetY; }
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

        /// <summary>Part of the annotation being dragged (011's drawing code).</summary>
        internal enum ksckd
        {
            xayjl,
            xayjm,
            xayjn,
            xayjo
        }

        /// <summary>Part of the annotation under the mouse (011's drawing code).</summary>
        internal enum kscke
        {
            ghrbu,
            ghrbv,
            ghrbw,
            ghrbx
        }

        /// <summary>Shape drawn where the annotation is attached to a data point.</summary>
        internal enum NodeAttachmentState
        {
            None,
            Triangle,
            InvertedTriangle,
            Circle,
            Rectangle
        }

        /// <summary>Shape drawn at the arrow's end of an attached annotation.</summary>
        internal enum ArrowAttachmentState
        {
            None,
            Triangle,
            InvertedTriangle,
            Rectangle
        }

        [NonSerialized] internal NodeAttachmentState m_eStateNodeAttachment;
        [NonSerialized] internal ArrowAttachmentState m_eStateArrowAttachment;

        [NonSerialized] internal c VC;
        [NonSerialized] internal f ZC;
        [NonSerialized] internal int XC = -1;
        [NonSerialized] internal AnnotationState I = AnnotationState.normal;
        [NonSerialized] internal new bool L;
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

        // 011's drawing code's names.
        [NonSerialized] internal ksckd cjmdg;
        [NonSerialized] internal kscke cjmdk;
        [NonSerialized] internal int cjmdi = -1;
        [NonSerialized] internal int cjkkx;
        [NonSerialized] internal bool cjkla;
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
            DC = EC = RB = SB = TB = UB = VB = WB = BC = CC = XB = YB = ZB = AC = null;
            LC = MC = HC = IC = JC = KC = null;
            FC = GC = null;
            cjmci = cjmck = cjljd = cjmcm = cjljb = cjmcw = cjmcs = cjmcu = cjmco = cjmcg = null;
            cjmcq = null;
            UC[0] = UC[1] = true;
        }

        /// <summary>
        /// The draw data is rebuilt (both parts when bBoth is set).
        /// </summary>
        internal void NJC(bool bBoth)
        {
            GEC();
        }

        /// <summary>Marks the geometry of a part rebuilt for the frame.</summary>
        internal void DGC(double dMin, double dMax, int iPart)
        {
            if (iPart >= 0 && iPart < UC.Length)
                UC[iPart] = false;
            else
                UC[0] = UC[1] = false;
        }

        internal void DGC(object segment, int iPart, bool bOption)
        {
            DGC(0, 0, iPart);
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
