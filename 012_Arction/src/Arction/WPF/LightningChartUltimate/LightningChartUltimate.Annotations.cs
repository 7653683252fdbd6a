/*
 * Draws the annotation-related graphics of the XY view. It handles annotation boxes with their
 * shadow, arrow, fill, border, text and interaction handles, as well as band series titles, marker
 * back frames and X-axis title bars. DrawAnnotation picks its clip rectangles from the
 * annotation's margin, axis and scroll settings. It then reads shader states and geometry that
 * were prepared beforehand: fields suffixed Ext on pass 0 and fields suffixed Int on other passes.
 * It submits them to m_rd in a fixed back-to-front order and hands the text to DrawAnnotationText.
 * Text rows are either drawn at once or, when layer grouping is on, queued into the annotation's
 * layered text list. DrawBandSeriesTitle works out an anchor from the band rectangle or the stack
 * segment, may defer to the auto label locator, and otherwise fills the title background and draws
 * the queued text under a scissor that it restores afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Drawing.Design;
using System.Windows.Markup;
using System.Linq;
using System.Windows.Forms;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.Runtime;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Runtime.Concurrency;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Design;
using Arction.WPF.LightningChartUltimate.Runtime.Xml;
using Arction.WPF.LightningChartUltimate.Runtime.Xml.Unserializer;
using Arction.WPF.LightningChartUltimate.Runtime.Xml.Serializer;
using Arction.DirectX.Vectors;
namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// <para>Chart control.</para>
	/// </summary>
	/// <remarks>
	/// <para>This control contains all objects available for building your chart.</para>
	/// <para>Control is based on ContentControl control which gives easy integration possibilities to other components.</para>
	/// <para>
	/// <see cref="Views.ViewXY.ViewXY"/> - This is the most wide use case. 
	/// This object presents 2D cartesian chart with axes and legends. 
	/// Chart can display as many Series as you need. 
	/// It is very easy to setup axes and legends accordingly for your needs.
	/// Series names are automatically added to legends when they are added to the Series collection and 
	/// you only need to point out to which Legend you wish to display series name.
	/// </para>
	/// </remarks>
	public sealed partial class LightningChartUltimate : ContentControl
	{

		#region methods
		/// <summary>
		/// Renders one annotation for the given pass and returns rectClip unchanged. The parts go
		/// in this order: shadow, arrow, fill with optional centered image and mouse highlight,
		/// border, text, then interaction handles. Each graphical part is drawn only when its
		/// per-pass state is non-null. x and y are used only to refresh the scale.
		/// </summary>
		private Rectangle DrawAnnotation(double x, double y, int pass, int iAxesChildState, Rectangle rectClip, AnnotationXY annotation)
		{
			// Ownership links are restored lazily, so an annotation whose parent node or owner
			// view is unset is attached to m_viewXY before anything reads its settings.
			if (annotation.m_parentNode == null || annotation.m_ownerView == null)
			{
				annotation.SetSubNodeOwners(this.m_viewXY);
			}
			// The text style is re-parented to this annotation when it has no parent node.
			if (annotation.m_textStyle != null && annotation.m_textStyle.m_parentNode == null)
			{
				annotation.m_textStyle.SetSubNodeOwners(annotation);
			}
			// The flag array is indexed by pass, so each pass updates its own scale independently.
			if (annotation.m_bNeedAxesScaleUpdate[pass])
			{
				annotation.UpdateScale(x, y, pass);
			}
			// drawRect becomes the scissor for the shadow, fill, border and text, and for the
			// anchor, resize and rotate handles. chartRect becomes the scissor for the arrow and
			// the target handle, so these two sets can be clipped differently.
			Rectangle drawRect=Rectangle.Empty;
			Rectangle chartRect=Rectangle.Empty;
			// Case 1: the annotation is limited inside the graph margins. The arrow is clipped to
			// rectClip, and the body is clipped to the margins.
			if (annotation.m_bLimitInsideGraphMargins)
			{
                // While the assigned X axis is sweeping and clipping is requested, the body is
                // also cut to rectClip. Otherwise only the graph margins apply.
                if (annotation.m_bClipWhenXAxisSweeping && annotation.m_XAxis != null && annotation.m_XAxis.m_enumScrollMode == XAxisScrollMode.Sweeping)
                {
                    drawRect=Rectangle.Intersect(m_viewXY.RectNowGraphInsideMargins, rectClip);
                }
                else
                {
                    drawRect = m_viewXY.RectNowGraphInsideMargins;
                }
				chartRect=rectClip;
			}
			else if (1 < iAxesChildState && annotation.m_locationCoordSystem != AnnotationLocationRelativeTo.ChartScale && annotation.m_XAxis !=null)
			{
				Rectangle rectFrame=new Rectangle(rectClip.Location, rectClip.Size);
				rectFrame.Y=0;
				rectFrame.Height=RZ;
				// Which margin is added depends on pass and axis reversal. Example: rectClip
				// X=300, W=200, left margin 50, right margin 30. Pass 0 not reversed gives X=300,
				// W=230. Pass 0 reversed gives X=0, W=250. Other passes swap these two results.
				if (pass == 0)
				{
					if (annotation.m_XAxis.m_bReversed)
					{
						rectFrame.X=0;
						rectFrame.Width+=m_viewXY.m_iMarginLeft;
					}
					else
					{
						rectFrame.Width+=m_viewXY.m_iMarginRight;
					}
				}
				else
				{
					if (annotation.m_XAxis.m_bReversed)
					{
						rectFrame.Width+=m_viewXY.m_iMarginRight;
					}
					else
					{
						rectFrame.X=0;
						rectFrame.Width+=m_viewXY.m_iMarginLeft;
					}
				}
                // A sweeping axis without clipping lets the body use the whole 0,0,SZ,RZ area,
                // while the arrow and target handle stay inside the frame.
                if (!annotation.m_bClipWhenXAxisSweeping && annotation.m_XAxis.m_enumScrollMode == XAxisScrollMode.Sweeping)
                {
                    drawRect = new Rectangle(0, 0, SZ, RZ);
                }
                else
                {
                    drawRect = rectFrame;
                }
				chartRect = rectFrame;
			}
			else
			{
				
				// Otherwise both scissors cover the full 0,0,SZ,RZ area.
				chartRect = new Rectangle(0,0, SZ, RZ);
				drawRect=chartRect;
			}
            Concurrent_RectangleF_FillShader shadowState = null, arrowState = null, arrowBeginState = null, arrowEndState = null, fillState = null, borderState = null, targetHandleState = null, anchorHandleState = null;
            Concurrent_RectangleF_FillShader[] resizeHandleStates = null;
            Concurrent_RectangleF_FillShader rotateHandleState = null;
            PointFloat locationReference, textLocation, textAlign;
            SizeFloat imageSize;
            // Pass 0 reads the Ext-suffixed fields and every other pass reads the Int-suffixed
            // ones. Any state left null there simply skips that part below.
            if (pass == 0)
            {

                locationReference = annotation.m_locationReferenceExt;
                imageSize = annotation.m_imageSizeExt;
                textLocation = annotation.m_textLocationExt;
                textAlign = annotation.m_textAlignExt;
                shadowState = annotation.m_shadowStateExt;
                arrowState = annotation.m_arrowStateExt;
                arrowBeginState = annotation.m_arrowBeginStateExt;
                arrowEndState = annotation.m_arrowEndStateExt;
                fillState = annotation.m_fillStateExt;
                borderState = annotation.m_borderStateExt;
                targetHandleState = annotation.m_targetHandleStateExt;
                anchorHandleState = annotation.m_anchorHandleStateExt;
                resizeHandleStates = annotation.m_resizeHandleStatesExt;
                rotateHandleState = annotation.m_rotateHandleStateExt;
            }
            else
            {
                locationReference = annotation.m_locationReferenceInt;
                imageSize = annotation.m_imageSizeInt;
                textLocation = annotation.m_textLocationInt;
                textAlign = annotation.m_textAlignInt;
                shadowState = annotation.m_shadowStateInt;
                arrowState = annotation.m_arrowStateInt;
                arrowBeginState = annotation.m_arrowBeginStateInt;
                arrowEndState = annotation.m_arrowEndStateInt;
                fillState = annotation.m_fillStateInt;
                borderState = annotation.m_borderStateInt;
                targetHandleState = annotation.m_targetHandleStateInt;
                anchorHandleState = annotation.m_anchorHandleStateInt;
                resizeHandleStates = annotation.m_resizeHandleStatesInt;
                rotateHandleState = annotation.m_rotateHandleStateInt;
            }
            // The shadow is drawn only when the shadow is visible and its state exists. The
            // stencil is cleared with DBB before SetDepthState, and EndState closes the state
            // afterwards.
            if (annotation.m_shadow.m_bVisible && shadowState != null)
            {
                this.m_rd.SetScissorRectangle(drawRect);
                this.m_rd.SetLineAntiAlias(true);
                this.m_rd.Device.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, DBB, 1f, 0);
                this.m_rd.SetDepthState(shadowState);
                // The shadow rectangle has the image size, is centered on locationReference and is
                // shifted by the shadow offset. Example: location (100,50), size 40x20 and offset
                // (3,3) give (83,43,40,20).
                RectangleF bounds = new RectangleF(locationReference.X - imageSize.Width / 2 + annotation.m_shadow.m_offset.m_iX,
                    locationReference.Y - imageSize.Height / 2 + annotation.m_shadow.m_offset.m_iY,
                    imageSize.Width,
                    imageSize.Height);

                //local annotation fill style
                Fill fillCopy = new Fill(null);
                // A temporary solid Fill carries the shadow color, so the annotation's own fill is
                // never modified for the shadow.
                fillCopy.m_color = annotation.m_shadow.m_color;
                fillCopy.m_enumGradientFillType = GradientFill.Solid;

                // The same center offset and angle as the body are passed, so the shadow rotates
                // with it. BorderType.None is used because the border is drawn separately.
                this.DoFill(bounds, annotation.m_offsetFromCenter, fillCopy, false, RectangleF.Empty, annotation.m_dAngle,
                                    BorderType.None, 0, Color.Transparent, Color.Transparent, true);

                this.m_rd.EndState();
                this.m_rd.SetLineAntiAlias(false);
            }
			// The arrow is drawn after the shadow and before the fill. It uses the chartRect
			// scissor, so it can reach outside drawRect toward its target.
			if(arrowState != null)
			{
                this.m_rd.SetScissorRectangle(chartRect);
				if (annotation.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None)
				{
                    this.m_rd.SetLineAntiAlias(true);
				}
                // When the annotation has a fill state, the stencil is cleared and
                // SetDepthState(KW) plus SetStencilMask(fillState) wrap the arrow draws. The
                // EndState call below must stay paired with this condition.
                if (fillState != null)
                {
                    this.m_rd.Device.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, DBB, 1f, 0);
                    this.m_rd.SetDepthState(KW);
                    this.m_rd.SetStencilMask(fillState);
                }
				// The arrow body is drawn first, then the optional begin head and end head.
				this.m_rd.SetBlenderState(arrowState);
				if (arrowBeginState != null)
				{
					this.m_rd.SetBlenderState(arrowBeginState);
				}
				if (arrowEndState != null)
				{
					this.m_rd.SetBlenderState(arrowEndState);
				}
				if (fillState != null)
				{
					this.m_rd.EndState();
				}
				if (annotation.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None)
				{
					this.m_rd.SetLineAntiAlias(false);
				}
			}
            // All remaining body parts use drawRect until the handle section switches scissors.
            this.m_rd.SetScissorRectangle(drawRect);

            if (fillState != null)
            {
				// Line antialiasing is switched on for the fill only when there is no visible
				// border with Normal antialiasing.
				bool bWithBorder = annotation.m_bBorderVisible && annotation.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal;
				if (!bWithBorder)
				{
                    this.m_rd.SetLineAntiAlias(true);
				}
                this.m_rd.Device.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, DBB, 1f, 0);
                this.m_rd.SetDepthState(fillState);

                Fill fill = annotation.m_fill;
                RectFillStyle fillStyle = fill.m_enumStyle;
                // Bitmap fills sample texture stage 0 with linear filtering for both minification
                // and magnification.
                if (fillStyle == RectFillStyle.Bitmap)
                {
                    this.m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, SharpDX.Direct3D9.TextureFilter.Linear);
                    this.m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, SharpDX.Direct3D9.TextureFilter.Linear);
                }

                // The body rectangle has the image size and is centered on locationReference.
                // Example: (100,50) with size 40x20 gives (80,40,40,20). The mouse highlight below
                // reuses the same rectangle.
                RectangleF bounds = new RectangleF(locationReference.X - imageSize.Width / 2,
                                locationReference.Y - imageSize.Height / 2,
                                imageSize.Width,
                                imageSize.Height);

                // A Center-layout bitmap is drawn as a separate image. The fill style is switched
                // to ColorOnly for the DoFill call so only the color is painted by the fill, and
                // the image is drawn afterwards.
                bool bTileImage = fillStyle == RectFillStyle.Bitmap && fill.m_bitmapFill != null && fill.m_bitmapFill.m_enumLayout == BitmapFillLayout.Center;
                if (bTileImage)
                {
                    // avoid filling with this shader
                    fill.m_enumStyle = RectFillStyle.ColorOnly;
                }
                DoFill(bounds, annotation.m_offsetFromCenter, fill, false, RectangleF.Empty, annotation.m_dAngle
                    , BorderType.None, 0, Color.Transparent, Color.Transparent, true);
                if (bTileImage)
                {
                    // The image rectangle is read per pass, in the same Ext/Int scheme as the
                    // states.
                    RectangleF imageRect;
                    if (pass == 0)
                    {
                        imageRect = annotation.m_imageRectExt;
                    }
                    else
                    {
                        imageRect = annotation.m_imageRectInt;
                    }
                    // The int casts truncate the fractional parts of the image rectangle.
                    Rectangle rect = new Rectangle((int)imageRect.Left, (int)imageRect.Top,
                        (int)imageRect.Width, (int)imageRect.Height);
                    // The texture is loaded lazily when it is missing or has been disposed, and it
                    // is kept on the bitmap fill for later frames.
                    if (fill.m_bitmapFill.SharpTexture == null ||
                        fill.m_bitmapFill.SharpTexture.IsDisposed)
                    {
                        fill.m_bitmapFill.SharpTexture = this.m_rd.
                            LoadSharpTexture(fill.m_bitmapFill.m_image,
                            fill.m_bitmapFill.m_btImageAlpha, false);
                    }
                    //tiled fill shader
                    this.m_rd.Draw_Image(rect, imageRect,
                    fill.m_bitmapFill.SharpTexture,
                    fill.m_bitmapFill.m_enumLayout,
                    fill.m_bitmapFill.TileSize,
                    fill.m_bitmapFill.TileMargin,
                    fill.m_bitmapFill.m_imageTintColor,
                    annotation.m_dAngle, 0);
                }
                // This restores the original fill style after both branches. Without it the
                // annotation's fill would stay ColorOnly after a centered bitmap was drawn.
                fill.m_enumStyle = fillStyle;

				// highlight
				if (annotation.MouseState != MouseMessageType.None && !annotation.m_bUserInteractionActive)
				{
					// The overlay is added only when the mouse state is not None and user
					// interaction is not active. Blink uses BZ and increments QZ; Simple uses the
					// default highlight color.
					if (annotation.m_mouseHighlight == MouseOverHighlight.Blink ||
						annotation.m_mouseHighlight == MouseOverHighlight.Simple)
					{
						Color highlightColor = DefaultColors.MouseOverHighlightColor;
						if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							highlightColor = BZ;
							QZ++; // force more mouseevents
						}
						else if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							highlightColor = DefaultColors.MouseOverHighlightColor;
						}

                        Fill highlightFill = new Fill(null);
                        // An alpha of 100 out of 255 keeps the fill visible under the highlight
                        // color.
                        highlightFill.m_color = Color.FromArgb(100, highlightColor);
                        highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                        highlightFill.m_enumGradientFillType = GradientFill.Solid;
                        DoFill(bounds, annotation.m_offsetFromCenter, highlightFill, false, RectangleF.Empty, annotation.m_dAngle
                            , BorderType.None, 0, Color.Transparent, Color.Transparent, true);
					}
				}
                // This closes the depth state opened for the fill, after the highlight so both
                // share it.
                this.m_rd.EndState();
            }
			// The border is drawn with antialiasing unless its line style uses None. The actual
			// drawing is delegated to DrawBorder with the per-pass border state.
			if (borderState != null)
			{
				bool bBorderGraphics = !(annotation.m_lineStyleBorder.m_enumAntiAliasing==LineAntialias.None);
				if (bBorderGraphics)
				{
                    this.m_rd.SetLineAntiAlias(true);
				}
				DrawBorder(pass, annotation, borderState);
				if (bBorderGraphics)
				{
                    this.m_rd.SetLineAntiAlias(false);
				}
			}
			// Text follows the fill and border so it lands on top of them. It uses the per-pass
			// text location and alignment.
			if (annotation.m_textStyle.m_bVisible)
			{
				DrawAnnotationText(annotation, textLocation, textAlign);
			}

            // Handles appear only while user interaction is active. The target handle uses
            // chartRect; the anchor, resize and rotate handles use drawRect.
            if (annotation.m_bUserInteractionActive)
            {
                this.m_rd.SetLineAntiAlias(true);
                this.m_rd.SetScissorRectangle(chartRect);
                if (targetHandleState != null)
                {
                    Concurrent_RectangleF_FillShader highlightState = null;
                    // A handle gets a blended copy of its state when it is the active or hovered
                    // part. If the mouse highlight is neither Simple nor Blink, highlightState
                    // stays null and the ?? falls back to the plain state.
                    if (annotation.m_activePart == AnnotationBase.ActivePart.Target || annotation.m_hoverPart == AnnotationBase.HoverPart.Target)
                    {
                        if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            highlightState = ShaderHighlight.CreateBlended(targetHandleState, DefaultColors.MouseOverHighlightColor, 50d);
                        }
                        else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            highlightState = ShaderHighlight.CreateBlended(targetHandleState, BZ, 50d);
                            QZ++;
                        }
                    }
                    this.m_rd.SetBlenderState(highlightState ?? targetHandleState);
                }
                this.m_rd.SetScissorRectangle(drawRect);
                if (anchorHandleState != null)
                {
                    Concurrent_RectangleF_FillShader highlightState = null;
                    if (annotation.m_activePart == AnnotationBase.ActivePart.Anchor || annotation.m_hoverPart == AnnotationBase.HoverPart.Anchor)
                    {
                        if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            highlightState = ShaderHighlight.CreateBlended(anchorHandleState, DefaultColors.MouseOverHighlightColor, 50d);
                        }
                        else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            highlightState = ShaderHighlight.CreateBlended(anchorHandleState, BZ, 50d);
                            QZ++;
                        }
                    }
                    this.m_rd.SetBlenderState(highlightState ?? anchorHandleState);
                }
                if (resizeHandleStates != null)
                {
                    // handleIndex counts handles in order so the hover check can match
                    // m_hoverHandleIndex. The active-part check does not use the index, so an
                    // active ResizeHandle highlights every resize handle.
                    int handleIndex = 0;
                    foreach (Concurrent_RectangleF_FillShader handleState in resizeHandleStates)
                    {
                        Concurrent_RectangleF_FillShader highlightState = null;
                        if (annotation.m_activePart == AnnotationBase.ActivePart.ResizeHandle
                            || (annotation.m_hoverHandleIndex == handleIndex && annotation.m_hoverPart == AnnotationBase.HoverPart.ResizeHandle))
                        {
                            if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                highlightState = ShaderHighlight.CreateBlended(handleState, DefaultColors.MouseOverHighlightColor, 50d);
                            }
                            else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                highlightState = ShaderHighlight.CreateBlended(handleState, BZ, 50d);
                                QZ++;
                            }
                        }
                        this.m_rd.SetBlenderState(highlightState ?? handleState);
                        handleIndex++;
                    }
                }
                if (rotateHandleState != null)
                {
                    Concurrent_RectangleF_FillShader highlightState = null;
                    if (annotation.m_activePart == AnnotationBase.ActivePart.RotateHandle || annotation.m_hoverPart == AnnotationBase.HoverPart.RotateHandle)
                    {
                        if (annotation.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            highlightState = ShaderHighlight.CreateBlended(rotateHandleState, DefaultColors.MouseOverHighlightColor, 50d);
                        }
                        else if (annotation.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            highlightState = ShaderHighlight.CreateBlended(rotateHandleState, BZ, 50d);
                            QZ++;
                        }
                    }
                    this.m_rd.SetBlenderState(highlightState ?? rotateHandleState);
                }
                this.m_rd.SetLineAntiAlias(false);
            }

            // The scissor is reset with RectangleF.Empty only in the margin-limited case. The
            // other cases leave the last scissor set on m_rd.
            if (annotation.m_bLimitInsideGraphMargins)
            {
                this.m_rd.SetScissorRectangle(RectangleF.Empty);
            }

			return rectClip;
		}
		/// <summary>
		/// Lays out the measured rows of an annotation's text around chartLocation, shifted by
		/// ptTextAlign and optionally rotated around that location. Shadows for all rows are
		/// produced first, then the rows themselves. Each copy is queued into m_textLayeredChart
		/// when layer grouping is on, or drawn through m_rd otherwise.
		/// </summary>
		private void DrawAnnotationText(AnnotationBase annotation, PointFloat chartLocation, PointFloat ptTextAlign)
		{
			// The font instance is created on first use and reused later.
			if (annotation.m_textStyle.m_font.m_fontWinforms == null)
			{
				annotation.m_textStyle.m_font.UpdateFontInstance();
			}
			Font font = annotation.m_textStyle.m_font.m_fontWinforms;
			// The casts truncate the location to whole pixels, so every row rotates around that
			// integer point.
			PointFloat loc = new PointFloat((float)(int)chartLocation.X, (float)(int)chartLocation.Y);

			if (annotation == null)
			{
				throw new ArgumentException("AnnotationBase::DrawText(): Missing parameter ChartReference graphics.");
			}

            // UpdateOuterRectangle is called before m_rectTextMeasured and the row count, strings
            // and widths are read below.
            annotation.UpdateOuterRectangle();

            RectangleF rect = annotation.m_rectTextMeasured;
            // With alignment (0.5,0.5) the offset is zero. With (0,0) and a measured 100x20 block
            // the offset is (50,10), which moves the block center right and down by half its size.
            PointFloat ptAlignOffset = new PointFloat(rect.Width * (0.5f - ptTextAlign.X), rect.Height * (0.5f - ptTextAlign.Y));

            // start from here, iterate down by row height.
            float x = loc.X + MathRoutines.RoundToInt(ptAlignOffset.X);
            // x and y are the block center after rounding the offsets. For example, loc (200,100)
            // with offset (50,10) gives center (250,110).
            float y = loc.Y + MathRoutines.RoundToInt(ptAlignOffset.Y);

            // contraint values
            float halfWidth = rect.Width / 2;

            // These are the left and right edges of the block, used for Left and Right multi-line
            // alignment. A center of 250 with width 100 gives 200 and 300.
            float xMin = x - halfWidth;
            float xMax = x + halfWidth;
            new PointFloat(x, y);
            // The center of each row rectangle is used as the rotation hotspot.
            PointFloat ptHotspot=new PointFloat(0.5f, 0.5f);

            // The angle is kept in degrees for the draw calls but converted to radians for
            // rotating row points.
            float angleRad = SharpDX.MathUtil.DegreesToRadians((float)annotation.m_dAngle);
            RectangleF rectLocalConstraint = new RectangleF();
            // drawStartY starts at the block top. On the first row it moves down half a row
            // height, so rows are placed by their centers. Example: y=110 and height 20 give top
            // 100; with a row height of 10, rows land at 105 and 115.
            float drawStartY = y - rect.Height / 2;

            // Nothing is drawn when there are no measured rows. Each row constraint uses the
            // common row height and that row's own width.
            if (0 < annotation.m_iRowCount)
            {
                rectLocalConstraint.Height = annotation.m_fRowHeight;

                // The shadow loop runs only when a shadow style is set. It reuses the same row
                // layout as the text loop.
                if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.None)
                {
                    for (int i = 0; i < annotation.m_iRowCount; i++)
                    {
                        string strRow = annotation.m_sRowStrings[i];
                        rectLocalConstraint.Width = annotation.m_fRowWidths[i];

                        if (i == 0)
                        {
                            drawStartY += rectLocalConstraint.Height / 2;
                        }
                        // Empty rows still advance drawStartY in the else branch, so shadow rows
                        // stay aligned with the text rows.
                        if (!string.IsNullOrEmpty(strRow))
                        {
                            float rowX;
                            // For Left, the row is centered at xMin plus half its width. A 60-wide
                            // row with xMin 200 gives 230; for Right with xMax 300 it gives 270.
                            // Otherwise the row is centered on the block.
                            if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
                            {
                                rowX = xMin + rectLocalConstraint.Width / 2;
                            }
                            else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
                            {
                                rowX = xMax - rectLocalConstraint.Width / 2;
                            }
                            else
                            {
                                rowX = x;
                            }

                            PointFloat rowPoint = new PointFloat(rowX, drawStartY);
                            // update for next loop
                            drawStartY += rectLocalConstraint.Height;

                            // if has rotation, rotate the whole text block around loc point
                            if (annotation.m_dAngle % 360 != 0)
                            {
                                // Each row point rotates around loc, so the whole block turns
                                // rigidly. Angles that are multiples of 360 skip this step.
                                AxisPolar.RotatePointAroundCenterPoint(loc, ref rowPoint, angleRad);
                            }
                            // draw text shadow
                            /// Note: important to do all the shadows, whole text block
                            //       and then draw actual text. Otherwise the one text can override the other
                            if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.None)
                            {
                                TextShadow textShadow = annotation.m_textStyle.m_shadow;

                                // A drop shadow is a single copy offset by the shadow offset and
                                // drawn in the shadow color.
                                if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                                {
                                    PointFloat textPoint = new PointFloat(rowPoint.X + textShadow.m_offset.m_iX,
                                                                    rowPoint.Y + textShadow.m_offset.m_iY);
                                    RectangleF rectTextConstraint = new RectangleF(rectLocalConstraint.Location,
                                                                    rectLocalConstraint.Size);

                                    // With layer grouping on, the copy is queued with the hotspot
                                    // as its rotation center instead of being drawn now.
                                    if (annotation.m_bLayerGrouping)
                                    {
                                        annotation.m_textLayeredChart.Add(new SharpDXD3D9TextQueueItem(annotation,
                                            null, strRow, textPoint, font, annotation.m_textStyle.m_shadow.m_color, Alignment.Center, Alignment.Center,
                                            annotation.m_dAngle, ref rectTextConstraint) { m_RotationCenter = ptHotspot });
                                    }
                                    else
                                    {
                                        this.m_rd.Draw_Text(strRow, textPoint, ptHotspot,
                                            font, annotation.m_textStyle.m_shadow.m_color, annotation.m_dAngle, ref rectTextConstraint);
                                    }
                                }
                                else if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                                {
                                    // HighContrast draws eight copies in the contrast color, each
                                    // offset by one pixel. The offset pairs go around the ring of
                                    // neighbouring pixels of the row point.
                                    int[] xOffset = new int[] { 1, 1, 1, 0, -1, -1, -1, 0 };
                                    int[] yOffset = new int[] { -1, 0, 1, 1, 1, 0, -1, -1 };

                                    // draw 8 times
                                    for (int j = 0; j < 8; j++)
                                    {
                                        // A fresh constraint copy is made for each copy because it
                                        // is passed by ref to the queue item or draw call.
                                        RectangleF rectTextConstraint = new RectangleF(rectLocalConstraint.Location,
                                          rectLocalConstraint.Size);
                                        PointFloat textPoint = new PointFloat(rowPoint.X + xOffset[j],
                                                                                rowPoint.Y + yOffset[j]);
                                        if (annotation.m_bLayerGrouping)
                                        {
                                            annotation.m_textLayeredChart.Add(new SharpDXD3D9TextQueueItem(annotation,
                                                null, strRow, textPoint, font, annotation.m_textStyle.m_shadow.m_contrastColor, Alignment.Center, Alignment.Center,
                                                annotation.m_dAngle, ref rectTextConstraint) { m_RotationCenter = ptHotspot });
                                        }
                                        else
                                        {
                                            this.m_rd.Draw_Text(strRow, textPoint, ptHotspot,
                                                font, annotation.m_textStyle.m_shadow.m_contrastColor,
                                                annotation.m_dAngle, ref rectTextConstraint);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            drawStartY += rectLocalConstraint.Height;
                        }
                    }
                    // drawStartY is reset to the block top so the text loop repeats the same row
                    // positions.
                    drawStartY = y - rect.Height / 2;
                }
                // Text pass: drawStartY advances before the empty check, so empty rows still take
                // up their vertical space.
                for (int i = 0; i < annotation.m_iRowCount; i++)
                {
                    string strRow = annotation.m_sRowStrings[i];
                    rectLocalConstraint.Width = annotation.m_fRowWidths[i];

                    if (i == 0)
                    {
                        drawStartY += rectLocalConstraint.Height / 2;
                    }
                    float rowX;
                    if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
                    {
                        rowX = xMin + rectLocalConstraint.Width / 2;
                    }
                    else if (annotation.m_textStyle.m_textAlignmentMultiLine==AlignmentHorizontal.Right)
                    {
                        rowX = xMax - rectLocalConstraint.Width / 2;
                    }
                    else
                    {
                        rowX = x;
                    }

                    PointFloat rowPoint = new PointFloat(rowX,
                                                         drawStartY);
                    // update for next loop
                    drawStartY += rectLocalConstraint.Height;

                    if (!string.IsNullOrEmpty(strRow))
                    {
                        // if has rotation, rotate the whole text block around loc point
                        if (annotation.m_dAngle % 360 != 0)
                        {
                            AxisPolar.RotatePointAroundCenterPoint(loc, ref rowPoint, angleRad);
                        }
                        // draw text
                        if (annotation.m_bLayerGrouping)
                        {
                        // Unlike the shadows, the text passes rectLocalConstraint itself by ref.
                        annotation.m_textLayeredChart.Add(new SharpDXD3D9TextQueueItem(annotation,
                        null, strRow, rowPoint, font, annotation.m_textStyle.m_color
                        , Alignment.Center, Alignment.Center, annotation.m_dAngle, ref rectLocalConstraint) { m_RotationCenter = ptHotspot });
                        } else
                        {
                        this.m_rd.Draw_Text(strRow, rowPoint, ptHotspot,
                        font, annotation.m_textStyle.m_color, annotation.m_dAngle,
                        ref rectLocalConstraint);
                        }
                    }
                }
            }
        }
		/// <summary>
		/// Fills each frame rectangle with the style at the same index, so frameStyles needs at
		/// least rects.Count entries. The current scissor of m_rd is read once and used both for
		/// culling and as the clip argument to DoFill.
		/// </summary>
		private void DrawMarkerBackFrames(List<RectangleF> rects, List<Fill> frameStyles, double angle, float lineThickness, Color lineColor, bool bPDF)
		{
			int count = rects.Count;
			RectangleF clip = this.m_rd.GetScissorRectangle();
			float l = clip.Left;
			float t = clip.Top;
			float r = clip.Right;
			float b = clip.Bottom;
			
			for (int i=0; i<count;i++)
			{
				RectangleF frameRect = rects[i];
				// A frame lying fully outside the scissor is skipped only when angle is 0. Rotated
				// frames are always drawn, because rotation can move them into view.
				if ((frameRect.Right < l || r < frameRect.Left || frameRect.Bottom < t || b < frameRect.Top) && (angle == 0))
				{
					continue;
				}

				Fill frameStyle = frameStyles[i];

				PointFloat ptReference = new PointFloat(0.5f, 0.5f);
                // Each frame gets an inner border of lineThickness in lineColor. bPDF is passed
                // inverted in the fourth argument and as is in the last one.
                DoFill(frameRect, ptReference, frameStyle, !bPDF, clip, angle, BorderType.Inner, lineThickness, lineColor, lineColor, bPDF);

			}
			
		}
		/// <summary>
		/// Positions, fills and draws a band's title, records it for the auto label locator, and
		/// appends its queued text items to ListGraphAnnotationXY. The scissor in effect on entry
		/// is restored at the end.
		/// </summary>
		private void DrawBandSeriesTitle(SeriesXY.Band band, int pass, Rectangle rectClipChart)
		{
			Titles.SeriesTitle title = band.m_title;
			// Auto placement applies only when both the title's flag and the locator-wide flag are
			// set.
			bool autoLabelPlacement = title.m_bAutoPlacement && this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;

			int lx = 0;
			int ly = 0;
			Alignment hAlign, vAlign;
			RectangleF rectBand = RectangleF.Empty;

            Axes.AxisY yAxisBand = band.m_YAxis;

            // The default values are replaced only when the band is limited to a stack segment.
            float clipYTop = 0;
            float clipYHeight = -1;
            // When the band is limited to a stack segment, its vertical range comes from the Y
            // axis segment. The axis is looked up by index when it is not set. With no usable
            // axis, the margins are used: RZ=600, top 40 and bottom 60 give top 40 and height 500.
            if (band.m_bLimitYToStackSegment)
            {
                if (yAxisBand == null && 0 <= band.m_iAssignYAxisIndex && band.m_iAssignYAxisIndex < this.m_viewXY.m_listYAxes.Count)
                {
                    yAxisBand = this.m_viewXY.m_listYAxes[band.m_iAssignYAxisIndex];
                }
                if (yAxisBand != null)
                {
                    yAxisBand.GetGraphSegmentTopAndHeight(out clipYTop, out clipYHeight);
                }
                else
                {
                    clipYTop = this.m_viewXY.m_iMarginTop;
                    clipYHeight = RZ - clipYTop - this.m_viewXY.m_iMarginBottom;
                }
            }
            
			// Bands bound to the X axis use an upper rectangle on pass 0 and a lower one
			// otherwise. Bands bound to the Y axis use a single rectangle.
			if (band.m_enumBinding == AxisBinding.XAxis)
			{
				if (pass == 0)
				{
					rectBand = band.m_bandRectangleUpper;
				}
				else
				{
					rectBand = band.m_bandRectangleLower;
				}
			}
			else
			{
				rectBand = band.m_bandRectangle;
			}
			// The horizontal anchor sits just inside the border. For band X=100, width 200 and
			// border 2: Left gives 103, Center gives 200 and Right gives 297. The alignments are
			// chosen so the text extends into the band.
			if (title.m_enumHorizAlign == AlignmentHorizontal.Left)
			{
				lx = MathRoutines.RoundToInt(rectBand.X + band.m_fBorderWidth) +1;
				hAlign = Alignment.Far;
			}
			else if (title.m_enumHorizAlign == AlignmentHorizontal.Center)
			{
                lx = MathRoutines.RoundToInt(rectBand.X + rectBand.Width * 0.5f);
				hAlign = Alignment.Center;
			}
			else
			{
				lx = MathRoutines.RoundToInt(rectBand.X + rectBand.Width - band.m_fBorderWidth)-1;
				hAlign = Alignment.Near;
			}

            // The vertical anchor follows the same pattern. Bands limited to a stack segment use
            // the segment's top, middle or bottom, truncated by an int cast.
            if (title.m_enumVertAlign == AlignmentVertical.Top)
			{
				vAlign = Alignment.Far;
                if (band.m_bLimitYToStackSegment)
                {
                    ly = (int)(clipYTop);
                }
                else
                {
                    ly = MathRoutines.RoundToInt(rectBand.Y + band.m_fBorderWidth) + 1;
                }
			}
			else if (title.m_enumVertAlign == AlignmentVertical.Center)
			{
				vAlign = Alignment.Center;
                if (band.m_bLimitYToStackSegment)
                {
                    ly = (int)(clipYTop + clipYHeight * 0.5f);
                }
                else
                {
                    ly = MathRoutines.RoundToInt(rectBand.Y + rectBand.Height * 0.5f);
                }
			}
			else
			{
				vAlign = Alignment.Near;
                if (band.m_bLimitYToStackSegment)
                {
                    ly = (int)(clipYTop + clipYHeight);
                }
                else
                {
                    ly = MathRoutines.RoundToInt(rectBand.Y + rectBand.Height - band.m_fBorderWidth) - 1;
                }
			}

			// The user offset is added after alignment, so it shifts the title in every alignment
			// mode.
			lx += title.m_offset.m_iX;
			ly += title.m_offset.m_iY;

			PointFloat ptPosition = new PointFloat((float)lx, (float)ly);
			// An already auto-placed title takes its position from AutoPlaceSeriesTitle, which may
			// also change both alignments.
			if (title.m_bAutoPlaced)
			{
                ptPosition = AutoPlaceSeriesTitle(title, ref vAlign, ref hAlign);
            }
            
			List<SharpDXD3D9TextQueueItem> listAnnotationsAll = new List<SharpDXD3D9TextQueueItem>();
			if (title.m_font.m_fontWinforms == null)
			{
				title.m_font.UpdateFontInstance();
			}
			Font font = title.m_font.m_fontWinforms;

			// If rext size has not yet been measured, do it now, otherwise use existing one to reduce overhead.
			if (title.m_recMeasuredText == RectangleF.Empty)
			{
				title.m_recMeasuredText = this.m_rd.MeasureText_SharpDX(title.m_strTitleText, font);
			}

			// The queue item receives the cached measured rectangle by ref.
			SharpDXD3D9TextQueueItem title0 = new SharpDXD3D9TextQueueItem(band, title, title.m_strTitleText, ptPosition,
							 font, title.m_color, hAlign, vAlign,
							 title.m_dAngle, ref title.m_recMeasuredText);
			
			// The mouse-over colors apply only while this title is the view's current mouse-over
			// target and its highlight is not None.
			if (title == this.m_viewXY.MouseOverTarget.Item && title.m_mouseHighlight != MouseOverHighlight.None)
			{
				// apply mouse over colors on title
				title0.m_color = DefaultColorsBlend(title);
			}

			// The returned point is the arranged center. rectNow is built around it from the
			// measured size.
			PointFloat point = AddDropShadowsAndHitMouseCache(title0, new MeasureTextDelegate(this.m_rd.MeasureText_SharpDX));

			// center the locationArranged point
			RectangleF rectNow = new RectangleF(point.X - title.m_recMeasuredText.Width * 0.5f, point.Y - title.m_recMeasuredText.Height * 0.5f,
                                   title.m_recMeasuredText.Width, title.m_recMeasuredText.Height);
			// The casts truncate the draw rectangle to whole pixels.
			title.m_rectDraw = new Rectangle(new System.Drawing.Point((int)rectNow.Location.X, (int)rectNow.Location.Y),
                              new System.Drawing.Size((int)rectNow.Size.Width, (int)rectNow.Size.Height));

            // finally cache the anchor
            title.InternalCacheAnchorInfoForPDF();

			// When auto placement is pending, only the location info is stored and the method
			// returns before any fill or text is drawn.
			if (autoLabelPlacement && !title.m_bAutoPlaced)
			{
				this.m_viewXY.m_autoLabelLocator.StoreCachedTitleLocationInfo(new CachedTitleLocationInfo(title0));
				return; // draw after all arranging done
			}

			// cache object for locator
			this.m_viewXY.m_autoLabelLocator.AddToCachedObjects(title);


			// add drop shadows and also queue text render
			listAnnotationsAll.AddRange(title.m_shadow.CreateDropShadows(title0));
			// The shadows are added before the title, so the title is rendered over them.
			listAnnotationsAll.Add(title0);

			
			// The background and border use rectNow and the title angle. The title's margin flag
			// decides whether the graph area clips them.
			DoFill(rectNow, new PointFloat(0.5f, 0.5f), title.m_fill, title.m_bLimitInsideGraphMargins, (RectangleF) this.m_viewXY.RectNowGraphInsideMargins,
				title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth,
				title.m_border.m_color1, title.m_border.m_color2, false);
            
			// draw with clipping region
            RectangleF scissor = this.m_rd.GetScissorRectangle();
			// Scissor choice: a margin-limited title on a Y-bound band uses all graphs inside the
			// margins. A margin-limited title on an X-bound band uses rectClipChart's X span with
			// the graph's Y span. A non-limited X-bound band uses that X span at full height. Any
			// other case uses Empty.
			if (title.m_bLimitInsideGraphMargins)
			{
                Rectangle graphInsets = this.m_viewXY.RectAllGraphsInsideMargins;

                if (band.m_enumBinding == AxisBinding.YAxis)
                {
                    this.m_rd.SetScissorRectangle((RectangleF)graphInsets);
                }
                else
                {
                    // KEEP X locationArranged of annotation but clip Y
                    this.m_rd.SetScissorRectangle((RectangleF)
                        new Rectangle(rectClipChart.X, graphInsets.Y, rectClipChart.Width, graphInsets.Height));
                }
            }
            else
            {
                if (band.m_enumBinding == AxisBinding.XAxis)
                {
                    this.m_rd.SetScissorRectangle((RectangleF)
                        new Rectangle(rectClipChart.X, 0, rectClipChart.Width, RZ));
                }
                else
                {
                    this.m_rd.SetScissorRectangle(RectangleF.Empty);
                }
            }


            this.m_rd.Draw_CachedText(listAnnotationsAll);

			// The drawn items are also kept in the view's annotation list after rendering.
			m_viewXY.ListGraphAnnotationXY.AddRange(listAnnotationsAll);
            this.m_rd.SetScissorRectangle(scissor);
		}

        /// <summary>
        /// Descending comparer on m_fX: the larger X sorts first. Comparing 5 with 3 returns -1, so
        /// [3,5,4] sorts to [5,4,3].
        /// </summary>
        private static int CompareAnnotationXBack(AnnotationXSortItem Annotation, AnnotationXSortItem Annotation2)
        {
            if (Annotation.m_fX > Annotation2.m_fX)
            {
                return -1;
            }
            if (Annotation.m_fX == Annotation2.m_fX)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Ascending comparer on m_fX, the mirror of the descending one: [3,5,4] sorts to [3,4,5].
        /// </summary>
        private static int CompareAnnotationXFront(AnnotationXSortItem Annotation, AnnotationXSortItem Annotation2)
        {
            if (Annotation.m_fX < Annotation2.m_fX)
            {
                return -1;
            }
            if (Annotation.m_fX == Annotation2.m_fX)
            {
                return 0;
            }
            return 1;
        }

		/// <summary>
		/// Dispatches on the bar orientation. Any orientation other than Horizontal or Vertical
		/// draws nothing.
		/// </summary>
		private void DrawOnXAxis(Axes.AxisX axis, Rectangle rectClipChart)
        {
            if (this.m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Horizontal)
            {
                DoFillRectXAxisTitleBars(axis, rectClipChart);
            }
            else if (this.m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Vertical)
            {
                DoFillRectXAxisTitleBarsVertical(axis, rectClipChart);
            }
        }
		#endregion
	}

}
