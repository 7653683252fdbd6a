/*
 * Builds the triangle vertex lists for flag and cross point markers and holds a set of geometry
 * and color helpers used alongside them. The two triangulation methods lay out each shape's
 * outlines in a local frame around (0,0). They rotate those outlines by the marker angle, add the
 * center point, and write three PointFloatColored vertices per triangle into an array whose size
 * they work out beforehand. The other helpers compute axis-aligned bounds of rotated rectangles,
 * thin runs of nearly identical points, count line primitives per line style, find a line's angle
 * and blend colors. Several virtual members forward to static versions or, in this base class,
 * report nothing found, so derived engines can override them. The only instance state touched is
 * m_TextureUVContainer, in the texture update.
 */
using System;
using System.Linq;

using System.Drawing;
using System.IO;
using SharpDX;
using Arction.RenderingDefinitions;
using System.ComponentModel.Composition;

namespace Arction.RenderingEngine
{
    public abstract partial class RenderingEngineBase : IRenderingEngine, IDisposable
    {
        /// <summary>
        /// 标记图示
        /// </summary>
        /// <param name="centerPoint">标记的中心点</param>
        /// <param name="shape">标记的形状</param>
        /// <param name="width">标记的宽度</param>
        /// <param name="height">标记的高度</param>
        /// <param name="borderWidth">标记的边框粗细</param>
        /// <param name="angle">标记图示的旋转角度</param>
        /// <param name="color1">标记的旗面颜色</param>
        /// <param name="color2">标记的旗杆颜色</param>
        /// <param name="color3">标记的特殊图标颜色</param>
        /// <param name="colorBorder">标记的边框颜色</param>
        /// <param name="stickWidth">标记图示柄的粗细</param>
        /// <returns>标记图示由多个三角面片组成，三角面片组成了标记图示的形状</returns>
        public static PointFloatColored[] TriangulateFlagList(PointFloat centerPoint, Shape shape, float width, float height, float borderWidth, 
                                                              float angle, ArgbColorArray color1, ArgbColorArray color2, ArgbColorArray color3, 
                                                              ArgbColorArray colorBorder, float stickWidth)
        {
            // The local origin is the foot of the stick, which ends up at centerPoint. For
            // example, width 20, height 30 and stickWidth 2 give a stick spanning x -1..1 and y
            // -30..0. The flag body then spans x 1..19 and y -30..-15, so the whole marker is
            // width wide and the flag covers the half of the stick farthest from the origin.
            float thickness = stickWidth;

            // Four triangles is the bare flag: two for the flag body and two for the stick. The
            // border and icon blocks add their own counts. The output array is sized from this
            // total, so any triangle written below that is not counted here would index past the
            // end of the array.
            int numTriangles = 4;
            bool isWingsInsideFlag = false;
            bool isFlagBorderNeeded = false;
            Vector2 pointCenterWing1_V0 = new Vector2(0, 0);
            Vector2 pointCenterWing1_V1 = new Vector2(0, 0);
            Vector2 pointCenterWing1_V2 = new Vector2(0, 0);
            Vector2 pointCenterWing2_V0 = new Vector2(0, 0);
            Vector2 pointCenterWing2_V1 = new Vector2(0, 0);
            Vector2 pointCenterWing2_V2 = new Vector2(0, 0);

            Vector2 pointTailStick_V0 = new Vector2(0, 0);
            Vector2 pointTailStick_V1 = new Vector2(0, 0);
            Vector2 pointTailStick_V2 = new Vector2(0, 0);
            Vector2 pointTailStick_V3 = new Vector2(0, 0);

            Vector2 pointFlagBody_V0 = new Vector2(0, 0);
            Vector2 pointFlagBody_V1 = new Vector2(0, 0);
            Vector2 pointFlagBody_V2 = new Vector2(0, 0);
            Vector2 pointFlagBody_V3 = new Vector2(0, 0);

            Vector2 pointFlagBorder_tailStick_V0 = new Vector2(0, 0);
            Vector2 pointFlagBorder_tailStick_V1 = new Vector2(0, 0);
            Vector2 pointFlagBorder_tailStick_V2 = new Vector2(0, 0);
            Vector2 pointFlagBorder_tailStick_V3 = new Vector2(0, 0);

            Vector2 pointFlagBorder_flag_V0 = new Vector2(0, 0);
            Vector2 pointFlagBorder_flag_V1 = new Vector2(0, 0);
            Vector2 pointFlagBorder_flag_V2 = new Vector2(0, 0);
            Vector2 pointFlagBorder_flag_V3 = new Vector2(0, 0);

            Vector2 pointBorderFill_V0 = new Vector2(0, 0);
            Vector2 pointBorderFill_V1 = new Vector2(0, 0);

            // The angle is in degrees and is negated before becoming a Z rotation. The rotation is
            // applied about the local origin, so the marker pivots around the stick foot rather
            // than around the flag.
            Matrix rotation = Matrix.RotationZ(-angle * (float)Math.PI / 180);

            // dWidth is the flag's width beyond the stick, and dHeight is half the stick height,
            // which is the flag body's height.
            float dWidth = width - thickness;
            float dHeight = height / 2;

            // The stick rectangle runs from y = -height up to 0 and is centered on x = 0. V0..V3
            // run around its corners, and the triangles below rely on that order.
            pointTailStick_V1 = new Vector2(-thickness / 2, -height);
            pointTailStick_V2 = new Vector2(thickness / 2, -height);
            pointTailStick_V3 = new Vector2(thickness / 2, 0);
            pointTailStick_V0 = new Vector2(-thickness / 2, 0);

            // The flag body starts at the stick's top-right corner, V3, and extends dWidth to the
            // right and dHeight toward the origin.
            pointFlagBody_V3 = pointTailStick_V2;
            pointFlagBody_V2 = new Vector2(pointFlagBody_V3.X + dWidth, pointFlagBody_V3.Y);
            pointFlagBody_V1 = new Vector2(pointFlagBody_V2.X, pointFlagBody_V3.Y + dHeight);
            pointFlagBody_V0 = new Vector2(pointFlagBody_V3.X, pointFlagBody_V3.Y + dHeight);


            ArgbColorArray color1Argb = color1;
            ArgbColorArray color2Argb = color2;
            ArgbColorArray color3Argb = color3;
            ArgbColorArray colorBorderArgb = colorBorder;


            // A zero or negative borderWidth skips the outline entirely, and no border vertices
            // are emitted.
            if (borderWidth > 0)
            {
                // This adds 14 triangles, one per row of vDataPointBorder below: seven bands of
                // two triangles each.
                numTriangles += 7 * 2;
                isFlagBorderNeeded = true;
                float fBorderWidth = borderWidth;

                // The stick's outline is grown by borderWidth on every side. With the example
                // above and borderWidth 1, its corners become (-2,-31), (2,-31), (2,1) and (-2,1).
                pointFlagBorder_tailStick_V0 = new Vector2(pointTailStick_V1.X - fBorderWidth, pointTailStick_V1.Y - fBorderWidth);
                pointFlagBorder_tailStick_V1 = new Vector2(pointTailStick_V2.X + fBorderWidth, pointTailStick_V2.Y - fBorderWidth);
                pointFlagBorder_tailStick_V2 = new Vector2(pointTailStick_V3.X + fBorderWidth, pointTailStick_V3.Y + fBorderWidth);
                pointFlagBorder_tailStick_V3 = new Vector2(pointTailStick_V0.X - fBorderWidth, pointTailStick_V0.Y + fBorderWidth);

                // The flag outline shares the stick outline's top-right corner. It extends
                // borderWidth past the flag's far edge and past its lower edge, so for the example
                // it reaches (20,-31) and (20,-14).
                pointFlagBorder_flag_V0 = pointFlagBorder_tailStick_V1;
                pointFlagBorder_flag_V1 = new Vector2(pointFlagBody_V2.X + fBorderWidth, pointFlagBody_V2.Y - fBorderWidth);
                pointFlagBorder_flag_V2 = new Vector2(pointFlagBorder_flag_V1.X, pointFlagBody_V1.Y + fBorderWidth);
                pointFlagBorder_flag_V3 = new Vector2(pointFlagBorder_flag_V0.X, pointFlagBorder_flag_V2.Y);

                // Moving the flag's near edge right by borderWidth opens a strip between the stick
                // and the flag. The last two border triangles fill this strip in the border color,
                // which separates the flag visually from the stick.
                pointFlagBody_V3.X = pointFlagBody_V3.X + fBorderWidth;
                pointFlagBody_V0.X = pointFlagBody_V0.X + fBorderWidth;

                //点边框（尾巴柄）
                pointBorderFill_V0.X = pointTailStick_V2.X;
                // The fill corners sit on the stick's right edge: V0 at the stick top and V1 level
                // with the flag's lower edge. Together with the shifted flag corners they bound
                // the separating strip.
                pointBorderFill_V0.Y = pointTailStick_V2.Y;

                pointBorderFill_V1.X = pointTailStick_V3.X;
                pointBorderFill_V1.Y = pointFlagBody_V0.Y;
            }


            // The icon is added only for SpecialIcon and only when the flag body has positive
            // width and height. Otherwise the shape is drawn as a plain flag with no icon
            // triangles.
            if (shape == Shape.SpecialIcon
                && dHeight > 0 && dWidth > 0)
            {
                numTriangles += 2 * 1;
                isWingsInsideFlag = true;
                float dHeightTmp;
                // The icon's nominal height is 18/28 of the flag height, capped at the flag width.
                // dXY is that height divided by 18, and it is the unit the wing coordinates are
                // written in. For height 30: 15 * 18/28 ≈ 9.64, which is under dWidth 18, so dXY ≈
                // 0.536 and the wing tips reach about ±5.9 from the center.
                float dCoeffWingsHeight = 18.0f;
                float dMarkHeightFixed = 28.0f;

                float dCoeffWingsHeightPerMarkHeightFixed = dCoeffWingsHeight / dMarkHeightFixed;
                dHeightTmp = dHeight * dCoeffWingsHeightPerMarkHeightFixed;
                if (dHeightTmp > dWidth)
                {
                    dHeightTmp = dWidth;
                }

                // The icon is centered on the flag body as it stands after the border shift, so a
                // border moves the icon right by half of borderWidth.
                Vector2 vCenterOfRect = new Vector2((pointFlagBody_V3.X + pointFlagBody_V2.X) / 2, (pointFlagBody_V3.Y + pointFlagBody_V0.Y) / 2);
                float dXY = dHeightTmp / dCoeffWingsHeight;

                // The second wing uses the first wing's offsets negated, so the two triangles are
                // point-symmetric about the flag center.
                pointCenterWing1_V0 = new Vector2(-0.25f * dXY, +1 * dXY) + vCenterOfRect;
                pointCenterWing1_V1 = new Vector2(-8 * dXY, +3f * dXY) + vCenterOfRect;
                pointCenterWing1_V2 = new Vector2(+2f * dXY, -11 * dXY) + vCenterOfRect;
                pointCenterWing2_V0 = new Vector2(+0.25f * dXY, -1 * dXY) + vCenterOfRect;
                pointCenterWing2_V1 = new Vector2(+8f * dXY, -3 * dXY) + vCenterOfRect;
                pointCenterWing2_V2 = new Vector2(-2 * dXY, +11 * dXY) + vCenterOfRect;
            }

            PointFloatColored[] ppoints;

            Vector2[] vDataPointBorder = null;

            int numPoints;


            // The buffer holds exactly numTriangles * 3 vertices. With both a border and an icon
            // that is (4 + 14 + 2) * 3 = 60.
            ppoints = new PointFloatColored[(numTriangles) * 3];

            // Transform positions around (0,0)
            if (angle != 0)
            {
                // Every piece is rotated about the same local origin before the center offset is
                // added, which keeps the pieces aligned with one another. A zero angle skips this
                // work, leaving the coordinates unrotated.
                pointTailStick_V1 = Vector2.TransformCoordinate(pointTailStick_V1, rotation);
                pointTailStick_V2 = Vector2.TransformCoordinate(pointTailStick_V2, rotation);
                pointTailStick_V3 = Vector2.TransformCoordinate(pointTailStick_V3, rotation);
                pointTailStick_V0 = Vector2.TransformCoordinate(pointTailStick_V0, rotation);

                pointFlagBody_V0 = Vector2.TransformCoordinate(pointFlagBody_V0, rotation);
                pointFlagBody_V1 = Vector2.TransformCoordinate(pointFlagBody_V1, rotation);
                pointFlagBody_V2 = Vector2.TransformCoordinate(pointFlagBody_V2, rotation);
                pointFlagBody_V3 = Vector2.TransformCoordinate(pointFlagBody_V3, rotation);

                //点边框
                if (isFlagBorderNeeded == true)
                {
                    pointFlagBorder_tailStick_V0 = Vector2.TransformCoordinate(pointFlagBorder_tailStick_V0, rotation);
                    pointFlagBorder_tailStick_V1 = Vector2.TransformCoordinate(pointFlagBorder_tailStick_V1, rotation);
                    pointFlagBorder_tailStick_V2 = Vector2.TransformCoordinate(pointFlagBorder_tailStick_V2, rotation);
                    pointFlagBorder_tailStick_V3 = Vector2.TransformCoordinate(pointFlagBorder_tailStick_V3, rotation);

                    pointFlagBorder_flag_V0 = Vector2.TransformCoordinate(pointFlagBorder_flag_V0, rotation);
                    pointFlagBorder_flag_V1 = Vector2.TransformCoordinate(pointFlagBorder_flag_V1, rotation);
                    pointFlagBorder_flag_V2 = Vector2.TransformCoordinate(pointFlagBorder_flag_V2, rotation);
                    pointFlagBorder_flag_V3 = Vector2.TransformCoordinate(pointFlagBorder_flag_V3, rotation);

                    // The fill corners must be rotated as well, because the strip triangles mix
                    // them with the rotated flag corners.
                    pointBorderFill_V0 = Vector2.TransformCoordinate(pointBorderFill_V0, rotation);
                    pointBorderFill_V1 = Vector2.TransformCoordinate(pointBorderFill_V1, rotation);
                }

                //特殊图标
                if (isWingsInsideFlag == true)
                {
                    pointCenterWing1_V0 = Vector2.TransformCoordinate(pointCenterWing1_V0, rotation);
                    pointCenterWing1_V1 = Vector2.TransformCoordinate(pointCenterWing1_V1, rotation);

                    pointCenterWing1_V2 = Vector2.TransformCoordinate(pointCenterWing1_V2, rotation);

                    pointCenterWing2_V0 = Vector2.TransformCoordinate(pointCenterWing2_V0, rotation);
                    pointCenterWing2_V1 = Vector2.TransformCoordinate(pointCenterWing2_V1, rotation);
                    pointCenterWing2_V2 = Vector2.TransformCoordinate(pointCenterWing2_V2, rotation);
                }
            }


            //点边框数据
            if (isFlagBorderNeeded == true)
            {
                // Each pair of rows is one band of the outline. In order: the top band across the
                // stick and flag, the flag's far band and its lower band, the stick's side below
                // the flag, the stick's bottom band, its other side, and last the strip between
                // stick and flag. The inner edges use the flag's unshifted far corners, so each
                // band meets the body exactly.
                vDataPointBorder = new Vector2[]
                                { 
                                    pointFlagBorder_tailStick_V0, pointFlagBorder_flag_V1, pointFlagBody_V2,
                                    pointFlagBorder_tailStick_V0, pointFlagBody_V2, pointTailStick_V1,
                                    pointFlagBorder_flag_V1, pointFlagBorder_flag_V2, pointFlagBody_V2,
                                    pointFlagBody_V2, pointFlagBorder_flag_V2, pointFlagBody_V1,
                                    pointFlagBody_V1, pointFlagBorder_flag_V2, pointFlagBorder_flag_V3,
                                    pointBorderFill_V1, pointFlagBody_V1, pointFlagBorder_flag_V3,
                                    pointFlagBorder_flag_V3, pointFlagBorder_tailStick_V2, pointTailStick_V3,
                                    pointBorderFill_V1, pointFlagBorder_flag_V3, pointTailStick_V3,
                                    pointTailStick_V3, pointFlagBorder_tailStick_V2, pointFlagBorder_tailStick_V3,
                                    pointTailStick_V0, pointTailStick_V3, pointFlagBorder_tailStick_V3,
                                    pointFlagBorder_tailStick_V0, pointTailStick_V0, pointFlagBorder_tailStick_V3,
                                    pointFlagBorder_tailStick_V0, pointTailStick_V1, pointTailStick_V0,
                                    pointBorderFill_V0, pointFlagBody_V3, pointFlagBody_V0,
                                    pointBorderFill_V0, pointFlagBody_V0, pointBorderFill_V1
                                };
            }

            // This gives 42 border vertices when a border exists and 0 otherwise.
            numPoints = vDataPointBorder == null ? 0 : vDataPointBorder.Length;

            // create triangles
            int i = 0;
            PointFloat centerPointPF = new PointFloat();
            centerPointPF.X = centerPoint.X;
            centerPointPF.Y = centerPoint.Y;


            // Border vertices occupy the start of the array, ahead of the flag, stick and icon
            // vertices.
            if (isFlagBorderNeeded == true)
            {
                for (int index = 0; index < numPoints; index++)
                {
                    ppoints[i].Color = colorBorderArgb;
                    ppoints[i].X = centerPointPF.X + vDataPointBorder[index].X;
                    ppoints[i].Y = centerPointPF.Y + vDataPointBorder[index].Y;
                    i++;
                }
            }

            //挥舞的彩旗
            ppoints[i].X = centerPointPF.X + pointFlagBody_V3.X;
            // The flag body is two triangles, V3-V2-V1 and V1-V0-V3, all in color1.
            ppoints[i].Y = centerPointPF.Y + pointFlagBody_V3.Y;
            ppoints[i].Color = color1Argb;
            i++;

            ppoints[i].X = centerPointPF.X + pointFlagBody_V2.X;
            ppoints[i].Y = centerPointPF.Y + pointFlagBody_V2.Y;
            ppoints[i].Color = color1Argb;
            i++;

            ppoints[i].X = centerPointPF.X + pointFlagBody_V1.X;
            ppoints[i].Y = centerPointPF.Y + pointFlagBody_V1.Y;
            ppoints[i].Color = color1Argb;
            i++;

            ppoints[i].X = centerPointPF.X + pointFlagBody_V1.X;
            ppoints[i].Y = centerPointPF.Y + pointFlagBody_V1.Y;
            ppoints[i].Color = color1Argb;
            i++;

            ppoints[i].X = centerPointPF.X + pointFlagBody_V0.X;
            ppoints[i].Y = centerPointPF.Y + pointFlagBody_V0.Y;
            ppoints[i].Color = color1Argb;
            i++;

            ppoints[i].X = centerPointPF.X + pointFlagBody_V3.X;
            ppoints[i].Y = centerPointPF.Y + pointFlagBody_V3.Y;
            ppoints[i].Color = color1Argb;
            i++;
            //尾巴柄
            ppoints[i].X = centerPointPF.X + pointTailStick_V1.X;
            // The stick is two triangles, V1-V2-V3 and V3-V0-V1, all in color2.
            ppoints[i].Y = centerPointPF.Y + pointTailStick_V1.Y;
            ppoints[i].Color = color2Argb;
            i++;

            ppoints[i].X = centerPointPF.X + pointTailStick_V2.X;
            ppoints[i].Y = centerPointPF.Y + pointTailStick_V2.Y;
            ppoints[i].Color = color2Argb;
            i++;

            ppoints[i].X = centerPointPF.X + pointTailStick_V3.X;
            ppoints[i].Y = centerPointPF.Y + pointTailStick_V3.Y;
            ppoints[i].Color = color2Argb;
            i++;

            ppoints[i].X = centerPointPF.X + pointTailStick_V3.X;
            ppoints[i].Y = centerPointPF.Y + pointTailStick_V3.Y;
            ppoints[i].Color = color2Argb;
            i++;

            ppoints[i].X = centerPointPF.X + pointTailStick_V0.X;
            ppoints[i].Y = centerPointPF.Y + pointTailStick_V0.Y;
            ppoints[i].Color = color2Argb;
            i++;

            ppoints[i].X = centerPointPF.X + pointTailStick_V1.X;
            ppoints[i].Y = centerPointPF.Y + pointTailStick_V1.Y;
            ppoints[i].Color = color2Argb;
            i++;

            //特殊图标
            if (isWingsInsideFlag == true)
            {
                // The icon triangles come last in color3. They are written only when
                // isWingsInsideFlag also added their two triangles to numTriangles.
                ppoints[i].X = centerPointPF.X + pointCenterWing1_V0.X;
                ppoints[i].Y = centerPointPF.Y + pointCenterWing1_V0.Y;
                ppoints[i].Color = color3Argb;
                i++;

                ppoints[i].X = centerPointPF.X + pointCenterWing1_V1.X;
                ppoints[i].Y = centerPointPF.Y + pointCenterWing1_V1.Y;
                ppoints[i].Color = color3Argb;
                i++;

                ppoints[i].X = centerPointPF.X + pointCenterWing1_V2.X;
                ppoints[i].Y = centerPointPF.Y + pointCenterWing1_V2.Y;
                ppoints[i].Color = color3Argb;
                i++;

                ppoints[i].X = centerPointPF.X + pointCenterWing2_V0.X;
                ppoints[i].Y = centerPointPF.Y + pointCenterWing2_V0.Y;
                ppoints[i].Color = color3Argb;
                i++;

                ppoints[i].X = centerPointPF.X + pointCenterWing2_V1.X;
                ppoints[i].Y = centerPointPF.Y + pointCenterWing2_V1.Y;
                ppoints[i].Color = color3Argb;
                i++;

                ppoints[i].X = centerPointPF.X + pointCenterWing2_V2.X;
                ppoints[i].Y = centerPointPF.Y + pointCenterWing2_V2.Y;
                ppoints[i].Color = color3Argb;
                i++;
            }

            // The index i now equals the array length, because every branch that writes vertices
            // also counted its triangles.
            return ppoints;
        }

