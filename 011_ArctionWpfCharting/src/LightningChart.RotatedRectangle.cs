/*
 * Draws a rotated rectangle with a solid, gradient or bitmap fill and an optional border through
 * the chart's rendering device. Both shapes rotate by the given clockwise angle around the given
 * center. When clipping is requested, each drawing pass narrows the clip to the XY view's client
 * rectangle and restores the previous clip afterwards. The colored rectangle and the bitmap
 * texture are drawn in an order that depends on the fill style.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.EventMarkers;



namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        private void DrawRotatedRectBordered(PointInt topLeft, PointFloat rotationCenter, SizeInt size, EventMarkerFill fillEM, bool bClipping, double fAngleClockWise, 
            BorderType enumBorderType, float fBorderWidth, ColorRD colBorder, ColorRD colSelected)
        {
            // Without a rendering device there is nothing to draw into, so the call does nothing.
            if (m_rd == null) return;
            // With no fill, only a border with a type and a positive width would be visible;
            // otherwise the method returns early.
            if (fillEM.m_enumStyle == RectFillStyle.None)
            {
                if (enumBorderType == BorderType.None || fBorderWidth <= 0) return;
            }

            RectangleRD rectangleOld = RectangleRD.Empty;
            // The old clip rectangle is saved so it can be restored once the colored pass ends.
            if (bClipping)
            {
                rectangleOld = m_rd.GetClipRect();
                m_rd.SetClipRect(m_viewXY.m_rdClientRectangle);
            }

            ColorRD fillColor1 = fillEM.m_fillColorStart;
            ColorRD fillColor2 = fillEM.m_fillColorEnd;
            Direction directionGradient = fillEM.m_enumGradientDirection;
            // With no fill, a transparent color and no gradient are used so only the border shows.
            if (fillEM.m_enumStyle == RectFillStyle.None)
            {
                fillColor1 = ColorRD.Transparent;
                directionGradient = Direction.None;
            }

            PointInt rotateCenterLocal = new PointInt(topLeft.X, topLeft.Y);
            SizeInt sizeLocal = new SizeInt(size.Width, size.Height);
            PointFloat rotateCenter = new PointFloat(rotationCenter.X, rotationCenter.Y);

            // For ColorOverBitmap the colored rectangle is drawn later, on top of the texture; for
            // every other style it is drawn here, under any texture.
            if (fillEM.m_enumStyle != RectFillStyle.ColorOverBitmap)
            {
                m_rd.DrawRotatedRectBordered(
                    rotateCenter,
                    (Arction.RenderingDefinitions.PointFloat)rotateCenterLocal, (Arction.RenderingDefinitions.SizeFloat)sizeLocal,
                    fillColor1,
                    fillColor2, directionGradient, fAngleClockWise,
                    enumBorderType, fBorderWidth, colBorder, colSelected);
            }

            if (bClipping)
            {
                m_rd.SetClipRect(rectangleOld);
            }

            if (fillEM.m_enumStyle == RectFillStyle.Bitmap ||
                fillEM.m_enumStyle == RectFillStyle.ColorOverBitmap)
            {

                RectangleRD rdPrevClippingBounds = RectangleRD.Empty;
                if (bClipping)
                {
                    rdPrevClippingBounds = m_rd.GetClipRect();
                    m_rd.SetClipRect(m_viewXY.m_rdClientRectangle);
                }

                // The texture is created on first use, or again after disposal, and its index is
                // stored back into the fill so later draws reuse it.
                if (fillEM.m_bitmapFill.m_iImage < 0 || m_rd.IsTextureDisposed(fillEM.m_bitmapFill.m_iImage))
                {
                    fillEM.m_bitmapFill.m_iImage = m_rd.CreateTexture(new BitmapDataWinForms(fillEM.m_bitmapFill.m_image), fillEM.m_bitmapFill.m_iImageAlpha);
                }
                float fTextureBorderWidth = 0;
                // Only an inner border passes its width to the textured draw; every other border
                // type passes zero.
                if (enumBorderType == BorderType.Inner)
                {
                    fTextureBorderWidth = fBorderWidth;
                }

                wtehu = m_rd.DrawRotatedTexturedRect(rotateCenter,
                    new PointFloat(rotateCenterLocal.X, rotateCenterLocal.Y), 
                    new SizeFloat(sizeLocal.Width, sizeLocal.Height),
                    fillEM.m_bitmapFill.m_iImage,
                    fillEM.m_bitmapFill.m_enumLayout,
                    fillEM.m_bitmapFill.m_fFillScaleX,
                    fillEM.m_bitmapFill.m_fFillScaleY,
                    fillEM.m_bitmapFill.m_colLight, 
                    fAngleClockWise, fTextureBorderWidth);


                if (bClipping)
                {
                    m_rd.SetClipRect(rdPrevClippingBounds);
                }
            }

            // The second colored pass runs without clipping, since the second clip rectangle was
            // already restored.
            if (fillEM.m_enumStyle == RectFillStyle.ColorOverBitmap)
            {
                m_rd.DrawRotatedRectBordered(
                    rotateCenter,
                    (Arction.RenderingDefinitions.PointFloat)rotateCenterLocal, (Arction.RenderingDefinitions.SizeFloat)sizeLocal,
                    fillColor1,
                    fillColor2, directionGradient, fAngleClockWise,
                    enumBorderType, fBorderWidth, colBorder, colSelected);
            }
        }


    }
}
