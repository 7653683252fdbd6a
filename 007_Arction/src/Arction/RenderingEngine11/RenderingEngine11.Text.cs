// Text of the engine: 006's engine base declares the drawing and measuring calls abstract, and the engine's files call
// the text format and cache helpers. Text is laid out by DirectWrite (GetLayout, the engine's layouts and formats)
// and drawn by Direct2D on the render target's surface (m_renderTarget2D, with the engine's text brush), between the
// drawing bracket EndDraw closes. Positions are pixels; Direct2D works in the text DPI's units (drhqy/drhqz convert).
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.DirectWrite;
using SharpDX.Mathematics.Interop;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11
    {
        private static TextAlignment ToTextAlignment(Alignment alignment)
            => alignment == Alignment.Center ? TextAlignment.Center : alignment == Alignment.Far ? TextAlignment.Trailing : TextAlignment.Leading;

        private static ParagraphAlignment ToParagraphAlignment(Alignment alignment)
            => alignment == Alignment.Center ? ParagraphAlignment.Center : alignment == Alignment.Far ? ParagraphAlignment.Far : ParagraphAlignment.Near;

        /// <summary>The font's text format (made once per font; a point is 4/3 of a unit), with the given alignments and no wrapping.</summary>
        private TextFormat GetTextFormat(SharedFont font, Alignment hLayout, Alignment vLayout)
        {
            TextFormat format;
            if (!m_textFormats.TryGetValue(font, out format))
            {
                format = new TextFormat(m_directWriteFactory, font.Family, (FontWeight)font.Weight, (FontStyle)font.Style, FontStretch.Normal, font.Size * c_fFontSizeFactor);
                format.WordWrapping = WordWrapping.NoWrap;
                m_textFormats[font] = format;
            }
            format.TextAlignment = ToTextAlignment(hLayout);
            format.ParagraphAlignment = ToParagraphAlignment(vLayout);
            return format;
        }

        /// <summary>The cached layout of the text (laid out on first use), marked as visited this frame and pinned while it is handed out.</summary>
        private TextBufferCache GetCachedTextBuffer(TextCacheKey key)
        {
            if (m_cachedTextBuffers == null)
                m_cachedTextBuffers = new Dictionary<TextCacheKey, TextBufferCache>();
            TextBufferCache cache;
            if (!m_cachedTextBuffers.TryGetValue(key, out cache))
            {
                cache = new TextBufferCache { m_textLayout = GetLayout(key.Text, key.Font, key.HorizontalAlignment, key.VerticalAlignment, 0f, 0f, false) };
                m_cachedTextBuffers.Add(key, cache);
            }
            cache.Visited = m_uiFrameCount;
            cache.IsPinned = true;
            return cache;
        }

        private SharpDX.Direct2D1.SolidColorBrush CreateSolidColorBrush(int red, int green, int blue, int alpha)
            => new SharpDX.Direct2D1.SolidColorBrush(m_textRenderTarget, new RawColor4(red / 255f, green / 255f, blue / 255f, alpha / 255f));

        /// <summary>The size of the laid out text in pixels (the tight size: the ink without the layout's overhangs).</summary>
        private SizeFloat MeasureLayout(TextLayout layout, bool tight)
        {
            float width = layout.Metrics.WidthIncludingTrailingWhitespace, height = layout.Metrics.Height;
            if (tight)
            {
                OverhangMetrics overhang = layout.OverhangMetrics;
                width = layout.Metrics.LayoutWidth + overhang.Left + overhang.Right;
                height = layout.Metrics.LayoutHeight + overhang.Top + overhang.Bottom;
            }
            return new SizeFloat(drhqy(width, true), drhqy(height, false));
        }

        public override RectangleRD MeasureString(string text, SharedFont font)
        {
            if (m_directWriteFactory == null || string.IsNullOrEmpty(text) || font == null)
                return RectangleRD.Empty;
            using (TextLayout layout = GetLayout(text, font, Alignment.Near, Alignment.Near, 0f, 0f, false))
            {
                SizeFloat size = MeasureLayout(layout, false);
                return new RectangleRD(0, 0, size.Width, size.Height);
            }
        }

        public override RectangleRD MeasureStringTight(string text, SharedFont font)
        {
            if (m_directWriteFactory == null || string.IsNullOrEmpty(text) || font == null)
                return RectangleRD.Empty;
            using (TextLayout layout = GetLayout(text, font, Alignment.Near, Alignment.Near, 0f, 0f, false))
            {
                SizeFloat size = MeasureLayout(layout, true);
                return new RectangleRD(drhqy(-layout.OverhangMetrics.Left, true), drhqy(-layout.OverhangMetrics.Top, false), size.Width, size.Height);
            }
        }

        /// <summary>
        /// Draws the text turned by the angle (degrees, counterclockwise) about the location, where the anchor (fractions
        /// of the text's size) lies; the turned text's bounds go out.
        /// </summary>
        public override void DrawRotatedString(string text, PointFloat location, PointFloat anchor, SharedFont font, ColorRD color, double angle, ref RectangleRD rectTextMeasured)
        {
            rectTextMeasured = RectangleRD.Empty;
            if (m_directWriteFactory == null || string.IsNullOrEmpty(text) || font == null)
                return;
            using (TextLayout layout = GetLayout(text, font, Alignment.Near, Alignment.Near, 0f, 0f, false))
            {
                SizeFloat size = MeasureLayout(layout, false);
                rectTextMeasured = CalcRotatedRectBoundsRect(size, angle, anchor, location);
                if (m_renderTarget2D == null || m_textBrush == null)
                    return;
                if (!m_bBeginAndEndDrawBracketsDirectly)
                {
                    m_renderTarget2D.BeginDraw();
                    m_bBeginAndEndDrawBracketsDirectly = true;
                }
                Vector2 origin = new Vector2(drhqz(location.X, true), drhqz(location.Y, false));
                m_textBrush.Color = RawColor4FromColor(color);
                m_renderTarget2D.Transform = Matrix3x2.Rotation(-(float)(angle * c_dDegToRad), origin);
                m_renderTarget2D.DrawTextLayout(origin - new Vector2(drhqz(anchor.X * size.Width, true), drhqz(anchor.Y * size.Height, false)), layout, m_textBrush);
                m_renderTarget2D.Transform = Matrix3x2.Identity;
            }
        }

        /// <summary>
        /// As 008's batch text steps: the alignment moves the location by half the turned text's bounds (near: the bounds
        /// end at it, center: on it, far: from it), and the text is drawn about that point at its anchor.
        /// </summary>
        public override void DrawRotatedString(BatchTextDrawItem btdi)
        {
            RectangleRD measured = MeasureString(btdi.m_strText, btdi.m_font);
            RectangleRD turned = CalcRotatedRectBoundsRect(new SizeFloat(measured.Width, measured.Height), btdi.m_dAngle, new PointFloat(0.5f, 0.5f), new PointFloat(0, 0));
            PointFloat location = new PointFloat(btdi.m_pnLocation.X - (AnchorOf(btdi.m_enumHorizontalAlign) - 0.5f) * turned.Width, btdi.m_pnLocation.Y - (AnchorOf(btdi.m_enumVerticalAlign) - 0.5f) * turned.Height);
            DrawRotatedString(btdi.m_strText, location, btdi.m_pnAnchor, btdi.m_font, btdi.m_color, btdi.m_dAngle, ref btdi.m_rectFTextMeasured);
        }

        public override void DrawRotatedStringBatch(List<BatchTextDrawItem> listItems, bool bRecreateStencilState = false)
        {
            if (listItems == null)
                return;
            foreach (BatchTextDrawItem item in listItems)
                DrawRotatedString(item);
        }

        /// <summary>Contour texts are drawn as the others (their color is the contour's).</summary>
        public override void DrawRotatedContourStringBatch(List<BatchTextDrawItem> listItems, bool bRecreateStencilState = false)
            => DrawRotatedStringBatch(listItems, bRecreateStencilState);

        /// <summary>Draws the text aligned to the location (near: up to it, center: on it, far: from it).</summary>
        public override void DrawString(string text, PointFloat location, SharedFont font, ColorRD color, Alignment horizontalAlign, Alignment verticalAlign)
        {
            PointFloat anchor = new PointFloat(AnchorOf(horizontalAlign), AnchorOf(verticalAlign));
            RectangleRD measured = RectangleRD.Empty;
            DrawRotatedString(text, location, anchor, font, color, 0, ref measured);
        }

        private static float AnchorOf(Alignment alignment) => alignment == Alignment.Center ? 0.5f : alignment == Alignment.Near ? 1f : 0f;
    }
}