        /// <summary>
        /// 用位图方式绘制点列表时，计算每一个点在数组中的位置，用于三角化处理
        /// </summary>
        /// <param name="centerPoint">点的中心位置</param>
        /// <param name="width">点图标的宽度</param>
        /// <param name="height">点图标的高度</param>
        /// <param name="angle">点图标的旋转角度</param>
        /// <param name="borderWidth">边框宽度</param>
        /// <param name="shape">点图标的形状</param>
        /// <param name="griendFillPoint">渐变模式</param>
        /// <param name="color1">颜色1</param>
        /// <param name="color2">颜色2</param>
        /// <param name="color3">颜色3</param>
        /// <param name="colorBorder">边框颜色</param>
        /// <param name="bodyThickness">十字架体积的粗细</param>
        /// <returns>返回坐标数组</returns>
        public static PointFloatColored[] TriangulateCrossList(PointFloat centerPoint, float width, float height,
                                                                      float angle, float borderWidth, Shape shape,
                                                                      GradientFillPoint griendFillPoint, int color1,
                                                                      int color2, int color3, int colorBorder, float bodyThickness)
        {
            #region Cross-marker with colored edges
            _ = shape; //Warning avoiding
            _ = color3; //Warning avoiding
            // The cross arms are bodyThickness wide. Their tips lie at ±height/2 vertically and
            // ±width/2 horizontally from the center.
            float halfThickness = bodyThickness / 2f;
            float fHalfHeight = height / 2;
            float fHalfWidth = width / 2;
            int color1I = color1;
            int color2I = color2;
            // In Solid mode the rim color equals the center color, so the fan below has no
            // gradient.
            if (griendFillPoint == GradientFillPoint.Solid) color2I = color1I;
            bool bBorder = (borderWidth > 0);
            int colorBorderI = colorBorder;
            float fBorderWidth = borderWidth;
            PointFloatColored[] ppoints = null;
            // These 12 vertices trace the plus-sign outline in order, each one joined to the next
            // and the last back to the first. For width 10, height 10 and bodyThickness 2, the arm
            // corners are (±1,±1), the vertical tips are (±1,±5) and the horizontal tips are
            // (±5,±1).
            int numPointsCross = 12;
            Vector2[] vDataPointCross = new Vector2[numPointsCross];
            vDataPointCross[0].X = -halfThickness; vDataPointCross[0].Y = -halfThickness;
            vDataPointCross[1].X = -halfThickness; vDataPointCross[1].Y = -fHalfHeight;
            vDataPointCross[2].X = +halfThickness; vDataPointCross[2].Y = -fHalfHeight;
            vDataPointCross[3].X = +halfThickness; vDataPointCross[3].Y = -halfThickness;
            vDataPointCross[4].X = fHalfWidth; vDataPointCross[4].Y = -halfThickness;
            vDataPointCross[5].X = fHalfWidth; vDataPointCross[5].Y = +halfThickness;
            vDataPointCross[6].X = +halfThickness; vDataPointCross[6].Y = +halfThickness;
            vDataPointCross[7].X = +halfThickness; vDataPointCross[7].Y = +fHalfHeight;
            vDataPointCross[8].X = -halfThickness; vDataPointCross[8].Y = +fHalfHeight;
            vDataPointCross[9].X = -halfThickness; vDataPointCross[9].Y = +halfThickness;
            vDataPointCross[10].X = -fHalfWidth; vDataPointCross[10].Y = +halfThickness;
            vDataPointCross[11].X = -fHalfWidth; vDataPointCross[11].Y = -halfThickness;
            // The angle is converted from degrees and negated, the same rotation rule as the flag.
            // Here it is applied unconditionally, which at angle 0 gives the identity.
            Matrix rotation = Matrix.RotationZ(-angle * (float)Math.PI / 180);
            for (int index = 0; index < numPointsCross; index++)
            {
                vDataPointCross[index] = Vector2.TransformCoordinate(vDataPointCross[index], rotation);
            }
            Vector2[] vDataPointBorder = null;
            int numPointsBorder = numPointsCross;
            if (bBorder)
            {
                // The outer outline uses the same 12-vertex order as the inner one. It is widened
                // by borderWidth on the arms and pushed out by borderWidth at the tips. With the
                // example and borderWidth 1, the horizontal tips move from (5,±1) to (6,±2).
                float fRW = halfThickness + fBorderWidth;
                float fRH = fHalfWidth + fBorderWidth;
                float fRH2 = fHalfHeight + fBorderWidth;
                vDataPointBorder = new Vector2[numPointsBorder];
                vDataPointBorder[0].X = -fRW; vDataPointBorder[0].Y = -fRW;
                vDataPointBorder[1].X = -fRW; vDataPointBorder[1].Y = -fRH2;
                vDataPointBorder[2].X = +fRW; vDataPointBorder[2].Y = -fRH2;
                vDataPointBorder[3].X = +fRW; vDataPointBorder[3].Y = -fRW;
                vDataPointBorder[4].X = fRH; vDataPointBorder[4].Y = -fRW;
                vDataPointBorder[5].X = fRH; vDataPointBorder[5].Y = +fRW;
                vDataPointBorder[6].X = +fRW; vDataPointBorder[6].Y = +fRW;
                vDataPointBorder[7].X = +fRW; vDataPointBorder[7].Y = +fRH2;
                vDataPointBorder[8].X = -fRW; vDataPointBorder[8].Y = +fRH2;
                vDataPointBorder[9].X = -fRW; vDataPointBorder[9].Y = +fRW;
                vDataPointBorder[10].X = -fRH; vDataPointBorder[10].Y = +fRW;
                vDataPointBorder[11].X = -fRH; vDataPointBorder[11].Y = -fRW;
                for (int index = 0; index < numPointsBorder; index++)
                {
                    vDataPointBorder[index] = Vector2.TransformCoordinate(vDataPointBorder[index], rotation);
                }
            }
            // The body is a fan of 12 triangles, one per outline edge.
            int numPoints = numPointsCross;
            int numPointsExtra = 0;
            if (bBorder) numPointsExtra = numPointsBorder * 2; //*2 because we are making two triangles for each rectangle of border.
            // This allocates (12 + 24) * 3 = 108 vertices with a border and 36 without.
            ppoints = new PointFloatColored[(numPoints + numPointsExtra) * 3];

            int colorBorderARGB = colorBorderI;
            int color1ARGB = color1I;
            int color2ARGB = color2I;

            //Add border
            int i = 0;
            if (bBorder)
            {
                // Each pair of rows fills the quad between inner edge k→k+1 and outer edge k→k+1,
                // twelve quads in all. Because both outlines share the same vertex order, every
                // index pair refers to matching corners.
                Vector2[] vTriangleDataPointBorder = new Vector2[]
                              {
                                vDataPointBorder[1], vDataPointBorder[2], vDataPointCross[2],
                                vDataPointBorder[1], vDataPointCross[2], vDataPointCross[1],

                                vDataPointBorder[2], vDataPointBorder[3], vDataPointCross[2],
                                vDataPointCross[2], vDataPointBorder[3], vDataPointCross[3],

                                vDataPointBorder[3], vDataPointBorder[4], vDataPointCross[4],
                                vDataPointBorder[3], vDataPointCross[4], vDataPointCross[3],

                                vDataPointBorder[4],vDataPointBorder[5], vDataPointCross[4],
                                vDataPointCross[4], vDataPointBorder[5], vDataPointCross[5],

                                vDataPointCross[5], vDataPointBorder[5], vDataPointBorder[6],
                                vDataPointCross[6], vDataPointCross[5], vDataPointBorder[6],

                                vDataPointBorder[6], vDataPointBorder[7], vDataPointCross[7],
                                vDataPointCross[6], vDataPointBorder[6], vDataPointCross[7],

                                vDataPointCross[8], vDataPointBorder[7], vDataPointBorder[8],
                                vDataPointCross[8], vDataPointCross[7], vDataPointBorder[7],

                                vDataPointBorder[9], vDataPointCross[8], vDataPointBorder[8],
                                vDataPointCross[9], vDataPointCross[8], vDataPointBorder[9],

                                vDataPointCross[10], vDataPointBorder[9], vDataPointBorder[10],
                                vDataPointCross[10], vDataPointCross[9], vDataPointBorder[9],

                                vDataPointBorder[11], vDataPointCross[10], vDataPointBorder[10],
                                vDataPointBorder[11], vDataPointCross[11], vDataPointCross[10],

                                vDataPointBorder[11], vDataPointBorder[0], vDataPointCross[11],
                                vDataPointBorder[0], vDataPointCross[0], vDataPointCross[11],

                                vDataPointBorder[1], vDataPointCross[1], vDataPointBorder[0],
                                vDataPointCross[1], vDataPointCross[0], vDataPointBorder[0],
                              };

                // This copies exactly 12 * 2 * 3 = 72 vertices, the length of the triangle list
                // above.
                for (int index = 0, endIndex = numPointsBorder * 2 * 3; index < endIndex; index++)
                {
                    ppoints[i].X = centerPoint.X + vTriangleDataPointBorder[index].X;
                    ppoints[i].Y = centerPoint.Y + vTriangleDataPointBorder[index].Y;
                    ppoints[i].Color = colorBorderARGB;
                    i++;
                }
            }

            //Add body
            for (int index = 0; index < numPoints; index++)
            {
                // Each fan triangle has the center vertex in color1 and two outline vertices in
                // color2. In Gradient mode this shades from the center outward toward the edges.
                ppoints[i].X = centerPoint.X; ppoints[i].Y = centerPoint.Y; ppoints[i].Color = color1ARGB; i++;
                ppoints[i].X = centerPoint.X + vDataPointCross[index].X; ppoints[i].Y = centerPoint.Y + vDataPointCross[index].Y; ppoints[i].Color = color2ARGB; i++;
                int indexNext = index + 1;
                // Wrapping the last edge back to vertex 0 closes the outline, so no gap is left
                // between vertices 11 and 0.
                if (index == numPoints - 1)
                {
                    indexNext = 0;
                }
                ppoints[i].X = centerPoint.X + vDataPointCross[indexNext].X; ppoints[i].Y = centerPoint.Y + vDataPointCross[indexNext].Y; ppoints[i].Color = color2ARGB; i++;
            }
            #endregion
            return ppoints;
        }

