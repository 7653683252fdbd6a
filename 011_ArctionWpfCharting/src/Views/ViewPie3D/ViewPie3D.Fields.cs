// Written from its callers (025's ViewPie3D mouse handling and legend layout, 012's PieSlice and Annotation3DPie, the
// view base's mouse pointer choice): the pie view's mouse state, its value sum and its helpers under the names those
// files use.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Views.View3D;
using SharpDX;
using Light3D = Arction.Wpf.Charting.Views.View3D.Light3D;

namespace Arction.Wpf.Charting.Views.ViewPie3D
{
    public partial class ViewPie3D
    {
        /// <summary>The item that keeps the mouse while it is pressed, dragged or otherwise active.</summary>
        [NonSerialized]
        internal MouseItemReference m_highlightObject_priorityOutOfBorder = new MouseItemReference();

        /// <summary>The mouse ray of the latest mouse event (world coordinates).</summary>
        [NonSerialized]
        internal Ray m_localMousePosition;

        /// <summary>An item is being selected with the mouse (the priority item then does not get the events first).</summary>
        [NonSerialized]
        internal bool m_isSelecting;

        /// <summary>The mouse action started by the latest press (Rotate or Pan), None after release.</summary>
        internal MouseButtonAction3D m_mouseButtonAction
        {
            get { return m_lastMouseButtonActionState; }
        }

        /// <summary>The camera is being rotated with the mouse.</summary>
        internal bool m_bCurrentlyRotatingTheView
        {
            get { return m_lastMouseButtonActionState == MouseButtonAction3D.Rotate; }
        }

        /// <summary>Sum of the absolute slice values (NaN values left out), as NormalizePieValues computes it.</summary>
        internal double m_dValueSum
        {
            get { return totalValue; }
        }

        /// <summary>The sum of the slice values (MAC) and the slice count (LAC) the chart's pie drawing reads.</summary>
        internal double MAC
        {
            get { return totalValue; }
        }

        internal int LAC
        {
            get { return m_listPieItems != null ? m_listPieItems.Count : 0; }
        }

        /// <summary>The slice count changed since the previous check (the slices' draw data is then rebuilt by PYC).</summary>
        internal bool XGE()
        {
            return IsCountOfItemsChanged();
        }

        internal void PYC()
        {
            OnViewDataChanged();
        }

        /// <summary>Sums the slice values again before the slices are drawn.</summary>
        internal void WGE()
        {
            NormalizePieValues();
        }

        /// <summary>Sums the slice values again and attaches new slices.</summary>
        internal void UpdateSum()
        {
            NormalizePieValues();
        }

        /// <summary>The mouse ray through the control location (pixels).</summary>
        internal Ray GetLocalMousePosition(Vector2 location)
        {
            return GetRayFromScreenPosition(location);
        }

        /// <summary>Starts a camera rotation from the pointer location (pixels; the camera keeps it in its rotation
        /// units, RotationPointerCoord).</summary>
        internal void BeginCameraRotation(Double2 pointerLocation)
        {
            m_lastMouseButtonActionState = MouseButtonAction3D.Rotate;
            if (m_camera != null)
                m_camera.saveInitialPointerCoord(RotationPointerCoord(pointerLocation.X, pointerLocation.Y));
        }

        /// <summary>The pie has no axes, so there are no custom ticks to rebuild.</summary>
        internal void InvalidateCustomAxisTicks()
        {
            // The pie view has no axes, so no custom ticks are made again after a size change.
        }

        /// <summary>The slice under the mouse, hit-tested with the ray (null when none).</summary>
        internal object GetObjectUnderMouse(int x, int y, System.Windows.Input.MouseButton button, bool toolTip, Ray ray)
        {
            return GetMouseHit(x, y, button, toolTip, ray);
        }

        /// <summary>
        /// Replaces the lights with the predefined set of the scheme: DirectionalFromCamera lights the pie from the
        /// camera (and from above).
        /// </summary>
        internal void SetPredefinedLightingScheme(LightingScheme scheme)
        {
            ExtensionsClass.DisposeItems(m_listLights);
            m_listLights = new List<Light3D>(View3DBase.CreateDefaultLights());
            foreach (Light3D light in m_listLights)
                light.TDC(this);
        }
        /// <summary>
        /// The chart frees the views' draw data (its vwhvf(false) for the other views, when the XY view's segments change
        /// the margins): the slices' and annotations' draw data is made again on the next frame.
        /// </summary>
        internal void vwhuv()
        {
            OnViewDataChanged();
        }

        /// <summary>The chart releases the pie view's resources: its slices' and annotations' draw data (built again on
        /// the next frame).</summary>
        internal void vwhuz()
        {
            foreach (PieSlice slice in m_listPieItems ?? new System.Collections.Generic.List<PieSlice>())
            {
                if (slice.EAC != null && slice.EAC.A != null)
                {
                    slice.EAC.A.DisposeDrawData();
                    slice.EAC.A = null;
                }
            }
            FreeAll();
        }

        /// <summary>
        /// The legend box layout of the frame (the chart's pie legend drawing reads it): the slices' entries measured
        /// by InitializeLegendBox, as place (A, C) and size (F, H) of the box, its spacing (I), rows (J) and columns
        /// (L), an entry's height (K), a column's width (M), a text line's height (O) and the icon's size (NB, OB).
        /// </summary>
        internal global::A.QH VFE(float dpiScaling, LightningChart.BD measureText)
        {
            global::A.QH result = new global::A.QH();
            LegendBoxLayoutData layout;
            using (LightningChart.LegendRenderContext renderContext = new LightningChart.LegendRenderContext())
            {
                layout = InitializeLegendBox(0f, renderContext);
            }
            if (layout == null)
                return result;
            result.A = layout.BoxX;
            result.C = layout.BoxY;
            result.F = layout.BoxWidth;
            result.H = layout.BoxHeight;
            result.I = layout.Spacing;
            result.J = layout.RowCount;
            result.L = layout.ColumnCount;
            result.K = layout.RowHeight;
            result.M = layout.ColumnWidth;
            result.O = Math.Max(0, layout.RowHeight - layout.Spacing);
            result.NB = result.O;
            result.OB = result.O;
            return result;
        }

        // The frame's steps on the pie view: after the slices (YYD) and the clean-up after the legend (WYD).
        internal void YYD()
        {
            // The slices' titles are drawn with the slices and the annotations follow in the chart's UAD, so the pie view keeps nothing here.
        }

        /// <summary>Clean-up after the frame, as the round views' JHC: the annotations' bitmap textures are released.</summary>
        internal void WYD()
        {
            foreach (Annotations.Annotation3DPie annotation in m_listAnnotations ?? new List<Annotations.Annotation3DPie>())
            {
                if (annotation != null && annotation.m_fill != null && annotation.m_fill.m_bitmapFill != null)
                    annotation.m_fill.m_bitmapFill.MRC();
            }
        }
    }
}
