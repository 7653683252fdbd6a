/*
 * Builds draw items for event markers placed on polar axes and for polar annotations, and hands
 * them to m_rd. UZC sets LCB from the polar view's available width and height, and SZC reads LCB
 * as its starting radius and diameter, so SZC uses the value left by the latest UZC call. SZC
 * walks the axes in list order with a radius that shrinks by each axis's JU, pairing each axis
 * with the markers whose KB is that same axis object. UZC draws each visible annotation in a fixed
 * order: shadow, arrow, body, border, text, then handles when O is set. Around each stage it
 * toggles m_rd.DG and clears the stencil before UG calls, and it passes the collected text items
 * to m_rd.QJ once at the end.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.EventMarkers;

namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        #region Polar event markers

        /// <summary>
        /// Every marker list entry is scanned once per axis, so the cost grows as axes times
        /// markers. A marker whose KB is not one of the listed axes contributes nothing, and QJ is
        /// skipped entirely when no item was collected.
        /// </summary>
        private void SZC()
        {
            List<A.HH> markerItems = new List<A.HH>();
            int availWidth = m_viewPolar.GetAvailWidth();
            int availHeight = m_viewPolar.GetAvailHeight();
            PointFloat center = ViewPolar.GetCenterPoint(availWidth, availHeight);
            // The same LCB value seeds a truncated int diameter and a double starting radius; for
            // example, LCB = 300.7 gives diameter 300 and radius 300.7.
            int diameter = (int)LCB;
            PointFloat offset = new PointFloat(0.5f, 0.5f);
            double radius = LCB;
            for (int axisIndex = 0; axisIndex < m_viewPolar.m_listAxesPolar.Count; axisIndex++)
            {
                AxisPolar axis = m_viewPolar.m_listAxesPolar[axisIndex];
                List<A.HH> items;
                foreach (PolarEventMarker marker in m_viewPolar.m_listPolarAxesEventMarkers)
                {
                    // Markers missing either A or B are reattached to m_viewPolar before they are
                    // matched or positioned.
                    if (marker.A == null || ReferenceEquals(marker.B, null))
                    {
                        marker.SetSubNodeOwners(m_viewPolar);
                    }
                    // Matching is by reference, not equality, so only the exact axis instance in
                    // m_listAxesPolar selects the marker.
                    if (ReferenceEquals(marker.KB, axis))
                    {
                        // THC receives the current radius for every matching marker, including
                        // hidden ones, because this call happens before the visibility check.
                        marker.KB.THC(radius);
                        if (marker.m_bVisible)
                        {
                            // Each visible marker gets a fresh list from TZC, whose contents are
                            // then appended to the combined list.
                            items = new List<A.HH>();
                            TZC(marker, items, offset, center, diameter);
                            markerItems.AddRange(items);
                        }
                    }
                }
                // The radius shrinks after each axis. With LCB = 300 and axes whose JU values are
                // 40 and 60, axis 0 uses 300 and axis 1 uses 260.
                radius -= axis.JU;
            }
            if (markerItems.Count > 0)
            {
                m_rd.QJ(markerItems);
            }
        }

        /// <summary>
        /// Does nothing when the marker has no KB. Otherwise it turns the marker's two coordinates
        /// into a point via the axis's YFC, shifts that point by the marker's pixel offset, and
        /// passes it to NPC.
        /// </summary>
        private void TZC(PolarEventMarker marker, List<A.HH> items, PointFloat offset, PointFloat center, int diameter)
        {
            AxisPolar axis = marker.KB;
            if (!ReferenceEquals(axis, null))
            {
                PointFloat position;
                // HB picks the source of the two YFC inputs: the X and Y of GB, or IEB together
                // with m_dAmplitude.
                if (marker.HB)
                {
                    position = axis.YFC(marker.GB.X, marker.GB.Y);
                }
                else
                {
                    position = axis.YFC(marker.IEB, marker.m_dAmplitude);
                }
                // Example: YFC returns (120.5, 80.2) and m_offset is (3, -2), so NPC receives
                // (123.5, 78.2).
                NPC(position.X + marker.m_offset.m_iX, position.Y + marker.m_offset.m_iY, marker, 0, ref items, false, true);
                // DM and EM are read after the NPC call and truncated toward zero, e.g. a symbol
                // rectangle at X = 41.9 gives DM = 41.
                marker.DM = (int)marker.m_rectSymbolPage0.X;
                marker.EM = (int)marker.m_rectSymbolPage0.Y;
            }
        }

        #endregion

        #region DrawAnnotations

        /// <summary>
        /// Annotations are skipped unless visible with a non-null KB. Text items from layer-grouped
        /// annotations are gathered across all annotations and submitted together after the loop.
        /// </summary>
        private void UZC()
        {
            int availWidth = m_viewPolar.GetAvailWidth();
            int availHeight = m_viewPolar.GetAvailHeight();
            // LCB is refreshed here on every call, and SZC later reads this value.
            LCB = Arction.WPF.LightningChartUltimate.Views.ViewPolar.ViewPolar.GetDiameter(availWidth, availHeight);
            List<A.HH> textItems = new List<A.HH>();
            foreach (Arction.WPF.LightningChartUltimate.Annotations.AnnotationPolar annotation in m_viewPolar.m_listAnnotations)
            {
                // Same reattachment as for markers, done before visibility is checked.
                if (annotation.A == null || ReferenceEquals(annotation.B, null))
                {
                    annotation.SetSubNodeOwners(m_viewPolar);
                }
                if (annotation.m_bVisible && !ReferenceEquals(annotation.KB, null))
                {
                    // When BO[0] is set, EPB(-1, -1, 0) runs before the image fields below are
                    // read, so those reads see any values EPB leaves.
                    if (annotation.BO[0])
                    {
                        annotation.EPB(-1, -1, 0);
                    }
                    m_rd.SG(System.Drawing.RectangleF.Empty);
                    bool antialiasBorder = false;
                    A.XI shadowImage = null;
                    A.XI arrowImage = null;
                    A.XI arrowStartImage = null;
                    A.XI arrowEndImage = null;
                    A.XI bodyImage = null;
                    A.XI borderImage = null;
                    A.XI roundedImage = null;
                    A.XI targetHandle = null;
                    A.XI moveHandle = null;
                    A.XI[] sizeHandles = null;
                    A.XI rotateHandle = null;
                    PointFloat position = annotation.CP;
                    SizeFloat size = annotation.EP;
                    PointFloat textPosition = annotation.RO;
                    PointFloat textOffset = annotation.TO;
                    shadowImage = annotation.KN;
                    arrowImage = annotation.YM;
                    arrowStartImage = annotation.AN;
                    arrowEndImage = annotation.CN;
                    bodyImage = annotation.IN;
                    borderImage = annotation.EN;
                    roundedImage = annotation.GN;
                    targetHandle = annotation.SN;
                    moveHandle = annotation.ON;
                    sizeHandles = annotation.MN;
                    rotateHandle = annotation.QN;
                    // The shadow needs both a visible shadow setting and an image. Its rectangle
                    // is centred on the annotation and moved by the shadow offset: position (100,
                    // 50), size 40×20 and offset (4, 4) give the rectangle (84, 44, 40, 20).
                    if (annotation.m_shadow.m_bVisible && shadowImage != null)
                    {
                        m_rd.DG(true);
                        m_rd.TD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, DBB, 1, 0);
                        m_rd.UG(shadowImage);
                        System.Drawing.RectangleF shadowRect = new System.Drawing.RectangleF(position.X - size.Width / 2f + annotation.m_shadow.m_offset.m_iX
                            , position.Y - size.Height / 2f + annotation.m_shadow.m_offset.m_iY
                            , size.Width, size.Height);
                        // A solid fill in the shadow colour is passed to OMC with no border and
                        // transparent colours, so only the filled shape is drawn.
                        Fill shadowFill = new Fill(null);
                        shadowFill.m_color = annotation.m_shadow.m_color;
                        shadowFill.m_enumGradientFillType = GradientFill.Solid;
                        OMC(shadowRect, annotation.GP, shadowFill, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
                        m_rd.WG();
                        m_rd.DG(false);
                    }
                    // DG is switched on only when the arrow's antialiasing is not None, and it is
                    // switched back off after the arrow images. When a body image exists, the
                    // arrow pass is wrapped in a stencil clear with UG(KW) and VG(bodyImage),
                    // closed by the WG further down.
                    if (arrowImage != null)
                    {
                        bool antialiasArrow = annotation.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None;
                        if (antialiasArrow)
                        {
                            m_rd.DG(true);
                        }
                        if (bodyImage != null)
                        {
                            m_rd.TD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, DBB, 1, 0);
                            // KW is created lazily through WYC(SZ, RZ) the first time it is needed
                            // and reused on later calls.
                            if (KW == null)
                            {
                                WYC(SZ, RZ);
                            }
                            m_rd.UG(KW);
                            m_rd.VG(bodyImage);
                        }
                        m_rd.WI(arrowImage);
                        antialiasBorder = true;
                        if (arrowStartImage != null)
                        {
                            m_rd.WI(arrowStartImage);
                        }
                        if (arrowEndImage != null)
                        {
                            m_rd.WI(arrowEndImage);
                        }
                        if (bodyImage != null)
                        {
                            m_rd.WG();
                        }
                        if (antialiasArrow)
                        {
                            m_rd.DG(false);
                        }
                    }
                    // In this stage DG(true) applies only when the border is hidden or its
                    // antialiasing is not Normal. It covers just the stencil clear and the UG
                    // calls and is reset before the fill is drawn.
                    if (bodyImage != null)
                    {
                        antialiasBorder = annotation.m_bBorderVisible && annotation.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal;
                        if (!antialiasBorder)
                        {
                            m_rd.DG(true);
                        }
                        m_rd.TD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, DBB, 1, 0);
                        m_rd.UG(bodyImage);
                        if (roundedImage != null)
                        {
                            // The rounded image is applied only for the three rounded styles and
                            // is ignored for any other style, even when present.
                            if (annotation.m_style == (AnnotationStyle.RoundedCallout) || annotation.m_style == (AnnotationStyle.RoundedRectangle) || annotation.m_style == (AnnotationStyle.RoundedRectangleArrow))
                            {
                                m_rd.UG(roundedImage);
                            }
                        }
                        if (!antialiasBorder)
                        {
                            m_rd.DG(false);
                        }
                        // The body rectangle is centred on the position: (100, 50) with size 40×20
                        // gives (80, 40, 40, 20).
                        System.Drawing.RectangleF bodyRect = new System.Drawing.RectangleF(position.X - size.Width / 2f, position.Y - size.Height / 2f, size.Width, size.Height);
                        OMC(bodyRect, annotation.GP, annotation.m_fill, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
                        // The highlight overlay refills the same rectangle at alpha 100 of 255. It
                        // is drawn only when K is not IB.I, O is false and the highlight mode is
                        // Blink or Simple.
                        if (annotation.K != Arction.WPF.LightningChartUltimate.Annotations.AnnotationBase.IB.I && !annotation.O)
                        {
                            if (annotation.m_mouseHighlight == (MouseOverHighlight.Blink) || annotation.m_mouseHighlight == (MouseOverHighlight.Simple))
                            {
                                System.Drawing.Color highlightColor = DefaultColors.I;
                                // Blink uses BZ and increments QZ, as each blinking handle below
                                // also does; Simple uses DefaultColors.I.
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    highlightColor = BZ;
                                    QZ++;
                                }
                                else if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    highlightColor = DefaultColors.I;
                                }
                                Fill highlightFill = new Fill(null);
                                highlightFill.m_color = System.Drawing.Color.FromArgb(100, highlightColor);
                                highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                                highlightFill.m_enumGradientFillType = GradientFill.Solid;
                                OMC(bodyRect, annotation.GP, highlightFill, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, true);
                            }
                        }
                        // Closes the UG(bodyImage) opened at the start of the body stage.
                        m_rd.WG();
                    }
                    if (borderImage != null)
                    {
                        // The border gets the same conditional DG wrapping as the arrow, keyed on
                        // the border line's antialiasing.
                        bool antialiasLine = annotation.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None;
                        if (antialiasLine)
                        {
                            m_rd.DG(true);
                        }
                        FYC(0, annotation, borderImage);
                        if (antialiasLine)
                        {
                            m_rd.DG(false);
                        }
                    }
                    if (annotation.m_textStyle.m_bVisible)
                    {
                        // NP is cleared before XOC so it holds only the items from this pass. They
                        // are added to the shared list only when layer grouping is on.
                        annotation.NP.Clear();
                        XOC(annotation, textPosition, textOffset);
                        if (annotation.m_bLayerGrouping)
                        {
                            textItems.AddRange(annotation.NP);
                        }
                    }
                    if (annotation.O)
                    {
                        // All handles are drawn with DG on. Each handle is replaced by A.LF.V's
                        // result (with DefaultColors.I for Simple or BZ for Blink) when its hover
                        // condition holds; otherwise the plain handle image is used.
                        m_rd.DG(true);
                        if (targetHandle != null)
                        {
                            A.XI highlighted = null;
                            // The target handle's condition is CO equal to PB.H or GO equal to
                            // QB.H.
                            if (annotation.CO == (Arction.WPF.LightningChartUltimate.Annotations.AnnotationBase.PB.H) || annotation.GO == (Arction.WPF.LightningChartUltimate.Annotations.AnnotationBase.QB.H))
                            {
                                if (annotation.m_mouseHighlight == (MouseOverHighlight.Simple))
                                {
                                    highlighted = A.LF.V(targetHandle, DefaultColors.I, 50d);
                                }
                                else if (annotation.m_mouseHighlight == (MouseOverHighlight.Blink))
                                {
                                    highlighted = A.LF.V(targetHandle, BZ, 50d);
                                    QZ++;
                                }
                            }
                            if (highlighted != null)
                            {
                                m_rd.WI(highlighted);
                            }
                            else
                            {
                                m_rd.WI(targetHandle);
                            }
                        }
                        if (moveHandle != null)
                        {
                            A.XI highlighted = null;
                            // The move handle uses the same scheme, keyed on PB.G and QB.G.
                            if (annotation.CO == (Arction.WPF.LightningChartUltimate.Annotations.AnnotationBase.PB.G) || annotation.GO == (Arction.WPF.LightningChartUltimate.Annotations.AnnotationBase.QB.G))
                            {
                                if (annotation.m_mouseHighlight == (MouseOverHighlight.Simple))
                                {
                                    highlighted = A.LF.V(moveHandle, DefaultColors.I, 50d);
                                }
                                else if (annotation.m_mouseHighlight == (MouseOverHighlight.Blink))
                                {
                                    highlighted = A.LF.V(moveHandle, BZ, 50d);
                                    QZ++;
                                }
                            }
                            if (highlighted != null)
                            {
                                m_rd.WI(highlighted);
                            }
                            else
                            {
                                m_rd.WI(moveHandle);
                            }
                        }
                        if (sizeHandles != null)
                        {
                            // handleIndex tracks the array position. Every size handle is
                            // highlighted when CO equals PB.F; otherwise only the one whose index
                            // equals EO is, e.g. EO = 2 affects just the third handle.
                            int handleIndex = 0;
                            foreach (A.XI handle in sizeHandles)
                            {
                                A.XI highlighted = null;
                                if (annotation.CO == (Arction.WPF.LightningChartUltimate.Annotations.AnnotationBase.PB.F) || annotation.EO == handleIndex)
                                {
                                    if (annotation.m_mouseHighlight == (MouseOverHighlight.Simple))
                                    {
                                        highlighted = A.LF.V(handle, DefaultColors.I, 50d);
                                    }
                                    else if (annotation.m_mouseHighlight == (MouseOverHighlight.Blink))
                                    {
                                        highlighted = A.LF.V(handle, BZ, 50d);
                                        QZ++;
                                    }
                                }
                                if (highlighted != null)
                                {
                                    m_rd.WI(highlighted);
                                }
                                else
                                {
                                    m_rd.WI(handle);
                                }
                                handleIndex++;
                            }
                        }
                        if (rotateHandle != null)
                        {
                            A.XI highlighted = null;
                            // The rotate handle is keyed on PB.C and QB.C.
                            if (annotation.CO == (Arction.WPF.LightningChartUltimate.Annotations.AnnotationBase.PB.C) || annotation.GO == (Arction.WPF.LightningChartUltimate.Annotations.AnnotationBase.QB.C))
                            {
                                if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    highlighted = A.LF.V(rotateHandle, DefaultColors.I, 50d);
                                }
                                else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    highlighted = A.LF.V(rotateHandle, BZ, 50d);
                                    QZ++;
                                }
                            }
                            if (highlighted != null)
                            {
                                m_rd.WI(highlighted);
                            }
                            else
                            {
                                m_rd.WI(rotateHandle);
                            }
                        }
                        m_rd.DG(false);
                    }
                }
            }
            // Unlike the marker routine, QJ is called here even when no text items were collected.
            m_rd.QJ(textItems);
        }

        #endregion
    }
}