        #region public void DrawWithDrawData(object drawData)
        public void DrawWithDrawData(object drawData)
        {
            // A non-null object that is not DrawData is ignored silently. A null argument is
            // passed on to the typed overload as null.
            DrawData data = drawData as DrawData;
            if (data == null && drawData != null) return;
            DrawWithDrawData(data);
        }
        #endregion

        #region public virtual bool[] CoordsToOnOffPixels(PointFloat[] points, int sweepPageIndex, RectangleRD targetRectangle)
        /// <summary>
        /// 基类的虚函数，用于渲染坐标Coordinates to On/Off (1-bit) Pixels
        /// </summary>
        /// <param name="points">执行数据点集合</param>
        /// <param name="sweepPageIndex">本基类中不使用</param>
        /// <param name="targetRectangle">表示出现在视图的矩形范围</param>
        /// <returns>返回一个数据集，并到视图中去</returns>
        public virtual bool[] CoordsToOnOffPixels(PointFloat[] points, int sweepPageIndex, RectangleRD targetRectangle)
        {
            // A row-major mask of Width * Height cells (the rule is Extensions.CoordsToOnOffPixels, which the GDI engine shares).
            return Extensions.CoordsToOnOffPixels(points, targetRectangle);
        }
        #endregion
        #region public static void RotateRect(
        /// <summary>
        /// Unlike the marker methods, fAngle here is in radians and is neither converted nor
        /// negated. The rectangle is centered on the origin, so the outputs are offsets from its
        /// center.
        /// </summary>
        public static void RotateRect(float fSizeW, float fSizeH, float fAngle, out float fMaxX, out float fMinX, out float fMaxY, out float fMinY)
        {
            SharpDX.Matrix matRot = Matrix.RotationZ((float)fAngle);
            int numPoints = 4;
            Vector2[] vDataPoint = new Vector2[numPoints];
            vDataPoint[0].X = -fSizeW / 2; vDataPoint[0].Y = -fSizeH / 2;
            vDataPoint[1].X = +fSizeW / 2; vDataPoint[1].Y = -fSizeH / 2;
            vDataPoint[2].X = +fSizeW / 2; vDataPoint[2].Y = +fSizeH / 2;
            vDataPoint[3].X = -fSizeW / 2; vDataPoint[3].Y = +fSizeH / 2;
            for (int index = 0; index < numPoints; index++)
            {
                vDataPoint[index] = Vector2.TransformCoordinate(vDataPoint[index], matRot);
            }

            // Starting from the opposite extremes lets the first vertex set all four bounds. For a
            // 10x4 rectangle at π/2 the result is about X -2..2 and Y -5..5.
            fMaxX = float.MinValue;
            fMinX = float.MaxValue;
            fMaxY = float.MinValue;
            fMinY = float.MaxValue;
            for (int index = 0; index < numPoints; index++)
            {
                if (vDataPoint[index].X > fMaxX) fMaxX = vDataPoint[index].X;
                if (vDataPoint[index].X < fMinX) fMinX = vDataPoint[index].X;
                if (vDataPoint[index].Y > fMaxY) fMaxY = vDataPoint[index].Y;
                if (vDataPoint[index].Y < fMinY) fMinY = vDataPoint[index].Y;
            }
        }
        #endregion

