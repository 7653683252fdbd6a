using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Titles;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

using SharpDXMathVector3 = SharpDX.Vector3;
using SharpDXMathPlane = SharpDX.Plane;
using SharpDXMathRay = SharpDX.Ray;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// 3D view class.
    /// </summary>
    public partial class View3D : View3DBase
    {

        /// <summary>A zoom drag's move (View3DBase.MouseMoved) makes the zoom box to the pointer and asks for a frame
        /// (the view's change report, as a camera turn or pan reports its change), which draws it.</summary>
        internal override void DoMouseWheelZoomPerspective(int mouseX, int mouseY)
        {
            UpdateZoomBox(mouseX, mouseY);
            OnPropertyChanged(this, this, 0u, "");
        }

        /// <summary>
        /// The zoom box from the press (m_pnMouseDownCoord, its plane hit NAB) to the pointer: its corners
        /// (m_pos3DMouseDown, m_pos3DCurrent) and style (m_zoomBoxStyle), which the release (MouseUp) zooms to.
        /// </summary>
        internal void UpdateZoomBox(int xPos, int yPos)
        {
            // Cleared first so any early return below leaves no zoom box drawn for this mouse
            // position.
            m_zoomBoxStyle = ZoomBoxStyle.None;

            //Zoom box style ZOOM OUT or NO ZOOM but is no valid mode; Return;
            if (xPos < m_pnMouseDownCoord.X && m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction3D.None)
                return;

            float fInnerBoxHalfX = m_dimensions.m_fX / 2;
            float fInnerBoxHalfY = m_dimensions.m_fY / 2;
            float fInnerBoxHalfZ = m_dimensions.m_fZ / 2;

            Plane3D drawPlane3DZoomBox = Plane3D.XY;

            // The box appears only after the drag exceeds the threshold on both screen axes. With
            // a threshold of (10, 10), a drag of 50 by 4 pixels still draws nothing.
            if (m_zoomPanOptions != null && m_zoomPanOptions.m_rectangleZoomingThreshold != null)
            {
                int x = Math.Abs(m_pnMouseDownCoord.X - xPos);
                int y = Math.Abs(m_pnMouseDownCoord.Y - yPos);
                int xThreshold = m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX;
                int yThreshold = m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY;

                if (x < xThreshold || y < yThreshold)
                    return;
            }

            //XY
            if (m_currentMouseButtonAction == MouseButtonAction3D.ZoomXY)
            {
                SharpDXMathVector3 vec1;

                if (!ZoomXYMouseToPlanePos(ref m_rayMouseWorldSpace, out vec1))
                    return;

                // Z min and max are the half depths with opposite signs, so the XY box spans the
                // whole depth of the graph. The Y, Z and YZ modes below do the same for their free
                // axes.
                m_pos3DMouseDown.Z = -fInnerBoxHalfZ;
                m_pos3DCurrent.Z = fInnerBoxHalfZ;

                // Clamps the hit point into the box from -half to +half of each dimension on the
                // plane axes, so the rectangle cannot extend outside the graph.
                if (m_zoomPanOptions.m_bLimitZoomInsideGraph)
                {
                    if (vec1.X < -fInnerBoxHalfX) vec1.X = -fInnerBoxHalfX;
                    if (vec1.X > fInnerBoxHalfX) vec1.X = fInnerBoxHalfX;
                    if (vec1.Y < -fInnerBoxHalfY) vec1.Y = -fInnerBoxHalfY;
                    if (vec1.Y > fInnerBoxHalfY) vec1.Y = fInnerBoxHalfY;
                }

                // The corners are named by where they are filled, not by size: on the X axis,
                // m_pos3DMouseDown takes the smaller value and m_pos3DCurrent the larger.
                if (NAB.X < vec1.X)
                {
                    m_pos3DMouseDown.X = NAB.X;
                    m_pos3DMouseDown.Y = NAB.Y;
                    m_pos3DCurrent.X = vec1.X;
                    m_pos3DCurrent.Y = vec1.Y;
                }
                else
                {
                    m_pos3DMouseDown.X = vec1.X;
                    m_pos3DMouseDown.Y = vec1.Y;
                    m_pos3DCurrent.X = NAB.X;
                    m_pos3DCurrent.Y = NAB.Y;
                }
            }
            //XZ
            else if (m_currentMouseButtonAction == MouseButtonAction3D.ZoomXZ)
            {
                drawPlane3DZoomBox = Plane3D.XZ;

                SharpDXMathVector3 position;

                if (!ZoomXZMouseToPlanePos(ref m_rayMouseWorldSpace, out position))
                    return;

                if (m_zoomPanOptions.m_bLimitZoomInsideGraph)
                {
                    if (position.X < -fInnerBoxHalfX) position.X = -fInnerBoxHalfX;
                    if (position.X > fInnerBoxHalfX) position.X = fInnerBoxHalfX;
                    if (position.Z < -fInnerBoxHalfZ) position.Z = -fInnerBoxHalfZ;
                    if (position.Z > fInnerBoxHalfZ) position.Z = fInnerBoxHalfZ;
                }

                // Y is fixed to the full height, so XZ zoom affects only the X and Z ranges.
                m_pos3DMouseDown.Y = fInnerBoxHalfY;
                m_pos3DCurrent.Y = -fInnerBoxHalfY;

                if (NAB.X < position.X)
                {
                    m_pos3DMouseDown.X = NAB.X;
                    m_pos3DMouseDown.Z = NAB.Z;
                    m_pos3DCurrent.X = position.X;
                    m_pos3DCurrent.Z = position.Z;
                }
                else
                {
                    m_pos3DMouseDown.X = position.X;
                    m_pos3DMouseDown.Z = position.Z;
                    m_pos3DCurrent.X = NAB.X;
                    m_pos3DCurrent.Z = NAB.Z;
                }
            }
            //YZ
            else if (m_currentMouseButtonAction == MouseButtonAction3D.ZoomYZ)
            {
                drawPlane3DZoomBox = Plane3D.YZ;

                SharpDXMathVector3 position;

                if (!ZoomYZMouseToPlanePos(ref m_rayMouseWorldSpace, out position))
                    return;

                if (m_zoomPanOptions.m_bLimitZoomInsideGraph)
                {
                    if (position.Y < -fInnerBoxHalfY) position.Y = -fInnerBoxHalfY;
                    if (position.Y > fInnerBoxHalfY) position.Y = fInnerBoxHalfY;
                    if (position.Z < -fInnerBoxHalfZ) position.Z = -fInnerBoxHalfZ;
                    if (position.Z > fInnerBoxHalfZ) position.Z = fInnerBoxHalfZ;
                }

                // X is fixed to the full width, so YZ zoom affects only the Y and Z ranges.
                m_pos3DMouseDown.X = -fInnerBoxHalfX;
                m_pos3DCurrent.X = fInnerBoxHalfX;

                // The YZ mode orders the other way: the larger Y goes to m_pos3DMouseDown, and Z follows the
                // point that Y came from.
                if (NAB.Y < position.Y)
                {
                    m_pos3DMouseDown.Y = position.Y;
                    m_pos3DMouseDown.Z = position.Z;
                    m_pos3DCurrent.Y = NAB.Y;
                    m_pos3DCurrent.Z = NAB.Z;
                }
                else
                {
                    m_pos3DMouseDown.Y = NAB.Y;
                    m_pos3DMouseDown.Z = NAB.Z;
                    m_pos3DCurrent.Y = position.Y;
                    m_pos3DCurrent.Z = position.Z;
                }
            }
            //X
            else if (m_currentMouseButtonAction == MouseButtonAction3D.ZoomX)
            {
                SharpDXMathVector3 positionX;

                // A single-axis zoom has no plane of its own. It reuses the plane the press hit
                // (OAB, IsMouseOverZoomZone), and returns if that was a
                // different plane or the ray misses it.
                if (OAB == MouseButtonAction3D.ZoomXZ && ZoomXZMouseToPlanePos(ref m_rayMouseWorldSpace, out positionX))
                {
                    drawPlane3DZoomBox = Plane3D.XZ;
                }
                else if (OAB == MouseButtonAction3D.ZoomXY && ZoomXYMouseToPlanePos(ref m_rayMouseWorldSpace, out positionX))
                {
                    drawPlane3DZoomBox = Plane3D.XY;
                }
                else
                {
                    return;
                }

                // Only the zoomed axis is clamped; the other coordinates of the hit point are not
                // used.
                if (m_zoomPanOptions.m_bLimitZoomInsideGraph)
                {
                    if (positionX.X < -fInnerBoxHalfX) positionX.X = -fInnerBoxHalfX;
                    if (positionX.X > fInnerBoxHalfX) positionX.X = fInnerBoxHalfX;
                }

                if (NAB.X < positionX.X)
                {
                    m_pos3DMouseDown.X = NAB.X;
                    m_pos3DCurrent.X = positionX.X;
                }
                else
                {
                    m_pos3DMouseDown.X = positionX.X;
                    m_pos3DCurrent.X = NAB.X;
                }

                // The two unzoomed axes always cover the full graph extent.
                m_pos3DMouseDown.Y = fInnerBoxHalfY;
                m_pos3DMouseDown.Z = -fInnerBoxHalfZ;
                m_pos3DCurrent.Y = -fInnerBoxHalfY;
                m_pos3DCurrent.Z = fInnerBoxHalfZ;
            }
            //Y
            else if (m_currentMouseButtonAction == MouseButtonAction3D.ZoomY)
            {
                SharpDXMathVector3 positionY;

                // Y zoom picks its plane from the press's plane, either XY or YZ; any other
                // plane ends the update without a box.
                if (OAB == MouseButtonAction3D.ZoomXY && ZoomXYMouseToPlanePos(ref m_rayMouseWorldSpace, out positionY))
                {
                    drawPlane3DZoomBox = Plane3D.XY;
                }
                else if (OAB == MouseButtonAction3D.ZoomYZ && ZoomYZMouseToPlanePos(ref m_rayMouseWorldSpace, out positionY))
                {
                    drawPlane3DZoomBox = Plane3D.YZ;
                }
                else
                {
                    return;
                }

                if (m_zoomPanOptions.m_bLimitZoomInsideGraph)
                {
                    if (positionY.Y < -fInnerBoxHalfY) positionY.Y = -fInnerBoxHalfY;
                    if (positionY.Y > fInnerBoxHalfY) positionY.Y = fInnerBoxHalfY;
                }


                if (NAB.Y < positionY.Y)
                {
                    m_pos3DMouseDown.Y = NAB.Y;
                    m_pos3DCurrent.Y = positionY.Y;
                }
                else
                {
                    m_pos3DMouseDown.Y = positionY.Y;
                    m_pos3DCurrent.Y = NAB.Y;
                }

                m_pos3DMouseDown.X = -fInnerBoxHalfX;
                m_pos3DMouseDown.Z = -fInnerBoxHalfZ;
                m_pos3DCurrent.X = fInnerBoxHalfX;
                m_pos3DCurrent.Z = fInnerBoxHalfZ;
            }
            //Z
            else if (m_currentMouseButtonAction == MouseButtonAction3D.ZoomZ)
            {
                SharpDXMathVector3 positionZ;

                // Z zoom picks its plane from the press's plane, either XZ or YZ.
                if (OAB == MouseButtonAction3D.ZoomXZ && ZoomXZMouseToPlanePos(ref m_rayMouseWorldSpace, out positionZ))
                {
                    drawPlane3DZoomBox = Plane3D.XZ;
                }
                else if (OAB == MouseButtonAction3D.ZoomYZ && ZoomYZMouseToPlanePos(ref m_rayMouseWorldSpace, out positionZ))
                {
                    drawPlane3DZoomBox = Plane3D.YZ;
                }
                else
                {
                    return;
                }

                if (m_zoomPanOptions.m_bLimitZoomInsideGraph)
                {
                    if (positionZ.Z < -fInnerBoxHalfZ) positionZ.Z = -fInnerBoxHalfZ;
                    if (positionZ.Z > fInnerBoxHalfZ) positionZ.Z = fInnerBoxHalfZ;
                }

                if (NAB.Z < positionZ.Z)
                {
                    m_pos3DMouseDown.Z = NAB.Z;
                    m_pos3DCurrent.Z = positionZ.Z;
                }
                else
                {
                    m_pos3DMouseDown.Z = positionZ.Z;
                    m_pos3DCurrent.Z = NAB.Z;
                }


                m_pos3DMouseDown.X = -fInnerBoxHalfX;
                m_pos3DMouseDown.Y = -fInnerBoxHalfY;
                m_pos3DCurrent.X = fInnerBoxHalfX;
                m_pos3DCurrent.Y = fInnerBoxHalfY;
            }


            // The style is chosen only after the rectangle is built. A leftward drag with ZoomOut
            // draws a cross around the area; every other case draws the zoom-in zone.
            if (xPos < m_pnMouseDownCoord.X && m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomAction3D.ZoomOut)
            {
                m_zoomBoxStyle = ZoomBoxStyle.ZoomDone;
            }
            else
            {
                m_zoomBoxStyle = ZoomBoxStyle.ZoomXY;
            }

            //ZoomInZone
            if (m_zoomBoxStyle == ZoomBoxStyle.ZoomXY)
            {
                // The geometry is rebuilt on every mouse move into the reused draw data buffers,
                // using the zoom-in edge line style.
                ChartArea3D.m_rd.Create3DBoxTube(ref m_drawDataZoomBox, ref m_drawDataZoomBoxDistortion, m_zoomBoxStyle,
                                                m_zoomPanOptions.m_bDrawFrontCrossWhenZoomingOut,
                                            m_pos3DCurrent, m_pos3DMouseDown, m_zoomPanOptions.m_colorZoomBox.ToArgb(),
                                            m_zoomPanOptions.m_lineStyleEdgeZoomIn.m_enumPattern,
                                            m_zoomPanOptions.m_lineStyleEdgeZoomIn.m_iPatternScale,
                                            m_zoomPanOptions.m_lineStyleEdgeZoomIn.m_enumAntiAliasing,
                                            m_zoomPanOptions.m_lineStyleEdgeZoomIn.DrawColor,
                                            drawPlane3DZoomBox);
            }
            //ZoomOut
            else
            {
                // Same geometry as above, but drawn with the zoom-out edge line style.
                ChartArea3D.m_rd.Create3DBoxTube(ref m_drawDataZoomBox, ref m_drawDataZoomBoxDistortion, m_zoomBoxStyle,
                                                m_zoomPanOptions.m_bDrawFrontCrossWhenZoomingOut,
                                            m_pos3DCurrent, m_pos3DMouseDown, m_zoomPanOptions.m_colorZoomBox.ToArgb(),
                                            m_zoomPanOptions.m_lineStyleEdgeZoomOut.m_enumPattern,
                                            m_zoomPanOptions.m_lineStyleEdgeZoomOut.m_iPatternScale,
                                            m_zoomPanOptions.m_lineStyleEdgeZoomOut.m_enumAntiAliasing,
                                            m_zoomPanOptions.m_lineStyleEdgeZoomOut.DrawColor,
                                            drawPlane3DZoomBox);
            }


        }

        /// <summary>
        /// 3D Mouse screen coordinates to ray conversion
        /// </summary>
        /// <param name="ray"></param>
        /// <param name="vec3IntersectXY"></param>
        /// <returns></returns>
        private Boolean ZoomXYMouseToPlanePos(ref SharpDXMathRay ray, out SharpDXMathVector3 vec3IntersectXY)
        {
            // This uses the Z = -depth/2 face, whose outward normal points along -Z.
            SharpDXMathPlane planeXY = new SharpDXMathPlane(new SharpDXMathVector3(0f, 0f, -m_dimensions.m_fZ / 2), new SharpDXMathVector3(0f, 0f, -1f));

            // The angle is measured against the reversed mouse ray. It is taken from the
            // press's ray MAB, not from the ray argument, so the face is the one turned toward
            // the camera at the press.
            double d = (-MAB.Direction).AngleBetween(planeXY.Normal);

            // An angle above 90 degrees means the -Z face points away from the viewer, so the
            // opposite +Z face is used instead. The zoom therefore always lands on the face turned
            // toward the camera.
            if (d > 90)
            {
                planeXY = new SharpDXMathPlane(new SharpDXMathVector3(0f, 0f, m_dimensions.m_fZ / 2), new SharpDXMathVector3(0f, 0f, 1f));
            }

            // Returns false when the ray is parallel to the plane or does not hit it, and callers
            // then skip drawing the box.
            return planeXY.Intersects(ref ray, out vec3IntersectXY);
        }

        /// <summary>
        /// 3D Mouse screen coordinates to ray conversion
        /// </summary>
        /// <param name="ray"></param>
        /// <param name="vec3IntersectXZ"></param>
        /// <returns></returns>
        private Boolean ZoomXZMouseToPlanePos(ref SharpDXMathRay ray, out SharpDXMathVector3 vec3IntersectXZ)
        {
            // Starts with the top face at Y = +height/2, and switches to the bottom face when the
            // top one is turned away from the viewer.
            SharpDXMathPlane planeXZ = new SharpDXMathPlane(new SharpDXMathVector3(0f, m_dimensions.m_fY / 2, 0f), new SharpDXMathVector3(0f, 1f, 0f));

            double d = (-MAB.Direction).AngleBetween(planeXZ.Normal);

            if (d > 90)
            {
                planeXZ = new SharpDXMathPlane(new SharpDXMathVector3(0f, -m_dimensions.m_fY / 2, 0f), new SharpDXMathVector3(0f, -1f, 0f));
            }

            return planeXZ.Intersects(ref ray, out vec3IntersectXZ);
        }

        /// <summary>
        /// 3D Mouse screen coordinates to ray conversion
        /// </summary>
        /// <param name="ray"></param>
        /// <param name="vec3IntersectYZ"></param>
        /// <returns></returns>
        private Boolean ZoomYZMouseToPlanePos(ref SharpDXMathRay ray, out SharpDXMathVector3 vec3IntersectYZ)
        {
            // Starts with the face at X = -width/2, and switches to +width/2 when that face is
            // turned away from the viewer. The Z term in the point does not change the plane,
            // because the normal has no Z component.
            SharpDXMathPlane planeYZ = new SharpDXMathPlane(new SharpDXMathVector3(-m_dimensions.m_fX / 2, 0f, -m_dimensions.m_fZ / 2), new SharpDXMathVector3(-1f, 0f, 0f));

            double d = (-MAB.Direction).AngleBetween(planeYZ.Normal);

            if (d > 90)
            {
                planeYZ = new SharpDXMathPlane(new SharpDXMathVector3(m_dimensions.m_fX / 2, 0f, -m_dimensions.m_fZ / 2), new SharpDXMathVector3(1f, 0f, 0f));
            }

            return planeYZ.Intersects(ref ray, out vec3IntersectYZ);
        }

#if VIEW3D_OTHER_BUILD // the other build's own 3D frame (ChartArea3D, m_viewMain3D.DoRender3D, textures rebuilt after a device reset, view resize); nothing calls it in this build (the chart draws the 3D view in LightningChartUltimate.ChartInfoAndRender3D.cs)
        /// <summary>
        /// Called after the device reset, when earlier textures are no longer usable. Each bitmap
        /// fill rebuilds its texture, and fills are marked dirty so they are regenerated on the
        /// next render.
        /// </summary>
        internal void RecreateTextures()
        {
            // Unassigned axes stay in the list as nulls and are skipped in the loop.
            List<Axis3DBase> axes = new List<Axis3DBase>();
            axes.Add(m_XAxisPrimary3D);
            axes.Add(m_XAxisSecondary3D);
            axes.Add(m_YAxisPrimary3D);
            axes.Add(m_YAxisSecondary3D);
            axes.Add(m_ZAxisPrimary3D);
            axes.Add(m_ZAxisSecondary3D);

            //Axes titles
            foreach (Axis3DBase axisBase in axes)
            {
                if (axisBase != null && axisBase.m_title != null && axisBase.m_title.m_fill != null)
                {
                    if (axisBase.m_title.m_fill.m_bitmapFill != null)
                    {
                        axisBase.m_title.m_fill.m_bitmapFill.RecreateTexture();
                    }
                    axisBase.m_title.m_fill.SetDirty();
                }
            }

            //Annotation fills
            if (this.m_listAnnotations != null)
            {
                // If the list is not an IList of this element type, the cast gives null and the
                // loop runs over an empty array, so nothing is refreshed.
                foreach (var annotation in m_listAnnotations as IList<Annotation3D> ?? new Annotation3D[0])
                {
                    if (annotation.m_fill != null)
                    {
                        if (annotation.m_fill.m_bitmapFill != null)
                        {
                            annotation.m_fill.m_bitmapFill.RecreateTexture();
                        }
                        annotation.m_fill.SetDirty();
                    }
                }
            }

            //Rectangle3D fills
            if (this.m_listRectangles != null)
            {
                foreach (var rect in m_listRectangles as IList<Rectangle3D> ?? new Rectangle3D[0])
                {
                    if (rect.m_rectangleFill != null)
                    {
                        rect.m_rectangleFill.RecreateTexture();
                    }
                }
            }

            //Surface grid series fills
            if (this.m_listSurfaceGridSeries3D != null)
            {
                foreach (var series in m_listSurfaceGridSeries3D as IList<SurfaceGridSeries3D> ?? new SurfaceGridSeries3D[0])
                {
                    if (series.m_bitmapFill != null)
                    {
                        series.m_bitmapFill.RecreateTexture();
                    }
                }
            }

            //Surface mesh series fills
            if (this.m_listSurfaceMeshSeries3D != null)
            {
                foreach (var series in m_listSurfaceMeshSeries3D as IList<SurfaceMeshSeries3D> ?? new SurfaceMeshSeries3D[0])
                {
                    if (series.m_bitmapFill != null)
                    {
                        series.m_bitmapFill.RecreateTexture();
                    }
                }
            }

            //Mesh textures
            if (ChartArea3D.IsBuiltInDirectX(false) && this.m_listMeshModels != null)
            {
                foreach (MeshModel mesh in m_listMeshModels as IList<MeshModel> ?? new MeshModel[0])
                {
                    if (mesh.DirectXMesh != null)
                    {
                        mesh.DirectXMesh.DrawData.DisposeTextures();
                    }
                }
            }
        }
        /// <summary>
        /// Sets up device state for the whole view before rendering it: no lighting, no culling,
        /// antialiased lines and standard alpha blending.
        /// </summary>
        internal void Render3D()
        {
            // With no chart area there is nothing to draw into, so this returns quietly. A missing
            // main view is treated as a broken state and throws.
            if (ChartArea3D == null) return;
            if (m_viewMain3D == null) throw new Exception("Object reference m_viewMain3D not set to an object instance.");

            //Global settings
            var rd = ChartArea3D.m_rd;

            if (rd == null) return;

            rd.DisableLights();
            // Culling is turned off so surfaces and boxes stay visible from both sides when the
            // camera rotates.
            rd.SetRenderState(RenderState.CullMode, Cull.None);
            rd.SetMaterial(m_material);

            //Enable smooth lines
            rd.EnableAntiAlias(true);

            //Common blending state
            rd.SetRenderState(RenderState.BlendOpAlpha, BlendOperation.Add);
            // Alpha blending: result = src*srcAlpha + dest*(1-srcAlpha). For example, srcAlpha
            // 0.25 gives 25% new color over 75% existing color.
            rd.SetRenderState(RenderState.BlendOp, BlendOperation.Add);

            //Common blending options - SrcAlpha and InvSrcAlpha
            rd.SetRenderState(RenderState.DestBlendAlpha, BlendOption.InvSrcAlpha);
            rd.SetRenderState(RenderState.DestBlend, BlendOption.InvSrcAlpha);
            rd.SetRenderState(RenderState.SrcBlendAlpha, BlendOption.SrcAlpha);
            rd.SetRenderState(RenderState.SrcBlend, BlendOption.SrcAlpha);

            rd.SetRenderState(RenderState.SpecularEnable, false);
            rd.SetRenderState(RenderState.Lighting, false);

            //Enable custom blending while rendering
            ChartArea3D.SetCustomBlending(true);

            //Render
            m_viewMain3D.DoRender3D(rd);

            // Custom blending is enabled only for the duration of DoRender3D and switched off
            // again afterwards.
            ChartArea3D.SetCustomBlending(false);
        }

        /// <summary>
        /// Order matters: the frame box and view size must be updated before the view data, content
        /// and markers are rebuilt from them.
        /// </summary>
        internal override void UpdateSize(int width, int length)
        {
            base.UpdateSize(width, length);

            //Update frame box
            UpdateFrameBox();

            UpdateViewSize(false);


            CreateViewData();
            RefreshContent();
            UpdateMarkers();
        }
#endif

        #region Properties

        /// <summary>
        /// The setter keeps the main view's frame box in step with this one. Assigning the same
        /// instance does nothing.
        /// </summary>
        internal FrameBox m_frameBox
        {
            get { return m_frameBoxInt; }
            private set
            {
                if (value == m_frameBoxInt) return;
                m_frameBoxInt = value;
                m_viewMain3D.m_frameBox = value;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Makes DrawData for narrow frame, used for zoom and select box
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="color"></param>
        public DrawData MakeBoxBordersDrawData(RectFloat3D rect, Int32 color)
        {
            // Builds the 12 edges of a box as 24 endpoints, one pair per line segment: four edges
            // of the first face, four of the second, then the four edges joining them.
            Color col = Color.FromArgb(color);
            PointFloat3D[] corners = rect.Corners;
            // Assumes rect.Corners has at most 8 points; more would overflow this array.
            SharpDXMathVector3[] points = new SharpDXMathVector3[8];
            for (Int32 index = 0; index < corners.Length; index++)
            {
                points[index] = new SharpDXMathVector3(corners[index].X, corners[index].Y, corners[index].Z);
            }
            SharpDXMathVector3[] lines = new SharpDXMathVector3[] { points[0], points[1], points[1], points[2], points[2], points[3], points[3], points[0], points[4],
			points[5], points[5], points[6], points[6], points[7], points[7], points[4], points[0], points[4], points[1], points[5], points[2], points[6], points[3], points[7]
			};
            // The line is always 1 pixel thick and antialiased. LinePattern is cast from -1, which
            // is outside the named patterns.
            return ChartArea3D.m_rd.MakeLineDrawData3D(lines, true, 1f, LineOptimization.Disabled, (LinePattern)(-1), 1, LineAntialias.Enabled, col, LineJointMitering.Disabled);
        }


        /// <summary>
        /// Sort now
        /// </summary>
        protected override void SortingDirty()
        {
            if (m_viewMain3D != null)
                m_viewMain3D.SortingDirty();
        }

        #endregion

        #region Legendbox functions
#if VIEW3D_OTHER_BUILD // the other build's legend box layout (ChooseLegendBoxLayout, LegendBoxCalculations); nothing calls it in this build (its 3D legend box lays itself out in LegendBox3D)

        /// <summary>
        /// Works out the legend box size: palette scales for surface series first, then the series
        /// item rows and columns, and finally the overall box size.
        /// </summary>
        internal ChooseLegendBoxLayout CalculateLegendBoxLayout(Single yDelta, LightningChartUltimate.RenderingContext context)
        {
            ChooseLegendBoxLayout result = new ChooseLegendBoxLayout(m_legendBox3D, context, yDelta);

            var renderer = m_chart as LightningChartUltimate;

            if (renderer == null) return result;

            #region Palette grooves are hidden if any other than surface series is shown in legendbox

            // Palette grooves are shown only when every series visible in the legend box is a
            // surface series.
            var allSeries = GetAll3DSeries();
            foreach (var series in allSeries)
            {
                if (!(series is SurfaceSeries3DBase))
                {
                    if (series.m_bShowInLegendBox)
                    {
                        result.m_isPaletteGrooveVisible = false;
                        break;
                    }
                }
            }

            #endregion

            var legendBox = m_legendBox3D;


            #region Palette

            int iWidthScale = 0;
            int iHeightScale = 0;
            int iHeightScaleAll = 0;
            int iWidthScaleAll = 0;
            int iHeightScaleTitle = 0;
            int iWidthScaleTitle = 0;

            //Scale padding
            int iOuterPaddingScale = legendBox.m_legendBoxSurfaceScale.m_iScaleBorderWidth * 2;

            bool bTempPaletteAvailable = false;

            var sfList = GetAll3DSurfaceSeries();
            // The palette scale is shown if any surface series exists and the scale is visible,
            // even when none of them is shown in the legend.
            result.m_isLegendPaletteScaleVisible = sfList.Count > 0 && legendBox.m_legendBoxSurfaceScale.m_bVisible;

            foreach (var sgs in sfList)
            {
                if (sgs.m_bShowInLegendBox == false) continue;

                if (sgs.ValueAxis == null) continue;

                BorderedFilledTitle title = null;
                ValueRangePalette seriesPalette = null;
                string unitsText = "";

                if (sgs is WaterfallSeries3D)
                {
                    var ss = sgs as WaterfallSeries3D;
                    title = ss.m_title;
                    seriesPalette = ss.m_palette;

                    if (ss.ValueAxis.m_units != null)
                    {
                        unitsText = ss.ValueAxis.m_units.m_strTitleText;
                    }
                }
                else if (sgs is SurfaceGridSeries3D)
                {
                    var ss = sgs as SurfaceGridSeries3D;
                    title = ss.m_title;
                    seriesPalette = ss.m_palette;

                    if (ss.ValueAxis.m_units != null)
                    {
                        unitsText = ss.ValueAxis.m_units.m_strTitleText;
                    }
                }
                else if (sgs is SurfaceMeshSeries3D)
                {
                    var ss = sgs as SurfaceMeshSeries3D;
                    title = ss.m_title;
                    seriesPalette = ss.m_palette;

                    if (ss.ValueAxis.m_units != null)
                    {
                        unitsText = ss.ValueAxis.m_units.m_strTitleText;
                    }
                }

                // The per-series sizes accumulate through the ref arguments, and the layout after
                // the loop uses the totals.
                if (result.m_isLegendPaletteScaleVisible)
                {
                    //Calculate and store values
                    LegendBoxCalculations.CalculatePaletteScale(legendBox,
                        legendBox.m_legendBoxSurfaceScale,
                        result.m_isPaletteGrooveVisible,
                        legendBox.m_layout,
                        4,
                        result.m_fPaletteGrooveWidth,
                        result.m_fPaletteGrooveHeight,
                        result.m_fPaletteGrooveDepth,
                        iOuterPaddingScale,
                        sgs,
                        seriesPalette,
                        title,
                        unitsText,
                        context,
                        ref result.m_cumulativeHeightPaletteGroove,
                        ref result.m_cumulativeWidthPaletteGroove,
                        ref result.m_maxHeightPaletteGroove,
                        ref result.m_maxWidthPaletteGroove,
                        ref iWidthScale,
                        ref iHeightScale,
                        ref iHeightScaleAll,
                        ref iWidthScaleAll,
                        ref iHeightScaleTitle,
                        ref iWidthScaleTitle,
                        ref result.m_objectHeight,
                        ref result.m_objectWidth,
                        ref result.m_verticalItemCountWithPalette);

                    //Check if palette is available
                    bTempPaletteAvailable |= LegendBoxCalculations.IsPaletteAvailable(seriesPalette);
                }
                else
                {
                    // Without a palette scale, only the number of title lines matters; a title of
                    // "a\nb" counts as 2 rows. title is set only for the three handled series
                    // types.
                    string[] strSPLIT = title.m_strTitleText.Split('\n');
                    if (result.m_verticalItemCountWithPalette < strSPLIT.Length)
                        result.m_verticalItemCountWithPalette = strSPLIT.Length;
                }
            }

            if (result.m_isLegendPaletteScaleVisible)
            {
                //Use calculated values to calculate legendbox
                LegendBoxCalculations.CalculatePaletteScaleLayout(legendBox,
                    legendBox.m_legendBoxSurfaceScale,
                    result.m_cumulativeHeightPaletteGroove,
                    result.m_cumulativeWidthPaletteGroove,
                    result.m_maxHeightPaletteGroove,
                    result.m_maxWidthPaletteGroove,
                    iWidthScale,
                    iHeightScale,
                    iHeightScaleAll,
                    iWidthScaleAll,
                    iHeightScaleTitle,
                    iWidthScaleTitle,
                    result.m_objectHeight,
                    result.m_objectWidth,
                    bTempPaletteAvailable,
                    result.m_fPaletteGrooveHeight,
                    iOuterPaddingScale,
                    context,
                    ref result.m_fPaletteGrooveGraphicsPadding,
                    ref result.m_fPaletteGrooveTextPadding,
                    ref result.m_fScaleTextPadding
                    );
            }

            if (allSeries.Count > 0)
            {
                if (IsCustomCmpNeeded3D())
                {
                    SetCustomVariables();
                    UpdateCustomVariables();
                }

                // The row height starts from the palette object height. The width is at least the
                // radio button space plus padding on both sides, and at least the palette object
                // width.
                result.m_verticalItemCount = 1;
                result.m_radioButtonWidth = Math.Max(result.m_radioButtonWidth, result.m_radioButtonSpaceUsedWidth + result.m_radioButtonPaddingX * 2);
                result.m_radioButtonWidth = Math.Max(result.m_radioButtonWidth, result.m_objectWidth);

                result.m_radioButtonHeight = result.m_objectHeight;

                int tempMaxHeight = result.m_objectHeight;
                int tempMaxWidth = 0;
                int minRowHeight = 0;
                int maxTitleHeightFromSeriesAndSeriesType = 0;
                int maxTitleWidthFromSeriesAndSeriesType = 0;
                int rowAndColumnCount = 0;

                //Series type items
                if (legendBox.m_enumCategorization == LegendBox3DCategorization.SeriesType)
                {
                    if (m_listPointLineSeries3D != null)
                    {
                        foreach (var series in m_listPointLineSeries3D)
                        {
                            if (series.m_bShowInLegendBox)
                            {
                                ViewBase.AddSeriesTypeItem(context, legendBox.PointLineTypeTitle, result, ref result.m_isLegendPointLineVisible, ref rowAndColumnCount);
                                break;
                            }
                        }
                    }

                    if (m_listBarSeries3D != null)
                    {
                        foreach (var series in m_listBarSeries3D)
                        {
                            if (series.m_bShowInLegendBox)
                            {
                                ViewBase.AddSeriesTypeItem(context, legendBox.BarTypeTitle, result, ref result.m_isLegendBarVisible, ref rowAndColumnCount);
                                break;
                            }
                        }
                    }

                    foreach (var series in m_listWaterfallSeries3D)
                    {
                        if (series.m_bShowInLegendBox)
                        {
                            ViewBase.AddSeriesTypeItem(context, legendBox.WaterfallTypeTitle, result, ref result.m_isLegendWaterfallVisible, ref rowAndColumnCount);
                            break;
                        }
                    }

                    foreach (var series in m_listSurfaceGridSeries3D)
                    {
                        if (series.m_bShowInLegendBox)
                        {
                            ViewBase.AddSeriesTypeItem(context, legendBox.SurfaceGridTypeTitle, result, ref result.m_isLegendCubeMeshVisible, ref rowAndColumnCount);
                            break;
                        }
                    }

                    foreach (var series in m_listSurfaceMeshSeries3D)
                    {
                        if (series.m_bShowInLegendBox)
                        {
                            ViewBase.AddSeriesTypeItem(context, legendBox.SurfaceMeshTypeTitle, result, ref result.m_isLegendMeshVisible, ref rowAndColumnCount);
                            break;
                        }
                    }
                }

                //Calculate LegendBox dimension
                if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    foreach (var series in allSeries)
                    {
                        SeriesTitle3DBase titleBase = null;

                        if (series is SurfaceSeries3DBase)
                        {
                            var ss = series as SurfaceSeries3DBase;
                            titleBase = ss.m_title;
                        }
                        else if (series is BarSeries3D)
                        {
                            var ss = series as BarSeries3D;
                            titleBase = ss.m_title;
                        }
                        else if (series is PointLineSeries3D)
                        {
                            var ss = series as PointLineSeries3D;
                            titleBase = ss.m_title;
                        }

                        if (series.m_bShowInLegendBox)
                        {
                            rowAndColumnCount++;

                            var rec = ViewBase.MeasureLegendBoxTitle(context, legendBox, result, titleBase.m_strTitleText);

                            tempMaxHeight = result.m_objectHeight;

                            LightningChartUltimate.CalculateSeriesItemSize(legendBox, context, result.m_isPaletteGrooveVisible, ref tempMaxHeight,
                                ref tempMaxWidth, ref maxTitleHeightFromSeriesAndSeriesType, ref maxTitleWidthFromSeriesAndSeriesType,
                                ref iHeightScaleAll, ref iWidthScaleAll, ref iHeightScaleTitle, ref iHeightScale,
                                series, ref rec);
                        }
                    }

                    result.m_radioButtonHeight = Math.Max(tempMaxHeight, minRowHeight);
                    result.m_verticalRowCount = rowAndColumnCount;
                    result.m_verticalItemCount = 1;

                    if (result.m_radioButtonHeight * rowAndColumnCount > renderer.MaxLegendBoxHeight && legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                    {
                        // Example: a row height of 20, 30 rows and a maximum height of 200 give
                        // ceil(600/200) = 3 columns and floor(30/3) = 10 rows. The loop then adds
                        // columns until columns x rows covers every item.
                        result.m_verticalItemCount = (Int32)Math.Ceiling((Double)((Single)result.m_radioButtonHeight * (Single)rowAndColumnCount / renderer.MaxLegendBoxHeight));
                        if (result.m_verticalItemCount > rowAndColumnCount) result.m_verticalItemCount = rowAndColumnCount;

                        result.m_verticalRowCount = (int)Math.Floor((float)rowAndColumnCount / (float)result.m_verticalItemCount);
                        if (result.m_verticalRowCount > 0)
                        {
                            while (result.m_verticalRowCount * result.m_verticalItemCount < rowAndColumnCount)
                                result.m_verticalItemCount++;
                        }
                    }
                }
                else
                {
                    // In vertical layouts the item widths are added up, each at least the radio
                    // button width, and then split into rows.
                    int tempWidth = 0;
                    int seriesTypeWidth;
                    int totalWidth;

                    //Count widths of every row by separate
                    foreach (var series in allSeries)
                    {
                        SeriesTitle3DBase titleBase = null;

                        if (series is SurfaceSeries3DBase)
                        {
                            var ss = series as SurfaceSeries3DBase;
                            titleBase = ss.m_title;
                        }
                        else if (series is BarSeries3D)
                        {
                            var ss = series as BarSeries3D;
                            titleBase = ss.m_title;
                        }
                        else if (series is PointLineSeries3D)
                        {
                            var ss = series as PointLineSeries3D;
                            titleBase = ss.m_title;
                        }

                        if (series.m_bShowInLegendBox)
                        {
                            var rec = ViewBase.MeasureLegendBoxTitle(context, legendBox, result, titleBase.m_strTitleText);

                            tempMaxHeight = result.m_objectHeight;

                            LightningChartUltimate.CalculateSeriesItemSize(legendBox, context, result.m_isPaletteGrooveVisible, ref tempMaxHeight,
                                ref tempMaxWidth, ref maxTitleHeightFromSeriesAndSeriesType, ref maxTitleWidthFromSeriesAndSeriesType,
                                ref iHeightScaleAll, ref iWidthScaleAll, ref iHeightScaleTitle, ref iHeightScale,
                                series, ref rec);

                            if (tempMaxWidth < result.m_radioButtonWidth)
                                tempWidth += result.m_radioButtonWidth;
                            else
                                tempWidth += tempMaxWidth;
                        }
                    }

                    //if LegendBox categorization is Type then check if widths are greater and add them to tempWidth
                    seriesTypeWidth = 0;

                    if (legendBox.m_enumCategorization == LegendBox3DCategorization.SeriesType)
                    {
                        if (m_listPointLineSeries3D != null && m_listPointLineSeries3D.Count > 0 && result.m_isLegendPointLineVisible)
                        {
                            seriesTypeWidth += result.m_radioButtonWidth;
                        }

                        if (m_listBarSeries3D != null && m_listBarSeries3D.Count > 0 && result.m_isLegendBarVisible)
                        {
                            seriesTypeWidth += result.m_radioButtonWidth;
                        }

                        if (m_listWaterfallSeries3D.Count > 0 && result.m_isLegendWaterfallVisible)
                        {
                            seriesTypeWidth += result.m_radioButtonWidth;
                        }

                        if (m_listSurfaceGridSeries3D.Count > 0 && result.m_isLegendCubeMeshVisible)
                        {
                            seriesTypeWidth += result.m_radioButtonWidth;
                        }

                        if (m_listSurfaceMeshSeries3D.Count > 0 && result.m_isLegendMeshVisible)
                        {
                            seriesTypeWidth += result.m_radioButtonWidth;
                        }
                    }

                    totalWidth = tempWidth + seriesTypeWidth;

                    result.m_radioButtonHeight = Math.Max(tempMaxHeight, minRowHeight);
                    // The item count is the total width divided by one item width, truncated. A
                    // total of 350 with items 100 wide gives 3.
                    result.m_verticalItemCount = (int)((float)totalWidth / (float)result.m_radioButtonWidth);

                    if (totalWidth > renderer.MaxLegendBoxWidth && legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
                    {
                        // With VerticalColumnSpan, a width above the maximum is broken into
                        // ceil(total/max) rows. Example: a total of 900 with a maximum of 400
                        // gives 3 rows and (int)(900/3/100) = 3 items per row.
                        result.m_verticalRowCount = (Int32)Math.Ceiling((Double)((float)totalWidth / (float)renderer.MaxLegendBoxWidth));
                        result.m_verticalItemCount = (int)((float)totalWidth / (float)result.m_verticalRowCount / result.m_radioButtonWidth);

                        if (result.m_verticalItemCount > 0)
                        {
                            while (result.m_verticalRowCount * result.m_verticalItemCount < totalWidth / result.m_radioButtonWidth)
                                result.m_verticalRowCount++;
                        }
                    }
                }
            }

            #endregion

            //Calculates legendbox based on visible object heights and widths and orientation (horizontal or vertical)
            LegendBoxCalculations.CalculateLegendBoxSize(renderer, legendBox,
                                          result.m_verticalRowCount,
                                          result.m_radioButtonHeight,
                                          result.m_verticalItemCount,
                                          result.m_radioButtonWidth,
                                          out result.m_iWidth,
                                          out result.m_iHeight,
                                          out result.m_fHorizontalRowPaddingHeight,
                                          out result.m_fWidthFromBorderToObject,
                                          result.m_radioButtonPaddingX);

            return result;
        }
#endif

        public override String ToString()
        {
            return "View3D";
        }


        #endregion

        #region X and Y Axis property grid

        ///<summary>
        ///X-Axis for 3D, primary.
        ///</summary>
        [Category("Axes 3D")]
        [Description("X-Axis for 3D, primary.")]
        public virtual Axes.AxisX3D XAxisPrimary3D
        {
            get
            {
                return m_XAxisPrimary3D;
            }
            set
            {
                SetAxisPrimaryX3D(value);
                // Setting the axis raises a general property change with an empty name, not one
                // tied to this property.
                OnPropertyChanged(this, this, 0u, "");
            }
        }
        ///<summary>
        ///X-Axis for 3D, secondary.
        ///</summary>
        [Category("Axes 3D")]
        [Description("X-Axis for 3D, secondary.")]
        public virtual Axes.AxisX3D XAxisSecondary3D
        {
            get
            {
                return m_XAxisSecondary3D;
            }
            set
            {
                SetAxisSecondaryX3D(value);
                OnPropertyChanged(this, this, 0u, "");
            }
        }
        ///<summary>
        ///Y-Axis for 3D, primary.
        ///</summary>
        [Category("Axes 3D")]
        [Description("Y-Axis for 3D, primary.")]
        public virtual Axes.AxisY3D YAxisPrimary3D
        {
            get
            {
                return m_YAxisPrimary3D;
            }
            set
            {
                SetAxisPrimaryY3D(value);
                OnPropertyChanged(this, this, 0u, "");
            }
        }
        ///<summary>
        ///Y-Axis for 3D, secondary.
        ///</summary>
        [Category("Axes 3D")]
        [Description("Y-Axis for 3D, secondary.")]
        public virtual Axes.AxisY3D YAxisSecondary3D
        {
            get
            {
                return m_YAxisSecondary3D;
            }
            set
            {
                SetAxisSecondaryY3D(value);
                OnPropertyChanged(this, this, 0u, "");
            }
        }

        #endregion
    }
}
