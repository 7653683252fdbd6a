namespace Arction.Wpf.SemibindableCharting
{
    using System;
    using Arction.Wpf.SemibindableCharting.Views.ViewXY;
    using Arction.RenderingDefinitions;
    using Arction.Wpf.SemibindableCharting.Titles;
    using System.Drawing;

    /// <summary>
    /// Partial class for for rendering flat rectangle.
    /// </summary>
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Renders a flat rectangle without corners.
        /// </summary>
        /// <param name="left">X-coordinate of the upper left corner.</param>
        /// <param name="top">Y-coordinate of the upper left corner.</param>
        /// <param name="width">Width of the flat rectangle.</param>
        /// <param name="height">Height of the flat rectangle.</param>
        /// <param name="padding">Total padding of the flat rectangle in pixels.</param>
        /// <param name="rectRendered">Out value for rectangle rendered.</param>
        /// <param name="shadow">Shadow of the flat rectangle.</param>
        /// <param name="borderWidth">Width of the border in pixels.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="fill">Fill settings.</param>
        internal void RenderFlatRectangle(int left, int top, int width, int height, int padding, ref Rectangle rectRendered, Shadow shadow, int borderWidth, Color borderColor, Fill fill)
        {
            // Save previous bounding rect.
            Rectangle rectOld = new Rectangle(
                this.m_viewXY.BoundingRect.X, 
                this.m_viewXY.BoundingRect.Y, 
                this.m_viewXY.BoundingRect.Width, 
                this.m_viewXY.BoundingRect.Height);

            // Calculate new bounding rectangle.
            int w = width + padding * 2;
            // Padding is added on both sides. For example, width 100 with padding 5 gives 110.
            int h = height + padding * 2;
            int x = left;
            int y = top;
            if (shadow.m_bVisible)
            {
                // A shadow widens the bounds by the absolute offset. A negative offset also moves
                // the origin. For example, offset (-3, 4) subtracts 3 from x and adds 3 to w and 4
                // to h.
                w += Math.Abs(shadow.m_offset.m_iX);
                h += Math.Abs(shadow.m_offset.m_iY);
                if (shadow.m_offset.m_iX < 0)
                {
                    x += shadow.m_offset.m_iX;
                }
                if (shadow.m_offset.m_iY < 0)
                {
                    y += shadow.m_offset.m_iY;
                }
            }

            // Set bounding rect to the rectangle dimensions.
            this.m_viewXY.BoundingRect = new Rectangle(x - padding, y - padding, w, h);

            // Draw shadow if neccessary.
            if (shadow.m_bVisible)
            {
                // The shadow has the same size as the box and is shifted by the offset. It is
                // filled before the border and fill so that the box covers it. Its temporary fill
                // is disposed right after use.
                Fill shadowFill = new Fill((IChartNode)null);
                shadowFill.m_color = shadow.m_color;
                shadowFill.m_enumStyle = RectFillStyle.ColorOnly;
                shadowFill.m_enumGradientFillType = GradientFill.Solid;
                this.FillRectangle(new Rectangle(left + shadow.m_offset.m_iX, top + shadow.m_offset.m_iY, width, height), shadowFill, true);
                shadowFill.Dispose();
            }

            // Draw border.
            PointFloat pt1 = new PointFloat(0.5f, 0.5f);
            // The border and fill use the unpadded box. The padded, shadow-extended rectangle
            // exists only as the temporary view bounding rect.
            RectangleF rectBorderRender = new RectangleF(left, top, width, height);
            this.RenderBorder(
                rectBorderRender,
                pt1,
                fill,
                true,
                RectangleF.Empty,
                0,
                BorderType.Inner,
                borderWidth,
                borderColor,
                borderColor);

            // Restore previous bounding rect.
            this.m_viewXY.BoundingRect = rectOld;

            // Set the rendered rectangle as clipping rectangle.
            rectRendered = new Rectangle(left, top, width, height);
            // The clipping rectangle is left set to the box, without padding or shadow, for the
            // drawing that follows. The previous clip is not restored here.
            this.m_renderingEngine.SetClippingRectangle(rectRendered);
        }

        
    }
}