        #region public virtual RectangleRD CalcRotatedRectBoundsRect(SizeFloat size, double angle, PointFloat anchor, PointFloat location)
        /// <summary>
        /// This forwards to the static version, so a derived engine can change the rule while
        /// static callers keep the base behavior.
        /// </summary>
        public virtual RectangleRD CalcRotatedRectBoundsRect(SizeFloat size, double angle, PointFloat anchor, PointFloat location)
        {
            return CalcRotatedRectBoundsRectStatic(size, angle, anchor, location);
        }
        #endregion
        #region public static RectangleRD CalcRotatedRectBoundsRectStatic(SizeFloat size, double angle, PointFloat anchor, PointFloat location)
        /// <summary>
        /// Returns containing bounding rectangle for a specified rectangle in the screen. 
        /// The specified rectangle is defined by size, angle and anchor.
        /// Specified angle is in degrees. Specified size is in client/pixel coordinates. 
        /// Specified anchor and returned rectangle are defined like described in class help.
        /// </summary>
        /// <param name="size">The size of rectangle.</param>
        /// <param name="angle">Angle in degrees.</param>
        /// <param name="anchor">Anchor point.</param>
        /// <param name="location">Location in screen coordinates.</param>
        /// <returns>Returns a new containing rectangle in screen coordinates.</returns>
        public static RectangleRD CalcRotatedRectBoundsRectStatic(
            SizeFloat size, double angle, PointFloat anchor, PointFloat location)
        {
            float rectWidth = size.Width;
            float rectHeight = size.Height;
            // 0.0174532925... is π/180, so the angle arrives in degrees. It is negated, matching
            // the sign convention of the marker triangulation methods.
            float rad = -(float)(0.017453292519943295 * angle);
            Vector2 rectLocation = new Vector2(location.X, location.Y);
            int numVertices = 4;
            Vector2[] origVertices = new Vector2[numVertices];
            // The anchor is a fraction of the size that says which point of the rectangle sits at
            // location. (0,0) puts the first corner there, and (0.5,0.5) centers the rectangle on
            // it.
            origVertices[0].X = -anchor.X * rectWidth;
            origVertices[0].Y = -anchor.Y * rectHeight;
            origVertices[1].X = (1F - anchor.X) * rectWidth;
            origVertices[1].Y = -anchor.Y * rectHeight;
            origVertices[2].X = (1F - anchor.X) * rectWidth;
            origVertices[2].Y = (1 - anchor.Y) * rectHeight;
            origVertices[3].X = -anchor.X * rectWidth;
            origVertices[3].Y = (1 - anchor.Y) * rectHeight;
            // The rectangle is rotated about the anchor first and then moved to location, so the
            // anchor point lands exactly on location.
            Matrix3x2 matrix = Matrix3x2.Rotation(rad) * Matrix3x2.Translation(rectLocation.X, rectLocation.Y);
            Vector2[] transformedVertices = new Vector2[numVertices];
            for (int i = 0; i < numVertices; i++)
            {
                Matrix3x2.TransformPoint(ref matrix, ref origVertices[i], out transformedVertices[i]);
            }
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            for (int i = 0; i < numVertices; i++)
            {
                if (transformedVertices[i].X < minX) minX = transformedVertices[i].X;
                if (transformedVertices[i].X > maxX) maxX = transformedVertices[i].X;
                if (transformedVertices[i].Y < minY) minY = transformedVertices[i].Y;
                if (transformedVertices[i].Y > maxY) maxY = transformedVertices[i].Y;
            }
            // For example, size 10x4 with anchor (0.5,0.5), angle 90 and location (100,50) has
            // corners at offsets of ±2 and ±5. That returns the rectangle (98, 45, 4, 10).
            return new RectangleRD(minX, minY, maxX - minX, maxY - minY);
        }
        #endregion

