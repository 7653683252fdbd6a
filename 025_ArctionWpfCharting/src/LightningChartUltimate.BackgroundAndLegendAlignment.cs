/*
 * Builds and draws a chart background fill, and lays out legend boxes around the chart and inside
 * its graph segments. Each RenderBackground overload runs in the same order: it can first build a
 * mask shape into fill.LN and load it into the stencil, then it builds the visible shape for the
 * gradient type into fill.KN, draws it, and turns the stencil off again. The two overloads differ
 * in that the first shifts the shape by a background center given in 0..1 units. AlignLegendBoxes
 * makes two passes over the legend boxes: the first gathers extents for the left and right groups,
 * and the second moves each box to the left, center or right of its group. AlignSegmentLegendBox
 * places graph-bound boxes against the top or bottom of a chosen segment, using the two segment
 * helpers. The two static layout methods compute where the checkbox, icon and text of one legend
 * cell go, given its row, column and scroll offset.
 */
using System;
using System.Drawing;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        #region Private methods

        /// <summary>
        /// Draws the background of rectPic rotated by backAngle degrees, with backCenterCoord as
        /// the point the background is centered on in rect-relative 0..1 units. The value (0.5,
        /// 0.5) is the rect center. When offScreenFrameBuffer is set, a mask is built first and
        /// loaded into the stencil, and the stencil is switched off again at the end, so the fill
        /// is drawn only through that mask.
        /// </summary>
        internal void RenderBackground(RectangleF rectPic, PointFloat backCenterCoord, double backAngle, Fill fill, bool drawStencilMask, bool offScreenFrameBuffer)
        {
            // A null fill, or a fill whose style is None, draws nothing and leaves the stencil
            // unchanged.
            if (fill == null || fill.m_enumStyle == RectFillStyle.None) return;

            float width = rectPic.Width;
            float height = rectPic.Height;

            // Keeps the backCenterCoord the caller passed in. The gradient branch below overwrites
            // backCenterCoord with (0.5, 0.5), but the Solid branch tests this saved copy.
            PointFloat centerOfRotationCoords = backCenterCoord;


            // Builds the mask into fill.LN and loads it into the stencil before the visible shape
            // is made, so the later DrawWithDrawData call is limited to the mask area.
            if (offScreenFrameBuffer)
            {
                //Calculate fi pg x,y longer on chart margins
                //when rotating about center of rect
                Arction.RenderingDefinitions.PointFloat realCenterCoords = new Arction.RenderingDefinitions.PointFloat(rectPic.X + rectPic.Width / 2, rectPic.Y + rectPic.Height / 2);

                // Turns the 0..1 center into a pixel offset from the rect center. X grows toward
                // the left and Y grows downward in relative units. For example, a 200x100 rect
                // with center (0.25, 0.75) gives an offset of (50, 25) before rotation. The
                // rotated X is added and the rotated Y is subtracted, and the int casts truncate
                // both toward zero.
                Arction.RenderingDefinitions.PointFloat offsetCoords = new Arction.RenderingDefinitions.PointFloat((0.5f - backCenterCoord.X) * width, (backCenterCoord.Y - 0.5f) * height);
                //rotate offset
                PointFloat rotatedOffsetCoords = MathRoutines.Rotate(new PointFloat(offsetCoords.X, offsetCoords.Y), MathRoutines.DegreesAsRadians(backAngle));
                //Add rotated offset
                realCenterCoords.X += (int)rotatedOffsetCoords.X;
                realCenterCoords.Y -= (int)rotatedOffsetCoords.Y;

                // The shape is already placed at the shifted pixel center, so the mask is built
                // around its own middle.
                Arction.RenderingDefinitions.PointFloat newBackCenterCoord = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);

                // A mask request gives a white rectangle the size of the rect. Without it, the
                // mask is a circle or an ellipse whatever the gradient type.
                if (drawStencilMask)
                {
                    // When the angle is a multiple of 90 and the center is exactly the middle, the
                    // rect overload takes rectPic directly. Any other angle or center goes through
                    // the rotated center, width and height form.
                    if (backAngle % 90 == 0 && backCenterCoord.X == 0.5f && backCenterCoord.Y == 0.5f)
                    {
                        m_rd.MakeRectangle(
                            rectPic,
                            backAngle,
                            System.Drawing.Color.White, System.Drawing.Color.White,
                            ref fill.LN);
                    }
                    else
                    {
                        m_rd.MakeRectangle(
                            newBackCenterCoord,
                            realCenterCoords, width, height, (float)backAngle,
                            System.Drawing.Color.White, System.Drawing.Color.White,
                            ref fill.LN);
                    }

                }
                else
                {
                    // The circular mask uses the shorter side, so it stays inside the rect. For
                    // example, 200x100 gives 100.
                    float sizeCircleStenctil = width < height ? width : height;

                    if (fill.m_enumGradientFillType == GradientFill.RadialStretched)
                    {
                        // The √2 factor scales each side so that the ellipse reaches the rect
                        // corners. For example, a width of 200 becomes about 283.8.
                        float stencilWidth = (float)(width * Math.Sqrt(2)) + 1; // To preserve ratio
                        float stencilHeight = (float)(height * Math.Sqrt(2)) + 1; // To preserve ratio

                        m_rd.MakeEllipseSectorDrawData(
                            realCenterCoords,
                            0, 2 * Math.PI,
                            MathRoutines.DegreesAsRadians(backAngle),
                            stencilWidth, stencilHeight,
                            fill.m_color, fill.m_colorGradient, sizeCircleStenctil,
                            ref fill.LN);
                    }
                    else
                    {
                        // Both values are only out-arguments that MakeCircleSectorDrawData
                        // requires. Only fill.LN is used afterwards.
                        Arction.RenderingDefinitions.PointFloat[] pDataCircle = null;
                        RectangleRD dummyRect = new RectangleRD();

                        m_rd.MakeCircleSectorDrawData(
                            realCenterCoords,
                            0, 2 * Math.PI,
                            0, 0,
                            sizeCircleStenctil / 2,
                            fill.m_color, fill.m_colorGradient, sizeCircleStenctil / 2 + 1,
                            ref pDataCircle, ref dummyRect, ref fill.LN);
                    }
                }

                // The stencil is cleared before the new mask is drawn into it, so a mask left over
                // from an earlier frame does not combine with this one.
                m_rd.ClearStencil(SU, 0);
                m_rd.DrawDataAsStencil(fill.LN);
            }


            // width2 and height2 start as the rect size. For Linear and Cylindrical fills they may
            // grow below so that the rotated gradient covers the rect.
            float width2 = rectPic.Width;
            float height2 = rectPic.Height;



            //Add offset by background center
            Arction.RenderingDefinitions.PointFloat originalCenterCoords
                = new Arction.RenderingDefinitions.PointFloat(rectPic.X + width2 / 2, rectPic.Y + height2 / 2);

            // Fill types that match none of these cases, and are not Solid, build nothing into
            // fill.KN here. Whatever fill.KN already holds is still drawn below if it is not null.
            switch (fill.m_enumGradientFillType)
            {


                case GradientFill.Linear:
                case GradientFill.Radial:
                case GradientFill.RadialStretched:
                case GradientFill.Cylindrical:
                    // Moves the pixel center by the same rotated offset that the mask used, so the
                    // visible shape and the stencil line up.
                    PointFloat backgroundOffsetCoords = new PointFloat((0.5f - backCenterCoord.X) * width, (backCenterCoord.Y - 0.5f) * height);
                    PointFloat rotatedBackgroundOffsetCoords = MathRoutines.Rotate(new PointFloat(backgroundOffsetCoords.X, backgroundOffsetCoords.Y), MathRoutines.DegreesAsRadians(backAngle));
                    originalCenterCoords.X += (int)rotatedBackgroundOffsetCoords.X;
                    originalCenterCoords.Y -= (int)rotatedBackgroundOffsetCoords.Y;

                    // The offset is already in originalCenterCoords, so the builders below get a
                    // centered relative point, and the offset is not applied twice.
                    backCenterCoord.X = 0.5f;
                    backCenterCoord.Y = 0.5f;


                    //Set rectangle width to accommodate for rotation.
                    //Used after with Gradient Direction Linear and Cylindrical also for rectangle and stencil mask creation
                    double gradientDirection1 = 0.0d;
                    double finalAngle = 0.0d;
                    // Only Linear and Cylindrical fills need the enlarged box, and only when a
                    // mask is drawn or the rect is not square. Otherwise finalAngle stays 0 and
                    // the rect size is kept.
                    if (fill.m_enumGradientFillType == GradientFill.Cylindrical || fill.m_enumGradientFillType == GradientFill.Linear)
                    {
                        if (drawStencilMask || rectPic.Width != rectPic.Height)
                        {
                            gradientDirection1 = fill.m_dGradientDirection;

                            // The % operator keeps the sign, so -30 stays -30 here and 330 % 360
                            // is 330. finalAngle then adds the background angle: backAngle 370
                            // with direction 45 gives 55.
                            gradientDirection1 %= 360;
                            finalAngle = (backAngle % 360 + (gradientDirection1)) % 360;
                            float rectW1 = rectPic.Width;
                            float rectH1 = rectPic.Height;
                            width = rectPic.Width;
                            height = rectPic.Height;

                            float rtmp;
                            // Brings a negative direction into 0..360. For example, -30 becomes
                            // 330, which falls into the last band.
                            if (gradientDirection1 < 0)
                            {
                                gradientDirection1 += 360;
                            }

                            // Each 90-degree band is reduced to 0..90. Bands two and four also
                            // swap width and height, so one formula fits every direction. A
                            // direction of 120 becomes 30 with the sides swapped.
                            if (gradientDirection1 <= 90)
                            {

                            }
                            else if (gradientDirection1 <= 180)
                            {
                                rtmp = rectH1;
                                rectH1 = rectW1;
                                rectW1 = rtmp;
                                gradientDirection1 -= 90;
                            }
                            else if (gradientDirection1 <= 270)
                            {
                                gradientDirection1 -= 180;
                            }
                            else
                            {
                                rtmp = rectH1;
                                rectH1 = rectW1;
                                rectW1 = rtmp;
                                gradientDirection1 -= 270;
                            }

                            // This is the bounding box of the rect turned by the reduced angle.
                            // For 200x100 at 30 degrees, it is ceil(173.2 + 50) = 224 wide and
                            // ceil(100 + 86.6) = 187 high. At 120 degrees the sides swap, giving
                            // 187 by 224.
                            gradientDirection1 = MathRoutines.DegreesAsRadians(gradientDirection1);
                            double sin = Math.Sin(gradientDirection1);
                            double cos = Math.Cos(gradientDirection1);

                            width2 = (int)Math.Ceiling(rectW1 * cos + rectH1 * sin);
                            height2 = (int)Math.Ceiling(rectW1 * sin + rectH1 * cos);
                        }
                    }

                    // The cylinder gets the gradient color on both ends and the main color in the
                    // middle, with the same enlarged box and angle as the linear case.
                    if (fill.m_enumGradientFillType == GradientFill.Cylindrical)
                    {
                        m_rd.MakeCylinder(
                            new Arction.RenderingDefinitions.PointFloat(backCenterCoord.X, backCenterCoord.Y),
                            originalCenterCoords, width2, height2, (float)finalAngle,
                            fill.m_colorGradient, fill.m_color, fill.m_colorGradient,
                            ref fill.KN);


                    }
                    else if (fill.m_enumGradientFillType == GradientFill.Linear)
                    {
                        m_rd.MakeRectangle(
                            new Arction.RenderingDefinitions.PointFloat(backCenterCoord.X, backCenterCoord.Y),
                            originalCenterCoords, width2, height2, (float)finalAngle,
                            fill.m_color, fill.m_colorGradient,
                            ref fill.KN);
                    }
                    else
                    {
                        //Circular gradients

                        float sizeCircleGrad = width < height ? width : height;

                        // With a mask, the diameter is raised to the rect diagonal plus 2, so the
                        // circle covers the rect corners. For example, 200x100 gives (int)223.6 +
                        // 2 = 225.
                        if (drawStencilMask)
                        {
                            sizeCircleGrad = (int)Math.Sqrt(width * width + height * height) + 2;
                        }

                        if (fill.m_enumGradientFillType == GradientFill.RadialStretched)
                        {
                            // Here the int cast truncates before 1 is added, so 200 gives 282 + 1
                            // = 283, slightly less than the float form the mask used.
                            width = (int)(width * Math.Sqrt(2)) + 1; // To preserve ratio
                            height = (int)(height * Math.Sqrt(2)) + 1; // To preserve ratio

                            m_rd.MakeEllipseSectorDrawData(
                                originalCenterCoords,
                                0, 2 * Math.PI,
                                MathRoutines.DegreesAsRadians(backAngle),
                                width, height,
                                fill.m_color, fill.m_colorGradient, sizeCircleGrad,
                                ref fill.KN);
                        }
                        else
                        {
                            Arction.RenderingDefinitions.PointFloat[] pDataCircle = null;
                            RectangleRD dummyRect = new RectangleRD();

                            // The circle is centered at the shifted pixel center with zero inner
                            // radius, so it is a full disc. The gradient uses half the diameter
                            // plus one pixel.
                            m_rd.MakeCircleSectorDrawData(
                                originalCenterCoords,
                                0, 2 * Math.PI,
                                0, 0,
                                sizeCircleGrad / 2,
                                fill.m_color, fill.m_colorGradient, sizeCircleGrad / 2 + 1,
                                ref pDataCircle, ref dummyRect, ref fill.KN);
                        }

                    }

                    break;
                // Solid fills use one color for both ends, so the rectangle has no visible
                // gradient.
                case GradientFill.Solid:


                    // The test uses the saved caller center, which is still the original value. A
                    // whole-quarter angle with the exact middle center takes the plain rect
                    // overload.
                    if (backAngle % 90 == 0 && centerOfRotationCoords.X == 0.5 && centerOfRotationCoords.Y == 0.5)
                    {
                        m_rd.MakeRectangle(
                            rectPic,
                            backAngle,
                            fill.m_color, fill.m_color,
                            ref fill.KN);
                    }
                    else
                    {
                        m_rd.MakeRectangle(
                            new Arction.RenderingDefinitions.PointFloat(backCenterCoord.X, backCenterCoord.Y),
                            originalCenterCoords, width, height, (float)backAngle,
                            fill.m_color, fill.m_color,
                            ref fill.KN);
                    }
                    break;
            }


            // fill.KN is null only if no builder ever filled it. In that case nothing is drawn,
            // but the stencil is still switched off below.
            if (fill.KN != null)
                m_rd.DrawWithDrawData(fill.KN);

            // Turns off the stencil that the masking block switched on, so later drawing is not
            // clipped.
            if (offScreenFrameBuffer)
                m_rd.DisableStencil();
        }


        /// <summary>
        /// Draw 2D background to rectPic
        /// </summary>
        /// <param name="rectPic"></param>
        internal void RenderBackground(RectangleF rectPic, double backAngle, Fill fill, bool drawStencilMask, bool offScreenFrameBuffer)
        {
            // Does the same as the first overload but always centers on the rect middle. So it
            // skips the offset step and only tests the angle to choose the plain rect form.
            if (fill == null || fill.m_enumStyle == RectFillStyle.None) return;

            float width1 = rectPic.Width;
            float height1 = rectPic.Height;

            // The mask is built at the rect middle. As in the first overload, a mask request gives
            // a white rectangle, and any other case gives a circle or ellipse in the fill colors.
            if (offScreenFrameBuffer)
            {
                //Calculate fi pg x,y longer on chart margins
                //when rotating about center of rect
                Arction.RenderingDefinitions.PointFloat realCenterCoords = new Arction.RenderingDefinitions.PointFloat(rectPic.X + rectPic.Width / 2, rectPic.Y + rectPic.Height / 2);

                Arction.RenderingDefinitions.PointFloat zeroCenterCoords = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);

                if (drawStencilMask)
                {
                    if (backAngle % 90 == 0)
                    {
                        m_rd.MakeRectangle(
                            rectPic,
                            backAngle,
                            System.Drawing.Color.White, System.Drawing.Color.White,
                            ref fill.LN);
                    }
                    else
                    {
                        m_rd.MakeRectangle(
                            zeroCenterCoords,
                            realCenterCoords, width1, height1, (float)backAngle,
                            System.Drawing.Color.White, System.Drawing.Color.White,
                            ref fill.LN);
                    }
                }
                else
                {
                    // width1 and height1 are scaled in place for the ellipse mask. The visible
                    // shape below reads the rect size again, so this scaling does not carry over
                    // to it.
                    float sizeCircleStenctil = width1 < height1 ? width1 : height1;

                    if (fill.m_enumGradientFillType == GradientFill.RadialStretched)
                    {
                        width1 = (float)(width1 * Math.Sqrt(2)) + 1; // To preserve ratio
                        height1 = (float)(height1 * Math.Sqrt(2)) + 1; // To preserve ratio

                        m_rd.MakeEllipseSectorDrawData(
                            realCenterCoords,
                            0, 2 * Math.PI,
                            MathRoutines.DegreesAsRadians(backAngle),
                            width1, height1,
                            fill.m_color, fill.m_colorGradient, sizeCircleStenctil,
                            ref fill.LN);
                    }
                    else
                    {
                        Arction.RenderingDefinitions.PointFloat[] pDataCircle = null;
                        RectangleRD dummyRect = new RectangleRD();

                        m_rd.MakeCircleSectorDrawData(
                            realCenterCoords,
                            0, 2 * Math.PI,
                            0, 0,
                            sizeCircleStenctil / 2,
                            fill.m_color, fill.m_colorGradient, sizeCircleStenctil / 2 + 1,
                            ref pDataCircle, ref dummyRect, ref fill.LN);
                    }
                }

                // Clears the stencil before the new mask goes in. Otherwise an earlier mask would
                // also limit this draw.
                m_rd.ClearStencil(SU, 0);
                m_rd.DrawDataAsStencil(fill.LN);
            }


            // Fresh copies of the rect size. width and height are used by the circular and solid
            // shapes, and width2 and height2 by the possibly enlarged linear and cylindrical
            // boxes.
            float width = rectPic.Width;
            float height = rectPic.Height;

            float width2 = rectPic.Width;
            float height2 = rectPic.Height;

            Arction.RenderingDefinitions.PointFloat originalCenterCoords
                = new Arction.RenderingDefinitions.PointFloat(rectPic.X + width2 / 2, rectPic.Y + height2 / 2);

            // Unlike the first overload, the direction and finalAngle are computed for every
            // gradient type. Only the Linear and Cylindrical builders use finalAngle.
            double gradientDirection = fill.m_dGradientDirection;
            gradientDirection %= 360;
            double finalAngle = (backAngle % 360 + (gradientDirection)) % 360;

            // The enlarged box is computed whenever a mask is drawn or the rect is not square. The
            // bands are the same as in the first overload: 200x100 at 30 degrees gives 224 by 187.
            if (drawStencilMask || rectPic.Width != rectPic.Height)
            {
                //Set rectangle width to accommodate for rotation.
                //Used after with Gradient Direction Linear and Cylindrical also for rectangle and stencil mask creation
                float rectW = rectPic.Width;
                float rectH = rectPic.Height;


                float rtmp;
                // Lifts a negative remainder into 0..360 before the band is chosen. For example,
                // -100 becomes 260, which falls into the third band and becomes 80.
                if (gradientDirection < 0)
                {
                    gradientDirection += 360;
                }

                if (gradientDirection <= 90)
                {

                }
                else if (gradientDirection <= 180)
                {
                    rtmp = rectH;
                    rectH = rectW;
                    rectW = rtmp;
                    gradientDirection -= 90;
                }
                else if (gradientDirection <= 270)
                {
                    gradientDirection -= 180;
                }
                else
                {
                    rtmp = rectH;
                    rectH = rectW;
                    rectW = rtmp;
                    gradientDirection -= 270;
                }

                gradientDirection = MathRoutines.DegreesAsRadians(gradientDirection);
                double sin = Math.Sin(gradientDirection);
                double cos = Math.Cos(gradientDirection);

                // The int cast after Math.Ceiling keeps the box a whole number of pixels. For
                // example, 223.2 becomes 224.
                width2 = (int)Math.Ceiling(rectW * cos + rectH * sin);
                height2 = (int)Math.Ceiling(rectW * sin + rectH * cos);
            }
            else
            {
                // For a square rect with no mask, the box keeps the rect size. Only the direction
                // is converted to radians here.
                gradientDirection = MathRoutines.DegreesAsRadians(gradientDirection);
            }
            // All four gradient types are built around the middle (0.5, 0.5) of their own box,
            // placed at the rect center.
            switch (fill.m_enumGradientFillType)
            {
                case GradientFill.Linear:
                case GradientFill.Radial:
                case GradientFill.RadialStretched:
                case GradientFill.Cylindrical:
                    Arction.RenderingDefinitions.PointFloat zeroCenterCoords = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);

                    // The cylinder uses the gradient color on both ends and the main color in the
                    // middle. The box is the enlarged one, turned by finalAngle.
                    if (fill.m_enumGradientFillType == GradientFill.Cylindrical)
                    {
                        m_rd.MakeCylinder(
                            zeroCenterCoords,
                            originalCenterCoords,
                            width2, height2, (float)finalAngle,
                            fill.m_colorGradient, fill.m_color, fill.m_colorGradient,
                            ref fill.KN);


                    }
                    else if (fill.m_enumGradientFillType == GradientFill.Linear)
                    {
                        m_rd.MakeRectangle(
                            zeroCenterCoords,
                            originalCenterCoords,
                            width2, height2, (float)finalAngle,
                            fill.m_color, fill.m_colorGradient,
                            ref fill.KN);
                    }
                    else
                    {
                        //Circular gradients

                        float sizeCircleGrad = width < height ? width : height;

                        // With a mask, the disc diameter is the diagonal plus 2, so the disc
                        // covers the whole rect. Without a mask it is the shorter side.
                        if (drawStencilMask)
                        {
                            sizeCircleGrad = (int)Math.Sqrt(width * width + height * height) + 2;
                        }

                        if (fill.m_enumGradientFillType == GradientFill.RadialStretched)
                        {
                            // The ellipse gets the sides scaled by √2 and is turned by backAngle
                            // alone, not by finalAngle.
                            width = (int)(width * Math.Sqrt(2)) + 1; // To preserve ratio
                            height = (int)(height * Math.Sqrt(2)) + 1; // To preserve ratio

                            m_rd.MakeEllipseSectorDrawData(
                                originalCenterCoords,
                                0, 2 * Math.PI,
                                MathRoutines.DegreesAsRadians(backAngle),
                                width, height,
                                fill.m_color, fill.m_colorGradient, sizeCircleGrad,
                                ref fill.KN);
                        }
                        else
                        {
                            Arction.RenderingDefinitions.PointFloat[] pDataCircle = null;
                            RectangleRD dummyRect = new RectangleRD();

                            m_rd.MakeCircleSectorDrawData(
                                originalCenterCoords,
                                0, 2 * Math.PI,
                                0, 0,
                                sizeCircleGrad / 2,
                                fill.m_color, fill.m_colorGradient, sizeCircleGrad / 2 + 1,
                                ref pDataCircle, ref dummyRect, ref fill.KN);
                        }
                    }

                    break;
                // A whole-quarter angle takes the plain rect form. Any other angle builds a
                // rectangle of the rect size turned about its center.
                case GradientFill.Solid:
                    {
                        if (backAngle % 90 == 0)
                        {
                            m_rd.MakeRectangle(
                                rectPic,
                                backAngle,
                                fill.m_color, fill.m_color,
                                ref fill.KN);
                        }
                        else
                        {
                            Arction.RenderingDefinitions.PointFloat zeroCenterCoords1 = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);

                            m_rd.MakeRectangle(
                                zeroCenterCoords1,
                                originalCenterCoords, width, height, (float)backAngle,
                                fill.m_color, fill.m_color,
                                ref fill.KN);
                        }
                    }
                    break;
            }

            // Draws only when some builder filled fill.KN. When the stencil block ran, the drawing
            // is clipped to the mask.
            if (fill.KN != null)
                m_rd.DrawWithDrawData(fill.KN);

            // Switches the stencil off only when this call switched it on.
            if (offScreenFrameBuffer)
                m_rd.DisableStencil();
        }

        /// <summary>
        /// Arranges legend boxes on all sides of chart
        /// </summary>
        private void AlignLegendBoxes()
        {
            // tlcBottom keeps the TBC.A of the last visible left-side box found. tMax keeps the
            // largest TBC.A + TBC.F among those boxes. Both stay 0 if there are no left-side
            // boxes.
            int tlcBottom = 0;
            int tMax = 0;
            // Starts at int.MaxValue so that the first right-side box always lowers it to its own
            // value. tlcRT keeps the end value from the last right-side box seen.
            int tlcLBBottom = int.MaxValue;
            int tlcRT = 0;

            int i;
            //Calc left and right chart margins
            for (i = 0; i < m_viewXY.m_listLegendBoxes.Count; i++)
            {
                // The first pass only gathers extents and changes no box.
                LegendBoxXY legendBoxXY = m_viewXY.m_listLegendBoxes[i];
                // Hidden boxes and boxes with LB set take no part in either pass.
                if (legendBoxXY.m_bVisible == false || legendBoxXY.LB == true)
                {
                    continue;
                }

                // Top-center, bottom-center and all graph-bound positions are skipped here.
                // AlignSegmentLegendBox handles the graph-bound ones.
                switch (legendBoxXY.m_position)
                {
                    case LegendBoxPosition.TopCenter:
                        continue;
                    case LegendBoxPosition.BottomCenter:
                        continue;
                    case LegendBoxPosition.TopLeft:
                    case LegendBoxPosition.LeftCenter:
                    case LegendBoxPosition.BottomLeft:
                    case LegendBoxPosition.GraphLeftMarginCenter:
                        // Assigned, not compared, so with several left-side boxes the last one in
                        // list order sets the start edge.
                        tlcBottom = legendBoxXY.TBC.A;
                        if (tMax < (legendBoxXY.TBC.A + legendBoxXY.TBC.F))
                            tMax = (legendBoxXY.TBC.A + legendBoxXY.TBC.F);
                        break;

                    case LegendBoxPosition.TopRight:
                    case LegendBoxPosition.RightCenter:
                    case LegendBoxPosition.BottomRight:
                        // Also the last box in list order wins for the end edge, while tlcLBBottom
                        // keeps the smallest TBC.A among these boxes.
                        tlcRT = (legendBoxXY.TBC.A + legendBoxXY.TBC.F);
                        if (legendBoxXY.TBC.A < tlcLBBottom)
                        {
                            tlcLBBottom = legendBoxXY.TBC.A;
                        }
                        break;
                    case LegendBoxPosition.GraphRightMarginCenter:
                        // This box is measured against KS - 1 instead of its own TBC.A. So its
                        // start is taken as KS - 1 - TBC.F, and it counts toward tlcLBBottom only
                        // when that value is smaller.
                        tlcRT = KS - 1;
                        if (tlcRT - legendBoxXY.TBC.F < tlcLBBottom)
                        {
                            tlcLBBottom = tlcRT - legendBoxXY.TBC.F;
                        }
                        break;
                    case LegendBoxPosition.GraphTopLeft:
                    case LegendBoxPosition.GraphTopCenter:
                    case LegendBoxPosition.GraphTopRight:
                    case LegendBoxPosition.GraphBottomLeft:
                    case LegendBoxPosition.GraphBottomCenter:
                    case LegendBoxPosition.GraphBottomRight:
                    default:
                        continue;
                }
            }

            //calc left and right chart margin centers
            int tLTCenter = (tlcBottom + tMax) / 2;
            // This is the midpoint of the right group. For example, a start of 400 and an end of
            // 500 give 450. If there are no right-side boxes, it equals int.MaxValue / 2, but no
            // box then uses it.
            int tRTCenter = (tlcLBBottom + tlcRT) / 2;

            //Align legend boxes
            for (i = 0; i < m_viewXY.m_listLegendBoxes.Count; i++)
            {
                // The second pass skips the same boxes as the first, so every box it moves was
                // measured.
                LegendBoxXY legendBoxXY = m_viewXY.m_listLegendBoxes[i];

                if (legendBoxXY.m_bVisible == false || legendBoxXY.LB == true)
                {
                    continue;
                }

                switch (legendBoxXY.m_position)
                {
                    case LegendBoxPosition.TopCenter:
                        continue;
                    case LegendBoxPosition.BottomCenter:
                        continue;
                    case LegendBoxPosition.TopLeft:
                    case LegendBoxPosition.LeftCenter:
                    case LegendBoxPosition.BottomLeft:
                    case LegendBoxPosition.GraphLeftMarginCenter:

                        // The Left mode places a box at the group start, Center places it around
                        // the group midpoint, and Right makes it end at the group end. Any other
                        // value leaves TBC.A unchanged.
                        switch (legendBoxXY.m_alignmentInVerticalMargin)
                        {
                            case AlignmentInVerticalMargin.Left:
                                legendBoxXY.TBC.A = tlcBottom;
                                break;
                            case AlignmentInVerticalMargin.Center:
                                // Example: a start of 10 and an end of 110 give a midpoint of 60.
                                // A box with TBC.F 40 then gets TBC.A = 60 - 20 = 40. Integer
                                // division rounds odd sizes down.
                                legendBoxXY.TBC.A = tLTCenter - legendBoxXY.TBC.F / 2;
                                break;
                            case AlignmentInVerticalMargin.Right:
                                // Right alignment makes TBC.A + TBC.F equal tMax.
                                legendBoxXY.TBC.A = tMax - legendBoxXY.TBC.F;
                                break;
                        }
                        break;

                    case LegendBoxPosition.TopRight:
                    case LegendBoxPosition.RightCenter:
                    case LegendBoxPosition.BottomRight:
                    case LegendBoxPosition.GraphRightMarginCenter:
                        // Left,Center,Right
                        switch (legendBoxXY.m_alignmentInVerticalMargin)
                        {
                            case AlignmentInVerticalMargin.Left:
                                // The right group uses the smallest start and the last end
                                // gathered in the first pass. GraphRightMarginCenter boxes are now
                                // aligned the same way as the other right-side positions.
                                legendBoxXY.TBC.A = tlcLBBottom;
                                break;
                            case AlignmentInVerticalMargin.Center:
                                legendBoxXY.TBC.A = tRTCenter - legendBoxXY.TBC.F / 2;
                                break;
                            case AlignmentInVerticalMargin.Right:
                                // Right alignment makes the box end at tlcRT.
                                legendBoxXY.TBC.A = tlcRT - legendBoxXY.TBC.F;
                                break;
                        }

                        break;
                    // As in the first pass, graph-bound and center positions are left untouched.
                    case LegendBoxPosition.GraphTopLeft:
                    case LegendBoxPosition.GraphTopCenter:
                    case LegendBoxPosition.GraphTopRight:
                    case LegendBoxPosition.GraphBottomLeft:
                    case LegendBoxPosition.GraphBottomCenter:
                    case LegendBoxPosition.GraphBottomRight:
                    default:
                        continue;
                }
            }
        }


        /// <summary>
        /// Arranges SegmentLegendBox vertically to top or bottom of each coresponding segment.
        /// </summary>
        /// <param name="legendBoxXY"></param>
        private void AlignSegmentLegendBox(LegendBoxXY legendBoxXY)
        {
            // This depends on the enum order: only positions whose value lies from GraphTopLeft to
            // GraphBottomRight, inclusive, are placed here. Boxes with LB set return at once.
            if (legendBoxXY.LB == true || (legendBoxXY.m_position < LegendBoxPosition.GraphTopLeft || LegendBoxPosition.GraphBottomRight < legendBoxXY.m_position))
            {
                return;
            }

            GraphSegmentInfo gp = m_viewXY.TCC;

            bool autoSpace = m_viewXY.m_bAutoSpaceLegendBoxes;

            // The segment used for placement can differ from m_iSegmentIndex. The helpers get this
            // value, but some of their checks still read the box's own m_iSegmentIndex.
            int iSegChoice = legendBoxXY.m_iSegmentIndex;


            YAxesLayout yLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            // If Y axes are layered,
            //else if Y axes are stacked, and requested index exceeds amount of available segments.
            if (yLayout == YAxesLayout.Layered ||
                (yLayout == YAxesLayout.Stacked && m_viewXY.m_listYAxes.Count - 1 < iSegChoice))
            {
                // Layered Y axes always use the first segment. In Stacked layout, an index past
                // the last Y axis also falls back to 0. In other layouts the index is used as it
                // is.
                iSegChoice = 0;
            }


            switch (legendBoxXY.m_position)
            {
                case LegendBoxPosition.GraphTopLeft:
                    {
                        // TBC.A is set to NAB + 1 but is raised to at least m_iMarginLeft + 1.
                        legendBoxXY.TBC.A = NAB + 1;

                        if (legendBoxXY.TBC.A < m_viewXY.m_iMarginLeft + 1)
                        {
                            legendBoxXY.TBC.A = m_viewXY.m_iMarginLeft + 1;
                        }

                        AlignLegendBoxToSegmentTop(legendBoxXY, gp, autoSpace, iSegChoice, yLayout);
                        break;
                    }
                case LegendBoxPosition.GraphTopCenter:
                    {
                        // Centers the box on the middle of XCC. For example, X 100, Width 600 and
                        // TBC.F 80 give 100 + 300 - 40 = 360.
                        legendBoxXY.TBC.A = m_viewXY.XCC.X
                                         + m_viewXY.XCC.Width / 2
                                         - legendBoxXY.TBC.F / 2;

                        AlignLegendBoxToSegmentTop(legendBoxXY, gp, autoSpace, iSegChoice, yLayout);
                        break;
                    }
                case LegendBoxPosition.GraphTopRight:
                    {
                        // Right-aligned so that the box ends at XCC.Right.
                        legendBoxXY.TBC.A = m_viewXY.XCC.Right - legendBoxXY.TBC.F;

                        AlignLegendBoxToSegmentTop(legendBoxXY, gp, autoSpace, iSegChoice, yLayout);
                        break;
                    }


                // Both margin-center positions only set TBC.C to the segment's vertical midpoint
                // less half of TBC.H. TBC.A stays as AlignLegendBoxes set it.
                case LegendBoxPosition.GraphLeftMarginCenter:
                    {

                        // Example: a segment top of 100 and bottom of 300 with TBC.H 40 give 200 -
                        // 20 = 180. The cast truncates any fraction.
                        legendBoxXY.TBC.C = (int)((gp.SegmentTops[iSegChoice] + gp.SegmentBottoms[iSegChoice]) / 2
                                                 - legendBoxXY.TBC.H / 2);
                        break;
                    }
                case LegendBoxPosition.GraphRightMarginCenter:
                    {
                        legendBoxXY.TBC.C = (int)((gp.SegmentTops[iSegChoice] + gp.SegmentBottoms[iSegChoice]) / 2
                                                 - legendBoxXY.TBC.H / 2);
                        break;
                    }
                // Same horizontal rule as GraphTopLeft, then the bottom helper sets TBC.C.
                case LegendBoxPosition.GraphBottomLeft:
                    {
                        legendBoxXY.TBC.A = NAB + 1;

                        if (legendBoxXY.TBC.A < m_viewXY.m_iMarginLeft + 1)
                        {
                            legendBoxXY.TBC.A = m_viewXY.m_iMarginLeft + 1;
                        }

                        AlignLegendBoxToSegmentBottom(legendBoxXY, gp, autoSpace, iSegChoice, yLayout);
                        break;
                    }
                case LegendBoxPosition.GraphBottomCenter:
                    {

                        legendBoxXY.TBC.A = m_viewXY.XCC.X
                                           + m_viewXY.XCC.Width / 2
                                           - legendBoxXY.TBC.F / 2;

                        AlignLegendBoxToSegmentBottom(legendBoxXY, gp, autoSpace, iSegChoice, yLayout);
                        break;
                    }
                case LegendBoxPosition.GraphBottomRight:
                    {
                        legendBoxXY.TBC.A = m_viewXY.XCC.Right - legendBoxXY.TBC.F;

                        AlignLegendBoxToSegmentBottom(legendBoxXY, gp, autoSpace, iSegChoice, yLayout);
                        break;
                    }
            }
        }


        /// <summary>
        /// Sets TBC.C from the top of the chosen segment, then moves it for auto spacing, the first
        /// segment and gap alignment. These steps add up, so their order does not change the
        /// result.
        /// </summary>
        private void AlignLegendBoxToSegmentTop(LegendBoxXY legendBox,
            GraphSegmentInfo graphSegments,
            bool autoSpace,
            int segmentIndex,
            YAxesLayout yLayout)
        {


            // segmentIndex must be a valid index into SegmentTops. The caller only clamps it for
            // Layered and Stacked layouts.
            legendBox.TBC.C = (int)graphSegments.SegmentTops[segmentIndex];

            if (autoSpace)
            {
                // With auto spacing, the box moves above the top by TBC.H plus half the gap plus
                // the border. For example, top 100, TBC.H 30, gap 10 and border 1 give 100 - 36 =
                // 64.
                legendBox.TBC.C -= legendBox.TBC.H + m_viewXY.m_axisLayout.m_iSegmentsGap / 2 + legendBox.m_iBorderWidth;

                // The first segment, or any segment in Layered layout, gets half the gap back. In
                // the example this gives 69.
                if (yLayout == YAxesLayout.Layered || segmentIndex == 0)
                    legendBox.TBC.C += m_viewXY.m_axisLayout.m_iSegmentsGap / 2;
            }
            else if (segmentIndex == 0)
            {
                // Without auto spacing, only the first segment moves down by one pixel.
                legendBox.TBC.C++;
            }

            // Gap alignment moves the box down by the border. It also adds half the gap when the
            // box's own m_iSegmentIndex is above 0, even if segmentIndex was clamped to 0.
            if (legendBox.m_alignmentInSegmentGap == AlignmentInSegmentGap.Gap && yLayout != YAxesLayout.Layered)
            {
                legendBox.TBC.C += legendBox.m_iBorderWidth;
                if (0 < legendBox.m_iSegmentIndex)
                {
                    legendBox.TBC.C += m_viewXY.m_axisLayout.m_iSegmentsGap / 2;
                }
            }
        }

        /// <summary>
        /// Sets TBC.C from the bottom of the chosen segment. With auto spacing it moves down below
        /// the segment, and without it, it moves up by the box height.
        /// </summary>
        private void AlignLegendBoxToSegmentBottom(LegendBoxXY legendBox,
            GraphSegmentInfo graphSegments,
            bool autoSpace,
            int segmentIndex,
            YAxesLayout yLayout)
        {
            // The cast truncates the bottom value to whole pixels before any offsets are added.
            legendBox.TBC.C = (int)graphSegments.SegmentBottoms[segmentIndex];

            if (autoSpace)
            {

                // Example: a bottom of 300, gap 10 and border 1 give 306.
                legendBox.TBC.C += m_viewXY.m_axisLayout.m_iSegmentsGap / 2 + legendBox.m_iBorderWidth;

                // At most one correction applies. Layered removes half the gap, giving 301 in the
                // example. Gap alignment removes the full push, giving back 300. Otherwise the
                // last segment removes half the gap.
                if (yLayout
                    == YAxesLayout.Layered)
                {
                    legendBox.TBC.C -= m_viewXY.m_axisLayout.m_iSegmentsGap / 2;
                }
                else if (
                    legendBox.m_alignmentInSegmentGap == AlignmentInSegmentGap.Gap)
                {
                    // Removes exactly what was added above, so a gap-aligned box starts right at
                    // the segment bottom.
                    legendBox.TBC.C -= m_viewXY.m_axisLayout.m_iSegmentsGap / 2 + legendBox.m_iBorderWidth;
                }
                else if ((yLayout == YAxesLayout.Segmented
                            && (legendBox.m_iSegmentIndex
                                == m_viewXY.m_axisLayout.m_listYAxisSegments.Count - 1))
                            || (yLayout == YAxesLayout.Stacked
                                && (legendBox.m_iSegmentIndex == m_viewXY.m_listYAxes.Count - 1)))
                {
                    // Segmented layout compares against the number of Y axis segments, and Stacked
                    // against the number of Y axes. Both use the box's own m_iSegmentIndex.
                    legendBox.TBC.C -= m_viewXY.m_axisLayout.m_iSegmentsGap / 2;
                }
            }
            else
            {
                // Without auto spacing, the box moves up by its own height so that it sits inside
                // the segment above the bottom.
                legendBox.TBC.C -= legendBox.m_iHeight;

                if (yLayout != YAxesLayout.Layered)
                {
                    // This moves the box up one more pixel for the last segment. The test compares
                    // segmentIndex with the Y axis count in every non-layered layout.
                    if (segmentIndex == m_viewXY.m_listYAxes.Count - 1)
                    {
                        legendBox.TBC.C--;
                    }
                }
            }
        }


        /// <summary>
        /// Computes positions for one legend cell at a given row and column. The checkbox comes
        /// first, then the icon, then the text, with a 4-pixel gap after each shown part. Scrolling
        /// shifts all of them. textOffset is written only for non-header cells, so a header leaves
        /// the caller's value as it was.
        /// </summary>
        private static void CalculateLegendItemLayout(LegendBoxBase legendBox,
            int left,
            int top,
            int padding,
            int scrollOffsetX,
            int scrollOffsetY,
            int row,
            int column,
            int rowHeight,
            int columnWidth,
            int itemHeight,
            bool isHeader,
            bool hideIcon,
            out int textX,
            out int textY,
            out int checkboxX,
            out int checkboxY,
            out int iconX,
            out int checkboxCenterY,
            out int cellX,
            out int cellY,
            ref PointInt textOffset)
        {

            // Example: left 10, padding 5, column 2, width 100 and no scroll give 215. UGC() adds
            // 8 more.
            checkboxX = left + padding + column * columnWidth - scrollOffsetX;

            if (legendBox.UGC() == true)
                checkboxX += 8;




            // The icon and text start where the checkbox starts, then move right past each part
            // that is shown. With MTB 12, iconX is 215 + 16 = 231, and with NTB 16, textX is 231 +
            // 20 = 251.
            iconX = checkboxX;
            if (legendBox.m_bShowCheckboxes == true)
            {
                iconX += (legendBox.MTB + 4);
            }

            textX = iconX;
            if (legendBox.m_bShowIcons == true)
            {
                textX += (legendBox.NTB + 4);
            }

            // The row origin also takes off the vertical scroll, so rows scrolled above the top
            // get coordinates above top.
            textY = top + padding + row * rowHeight - scrollOffsetY;
            if (isHeader == true)
            {
                textY += 2;
            }



            // Centers a short text line against a taller checkbox. For example, MTB 12 and
            // itemHeight 8 move the text down by 2.
            if (legendBox.m_bShowCheckboxes && itemHeight < legendBox.MTB)
            {
                textY += (legendBox.MTB - itemHeight) / 2;
            }

            // Centers the checkbox on the text line. checkboxCenterY then gives the same middle
            // value back.
            checkboxY = textY + itemHeight / 2 - legendBox.MTB / 2;

            checkboxCenterY = checkboxY + legendBox.MTB / 2;

            // The cell corner leaves out the padding and the UGC() shift, so it marks the raw grid
            // position.
            cellX = left + column * columnWidth - scrollOffsetX;

            cellY = top + row * rowHeight - scrollOffsetY;




            // textOffset is measured from the checkbox start, or from padding when there is no
            // checkbox. Each pair of checkbox and icon flags has its own form below.
            if (isHeader == false)
            {
                // When a short text was pushed down above, the Y offset includes that push plus
                // the padding. Otherwise it is padding alone.
                if (legendBox.m_bShowCheckboxes && legendBox.m_bShowIcons)
                {
                    if (itemHeight < legendBox.MTB)
                    {
                        textOffset = new PointInt(textX - checkboxX, textY - checkboxY + padding);
                    }
                    else
                    {
                        textOffset = new PointInt(textX - checkboxX, padding);
                    }

                    // hideIcon only pulls textOffset.X back by NTB. textX still leaves room for
                    // the icon.
                    if (hideIcon == true)
                    {
                        //don't draw icon
                        textOffset.X -= legendBox.NTB;
                    }
                }
                else if (legendBox.m_bShowCheckboxes && !legendBox.m_bShowIcons)
                {

                    // Checkbox with no icon: X is the checkbox width plus 4 spacing, plus an extra
                    // 4.
                    if (itemHeight < legendBox.MTB)
                    {
                        textOffset = new PointInt(textX - checkboxX + 4, textY - checkboxY + padding);
                    }
                    else
                    {
                        textOffset = new PointInt(textX - checkboxX + 4, padding);
                    }
                }
                else if (!legendBox.m_bShowCheckboxes && legendBox.m_bShowIcons)
                {
                    // Icons without checkboxes use the flat padding offset in horizontal layouts.
                    // Other layouts offset by the icon width plus spacing.
                    if (legendBox.m_layout == LegendBoxLayout.Horizontal
                        || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                    {
                        textOffset = new PointInt(padding, padding);
                    }
                    else
                    {
                        textOffset = new PointInt(textX - iconX, padding);
                    }
                }
                else
                {
                    // With neither checkboxes nor icons, the text starts at the padding in both
                    // directions.
                    textOffset = new PointInt(padding, padding);
                }

                //If legendbox is border negate border width form index start position
                if (legendBox.UGC() == true)
                    textOffset.X += 8;
            }
        }
        /// <summary>
        /// Same layout as CalculateLegendItemLayout, with these differences. hideIcon drops the
        /// icon from textX itself, headers move down 4 instead of 2, and textOffset uses fixed gaps
        /// that do not depend on the layout.
        /// </summary>
        private static void CalculateLegendItemLayoutWithPadding(LegendBoxBase legendBox,
            int left,
            int top,
            int padding,
            int scrollOffsetX,
            int scrollOffsetY,
            int row,
            int column,
            int rowHeight,
            int columnWidth,
            int itemHeight,
            bool isHeader,
            bool hideIcon,
            out int textX,
            out int textY,
            out int checkboxX,
            out int checkboxY,
            out int iconX,
            out int checkboxCenterY,
            out int cellX,
            out int cellY,
            ref PointInt textOffset)
        {
            // The icon counts as shown only when icons are on and this item does not hide it. Both
            // textX and textOffset follow this flag.
            bool showIcon = legendBox.m_bShowIcons && (hideIcon == false);

            checkboxX = left + padding + column * columnWidth - scrollOffsetX;

            if (legendBox.UGC() == true)
                checkboxX += 8;


            iconX = checkboxX;
            if (legendBox.m_bShowCheckboxes == true)
            {
                iconX += (legendBox.MTB + 4);
            }

            textX = iconX;
            if (showIcon == true)
            {
                textX += (legendBox.NTB + 4);
            }

            textY = top + padding + row * rowHeight - scrollOffsetY;
            if (isHeader == true)
            {
                // Header rows move down 4 pixels here, against 2 in the other variant.
                textY += 4;
            }


            if (legendBox.m_bShowCheckboxes && itemHeight < legendBox.MTB)
            {
                textY += (legendBox.MTB - itemHeight) / 2;
            }

            checkboxY = textY + itemHeight / 2 - legendBox.MTB / 2;

            checkboxCenterY = checkboxY + legendBox.MTB / 2;

            cellX = left + column * columnWidth - scrollOffsetX;

            cellY = top + row * rowHeight - scrollOffsetY;




            // As in the other variant, headers leave textOffset as the caller passed it.
            if (isHeader == false)
            {
                if (legendBox.m_bShowCheckboxes && showIcon == true)
                {
                    textOffset = new PointInt(textX - checkboxX, (itemHeight < legendBox.MTB ? textY - checkboxY + padding : padding));
                }
                else if (legendBox.m_bShowCheckboxes && showIcon == false)
                {
                    // Checkbox only: the text offset adds 8 to the checkbox-to-text distance,
                    // where the other variant adds 4.
                    textOffset = new PointInt(textX - checkboxX + 8, (itemHeight < legendBox.MTB ? textY - checkboxY + padding : padding));
                }
                else if (!legendBox.m_bShowCheckboxes && showIcon == true)
                {
                    // Icon only: X is the padding plus the icon width plus 4. For example, padding
                    // 5 and NTB 16 give 25.
                    textOffset = new PointInt(4 + padding + legendBox.NTB, padding);
                }
                else
                {
                    // With no checkbox and no icon, X is fixed at 8 and Y is the padding. UGC()
                    // can add 8 more below.
                    textOffset = new PointInt(8, padding);
                }

                //If legendbox is border negate border width form index start position
                if (legendBox.UGC() == true)
                    textOffset.X += 8;
            }
        }

        #endregion
    }
}
