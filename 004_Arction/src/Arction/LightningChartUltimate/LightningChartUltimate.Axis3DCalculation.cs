/*
 * Builds and draws one 3D axis: its body quad, two end nibs for mouse scaling, major and minor
 * tick lines, value labels, and title and units texts with shadows. Geometry is rebuilt only when
 * the axis is flagged changed or is blinking under the mouse. The results are stored on the axis
 * and reused by later calls, which only draw. The axis dimension, location and orientation plane
 * pick the box edge, scale plane and title offsets fed to calcMainAxisLine3d, whose corner points
 * seed both the meshes and the mouse hit regions. Without graphics nothing is drawn and the cached
 * texts are returned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using Arction.Direct3D;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Settings;
using Arction.LightningChartUltimate.Series;
using Arction.LightningChartUltimate.TextureEffects;
using Arction.LightningChartUltimate.ValueAxes;
using System.Threading;
using System.Runtime.CompilerServices;

using BitmapEffect = Arction.LightningChartUltimate.TextureEffects.Effect;
using ColorOffsetEffect = Arction.LightningChartUltimate.TextureEffects.ColorOffsetEffect;
using MatrixEffect = Arction.LightningChartUltimate.TextureEffects.MatrixEffect;
using FormsTimer = System.Windows.Forms.Timer;
using Vector3 = SharpDX.Vector3;
using Vector2 = SharpDX.Vector2;
using BoundingBox = SharpDX.BoundingBox;
using Plane = SharpDX.Plane;



namespace Arction.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        #region CalculateAxis3D_3

        /// <summary>
        /// Rebuilds the axis only when needed and draws it on every call that has graphics. The out
        /// values are the axis's own objects: the label list, the title and units texts, and their
        /// shadow lists. Because they are references rather than copies, a caller that keeps them
        /// sees their contents replaced on the next rebuild. After a rebuild with a hidden title or
        /// hidden units, the matching out values are null.
        /// </summary>
        private void CalculateAxis3D(Axis3DBase axis, out List<Text2D> list2D, out Text2D axisUnits, out List<Text2D> axisUnitsShadows, out Text2D axisTitle, out List<Text2D> axisTitleShadows)
        {
            // With no graphics there is nothing to project to screen or draw into. The previously
            // cached title and units texts and their shadows are handed back unchanged, and the
            // label list is reported as null, not empty.
            if (graphics == null)
            {
                list2D = null;
                axisUnits = axis.axisUnitsBackup;
                axisUnitsShadows = axis.axisUnitsShadowsBackup;
                axisTitle = axis.axisTitleBackup;
                axisTitleShadows = axis.axisTitleShadowsBackup;
                return;
            }


            // && binds tighter than ||, so this reads (mouse interaction and Blink highlight) or
            // changed. While the axis blinks under the mouse, the whole geometry is rebuilt on
            // every call, so the blink color is re-read into the mesh colors each frame even when
            // nothing else changed.
            if (axis.m_bMouseInteraction && axis.m_mouseHighlight == MouseOverHighlight.Blink || axis.m_bChanged)
            {
                // Sub-node owners are attached when either of these two meshes is still missing,
                // which is before the first rebuild; once both exist this call is skipped.
                if (axis.m_oMeshMinorTicks == null || axis.m_oLabelMeshLinesBorder == null)
                    axis.SetSubNodeOwners(m_view3D);

                // World-space corners of the 3D view box. The branches below take the begin and
                // end corners of the axis edge from here, and take the two fixed coordinates of
                // that edge from the same corners.
                BoxCorners3D dims = graphics.View3DDimensions_WorldSize();

                // Every output and every cached title and units backup is cleared first. A title
                // or units text that is hidden now therefore comes back as null, instead of
                // returning the text built on an earlier rebuild.
                axisUnits = null;
                axisTitle = null;
                axisUnitsShadows = null;
                axisTitleShadows = null;
                axis.axisTitleBackup = null;
                axis.axisTitleShadowsBackup = null;
                axis.axisUnitsBackup = null;
                axis.axisUnitsShadowsBackup = null;

                // Three fresh meshes replace the ones on the axis: vmesh for the axis body, and
                // hmesh and hmesh2 for the two end nibs. They are attached to the axis before
                // being filled, so the draw phase at the end of this method uses these new
                // objects.
                graphics_mesh_Meshes vmesh = new graphics_mesh_Meshes();
                axis.m_oMeshMajorTicks = vmesh;
                graphics_mesh_Meshes hmesh = new graphics_mesh_Meshes();
                axis.m_oMeshMouseside = hmesh;
                graphics_mesh_Meshes hmesh2 = new graphics_mesh_Meshes();
                axis.m_oBorderMouseSide = hmesh2;

                // All three meshes carry position, normal and color per vertex. The normals are
                // filled later by ComputeNormals and may be flipped to face the camera.
                vmesh.VertexFormat = MeshVertexFormat.PositionNormalColor;
                hmesh.VertexFormat = MeshVertexFormat.PositionNormalColor;
                hmesh2.VertexFormat = MeshVertexFormat.PositionNormalColor;

                // Six vertices per mesh, so each mesh holds one quad made of two triangles of
                // three vertices each.
                int axisQuadSize = 6;
                // Length of the view box along this axis's dimension. It is set in the branch for
                // X, Y or Z below and passed to calculatePositionOnAxis, which maps each tick
                // value to a coordinate along the edge.
                float axisOffset = 0;

                // Emptied here because the major tick loop appends a label per visible tick.
                // Without clearing, labels from earlier rebuilds would pile up in the list.
                axis.m_listAxisLabels2D.Clear();

                vmesh.Meshes = new graphics_mesh_MeshProperties[axisQuadSize];
                hmesh.Meshes = new graphics_mesh_MeshProperties[axisQuadSize];
                hmesh2.Meshes = new graphics_mesh_MeshProperties[axisQuadSize];


                // Default colors: the body uses the axis color and both nibs use the drag-nib
                // color. The highlight block below may replace one of them.
                int PrimaryAxisColor = axis.m_axisColor.ToArgb();
                int AdjacentTopAxisColor = axis.m_axisDragNib.m_color.ToArgb();
                int AdjacentBottomAxisColor = axis.m_axisDragNib.m_color.ToArgb();

                // A part counts as hovered if either the view hit test or the frustum hit test
                // reports it. A frustum result of Main blocks the nib highlights, and a frustum
                // result of Top or Bottom blocks the body highlight. Top is checked before Bottom,
                // so at most one nib is highlighted.
                if (axis.m_mouseHighlight != MouseOverHighlight.None)
                {
                    bool topmouse = axis.m_mouseDirectionView == Axis3DBase.HitAxisBeginEnd.Top || axis.m_mouseDirectionFrustum == Axis3DBase.AdjacentSelect.Top;
                    bool bottommouse = axis.m_mouseDirectionView == Axis3DBase.HitAxisBeginEnd.Bottom || axis.m_mouseDirectionFrustum == Axis3DBase.AdjacentSelect.Bottom;
                    bool mainmouse = axis.m_mouseDirectionView == Axis3DBase.HitAxisBeginEnd.Side || axis.m_mouseDirectionFrustum == Axis3DBase.AdjacentSelect.Main;


                    // Blink and the simple highlight share the same selection logic. They differ
                    // only in the color used: blinkEffectColor here, or the fixed
                    // SimpleHighlightGradient in the else branch.
                    if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        blinkEffectColorValue++;

                        // Top nib highlight. The else-if means that when both top and bottom are
                        // reported, only the top nib changes color.
                        if (topmouse && (axis.m_mouseDirectionFrustum != Axis3DBase.AdjacentSelect.Main))
                            AdjacentTopAxisColor = blinkEffectColor.ToArgb();

                        else if (bottommouse && (axis.m_mouseDirectionFrustum != Axis3DBase.AdjacentSelect.Main))
                            AdjacentBottomAxisColor = blinkEffectColor.ToArgb();

                        // Body highlight. It applies only when the frustum test did not pick a
                        // nib, so a frustum nib hit never lights the body as well.
                        if (mainmouse && (axis.m_mouseDirectionFrustum != Axis3DBase.AdjacentSelect.Bottom) && (axis.m_mouseDirectionFrustum != Axis3DBase.AdjacentSelect.Top))
                            PrimaryAxisColor = blinkEffectColor.ToArgb();

                    }
                    else
                    {
                        // Non-blinking highlight, with the same precedence as the blink case.
                        if (topmouse && (axis.m_mouseDirectionFrustum != Axis3DBase.AdjacentSelect.Main))
                            AdjacentTopAxisColor = DefaultColors.SimpleHighlightGradient.ToArgb();

                        else if (bottommouse && (axis.m_mouseDirectionFrustum != Axis3DBase.AdjacentSelect.Main))
                            AdjacentBottomAxisColor = DefaultColors.SimpleHighlightGradient.ToArgb();


                        if (mainmouse && (axis.m_mouseDirectionFrustum != Axis3DBase.AdjacentSelect.Bottom) && (axis.m_mouseDirectionFrustum != Axis3DBase.AdjacentSelect.Top))
                            PrimaryAxisColor = DefaultColors.SimpleHighlightGradient.ToArgb();
                    }

                }


                // Every vertex of a mesh gets the same color. When the axis is reversed, hmesh
                // (which receives the nibTop points) takes the bottom color and hmesh2 takes the
                // top color. This matches the reversed hit regions below, where update_top is
                // built from the nibBottom points, so a Top highlight always colors the nib whose
                // region reports Top.
                for (int i = 0; i < axisQuadSize; ++i)
                {

                    vmesh.Meshes[i].grayscaleOr1stColor = PrimaryAxisColor;

                    if (axis.m_bReversed)
                    {
                        hmesh.Meshes[i].grayscaleOr1stColor = AdjacentBottomAxisColor;
                        hmesh2.Meshes[i].grayscaleOr1stColor = AdjacentTopAxisColor;
                    }
                    else
                    {
                        hmesh.Meshes[i].grayscaleOr1stColor = AdjacentTopAxisColor;
                        hmesh2.Meshes[i].grayscaleOr1stColor = AdjacentBottomAxisColor;
                    }


                }

                // Write index into the six-vertex arrays. It is reset to 0 before each mesh is
                // filled.
                int vpt = 0;
                // cB and cE are the begin and end corners of the box edge that carries the axis.
                // tL and tR are the world offsets from that edge for the title and the units text.
                Vector3 cB = default(Vector3);
                Vector3 cE = default(Vector3);
                Vector3 tL = default(Vector3);
                Vector3 tR = default(Vector3);

                // Passed unchanged to every ComputeNormals call below.
                bool makepolyline = true;

                // titleMinusTickHalf stays 0 unless the alignment calls for a shift by the full
                // thickness or half of it. The two ...min values are filled by the
                // adjustAxisGraphicsForBorderScale helpers. The tick length values stay 0 when the
                // matching tick style is null.
                float titleMinusTickHalf = 0.0f;
                float titleminustickhalfmin = 0.0f;
                float axisTickLengthSumHalf = 0.0f;
                float titleminustickhalfminMinor = 0.0f;
                float axisTickLengthSumHalfMinor = 0.0f;
                // The two offsets that are not the axis dimension fix the edge in space. The
                // offset for the axis's own dimension is overwritten with each tick position in
                // the tick loops.
                float offsetX = 0.0f;
                float offsetY = 0.0f;
                float offsetZ = 0.0f;

                float thickness = (float)axis.m_dAxisThickness;

                // An Outside... title or units alignment flips the sign of that text's offset from
                // the edge. The undersized values give the offset magnitude (DistanceToAxis), and
                // stay 0 when the title is null.
                bool titleOutside = false;
                bool unitsOutside = false;
                float undersizedTitleThickness = 0.0f;
                float undersizedAxisThickness = 0.0f;

                if (axis.m_title != null)
                {
                    if (axis.m_title != null)
                    {
                        titleOutside = axis.m_title.Alignment == AxisTitleAlignment3D.OutsideBeginning ||
                            axis.m_title.Alignment == AxisTitleAlignment3D.OutsideCenter ||
                            axis.m_title.Alignment == AxisTitleAlignment3D.OutsideEnd;
                        undersizedTitleThickness = (float)axis.m_title.m_dDistanceToAxis;
                    }
                    if (axis.m_units != null)
                    {
                        unitsOutside = axis.m_units.Alignment == AxisTitleAlignment3D.OutsideBeginning ||
                            axis.m_units.Alignment == AxisTitleAlignment3D.OutsideCenter ||
                            axis.m_units.Alignment == AxisTitleAlignment3D.OutsideEnd;
                        undersizedAxisThickness = (float)axis.m_units.m_dDistanceToAxis;
                    }

                }

                // The full m_iLineLength of the major tick style goes into this variable. It is
                // passed to calcMainAxisLine3d along with the minor value below.
                if (axis.m_majorTickStyle != null)
                {
                    axisTickLengthSumHalf = (float)axis.m_majorTickStyle.m_iLineLength;
                }
                if (axis.m_minorTickStyle != null)
                {
                    axisTickLengthSumHalfMinor = (float)axis.m_minorTickStyle.m_iLineLength;
                }



                // Placeholder value. Each location branch below sets the plane that the axis scale
                // lies in, according to its orientation plane.
                Plane3D axisscaleplane = Plane3D.XY;

                // X axis: the edge runs from a left corner to the matching right corner. The fixed
                // Y and Z come from the left corner. In each branch, the alignment that gets the
                // full -thickness shift is the same one passed to the matching adjust helper.
                // AtCorner always gives half; with thickness 4, AtCorner gives -2, the matched
                // alignment gives -4, and any other alignment leaves 0.
                if (axis.m_dimension == AxisDimension3D.X)
                {
                    var Axis = (AxisX3D)axis;
                    axisOffset = graphics.m_dimensions.m_fX;
                    // Top front edge. In the XY plane an Outside title moves by +Y, and Inside by
                    // -Y. In the XZ plane Outside moves by -Z.
                    if (Axis.m_location == AxisXLocation3D.TopFront)
                    {
                        cB = dims.TopFrontLeft;
                        cE = dims.TopFrontRight;
                        offsetY = dims.TopFrontLeft.Y;
                        offsetZ = dims.TopFrontLeft.Z;
                        // Scale in the XY plane. Inside alignment takes the full thickness shift,
                        // and the Inside helper computes the minimum offsets.
                        if (Axis.m_orientationPlane == AxisXOrientationPlane3D.XY)
                        {
                            axisscaleplane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleInside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Inside);
                            if (titleOutside)
                                tL = new Vector3(0, undersizedTitleThickness, 0);
                            else
                                tL = new Vector3(0, -undersizedTitleThickness, 0);
                            if (unitsOutside)
                                tR = new Vector3(0, undersizedAxisThickness, 0);
                            else
                                tR = new Vector3(0, -undersizedAxisThickness, 0);
                        }
                        else
                        {
                            axisscaleplane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                                titleMinusTickHalf = -thickness;
                            else if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleOutside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Outside);
                            if (titleOutside)
                                tL = new Vector3(0, 0, -undersizedTitleThickness);
                            else
                                tL = new Vector3(0, 0, undersizedTitleThickness);
                            if (unitsOutside)
                                tR = new Vector3(0, 0, -undersizedAxisThickness);
                            else
                                tR = new Vector3(0, 0, undersizedAxisThickness);

                        }
                    }
                    else if (Axis.m_location == AxisXLocation3D.TopBack)
                    {
                        cB = dims.TopBackLeft;
                        cE = dims.TopBackRight;
                        offsetY = dims.TopBackLeft.Y;
                        offsetZ = dims.TopBackLeft.Z;
                        if (Axis.m_orientationPlane == AxisXOrientationPlane3D.XY)
                        {
                            axisscaleplane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleInside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Inside);
                            if (titleOutside)
                                tL = new Vector3(0, undersizedTitleThickness, 0);
                            else
                                tL = new Vector3(0, -undersizedTitleThickness, 0);
                            if (unitsOutside)
                                tR = new Vector3(0, undersizedAxisThickness, 0);
                            else
                                tR = new Vector3(0, -undersizedAxisThickness, 0);
                        }
                        else
                        {
                            axisscaleplane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleInside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Inside);
                            if (titleOutside)
                                tL = new Vector3(0, 0, undersizedTitleThickness);
                            else
                                tL = new Vector3(0, 0, -undersizedTitleThickness);
                            if (unitsOutside)
                                tR = new Vector3(0, 0, undersizedAxisThickness);
                            else
                                tR = new Vector3(0, 0, -undersizedAxisThickness);
                        }
                    }
                    else if (Axis.m_location == AxisXLocation3D.BottomFront)
                    {
                        cB = dims.BottomFrontLeft;
                        cE = dims.BottomFrontRight;
                        offsetY = dims.BottomFrontLeft.Y;
                        offsetZ = dims.BottomFrontLeft.Z;
                        if (Axis.m_orientationPlane == AxisXOrientationPlane3D.XY)
                        {
                            axisscaleplane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleOutside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Outside);
                            if (titleOutside)
                                tL = new Vector3(0, -undersizedTitleThickness, 0);
                            else
                                tL = new Vector3(0, undersizedTitleThickness, 0);
                            if (unitsOutside)
                                tR = new Vector3(0, -undersizedAxisThickness, 0);
                            else
                                tR = new Vector3(0, undersizedAxisThickness, 0);
                        }
                        else
                        {
                            axisscaleplane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleOutside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Outside);
                            if (titleOutside)
                                tL = new Vector3(0, 0, -undersizedTitleThickness);
                            else
                                tL = new Vector3(0, 0, undersizedTitleThickness);
                            if (unitsOutside)
                                tR = new Vector3(0, 0, -undersizedAxisThickness);
                            else
                                tR = new Vector3(0, 0, undersizedAxisThickness);
                        }
                    }
                    else if (Axis.m_location == AxisXLocation3D.BottomBack)
                    {
                        cB = dims.BottomBackLeft;
                        cE = dims.BottomBackRight;
                        offsetY = dims.BottomBackLeft.Y;
                        offsetZ = dims.BottomBackLeft.Z;
                        if (Axis.m_orientationPlane == AxisXOrientationPlane3D.XY)
                        {
                            axisscaleplane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleOutside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Outside);
                            if (titleOutside)
                                tL = new Vector3(0, -undersizedTitleThickness, 0);
                            else
                                tL = new Vector3(0, undersizedTitleThickness, 0);
                            if (unitsOutside)
                                tR = new Vector3(0, -undersizedAxisThickness, 0);
                            else
                                tR = new Vector3(0, undersizedAxisThickness, 0);
                        }
                        else
                        {
                            axisscaleplane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleInside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Inside);
                            if (titleOutside)
                                tL = new Vector3(0, 0, undersizedTitleThickness);
                            else
                                tL = new Vector3(0, 0, -undersizedTitleThickness);
                            if (unitsOutside)
                                tR = new Vector3(0, 0, undersizedAxisThickness);
                            else
                                tR = new Vector3(0, 0, -undersizedAxisThickness);
                        }
                    }
                }
                else if (axis.m_dimension == AxisDimension3D.Y)
                {
                    var Axis = (AxisY3D)axis;
                    axisOffset = graphics.m_dimensions.m_fY;
                    // Front left vertical edge. In XY an Outside title moves by -X. In YZ it moves
                    // by -Z. Both planes use the Outside alignment and helper.
                    if (Axis.m_location == AxisYLocation3D.FrontLeft)
                    {
                        cB = dims.BottomFrontLeft;
                        cE = dims.TopFrontLeft;
                        offsetX = dims.TopFrontLeft.X;
                        offsetZ = dims.TopFrontLeft.Z;
                        if (Axis.m_orientationPlane == AxisYOrientationPlane3D.XY)
                        {
                            axisscaleplane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleOutside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Outside);
                            if (titleOutside)
                                tL = new Vector3(-undersizedTitleThickness, 0, 0);
                            else
                                tL = new Vector3(undersizedTitleThickness, 0, 0);
                            if (unitsOutside)
                                tR = new Vector3(-undersizedAxisThickness, 0, 0);
                            else
                                tR = new Vector3(undersizedAxisThickness, 0, 0);
                        }
                        else
                        {
                            axisscaleplane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleOutside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Outside);
                            if (titleOutside)
                                tL = new Vector3(0, 0, -undersizedTitleThickness);
                            else
                                tL = new Vector3(0, 0, undersizedTitleThickness);
                            if (unitsOutside)
                                tR = new Vector3(0, 0, -undersizedAxisThickness);
                            else
                                tR = new Vector3(0, 0, undersizedAxisThickness);
                        }
                    }
                    else if (Axis.m_location == AxisYLocation3D.FrontRight)
                    {
                        cB = dims.BottomFrontRight;
                        cE = dims.TopFrontRight;
                        offsetX = dims.TopFrontRight.X;
                        offsetZ = dims.TopFrontRight.Z;
                        if (Axis.m_orientationPlane == AxisYOrientationPlane3D.XY)
                        {
                            axisscaleplane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleInside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Inside);
                            if (titleOutside)
                                tL = new Vector3(undersizedTitleThickness, 0, 0);
                            else
                                tL = new Vector3(-undersizedTitleThickness, 0, 0);
                            if (unitsOutside)
                                tR = new Vector3(undersizedAxisThickness, 0, 0);
                            else
                                tR = new Vector3(-undersizedAxisThickness, 0, 0);
                        }
                        else
                        {
                            axisscaleplane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleOutside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Outside);
                            if (titleOutside)
                                tL = new Vector3(0, 0, -undersizedTitleThickness);
                            else
                                tL = new Vector3(0, 0, undersizedTitleThickness);
                            if (unitsOutside)
                                tR = new Vector3(0, 0, -undersizedAxisThickness);
                            else
                                tR = new Vector3(0, 0, undersizedAxisThickness);
                        }
                    }
                    else if (Axis.m_location == AxisYLocation3D.BackLeft)
                    {
                        cB = dims.BottomBackLeft;
                        cE = dims.TopBackLeft;
                        offsetX = dims.TopBackLeft.X;
                        offsetZ = dims.TopBackLeft.Z;
                        if (Axis.m_orientationPlane == AxisYOrientationPlane3D.XY)
                        {
                            axisscaleplane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleOutside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Outside);
                            if (titleOutside)
                                tL = new Vector3(-undersizedTitleThickness, 0, 0);
                            else
                                tL = new Vector3(undersizedTitleThickness, 0, 0);
                            if (unitsOutside)
                                tR = new Vector3(-undersizedAxisThickness, 0, 0);
                            else
                                tR = new Vector3(undersizedAxisThickness, 0, 0);
                        }
                        else
                        {
                            axisscaleplane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleInside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Inside);
                            if (titleOutside)
                                tL = new Vector3(0, 0, undersizedTitleThickness);
                            else
                                tL = new Vector3(0, 0, -undersizedTitleThickness);
                            if (unitsOutside)
                                tR = new Vector3(0, 0, undersizedAxisThickness);
                            else
                                tR = new Vector3(0, 0, -undersizedAxisThickness);
                        }
                    }
                    else if (Axis.m_location == AxisYLocation3D.BackRight)
                    {
                        cB = dims.BottomBackRight;
                        cE = dims.TopBackRight;
                        offsetX = dims.TopBackRight.X;
                        offsetZ = dims.TopBackRight.Z;
                        if (Axis.m_orientationPlane == AxisYOrientationPlane3D.XY)
                        {
                            axisscaleplane = Plane3D.XY;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleInside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Inside);
                            if (titleOutside)
                                tL = new Vector3(undersizedTitleThickness, 0, 0);
                            else
                                tL = new Vector3(-undersizedTitleThickness, 0, 0);
                            if (unitsOutside)
                                tR = new Vector3(undersizedAxisThickness, 0, 0);
                            else
                                tR = new Vector3(-undersizedAxisThickness, 0, 0);
                        }
                        else
                        {
                            axisscaleplane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleInside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Inside);
                            if (titleOutside)
                                tL = new Vector3(0, 0, undersizedTitleThickness);
                            else
                                tL = new Vector3(0, 0, -undersizedTitleThickness);
                            if (unitsOutside)
                                tR = new Vector3(0, 0, undersizedAxisThickness);
                            else
                                tR = new Vector3(0, 0, -undersizedAxisThickness);
                        }
                    }
                }
                else if (axis.m_dimension == AxisDimension3D.Z)
                {
                    var Axis = (AxisZ3D)axis;
                    axisOffset = graphics.m_dimensions.m_fZ;
                    // Top left depth edge. In XZ an Outside title moves by -X with the Outside
                    // helper. In YZ it moves by +Y with the Inside helper.
                    if (Axis.m_location == AxisZLocation3D.TopLeft)
                    {
                        cB = dims.TopFrontLeft;
                        cE = dims.TopBackLeft;
                        offsetX = dims.TopFrontLeft.X;
                        offsetY = dims.TopFrontLeft.Y;
                        if (Axis.m_orientationPlane == AxisZOrientationPlane3D.XZ)
                        {
                            axisscaleplane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleOutside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Outside);
                            if (titleOutside)
                                tL = new Vector3(-undersizedTitleThickness, 0, 0);
                            else
                                tL = new Vector3(undersizedTitleThickness, 0, 0);
                            if (unitsOutside)
                                tR = new Vector3(-undersizedAxisThickness, 0, 0);
                            else
                                tR = new Vector3(undersizedAxisThickness, 0, 0);
                        }
                        else
                        {
                            axisscaleplane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleInside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Inside);
                            if (titleOutside)
                                tL = new Vector3(0, undersizedTitleThickness, 0);
                            else
                                tL = new Vector3(0, -undersizedTitleThickness, 0);
                            if (unitsOutside)
                                tR = new Vector3(0, undersizedAxisThickness, 0);
                            else
                                tR = new Vector3(0, -undersizedAxisThickness, 0);
                        }
                    }
                    else if (Axis.m_location == AxisZLocation3D.TopRight)
                    {
                        cB = dims.TopFrontRight;
                        cE = dims.TopBackRight;
                        offsetX = dims.TopFrontRight.X;
                        offsetY = dims.TopFrontRight.Y;
                        if (Axis.m_orientationPlane == AxisZOrientationPlane3D.XZ)
                        {
                            axisscaleplane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleInside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Inside);
                            if (titleOutside)
                                tL = new Vector3(undersizedTitleThickness, 0, 0);
                            else
                                tL = new Vector3(-undersizedTitleThickness, 0, 0);
                            if (unitsOutside)
                                tR = new Vector3(undersizedAxisThickness, 0, 0);
                            else
                                tR = new Vector3(-undersizedAxisThickness, 0, 0);
                        }
                        else
                        {
                            axisscaleplane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleInside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Inside);
                            if (titleOutside)
                                tL = new Vector3(0, undersizedTitleThickness, 0);
                            else
                                tL = new Vector3(0, -undersizedTitleThickness, 0);
                            if (unitsOutside)
                                tR = new Vector3(0, undersizedAxisThickness, 0);
                            else
                                tR = new Vector3(0, -undersizedAxisThickness, 0);
                        }
                    }
                    // Bottom left depth edge. Both planes use Outside. Outside moves by -X in XZ
                    // and by -Y in YZ. The locations are exclusive, so testing here with a
                    // separate if still runs at most one branch.
                    if (Axis.m_location == AxisZLocation3D.BottomLeft)
                    {
                        cB = dims.BottomFrontLeft;
                        cE = dims.BottomBackLeft;
                        offsetX = dims.BottomFrontLeft.X;
                        offsetY = dims.BottomFrontLeft.Y;
                        if (Axis.m_orientationPlane == AxisZOrientationPlane3D.XZ)
                        {
                            axisscaleplane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleOutside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Outside);
                            if (titleOutside)
                                tL = new Vector3(-undersizedTitleThickness, 0, 0);
                            else
                                tL = new Vector3(undersizedTitleThickness, 0, 0);
                            if (unitsOutside)
                                tR = new Vector3(-undersizedAxisThickness, 0, 0);
                            else
                                tR = new Vector3(undersizedAxisThickness, 0, 0);
                        }
                        else
                        {
                            axisscaleplane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleOutside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Outside);
                            if (titleOutside)
                                tL = new Vector3(0, -undersizedTitleThickness, 0);
                            else
                                tL = new Vector3(0, undersizedTitleThickness, 0);
                            if (unitsOutside)
                                tR = new Vector3(0, -undersizedAxisThickness, 0);
                            else
                                tR = new Vector3(0, undersizedAxisThickness, 0);
                        }
                    }
                    else if (Axis.m_location == AxisZLocation3D.BottomRight)
                    {
                        cB = dims.BottomFrontRight;
                        cE = dims.BottomBackRight;
                        offsetX = dims.BottomFrontRight.X;
                        offsetY = dims.BottomFrontRight.Y;
                        if (Axis.m_orientationPlane == AxisZOrientationPlane3D.XZ)
                        {
                            axisscaleplane = Plane3D.XZ;
                            if (axis.m_alignment == AxisAlignment3D.Inside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleInside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Inside);
                            if (titleOutside)
                                tL = new Vector3(undersizedTitleThickness, 0, 0);
                            else
                                tL = new Vector3(-undersizedTitleThickness, 0, 0);
                            if (unitsOutside)
                                tR = new Vector3(undersizedAxisThickness, 0, 0);
                            else
                                tR = new Vector3(-undersizedAxisThickness, 0, 0);

                        }
                        else
                        {
                            axisscaleplane = Plane3D.YZ;
                            if (axis.m_alignment == AxisAlignment3D.Outside)
                                titleMinusTickHalf = -thickness;
                            else
                            if (axis.m_alignment == AxisAlignment3D.AtCorner)
                                titleMinusTickHalf = -thickness / 2;
                            adjustAxisGraphicsForBorderScaleOutside(axis, out titleminustickhalfmin, out titleminustickhalfminMinor, AxisAlignment3D.Outside);
                            if (titleOutside)
                                tL = new Vector3(0, -undersizedTitleThickness, 0);
                            else
                                tL = new Vector3(0, undersizedTitleThickness, 0);
                            if (unitsOutside)
                                tR = new Vector3(0, -undersizedAxisThickness, 0);
                            else
                                tR = new Vector3(0, undersizedAxisThickness, 0);
                        }
                    }
                }


                // Both edge ends get the same adjustment with factor 0.25. Minor ticks use 0.25 as
                // well, while major ticks use 0.5.
                cB = graphics.Adjust_3dPtDPosition(cB, 0.25f);
                cE = graphics.Adjust_3dPtDPosition(cE, 0.25f);

                // calc the main axis
                Vector3 bodyP1, bodyP2, bodyP3, bodyP4;
                Vector3 nibTopP1, nibTopP2, nibTopP3, nibTopP4;
                Vector3 nibBottomP1, nibBottomP2, nibBottomP3, nibBottomP4;
                Vector3 majorTickBase1, majorTickBase2, minorTickBase1, minorTickBase2;
                Vector3 bottomRegionP1, bottomRegionP2;

                // Turns the edge, scale plane, thickness and tick offsets into four corners for
                // the body, four for each nib, two base points each for major and minor ticks, and
                // two corners of the bottom hit region. Every mesh and mouse region below is
                // derived from these points.
                calcMainAxisLine3d(
                     axis, cB, cE, axisscaleplane,
                     thickness,
                     titleMinusTickHalf,
                     axisTickLengthSumHalf,
                     titleminustickhalfmin,
                     axisTickLengthSumHalfMinor,
                     titleminustickhalfminMinor,
                     out bodyP1, out bodyP2, out bodyP3, out bodyP4,
                     out nibTopP1, out nibTopP2, out nibTopP3, out nibTopP4,
                     out nibBottomP1, out nibBottomP2, out nibBottomP3, out nibBottomP4,
                     out majorTickBase1, out majorTickBase2,
                     out minorTickBase1, out minorTickBase2,
                     out bottomRegionP1, out bottomRegionP2);


                // The body quad is two triangles, (P1, P2, P4) and (P4, P3, P1), which share the
                // P1–P4 diagonal. The normal check below reads vertex 0, which is P1.
                vmesh.Meshes[vpt++].pt = bodyP1;
                vmesh.Meshes[vpt++].pt = bodyP2;
                vmesh.Meshes[vpt++].pt = bodyP4;
                vmesh.Meshes[vpt++].pt = bodyP4;
                vmesh.Meshes[vpt++].pt = bodyP3;
                vmesh.Meshes[vpt++].pt = bodyP1;

                // Hit boxes are built from two opposite corners: P1 and P4 for the body top, and
                // the two bottomRegion points for the body bottom.
                axis.mesh_mouseregion_axisbody_top = new BoundingBox(bodyP1, bodyP4);

                // calculate bottom mouse region
                axis.mesh_mouseregion_axisbody_bottom = new BoundingBox(bottomRegionP1, bottomRegionP2);

                // The nib quads and their hit regions are filled only when mouse scaling is on.
                // Otherwise the nib meshes keep default vertices and the draw phase skips them
                // under the same flag.
                if (axis.m_bAllowMouseScaling)
                {
                    vpt = 0;
                    // Nib triangles are (P1, P4, P2) and (P2, P4, P3), so they split along the
                    // P2–P4 diagonal, unlike the body.
                    hmesh.Meshes[vpt++].pt = nibTopP1;
                    hmesh.Meshes[vpt++].pt = nibTopP4;
                    hmesh.Meshes[vpt++].pt = nibTopP2;
                    hmesh.Meshes[vpt++].pt = nibTopP2;
                    hmesh.Meshes[vpt++].pt = nibTopP4;
                    hmesh.Meshes[vpt++].pt = nibTopP3;

                    // With a reversed axis the top and bottom hit regions swap nibs. Mouse hits
                    // therefore follow the displayed direction, matching the swapped colors set
                    // earlier.
                    if (axis.m_bReversed)
                    {
                        // calculate Top marker region
                        axis.mesh_mouseregion_axisbody_update_top = new BoundingBox(nibBottomP1, nibBottomP3);

                        // calculate Bottom marker region
                        axis.mesh_mouseregion_axisbody_update_bottom = new BoundingBox(nibTopP1, nibTopP3);
                    }
                    else
                    {
                        // calculate Top marker region
                        axis.mesh_mouseregion_axisbody_update_top = new BoundingBox(nibTopP1, nibTopP3);

                        // calculate Bottom marker region
                        axis.mesh_mouseregion_axisbody_update_bottom = new BoundingBox(nibBottomP1, nibBottomP3);

                    }

                    vpt = 0;
                    hmesh2.Meshes[vpt++].pt = nibBottomP1;
                    hmesh2.Meshes[vpt++].pt = nibBottomP4;
                    hmesh2.Meshes[vpt++].pt = nibBottomP2;
                    hmesh2.Meshes[vpt++].pt = nibBottomP2;
                    hmesh2.Meshes[vpt++].pt = nibBottomP4;
                    hmesh2.Meshes[vpt++].pt = nibBottomP3;

                    // Normals are computed per mesh from its triangle vertices.
                    GeometryTools.ComputeNormals(hmesh.Meshes, makepolyline);
                    GeometryTools.ComputeNormals(hmesh2.Meshes, makepolyline);
                }

                GeometryTools.ComputeNormals(vmesh.Meshes, makepolyline);

                // If the body's first normal is within 90° of the camera-to-vertex direction, it
                // points away from the viewer. In that case all built meshes are flipped together,
                // since the nibs take their orientation from the body's test.
                if (GeometryTools.AngleBetween(vmesh.Meshes[0].normal, vmesh.Meshes[0].pt - graphics.m_camera.Position) < Math.PI / 2)
                {
                    GeometryTools.FlipNormals(vmesh.Meshes);

                    if (axis.m_bAllowMouseScaling)
                    {
                        GeometryTools.FlipNormals(hmesh.Meshes);
                        GeometryTools.FlipNormals(hmesh2.Meshes);
                    }
                }


                // Planes used for mouse scaling, built from a point and a normal. For an X axis:
                // the plane y = -fY/2 with normal +Y. For a Y axis: x = -fX/2 with normal +X. For
                // a Z axis: a point at z = fX/2 with normal +Y.
                if (axis is AxisX3D)
                    axis.mouseRegionScalePlane = new Plane(new Vector3(0, -m_view3D.m_dimensions.m_fY / 2, 0), new Vector3(0.0f, 1.0f, 0.0f));
                else if (axis is AxisY3D)
                    axis.mouseRegionScalePlane = new Plane(new Vector3(-m_view3D.m_dimensions.m_fX / 2, 0, 0), new Vector3(1.0f, 0.0f, 0.0f));
                else if (axis is AxisZ3D)
                    axis.mouseRegionScalePlane = new Plane(new Vector3(0, 0, m_view3D.m_dimensions.m_fX / 2), new Vector3(0.0f, 1.0f, 0.0f));

                // Starting format taken from the encoded string table. The auto division or auto
                // format steps below replace it with a computed format.
                string labelsNumberFormat = EncodedStrings.Get(341);
                string labelNumberFormat = axis.m_strLabelsNumberFormat;
                // Screen projections of the body's P1 and P2. Their separation is the on-screen
                // axis length, which drives how many divisions fit.
                Vector2 startD2 = graphics.Convert_3dPt_ToScreen(bodyP1);
                Vector2 endD2 = graphics.Convert_3dPt_ToScreen(bodyP2);
                string labelTimeFormat = axis.m_strLabelsTimeFormat;
                bool isLogarithmic = axis.m_scaleType == ScaleType.Logarithmic;
                Font labelFont = axis.m_labelsFont;


                // Calculate Axis labels
                if (axis.m_bAutoDivSpacing && !isLogarithmic && axis.m_bCustomTicksEnabled == false)
                {
                    // Returns the tick values and writes the matching format string through the
                    // out parameter.
                    axis.m_pAutoDivPoint = axis.calculateAutoDiv(startD2, endD2, out labelsNumberFormat);
                    if (axis.m_bAutoFormatLabels)
                    {
                        if (axis.m_valueType == AxisValueType.Time)
                        {
                            labelTimeFormat = labelsNumberFormat;
                        }
                        else
                        {
                            labelNumberFormat = labelsNumberFormat;
                        }
                    }
                }
                else
                {
                    // The widest label, measured in the label font, together with the label angle
                    // and the screen span, gives the division spacing. Adding 0.5 before the int
                    // cast rounds it for non-negative values: 37.6 becomes 38.
                    string maximumLabel = axis.GetMaximumLabelString();
                    var maximumLabelFontSize = m_rd.MeasureCorrectStringDims(maximumLabel, labelFont);

                    Vector2 difference = startD2 - endD2;
                    axis.m_iAutoDivSpacing = (int)(GeometryTools.CalculateLabelDistance(maximumLabelFontSize, axis.m_dLabelsAngle, difference) + 0.5);
                    // Custom ticks keep only values within [minimum, maximum], in list order.
                    // Example: ticks 0, 5, 15 on a 0..10 axis give [0, 5], and the array is shrunk
                    // from 3 to 2.
                    if (axis.m_bCustomTicksEnabled)
                    {
                        var count = axis.m_listCustomTicks.Count;
                        var customTicks = new double[count];
                        int customTicksIndex = 0;
                        for (int customTickIndex = 0; customTickIndex < count; customTickIndex++)
                        {
                            double value = axis.m_listCustomTicks[customTickIndex].m_dValue;
                            if (axis.m_dMinimum <= value && value <= axis.m_dMaximum)
                            {
                                customTicks[customTicksIndex] = value;
                                customTicksIndex++;
                            }
                        }
                        if (customTicksIndex != count)
                            System.Array.Resize(ref customTicks, customTicksIndex);

                        axis.m_pAutoDivPoint = customTicks;
                    }
                    else
                    if (isLogarithmic)
                    {
                        // A logarithmic scale takes its division points from
                        // calculateLogarithmicAutoDiv, with no format step afterwards.
                        axis.m_pAutoDivPoint = axis.calculateLogarithmicAutoDiv();
                    }
                    else
                    {
                        // Equal divisions sized by the screen length in whole pixels; the
                        // fractional part of the length is dropped.
                        axis.m_pAutoDivPoint = axis.calculateEqualDiv((int)difference.Length(), 0);

                        if (axis.m_bAutoFormatLabels)
                        {
                            // The point count is clamped to at least 2, so the divisor count - 1
                            // is never 0. Example: range 0..100 with 6 points gives a step of 20,
                            // and the format is chosen for that step. In this branch both Time and
                            // DateTime take it as the time format.
                            int tmpcount = 2;
                            if (axis.m_pAutoDivPoint != null) tmpcount = axis.m_pAutoDivPoint.Length;
                            if (tmpcount < 2) tmpcount = 2;
                            double tmpdouble = 0.0;
                            axis.determineNumberFormat((axis.m_dMaximum - axis.m_dMinimum) / (tmpcount - 1), ref labelsNumberFormat, ref tmpdouble);
                            if (axis.m_valueType == AxisValueType.Time || axis.m_valueType == AxisValueType.DateTime)
                            {
                                labelTimeFormat = labelsNumberFormat;
                            }
                            else
                            {
                                labelNumberFormat = labelsNumberFormat;
                            }
                        }
                    }
                }

                // A null division array means no ticks and no labels. Each tick is one line of two
                // vertices, so the buffer is sized for every point and trimmed after the loop.
                int axisLabelsCount = 0;
                if (axis.m_pAutoDivPoint != null) axisLabelsCount = axis.m_pAutoDivPoint.Length;
                int axisQuadsCount = axisLabelsCount * 2;
                axis.m_oGridLinesMajor = new graphics_mesh_Meshes();
                ColoredVertex[] cubebuff_ticks_mayor = new ColoredVertex[axisQuadsCount];
                axis.m_oGridLinesMajor.Mesh = cubebuff_ticks_mayor;
                axis.m_oGridLinesMajor.VertexFormat = MeshVertexFormat.PositionColor;

                int cubebuff_ticks_mayor_id = 0;
                double axisLabelValue;
                System.Drawing.RectangleF rect = System.Drawing.RectangleF.Empty;

                #region majorTick
                // With no major tick style the vertex color is 0. Such a mesh is never drawn,
                // since drawing also requires a visible style.
                int tickColor = 0;
                if (axis.m_majorTickStyle != null)
                    tickColor = axis.m_majorTickStyle.m_color.ToArgb();


                string title;
                Vector3 labelPos = default(Vector3);
                Vector2 onscreen = default(Vector2);
                float axispos = 0.0f;
                Vector3 startpoint = default(Vector3);
                Vector3 endpoint = default(Vector3);
                // The side on which labels sit and their offset vector are worked out once, at the
                // first labelled tick, and reused for all later ticks.
                bool baParam = true;
                bool CalculationDone = false;
                Vector3 LTopBottomDir = default(Vector3);

                // Values outside [minimum, maximum] produce neither tick vertices nor a label, so
                // the buffer may end up shorter than allocated.
                for (int axisLabelIndex = 0; axisLabelIndex < axisLabelsCount; ++axisLabelIndex)
                {
                    axisLabelValue = axis.m_pAutoDivPoint[axisLabelIndex];

                    if (axis.m_dMinimum <= axisLabelValue && axisLabelValue <= axis.m_dMaximum)
                    {

                        // Only the coordinate for this axis's dimension becomes the tick position.
                        // The other two keep the edge's fixed offsets, so every tick sits on the
                        // same edge.
                        axispos = axis.calculatePositionOnAxis(axisLabelValue, axisOffset);

                        if (axis.m_dimension == AxisDimension3D.X) { offsetX = axispos; }
                        else
                            if (axis.m_dimension == AxisDimension3D.Y) { offsetY = axispos; }
                        else
                                if (axis.m_dimension == AxisDimension3D.Z) { offsetZ = axispos; }

                        // Each tick runs between the two major base points moved to the tick
                        // position, adjusted with factor 0.5.
                        startpoint = graphics.Adjust_3dPtDPosition(new Vector3(majorTickBase1.X + offsetX, majorTickBase1.Y + offsetY, majorTickBase1.Z + offsetZ), 0.5f);
                        endpoint = graphics.Adjust_3dPtDPosition(new Vector3(majorTickBase2.X + offsetX, majorTickBase2.Y + offsetY, majorTickBase2.Z + offsetZ), 0.5f);


                        var m = new ColoredVertex(startpoint.X, startpoint.Y, startpoint.Z, tickColor);
                        cubebuff_ticks_mayor[cubebuff_ticks_mayor_id++] = m;

                        m = new ColoredVertex(endpoint.X, endpoint.Y, endpoint.Z, tickColor);
                        cubebuff_ticks_mayor[cubebuff_ticks_mayor_id++] = m;

                        if (axis.m_bLabelsVisible)
                        {
                            if (CalculationDone == false)
                            {
                                // Labels go beyond whichever tick end lies farther from the edge's
                                // begin corner. They are pushed m_iLabelTickGap further along the
                                // tick's own direction, away from the axis.
                                if (Vector3.DistanceSquared(cB, startpoint) > Vector3.DistanceSquared(cB, endpoint))
                                {
                                    baParam = true;
                                }
                                else
                                {
                                    baParam = false;
                                }
                                CalculationDone = true;
                                if (baParam)
                                {
                                    var dir = (startpoint - endpoint);
                                    dir.Normalize();
                                    LTopBottomDir = (float)axis.m_iLabelTickGap * dir;
                                }
                                else
                                {
                                    var dir = (endpoint - startpoint);
                                    dir.Normalize();
                                    LTopBottomDir = (float)axis.m_iLabelTickGap * dir;
                                }
                            }



                            // The same offset is added to the chosen tick end of every tick, so
                            // labels line up at a constant distance from their ticks.
                            if (baParam)
                            {
                                labelPos = startpoint + LTopBottomDir;
                            }
                            else
                            {
                                labelPos = endpoint + LTopBottomDir;
                            }

                            onscreen = graphics.Convert_3dPt_ToScreen(labelPos);

                            // An overriding label text for this value wins. A null or empty
                            // override falls back to the value formatted with the time and number
                            // formats chosen above.
                            title = axis.GetOverRidenLabelsByIndex(axisLabelValue);
                            if (title == null || title.Length == 0)
                            {
                                title = axis.FormatAxisValue(axisLabelValue, labelTimeFormat, labelNumberFormat);
                            }

                            // Screen positions are rounded to whole pixels. Math.Round rounds
                            // halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
                            var onscreenPos = new PointFloat((int)Math.Round(onscreen.X), (int)Math.Round(onscreen.Y));
                            // Each label is centered on its point both ways and rotated by the
                            // axis label angle.
                            axis.m_listAxisLabels2D.Add(new Text2D(axis, null, title, onscreenPos, labelFont, axis.m_labelsFontColor, Alignment.Center, Alignment.Center, axis.m_dLabelsAngle, ref rect));
                        }
                    }


                }

                // Drops the unused tail left by skipped out-of-range values, so the mesh holds
                // only real tick vertices.
                if (cubebuff_ticks_mayor.Length > cubebuff_ticks_mayor_id)
                {
                    System.Array.Resize(ref cubebuff_ticks_mayor, cubebuff_ticks_mayor_id);
                    axis.m_oGridLinesMajor.Mesh = cubebuff_ticks_mayor;
                }

                #endregion majorTick




                #region minor_tick
                // The same condition guards drawing below. When minor ticks are off or custom
                // ticks are on, the old minor mesh is neither rebuilt nor drawn.
                if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
                {

                    // Minor positions are derived from the major division points just computed, so
                    // they must be calculated after the major ticks.
                    axis.m_pAutoDivPointMinor = calculateAutoDivMinor(axis.m_pAutoDivPoint, axis);
                    int axisMinorLabelsCount = axis.m_pAutoDivPointMinor.Length;

                    axis.m_oGridLinesMinor = new graphics_mesh_Meshes();

                    ColoredVertex[] cubebuff_ticks_minor = new ColoredVertex[axisMinorLabelsCount * 2];

                    axis.m_oGridLinesMinor.Mesh = cubebuff_ticks_minor;
                    axis.m_oGridLinesMinor.VertexFormat = MeshVertexFormat.PositionColor;

                    double axisMinorLabelValue;
                    int cubebuff_ticks_minor_id = 0;
                    // Despite its name, this holds the minor tick style's color.
                    int tickColorMajor = 0;
                    tickColorMajor = axis.m_minorTickStyle.m_color.ToArgb();

                    for (int axisMinorLabelIndex = 0; axisMinorLabelIndex < axisMinorLabelsCount; ++axisMinorLabelIndex)
                    {
                        axisMinorLabelValue = axis.m_pAutoDivPointMinor[axisMinorLabelIndex];

                        // Same range filter and position substitution as the major ticks, with the
                        // minor base points and factor 0.25. Minor ticks get no labels.
                        if (axis.m_dMinimum <= axisMinorLabelValue && axisMinorLabelValue <= axis.m_dMaximum)
                        {
                            axispos = axis.calculatePositionOnAxis(axisMinorLabelValue, axisOffset);

                            if (axis.m_dimension == AxisDimension3D.X) { offsetX = axispos; }
                            else
                                if (axis.m_dimension == AxisDimension3D.Y) { offsetY = axispos; }
                            else
                                    if (axis.m_dimension == AxisDimension3D.Z) { offsetZ = axispos; }

                            startpoint = graphics.Adjust_3dPtDPosition(new Vector3(minorTickBase1.X + offsetX, minorTickBase1.Y + offsetY, minorTickBase1.Z + offsetZ), 0.25f);
                            endpoint = graphics.Adjust_3dPtDPosition(new Vector3(minorTickBase2.X + offsetX, minorTickBase2.Y + offsetY, minorTickBase2.Z + offsetZ), 0.25f);

                            var m = new ColoredVertex(startpoint.X, startpoint.Y, startpoint.Z, tickColorMajor);
                            cubebuff_ticks_minor[cubebuff_ticks_minor_id++] = m;

                            m = new ColoredVertex(endpoint.X, endpoint.Y, endpoint.Z, tickColorMajor);
                            cubebuff_ticks_minor[cubebuff_ticks_minor_id++] = m;

                        }
                    }

                    // Trimmed like the major buffer so that skipped values leave no default
                    // vertices.
                    if (cubebuff_ticks_minor.Length > cubebuff_ticks_minor_id)
                    {
                        System.Array.Resize(ref cubebuff_ticks_minor, cubebuff_ticks_minor_id);
                        axis.m_oGridLinesMinor.Mesh = cubebuff_ticks_minor;
                    }

                }
                #endregion minor_tick





                #region Title
                // The title lies along the edge shifted by tL. Its angle follows the projected
                // screen direction of that edge: the result of CalcAngleOfLineVectorFloat is
                // multiplied by -180/π and the title's own angle is added.
                if (axis.m_title != null && axis.m_title.m_bVisible)
                {
                    Vector3 titleEndPoint1 = cB + tL;
                    Vector3 titleEndPoint2 = cE + tL;


                    Vector2 titlePosition1 = graphics.Convert_3dPt_ToScreen(titleEndPoint1);
                    Vector2 titlePosition2 = graphics.Convert_3dPt_ToScreen(titleEndPoint2);


                    double titleAngle = -180 * ChartTools.CalcAngleOfLineVectorFloat(new PointFloat(titlePosition1.X, titlePosition1.Y), new PointFloat(titlePosition2.X, titlePosition2.Y)) / Math.PI + axis.m_title.m_dAngle;
                    // When upside-down text is not allowed, a negative angle gets 360 added, then
                    // any angle strictly between 90 and 270 loses 180. Example: -120 becomes 240
                    // and then 60.
                    if (!axis.m_title.m_bAllowUpsideDown)
                    {
                        if (titleAngle < 0) titleAngle += 360;
                        if (titleAngle > 90 && titleAngle < 270) titleAngle -= 180;
                    }


                    Vector3 titlePos;
                    titlePos = default(Vector3);
                    // Beginning alignments use the begin end, End alignments use the far end, and
                    // any other alignment uses the midpoint of the shifted edge.
                    if (axis.m_title.m_alignment == AxisTitleAlignment3D.InsideBeginning || axis.m_title.m_alignment == AxisTitleAlignment3D.OutsideBeginning)
                        titlePos = titleEndPoint1;
                    else if (axis.m_title.m_alignment == AxisTitleAlignment3D.InsideEnd || axis.m_title.m_alignment == AxisTitleAlignment3D.OutsideEnd)
                        titlePos = titleEndPoint2;
                    else
                        titlePos = (titleEndPoint1 + titleEndPoint2) / 2.0f;


                    // The text size is measured only while seg is Empty. It is then kept and
                    // reused, both for the Text2D and for the background rectangle drawn below.
                    if (axis.m_title.seg == System.Drawing.RectangleF.Empty)
                        axis.m_title.seg = (System.Drawing.RectangleF)m_rd.MeasureCorrectStringDims(axis.m_title.m_strTitleText, axis.m_title.m_font);

                    Vector2 titlePos2D = graphics.Convert_3dPt_ToScreen(titlePos);
                    PointFloat titleOnscreenPos = new PointFloat(titlePos2D.X, titlePos2D.Y);
                    // The title text is cached on the axis, and its shadows are created from that
                    // cached text. These backups are what later calls return without rebuilding.
                    axis.axisTitleBackup = new Text2D(axis.m_title, axis.m_title, axis.m_title.m_strTitleText, titleOnscreenPos, axis.m_title.m_font, axis.m_title.m_color, Alignment.Center, Alignment.Center, titleAngle, ref axis.m_title.seg);


                    axis.axisTitleShadowsBackup = new List<Text2D>();

                    axis.axisTitleShadowsBackup.AddRange(axis.m_title.m_shadow.CreateShadows(axis.axisTitleBackup));
                }

                // Units are placed like the title, but with tR. Their angle is always folded out
                // of the 90..270 range, since no upside-down setting is checked here.
                if (axis.m_units != null && axis.m_units.m_bVisible)
                {
                    Vector3 unitsEndPoint1 = cB + tR;
                    Vector3 unitsEndPoint2 = cE + tR;

                    Vector2 unitsPosition1 = graphics.Convert_3dPt_ToScreen(unitsEndPoint1);
                    Vector2 unitsPosition2 = graphics.Convert_3dPt_ToScreen(unitsEndPoint2);

                    double unitsAngle = -180 * ChartTools.CalcAngleOfLineVectorFloat(new PointFloat(unitsPosition1.X, unitsPosition1.Y), new PointFloat(unitsPosition2.X, unitsPosition2.Y)) / Math.PI + axis.m_units.m_dAngle;
                    if (unitsAngle < 0) unitsAngle += 360;
                    if (unitsAngle > 90 && unitsAngle < 270) unitsAngle -= 180;



                    Vector3 unitsPos;

                    unitsPos = default(Vector3);
                    if (axis.m_units.m_alignment == AxisTitleAlignment3D.InsideBeginning || axis.m_units.m_alignment == AxisTitleAlignment3D.OutsideBeginning)
                        unitsPos = unitsEndPoint1;
                    else if (axis.m_units.m_alignment == AxisTitleAlignment3D.InsideEnd || axis.m_units.m_alignment == AxisTitleAlignment3D.OutsideEnd)
                        unitsPos = unitsEndPoint2;
                    else
                        unitsPos = (unitsEndPoint1 + unitsEndPoint2) / 2.0f;


                    if (axis.m_units.seg == System.Drawing.RectangleF.Empty)
                        axis.m_units.seg = (System.Drawing.RectangleF)m_rd.MeasureCorrectStringDims(axis.m_units.m_strTitleText, axis.m_units.m_font);

                    Vector2 unitsPos2D = graphics.Convert_3dPt_ToScreen(unitsPos);
                    PointFloat unitsOnscreenPos = new PointFloat(unitsPos2D.X, unitsPos2D.Y);
                    axis.axisUnitsBackup = new Text2D(axis.m_units, axis.m_units, axis.m_units.m_strTitleText, unitsOnscreenPos, axis.m_units.m_font, axis.m_units.m_color, Alignment.Center, Alignment.Center, unitsAngle, ref axis.m_units.seg);


                    axis.axisUnitsShadowsBackup = new List<Text2D>();

                    axis.axisUnitsShadowsBackup.AddRange(axis.m_units.m_shadow.CreateShadows(axis.axisUnitsBackup));
                }
                #endregion

                // Cleared only after a full rebuild. A blinking highlight still forces the next
                // rebuild through the other half of the entry condition.
                axis.m_bChanged = false;
            }


            // Drawing runs on every call, using whatever meshes the axis currently holds. The body
            // is drawn with the axis material, and ticks use the black material set next.
            m_rd.Device.Material = axis.m_material.material;


            m_rd.DrawMesh(axis.m_oMeshMajorTicks);


            m_rd.Device.Material = graphics.m_matptBlack;



            // Same guard as the minor build step, so a mesh left over from when minor ticks were
            // shown is not drawn.
            if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
            {

                m_rd.DrawMesh(axis.m_oGridLinesMinor);
            }

            if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
                m_rd.DrawMesh(axis.m_oGridLinesMajor);

            // The nibs use the axis material like the body. The black material is restored
            // afterwards for whatever is drawn next.
            if (axis.m_bAllowMouseScaling)
            {
                m_rd.Device.Material = axis.m_material.material;
                m_rd.DrawMesh(axis.m_oMeshMouseside);
                m_rd.DrawMesh(axis.m_oBorderMouseSide);
                m_rd.Device.Material = graphics.m_matptBlack;
            }


            // TEXTS
            if (axis.axisTitleBackup != null && axis.m_title != null)
            {
                // Background rectangle centered on the title's screen point, sized by the measured
                // seg and rotated by the text's angle. Example: seg 80×20 at (200, 100) gives a
                // rectangle at (160, 90).
                System.Drawing.RectangleF segBefore = new System.Drawing.RectangleF(axis.axisTitleBackup.m_pt.X - (axis.m_title.seg.Width / 2), axis.axisTitleBackup.m_pt.Y - (axis.m_title.seg.Height / 2), axis.m_title.seg.Width, axis.m_title.seg.Height);
                PaintGraphicsBackground(segBefore, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, System.Drawing.RectangleF.Empty, axis.axisTitleBackup.m_graphicsAngle, axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false);
            }

            if (axis.axisUnitsBackup != null && axis.m_units != null)
            {
                System.Drawing.RectangleF segBefore = new System.Drawing.RectangleF(axis.axisUnitsBackup.m_pt.X - (axis.m_units.seg.Width / 2), axis.axisUnitsBackup.m_pt.Y - (axis.m_units.seg.Height / 2), axis.m_units.seg.Width, axis.m_units.seg.Height);
                PaintGraphicsBackground(segBefore, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, System.Drawing.RectangleF.Empty, axis.axisUnitsBackup.m_graphicsAngle, axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false);
            }

            // Returns the axis's cached objects, whether they were rebuilt in this call or kept
            // from an earlier one.
            list2D = axis.m_listAxisLabels2D;
            axisTitle = axis.axisTitleBackup;
            axisUnits = axis.axisUnitsBackup;
            axisTitleShadows = axis.axisTitleShadowsBackup;
            axisUnitsShadows = axis.axisUnitsShadowsBackup;

        }
        #endregion
    }
}