        #region public virtual PointFloat[] RemoveSubsequentDuplicatePoints(PointFloat[] points)
        /// <summary>
        /// This forwards to the static version so that derived engines can override the thinning
        /// rule.
        /// </summary>
        public virtual PointFloat[] RemoveSubsequentDuplicatePoints(PointFloat[] points)
        {
            return RemoveSubsequentDuplicatePointsInner(points);
        }
        public static PointFloat[] RemoveSubsequentDuplicatePointsInner(PointFloat[] points)
        {

            // Null returns null. Arrays of 0 or 1 points are returned as the same array, not as a
            // copy.
            if (points == null) return null;
            if (points.Length < 2) return points;
            int numPointsOrig = points.Length;
            PointFloat[] pointsNew = new PointFloat[numPointsOrig];
            PointFloat pntLast;
            pntLast = new PointFloat();
            // A point is kept only when it lies at least this far from the last kept point on X or
            // on Y.
            float fPixelDiff = 1.0f; //1.0 = Diff 1 pixel.
            int numNewPoints = 0;
            pntLast = points[0];
            pointsNew[numNewPoints++] = pntLast;
            for (int i = 1; i < numPointsOrig; i++)
            {
                // Points are compared with the last kept point, not with the previous input point,
                // so slow drift is kept once it adds up. For example, (0,0), (0.5,0), (1.0,0.2)
                // keeps (0,0) and (1.0,0.2), because an X difference of exactly 1 counts as
                // different. The final input point can also be dropped this way.
                if (points[i].X <= pntLast.X - fPixelDiff || points[i].X >= pntLast.X + fPixelDiff || points[i].Y <= pntLast.Y - fPixelDiff || points[i].Y >= pntLast.Y + fPixelDiff)
                {
                    pntLast = points[i];
                    pointsNew[numNewPoints++] = pntLast;
                }
            }
            // When nothing was dropped, the full-length copy is returned without resizing.
            if (numNewPoints < numPointsOrig)
            {
                Array.Resize(ref pointsNew, numNewPoints);
            }
            return pointsNew;
        }
        #endregion

        /// <summary>
        /// 如果线宽为1且线类型为实线：线图元个数为1，节点图元个数为0；
        /// 如果线类型为实线：线图元个数为6，节点图元个数由节点连接方式决定；
        /// 否则线图元个数为1，节点图元个数为0。
        /// </summary>
        internal static LineStyleDrawDataInfo GetLineStyleDrawDataInfo(float lineWidth, LinePattern linePattern, int antiAliasTextureResolution, LineAntialias antNotUsed, LineJointMitering jointmode)
        {
            // The counts depend on three cases in order: a width-1 solid line, any other solid
            // line, and every non-solid pattern. Only the joint mode affects the joint count, and
            // only for solid lines.
            LineStyleDrawDataInfo result = new LineStyleDrawDataInfo();
            if (lineWidth == 1f && linePattern == LinePattern.Solid) //Solid line is always as fast.
            {
                result.PrimitiveCountForLine = 1;
                result.PrimitiveCountForJoint = 0;
            }
            else if (linePattern == LinePattern.Solid)
            {
                result.PrimitiveCountForLine = 6;
                if (jointmode == LineJointMitering.Miter)
                {
                    // This is four plus twice the truncated square root of twice the line width.
                    // Width 8 gives sqrt(16) = 4, so tessellation is 12 and the joint count is 36;
                    // width 3 gives sqrt(6) → 2, so tessellation is 8 and the joint count is 24.
                    int tessellation = 4 + 2 * (int)Math.Sqrt(lineWidth + lineWidth);
                    result.PrimitiveCountForJoint = tessellation * 3;
                }
                else
                {
                    // Joint modes other than Miter and Bevel leave PrimitiveCountForJoint as the
                    // freshly constructed result holds it.
                    if (jointmode == LineJointMitering.Bevel) result.PrimitiveCountForJoint = 3;
                }
            }
            else
            {
                // Every non-solid pattern uses a single line primitive and no joint primitives,
                // whatever the line width.
                result.PrimitiveCountForLine = 1;
                result.PrimitiveCountForJoint = 0;
            }
            return result;
        }

        #region public virtual void UpdateTextureFromStream(int texture, Stream stream)

        /// <summary>
        /// 用输入流更新指定的纹理。
        /// </summary>
        /// <param name="texture">The object ID of ArctionTextureDescription last pushed to stack which you want to re-create.</param>
        /// <param name="stream">The stream used to update the image from. Pixel format must not be changed.
        /// If pixel format is changed old texture values are preserved during calculations but only associated with old pixel size.</param>
        public virtual void UpdateTextureFromStream(int texture, Stream stream)
        {
            // The texture ID selects the stored item, and that item rebuilds itself from the
            // stream.
            m_TextureUVContainer.GetItem(texture).UpdateFromStream(stream);
        }
        #endregion

        #region public virtual void MakeInstancedPointDrawData3D(ref DrawData dd, PointFloat3DWithIndex[] aCoords, object m_mesh, ColorRD color, bool dataBreakingEnabled, bool dataBreakIsNaN)

        /// <summary>
        /// Creates draw data for instanced 3D point drawing.
        /// The base class does not create it: it disposes the incoming draw data and sets it to null.
        /// Derived classes replace it with newly created draw data.
        /// </summary>
        /// <param name="dd">Return parameter. For more information about data structure used as a return parameter, see help for DrawData.</param>
        /// <param name="aCoords">The coordinates of points.</param>
        /// <param name="m_mesh">The mesh of a point.</param>
        /// <param name="color">The color of drawn points.</param>
        /// <param name="dataBreakingEnabled">If true and dataBreakIsNaN and coordinate is NaN capable such, break line. If true and !dataBreakIsNaN and coordinate is Empty Point, break line.</param>
        /// <param name="dataBreakIsNaN">See previous comment for dataBreakingEnabled.</param>
        public virtual void MakeInstancedPointDrawData3D(
            ref DrawData dd, PointFloat3DWithIndex[] aCoords, object m_mesh, ColorRD color, bool dataBreakingEnabled, bool dataBreakIsNaN)
        {
            //At this base class we cannot implement this.
            //Therefore, call this function dispose and set incoming dd to null, ready to be replaced by newly created dd on inherited class.
            DrawData.DisposeAndNull(ref dd);
        }
        #endregion

        #region private static double CalcArcTangent(double x)
        /// <summary>
        /// This is a thin wrapper over Math.Atan, so the result is in radians in the range (-π/2,
        /// π/2).
        /// </summary>
        private static Double CalcArcTangent(Double x)
        {
            return Math.Atan(x);
        }
        #endregion
        #region public static float CalcAngleOfLineVectorFloat(float x1, float y1, float x2, float y2)
        /// <summary>
        /// The result is the direction from (x1,y1) to (x2,y2) in radians, mapped into [0, 2π) by
        /// quadrant. For example, (0,0)→(-1,-1) gives π + atan(1) = 5π/4.
        /// </summary>
        public static float CalcAngleOfLineVectorFloat(float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1;
            float dy = y2 - y1;
            // For a vertical line, cfPI_Per2 or its negation is returned. Identical points also
            // land here and return -cfPI_Per2.
            if (dx == 0f)
            {
                if (y2 > y1) return cfPI_Per2;
                return -cfPI_Per2;
            }
            if (dy == 0f)
            {
                if (dx < 0f) return (float)Math.PI;
                return 0f;
            }
            // dy is strictly positive here, because dy = 0 was handled above. Adding π for
            // negative dx moves atan's fourth-quadrant value into the second quadrant.
            if (dy >= 0f)
            {
                if (dx > 0f) return (float)CalcArcTangent(dy / dx);
                return (float)Math.PI + (float)CalcArcTangent(dy / dx);
            }
            // For dy < 0, adding π covers the third quadrant and adding 2π covers the fourth,
            // which keeps the result non-negative.
            if (dx < 0f) return (float)Math.PI + (float)CalcArcTangent(dy / dx);
            return 2 * (float)Math.PI + (float)CalcArcTangent(dy / dx);
        }
        #endregion

        /// <summary>
        /// Percentages at or below 0 and at or above 100 return the endpoint colors unchanged. In
        /// between, each channel moves linearly, with the step truncated toward zero.
        /// </summary>
        public static ColorRD CalcGradient(ColorRD colorFrom, ColorRD colorTo, double positionPercents)
        {
            if (positionPercents <= 0) return colorFrom;
            if (positionPercents >= 100) return colorTo;
            // For example, alpha blended from 0 to 255 at 50% gives 0 + (int)127.5 = 127. Blended
            // from 255 to 0 it gives 255 + (int)(-127.5) = 128.
            return new ColorRD(
                (byte)(colorFrom.A + (int)((positionPercents * (colorTo.A - colorFrom.A)) / 100)),
                (byte)(colorFrom.R + (int)((positionPercents * (colorTo.R - colorFrom.R)) / 100)),
                (byte)(colorFrom.G + (int)((positionPercents * (colorTo.G - colorFrom.G)) / 100)),
                (byte)(colorFrom.B + (int)((positionPercents * (colorTo.B - colorFrom.B)) / 100)));
        }

        /// <summary>
        /// This is the same blend as the ColorRD overload, but it works on ARGB colors packed into
        /// ints. The fraction is computed in float, and each channel step is truncated toward zero.
        /// </summary>
        public static int CalcGradient(int colorFrom, int colorTo, double positionPercents)
        {
            if (positionPercents <= 0) return colorFrom;
            if (positionPercents >= 100) return colorTo;
            //Argb
            //Target = Source + PercentsFloat * (Target − Source)
            float fPercents = (float)positionPercents / 100;
            int color1 = colorFrom;
            uint color2 = (uint)colorTo;
            // Alpha is masked and shifted as uint so that a set top bit does not sign-extend,
            // which keeps alpha in the range 0..255.
            int color1_alpha = (int)(((uint)color1 & 0xff000000) >> 24);
            int color1_red = (color1 & 0xff0000) >> 16;
            int color1_green = (color1 & 0xff00) >> 8;
            int color1_blue = (color1 & 0xff);
            int color2_alpha = (int)((color2 & 0xff000000) >> 24);
            int color2_red = ((int)color2 & 0xff0000) >> 16;
            int color2_green = ((int)color2 & 0xff00) >> 8;
            int color2_blue = ((int)color2 & 0xff);
            int colorresultAlpha = color1_alpha + (int)(fPercents * (color2_alpha - color1_alpha));
            uint colorresultRed = (uint)(color1_red + (int)(fPercents * (color2_red - color1_red)));
            uint colorresultGreen = (uint)(color1_green + (int)(fPercents * (color2_green - color1_green)));
            uint colorresultBlue = (uint)(color1_blue + (int)(fPercents * (color2_blue - color1_blue)));
            // The channels are repacked as ARGB, so an alpha of 128 or more makes the int
            // negative. For example, 0xFF000000 to 0xFFFFFFFF at 50% gives 0xFF7F7F7F.
            int colorResult = (((colorresultAlpha << 24) | (int)(colorresultRed << 16) | (int)(colorresultGreen << 8) | (int)colorresultBlue));

            return colorResult;
        }

        #region public virtual bool IsMouseOverTriangleDrawData(DrawData data, float x, float y, float tolerance, out int triangleHitIndex)
        /// <summary>
        /// Checks if the mouse point with a tolerance is over the triangle DrawData. The base class does no check and always returns false; derived classes implement the check.
        /// If the mouse point is over the triangle, derived classes return also the triangle index. This is useful in many purposes. For example, you can find the size of the triangle which covers the same point under mouse with the triangleHitIndex.
        /// </summary>
        /// <param name="data">Triangles in the space of which the check is made.</param>
        /// <param name="x">The x-coordinate of a point in client space to check if it is over some triangle.</param>
        /// <param name="y">The y-coordinate of a point in client space to check if it is over some triangle.</param>
        /// <param name="tolerance">The tolerance when the size of the target is very small.</param>
        /// <param name="triangleHitIndex">Out parameter.</param>
        public virtual bool IsMouseOverTriangleDrawData(DrawData data, float x, float y, float tolerance, out int triangleHitIndex)
        {
            // An index of -1 together with false is this base class's "no triangle hit" answer.
            triangleHitIndex = -1;
            return false;
        }
        #endregion

        #region public virtual float IsMouseOver3DPieSlice(bool explode, Vector3 translation, DrawData pieDrawData, ref Ray pickRay, Vector3 vCamera, out Vector3 vMouseCollisionPoint, out float collisionDistance)

        public virtual float IsMouseOver3DPieSlice(bool explode, Vector3 translation, DrawData pieDrawData, ref Ray pickRay, Vector3 vCamera, out Vector3 vMouseCollisionPoint, out float collisionDistance)
        {
            // The base class reports no collision: a zero point and float.MaxValue as both the
            // distance and the return value. Engines that support 3D pie picking override this.
            vMouseCollisionPoint = new Vector3();
            collisionDistance = float.MaxValue;
            return float.MaxValue;
        }

        #endregion

        #region check if mouse point is over triangle
        /// <summary>
        /// Calculate the barycentric coordinate of the mouse point to the triangle (t1, t2, t3).
        /// Check if the triangle is cover the point.
        /// </summary>
        /// <param name="t1">The first vertex of a triangle.</param>
        /// <param name="t2">The second vertex of a triangle.</param>
        /// <param name="t3">The third vertex of a triangle.</param>
        /// <param name="p">A point to test. Typically, using the mouse point. Notice that the p.Z must be 0.</param>
        public static bool CheckIfPointIsInsideTriangle(Vector3 t1, Vector3 t2, Vector3 t3, Vector3 p)
        {
            // The result is whatever CheckIfPointIsInsideTriangleWithEdges returns for the same
            // arguments, including how it treats points lying on an edge.
            return CheckIfPointIsInsideTriangleWithEdges(t1, t2, t3, p);
        }
        #endregion
    }

}
