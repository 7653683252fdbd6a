/*
 * Turns prepared draw data and text requests into Direct3D 9 calls through SlimDX. The two
 * DrawWith methods switch on the data's type and choose a vertex array, a vertex layout and a
 * primitive kind. Buffered primitives go through SlicingDrawUserPrimitives, and wide or patterned
 * lines go through the shared m_dxLine. BeginScene and EndScene are split between
 * StartDrawingFrame and EndDrawingFrame, so drawing belongs between those two calls. Every text
 * method looks up or creates a Direct3D font in m_fontBuffers and draws through the shared
 * m_spriteText; rotated text sets the sprite transform and resets it to identity afterwards.
 * CreateTexture renders a batch of text items offscreen into a texture, and
 * CalcCenterPointOfBatchTextDrawItem applies the same placement rules to find where an item's text
 * is centered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.MathCore;

using System.Windows.Forms;

using SlimDX;
using SlimDX.Windows;
using SlimDX.Direct3D9;


namespace Arction.LightningChartUltimate.SlimDx
{
		internal partial class RenderDeviceSlimDx
		{
			/// <summary>
			/// Draws one 2D draw item and returns quietly when there is no device or no item. Most
			/// cases check their own array for enough vertices, so an item with a null or too-short
			/// array draws nothing.
			/// </summary>
			internal void DrawWithDrawData(DrawDataSlimDX drawData)
			{
				if(m_dxDevice == null) return;
				if(drawData == null) return; //no DrawData, no drawing

				DrawDataSlimDX dd = drawData;

				switch(dd.Type)
				{
					// A line list needs at least two vertices and takes one segment per pair.
					// m_bFastVerticesSupported decides whether FastPrimitiveVertices or
					// PrimitiveVertices is drawn, and the other array is ignored.
					case DrawDataType.LineListPrimitives:
						if(m_bFastVerticesSupported)
						{
							if(dd.FastPrimitiveVertices != null && dd.FastPrimitiveVertices.Length > 1)
							{
								SlicingDrawUserPrimitives(PrimitiveType.LineList, dd.FastPrimitiveVertices);
							}

						}
						else
						{
							if(dd.PrimitiveVertices != null && dd.PrimitiveVertices.Length > 1)
							{
								SlicingDrawUserPrimitives(PrimitiveType.LineList, dd.PrimitiveVertices);
							}
						}
						break;

					// Uses the same array choice as the line list, but as a strip each vertex
					// joins the previous one, so n vertices give n-1 segments.
					case DrawDataType.LineStripPrimitives:
						if(m_bFastVerticesSupported)
						{
							if(dd.FastPrimitiveVertices != null && dd.FastPrimitiveVertices.Length > 1) 
							{

								SlicingDrawUserPrimitives(PrimitiveType.LineStrip, dd.FastPrimitiveVertices);
							}
						}
						else
						{
							if(dd.PrimitiveVertices != null && dd.PrimitiveVertices.Length > 1)
							{	
								SlicingDrawUserPrimitives(PrimitiveType.LineStrip, dd.PrimitiveVertices);
							}

						}
						break;
					// Points are sent from PrimitiveVertices regardless of
					// m_bFastVerticesSupported.
					case DrawDataType.Dots:
						SlicingDrawUserPrimitives(PrimitiveType.PointList, dd.PrimitiveVertices);
						break;

					// Lines drawn with the Direct3D line helper, which supports width, stipple
					// pattern and antialiasing. DxLineVertices is read as consecutive pairs (0-1,
					// 2-3 and so on), and each pair is a separate segment.
					case DrawDataType.LinesDxLine:
						
						if(dd.DxLineVertices != null)
						{
							int lineCount = dd.DxLineVertices.Length;
							//Thinkness
							m_dxLine.Width = dd.LineStyle.m_fWidth;
							//Pattern for example dash
							m_dxLine.Pattern = (int)dd.LineStyle.m_enumPattern;
							// The pattern enum value is used directly as the line's bit pattern,
							// and the scale stretches it. Both settings stay on m_dxLine until the
							// next item sets them.
							m_dxLine.PatternScale = (float)dd.LineStyle.m_iPatternScale;

                            // Any antialiasing mode other than None turns the helper's
                            // antialiasing on; the individual modes are not told apart here.
                            m_dxLine.Antialias = (dd.LineStyle.m_enumAntiAliasing != LineAntialias.None);

							Color lineColor = dd.LineStyle.m_color;

							//Draw vertices in pairs
							Vector2[] pair = new Vector2[2];

							// Begin and End bracket all the segments, and the two-element pair
							// array is reused for each one. For example, 6 vertices give three
							// Draw calls.
							this.m_dxLine.Begin();
							for(int i=0; i<lineCount; i+=2)
							{
								pair[0] = dd.DxLineVertices[i];
								pair[1] = dd.DxLineVertices[i+1];

								this.m_dxLine.Draw(pair, (Color4)lineColor);
							}
							this.m_dxLine.End();
						}
						break;

					// Unlike LinesDxLine, the whole array goes to a single Draw call, so
					// consecutive vertices connect into a polyline. At least two vertices are
					// needed.
					case DrawDataType.LineStripDxLine:
						if(dd.DxLineVertices != null && dd.DxLineVertices.Length > 1)
						{
							//Thinkness
							m_dxLine.Width = dd.LineStyle.m_fWidth;
							//Pattern for example dash
							m_dxLine.Pattern = (int)dd.LineStyle.m_enumPattern;
							m_dxLine.PatternScale = (float)dd.LineStyle.m_iPatternScale;

							m_dxLine.Antialias = (dd.LineStyle.m_enumAntiAliasing != LineAntialias.None);

							m_dxLine.Begin();
							m_dxLine.Draw(dd.DxLineVertices, (Color4)dd.LineStyle.m_color);
							m_dxLine.End();
						}
						break;

					// At least three vertices are needed for one triangle. The array is chosen by
					// m_bFastVerticesSupported, as for lines.
					case DrawDataType.TriangleListPrimitives:
						if(m_bFastVerticesSupported)
						{
							if(dd.FastPrimitiveVertices != null && dd.FastPrimitiveVertices.Length >= 3)
							{
								SlicingDrawUserPrimitives(PrimitiveType.TriangleList, dd.FastPrimitiveVertices);
							}
						}
						else
						{
							if(dd.PrimitiveVertices != null && dd.PrimitiveVertices.Length >= 3)
							{
								SlicingDrawUserPrimitives(PrimitiveType.TriangleList, dd.PrimitiveVertices);
							}
						}
						break;
					// Drawn directly with three vertices per triangle, so 12 vertices give 4
					// triangles. The texture must exist and must not be disposed.
					case DrawDataType.TexturedTriangleListPrimitives:
						if(dd.TextureVertices != null && dd.TextureVertices.Length >= 3 && dd.Texture != null && !dd.Texture.Disposed)
						{
							m_dxDevice.SetTexture(0,dd.Texture);
							// PositionRhw marks the vertices as already in screen coordinates,
							// each with a diffuse color and one set of texture coordinates.
							m_dxDevice.VertexFormat = VertexFormat.PositionRhw | VertexFormat.Diffuse | VertexFormat.Texture1;	//TransformedColoredTexture
							m_dxDevice.DrawUserPrimitives(PrimitiveType.TriangleList, dd.TextureVertices.Length / 3, dd.TextureVertices);
							// Afterwards the colored 2D vertex declaration is restored and the
							// texture is unbound, so untextured 2D items drawn next get that
							// layout and no texture.
							m_dxDevice.VertexDeclaration = m_vdColored2DVertex;
							m_dxDevice.SetTexture(0,null);
						}
						break;
				} //switch drawData
			}

			/// <summary>
			/// Draws one 3D draw item. Filled triangles carry normals and are lit. Lines and dots
			/// switch lighting off while they draw and then set it back to true, whatever it was
			/// before.
			/// </summary>
			internal void DrawWith3DDrawData(DrawData3DSlimDX dd)
			{
				if(m_dxDevice == null) return;
				//no DrawData, no drawing
				if(dd == null) return; 

				switch(dd.Type)
				{
					// Indexed drawing is tried with 16-bit indices first, then with 32-bit
					// indices. Only when both are null are the vertices drawn as a plain list.
					// Every path needs at least three vertices.
					case DrawDataType3D.TriangleListPrimitives:
						if(dd.Indices16 != null)
						{
							if(dd.PrimitiveVerticesWithNormals != null && dd.PrimitiveVerticesWithNormals.Length > 2) 
							{
								m_dxDevice.VertexFormat = VertexFormat.Diffuse | VertexFormat.Normal | VertexFormat.Position;

								m_dxDevice.VertexDeclaration = m_vdPositionNormalColored;

								// The triangle count is the index count divided by 3, so 36
								// indices give 12 triangles. The stride of 28 is the byte size of
								// one vertex: 12 for position, 12 for the normal and 4 for the
								// diffuse color, matching the vertex format set above.
								m_dxDevice.DrawIndexedUserPrimitives(PrimitiveType.TriangleList, 0, dd.PrimitiveVerticesWithNormals.Length, dd.Indices16.Length / 3, dd.Indices16, Format.Index16, dd.PrimitiveVerticesWithNormals, 28);

							}

						}
						else if(dd.Indices32 != null)
						{
							if(dd.PrimitiveVerticesWithNormals != null && dd.PrimitiveVerticesWithNormals.Length > 2) 
							{
								m_dxDevice.VertexFormat = VertexFormat.Diffuse | VertexFormat.Normal | VertexFormat.Position;

								m_dxDevice.VertexDeclaration = m_vdPositionNormalColored;

								// Format.Index32 must match the int index array here, since 16-bit
								// indices can only address vertices 0 to 65535.
								m_dxDevice.DrawIndexedUserPrimitives(PrimitiveType.TriangleList, 0, dd.PrimitiveVerticesWithNormals.Length, dd.Indices32.Length / 3, dd.Indices32, Format.Index32, dd.PrimitiveVerticesWithNormals, 28);

							}
						}
						else
						{
							if(dd.PrimitiveVerticesWithNormals != null && dd.PrimitiveVerticesWithNormals.Length > 2) 
							{
								m_dxDevice.VertexFormat = VertexFormat.Diffuse | VertexFormat.Normal | VertexFormat.Position;
								m_dxDevice.VertexDeclaration = m_vdPositionNormalColored;

								// Without indices, every three consecutive vertices form one
								// triangle.
								SlicingDrawUserPrimitives(PrimitiveType.TriangleList, dd.PrimitiveVerticesWithNormals);
							}
						}

						break;
					// Line vertices have only position and color, with no normals for lighting to
					// use, so lighting is off while they draw.
					case DrawDataType3D.LineListPrimitives:
						m_dxDevice.VertexFormat = VertexFormat.Diffuse | VertexFormat.Position;
						m_dxDevice.VertexDeclaration = m_vdPositionColored;
						m_dxDevice.SetRenderState(RenderState.Lighting,false);
						if(dd.PrimitiveVertices != null && dd.PrimitiveVertices.Length > 1) 
						{
							SlicingDrawUserPrimitives(PrimitiveType.LineList, dd.PrimitiveVertices);
						}
						m_dxDevice.SetRenderState(RenderState.Lighting,true);
						break;
					// Like the line list but drawn as a strip, so n vertices give n-1 connected
					// segments.
					case DrawDataType3D.LineStripPrimitives:
						m_dxDevice.VertexFormat = VertexFormat.Diffuse | VertexFormat.Position;
						m_dxDevice.VertexDeclaration = m_vdPositionColored;
						m_dxDevice.SetRenderState(RenderState.Lighting,false);
						if(dd.PrimitiveVertices != null && dd.PrimitiveVertices.Length > 1) 
						{
							SlicingDrawUserPrimitives(PrimitiveType.LineStrip, dd.PrimitiveVertices);
						}
						m_dxDevice.SetRenderState(RenderState.Lighting,true);
						break;
					// Each pair of DxLineVectors is projected to the screen by DrawTransformed
					// with m_viewAndProjectionMatrix, so the line helper's width and pattern apply
					// in screen pixels.
					case DrawDataType3D.LinesDxLine:
						if(dd.DxLineVectors != null)
						{
							int lineCount = dd.DxLineVectors.Length;
							//Thinkness
							m_dxLine.Width = dd.LineStyle.m_fWidth;
							//Pattern for example dash
							m_dxLine.Pattern = (int)dd.LineStyle.m_enumPattern;
							m_dxLine.PatternScale = (float)dd.LineStyle.m_iPatternScale;

                            m_dxLine.Antialias = (dd.LineStyle.m_enumAntiAliasing != LineAntialias.None);

							//Draw vertices one pair at a time
							Vector3[] vertexListPair = new Vector3[2];
							


							m_dxLine.Begin();

                            // The color is converted once, outside the loop, and reused for every
                            // segment.
                            Color4 cFloat = new Color4(dd.LineStyle.Color);

							for(int i=0; i<lineCount; i+=2)
							{
                                vertexListPair[0] = dd.DxLineVectors[i];
								vertexListPair[1] = dd.DxLineVectors[i+1];

								m_dxLine.DrawTransformed(vertexListPair, this.m_viewAndProjectionMatrix, cFloat);


							}
							m_dxLine.End();
						}
						break;
					// A single DrawTransformed call takes all the vectors, so consecutive points
					// connect. At least two are needed.
					case DrawDataType3D.LineStripDxLine:
						if(dd.DxLineVectors != null && dd.DxLineVectors.Length > 1)
						{
							//Thinkness
							m_dxLine.Width = dd.LineStyle.m_fWidth;

							//Pattern for example dash
							m_dxLine.Pattern = (int)dd.LineStyle.m_enumPattern;
							m_dxLine.PatternScale = (float)dd.LineStyle.m_iPatternScale;

                            m_dxLine.Antialias = (dd.LineStyle.m_enumAntiAliasing != LineAntialias.None);

                            Color4 color = new Color4(dd.LineStyle.Color);

							m_dxLine.Begin();

                            m_dxLine.DrawTransformed(dd.DxLineVectors, this.m_viewAndProjectionMatrix, color);
							
							m_dxLine.End();
						}
						break;

					// Points skip lighting the same way lines do, and this case needs more than
					// one vertex before it draws.
					case DrawDataType3D.Dots:
						m_dxDevice.VertexFormat = VertexFormat.Diffuse | VertexFormat.Position;
						m_dxDevice.VertexDeclaration = m_vdPositionColored;
						m_dxDevice.SetRenderState(RenderState.Lighting,false);
						if(dd.PrimitiveVertices != null && dd.PrimitiveVertices.Length > 1) 
						{
							SlicingDrawUserPrimitives(PrimitiveType.PointList, dd.PrimitiveVertices);
						}
						m_dxDevice.SetRenderState(RenderState.Lighting,true);
						break;

					case DrawDataType3D.TexturedTriangleListPrimitives:
						break;

				} //end of switch shapeType
			}

			/// <summary>
			/// Rebuilds the graphics device for m_parentControl through CreateGraphicsDevice,
			/// passing true as its second argument.
			/// </summary>
			internal void SetSize(int width, Int32 height)
			{
                CreateGraphicsDevice(m_parentControl, true);
			}

			/// <summary>
			/// Clears color, depth and stencil in one call: color to the given ARGB value, depth to
			/// 1.0 (the farthest) and stencil to 0.
			/// </summary>
			internal void Clear(int color)
			{

				if(m_dxDevice == null) return;
				m_dxDevice.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, color, 1.0f, 0);
			}

			internal void StartDrawingFrame()
			{
				if(m_dxDevice == null) return;

				// Check if there was an invalid call to device.
				try
				{
					// A failing BeginScene is caught and not rethrown. When this.i is set, it is
					// called with RenderInvalidCall and a message that points at drawing from an
					// unsynchronized thread.
					m_dxDevice.BeginScene();
				}
				catch(Direct3D9Exception)
				{
					//ignore, just produce error message
					if(this.i != null)
						this.i(ErrorType.RenderInvalidCall, ChartTools.ErrorTypeToString(ErrorType.RenderInvalidCall), "BeginScene call failed.\nAre you drawing from a thread without synchronizing it with main program thread?\nUse Invoke or BeginInvoke method.", this, this, System.DateTime.Now);
				}
			}

			/// <summary>
			/// Ends the scene and presents the back buffer, returning OK only when Present
			/// succeeds. It returns OtherError when there is no device or when EndScene throws, and
			/// in that case Present is not attempted.
			/// </summary>
			internal EnumEndDrawingFrameResult EndDrawingFrame()
			{
				if(m_dxDevice == null) return EnumEndDrawingFrameResult.OtherError;

				try
				{
					m_dxDevice.EndScene();
				}
				catch(Direct3D9Exception)
				{
					return EnumEndDrawingFrameResult.OtherError;
				}

                Result hr;

				try 
				{
					//present whole to front buffer
					m_dxDevice.Present();
					return EnumEndDrawingFrameResult.OK;
				}
				catch
				{
					 // Present failed, so the cooperative level is checked to find out why.
					 // DeviceNotReset means the device can be reset now; DeviceLost means it
					 // cannot be reset yet.
					 hr = m_dxDevice.TestCooperativeLevel();

					if(hr == SlimDX.Direct3D9.ResultCode.DeviceNotReset)
					{
						return EnumEndDrawingFrameResult.DeviceNotReset;
					}
                    if (hr == SlimDX.Direct3D9.ResultCode.DeviceLost)
					{
						// Device loss is passed to this.i, when it is set, before DeviceLost is
						// returned.
						if(this.i != null)
							this.i(ErrorType.RenderDeviceIsLost, ChartTools.ErrorTypeToString(ErrorType.RenderDeviceIsLost), "Unable to present DirectX scene", this, this, System.DateTime.Now);

						return EnumEndDrawingFrameResult.DeviceLost;
					}

					// Any other failure shows a message box with the result's description and
					// code. A successful test result also falls through to OtherError.
					if (hr.IsFailure)
                    {
                        MessageBox.Show("DX error :" + hr.Description + ", code" + hr.Code);
                    }
				}
				return EnumEndDrawingFrameResult.OtherError;
			}

			/// <summary>
			/// Returns the pixel rectangle the text would cover in the Direct3D font matching font,
			/// creating and caching that font on first use. Returns an empty rectangle when there
			/// is no device or no Direct3D font.
			/// </summary>
			internal Rectangle MeasureString(String text, System.Drawing.Font font)
			{
				if(m_dxDevice == null) return Rectangle.Empty;

				SlimDX.Direct3D9.Font dxFont;

				// Fonts are cached in m_fontBuffers with the GDI font as the key, so each distinct
				// font creates one Direct3D font that later calls reuse.
				if(!this.m_fontBuffers.FontBuffers.ContainsKey(font))
				{
					dxFont = CreateDxFont(m_dxDevice, font);
					this.m_fontBuffers.FontBuffers.Add(font, dxFont);
				}
				else
				{
					dxFont = (SlimDX.Direct3D9.Font)m_fontBuffers.FontBuffers[font];
				}

                System.Drawing.Rectangle measured = new System.Drawing.Rectangle();

				if(dxFont != null)
				{
					// m_spriteText must already exist at this point; the rotated-text methods
					// create it when it is null.
					m_spriteText.Begin(SpriteFlags.AlphaBlend);

					measured = dxFont.MeasureString(m_spriteText, text, DrawTextFormat.NoClip);
					m_spriteText.End();

				}

				return measured;
			}

			/// <summary>
			/// Creates a new Direct3D font from a GDI font on the given device, or returns null
			/// when m_dxDevice is null. The draw methods store the result in m_fontBuffers.
			/// </summary>
			internal SlimDX.Direct3D9.Font CreateDxFont(Device dxDevice, System.Drawing.Font font)
			{
				if(m_dxDevice == null) return null;

				SlimDX.Direct3D9.Font dxFont = new SlimDX.Direct3D9.Font(dxDevice, font);

				return dxFont;
			}


			/// <summary>
			/// Draws unrotated text at location, truncated to whole pixels (10.7 becomes 10). The
			/// rectangle has zero size and NoClip is set, so the alignment flags decide which side
			/// of the point the text lies on.
			/// </summary>
			internal void DrawString(String text, PointFloat location, 

								System.Drawing.Font font, System.Drawing.Color color, 

								Alignment horizontalAlign, 

								Alignment verticalAlign)
			{
				if(m_dxDevice == null) return;

				SlimDX.Direct3D9.Font dxFont;

				if(!this.m_fontBuffers.FontBuffers.ContainsKey(font))
				{
					dxFont = CreateDxFont(m_dxDevice, font);
					this.m_fontBuffers.FontBuffers.Add(font, dxFont);
				}
				else
				{
					dxFont = (SlimDX.Direct3D9.Font)m_fontBuffers.FontBuffers[font];
				}

				System.Drawing.Rectangle textRectangle = new System.Drawing.Rectangle(new System.Drawing.Point((int)location.X, (int)location.Y), System.Drawing.Size.Empty);

				DrawTextFormat format = DrawTextFormat.NoClip;

				// Near maps to Right, so the text ends at location.X and lies to its left. Far
				// maps to Left, so the text starts there. Center centers the text on the point.
				if(horizontalAlign == Alignment.Near)
				{
					format = format | DrawTextFormat.Right;
				}
				else if(horizontalAlign == Alignment.Center)
				{
					format = format | DrawTextFormat.Center;
				}
				else if(horizontalAlign == Alignment.Far)
				{
					format = format | DrawTextFormat.Left;
				}

				// Vertically, Near maps to Bottom, which puts the text above location.Y, and Far
				// maps to Top, which puts it below.
				if(verticalAlign == Alignment.Near)
				{
					format = format | DrawTextFormat.Bottom;
				}
				else if(verticalAlign == Alignment.Center)
				{
					format = format | DrawTextFormat.VerticalCenter;
				}
				else if(verticalAlign == Alignment.Far)
				{
					format = format | DrawTextFormat.Top;
				}

				if(dxFont != null) 
				{
					m_spriteText.Begin(SpriteFlags.AlphaBlend);
					dxFont.DrawString(m_spriteText, text, textRectangle, format, (Color4)color);

					//flush previous draw content
					this.m_spriteText.Flush();
					m_spriteText.End();

				}
			}

			/// <summary>
			/// Draws text rotated around an anchor given as fractions of the text size: (0,0) is
			/// the top-left corner and (0.5,0.5) is the center. When rectTextMeasured is empty it
			/// is measured here and written back through ref, so a caller can pass it again and
			/// skip measuring.
			/// </summary>
			internal void DrawRotatedString(String text, PointFloat location, PointFloat anchor, System.Drawing.Font font, System.Drawing.Color color, 
											double angle, ref System.Drawing.RectangleF rectTextMeasured)
			{
				// Lines are counted by splitting on newlines, so one newline gives 2. The shortcut
				// below applies only to single-line, unrotated text whose size is already known.
				int lineCount = text.Split(new char[]{'\n'}).Length;
				if((angle == 0) && rectTextMeasured != Rectangle.Empty && lineCount == 1) 
				{
					// Shifts location so that center-aligned drawing puts the anchor on it. With
					// width 40 and anchor.X 0, X moves by 40 * 0.5 = 20, so the left edge lands on
					// location.X; an anchor of 0.5 gives no shift.
					PointFloat locationTranslated = new PointFloat(
						location.X + MathRoutines.RoundToInt(rectTextMeasured.Width * (0.5f - anchor.X)),
						location.Y + MathRoutines.RoundToInt(rectTextMeasured.Height *(0.5f - anchor.Y)));

					this.DrawString(text, locationTranslated, font, color, Alignment.Center, Alignment.Center);
					return;
				}

				if(m_dxDevice == null) return;

				if(this.m_spriteText == null) this.m_spriteText = new Sprite(m_dxDevice);

				SlimDX.Direct3D9.Font dxFont;

				if(!this.m_fontBuffers.FontBuffers.ContainsKey(font))
				{
					dxFont = CreateDxFont(m_dxDevice, font);
					this.m_fontBuffers.FontBuffers.Add(font, dxFont);
				}
				else
				{
					dxFont = (SlimDX.Direct3D9.Font)m_fontBuffers.FontBuffers[font];
				}

				if(rectTextMeasured == Rectangle.Empty) rectTextMeasured = MeasureString(text, font);

				float w = rectTextMeasured.Width;
				float h = rectTextMeasured.Height;

				// Degrees become radians and are negated. With y growing downward on screen, a
				// positive angle then turns the text counterclockwise, so 90 makes it read from
				// bottom to top.
				float dAngleAsRadians =  (float)(Math.PI / 180.00 * angle);

				float angleAsRadians = -dAngleAsRadians;
				
				Matrix rotationMatrix = Matrix.RotationZ(angleAsRadians);

				Vector2 locationWithOffset = new Vector2((float)location.X, (float)location.Y + 0);

				Matrix translateMatrix = Matrix.Translation(locationWithOffset.X, locationWithOffset.Y, 0);

				m_spriteText.Begin(SpriteFlags.AlphaBlend);
				// SlimDX matrices act on row vectors, so this product rotates first and then
				// translates. The text turns around the sprite origin, and the translation then
				// moves that origin to location.
				m_spriteText.Transform = rotationMatrix * translateMatrix;

				if(dxFont != null) 
				{
					// The box is placed so the anchor point sits at the sprite origin, which is
					// the pivot. With w 40, h 10 and anchor (0.5, 0.5), the box starts at (-20,
					// -5).
					System.Drawing.Rectangle textRectangle = new System.Drawing.Rectangle(MathRoutines.RoundToInt(-anchor.X * (float)w), 
						MathRoutines.RoundToInt(-anchor.Y * (float)h),
						(int)w, 
						(int)h);

					dxFont.DrawString(m_spriteText, text, textRectangle, DrawTextFormat.NoClip, (Color4)color);
				}

				m_spriteText.Flush();
				m_spriteText.End();

				//return back to its place
				m_spriteText.Transform = Matrix.Identity;

			}

			

			/// <summary>
			/// Draws rotated text aligned to location by the axis-aligned box around the rotated
			/// text, using the same Near, Center and Far meaning as DrawString. Unrotated text
			/// whose size is already known goes straight to DrawString.
			/// </summary>
			internal void DrawRotatedString(String text, PointFloat location, System.Drawing.Font font, System.Drawing.Color color, 

											Alignment horizontalAlign, 
											
											Alignment verticalAlign, 
											
											double angle, ref System.Drawing.RectangleF rectTextMeasured)
			{
				if(angle == 0 && rectTextMeasured != Rectangle.Empty) 
				{
					this.DrawString(text, location, font, color, horizontalAlign, verticalAlign);
					return;
				}

				if(m_dxDevice == null) return;

				if(this.m_spriteText == null) this.m_spriteText = new Sprite(m_dxDevice);

				SlimDX.Direct3D9.Font dxFont;

				if(!this.m_fontBuffers.FontBuffers.ContainsKey(font))
				{
					dxFont = CreateDxFont(m_dxDevice, font);
					this.m_fontBuffers.FontBuffers.Add(font, dxFont);
				}
				else
				{
					dxFont = (SlimDX.Direct3D9.Font)m_fontBuffers.FontBuffers[font];
				}

				// Measured and written back through ref when empty, as in the anchor overload.
				if(rectTextMeasured == Rectangle.Empty) rectTextMeasured = MeasureString(text, font);

				float w = rectTextMeasured.Width;
				float h = rectTextMeasured.Height;

				float dAngleAsRadians =  (float)(Math.PI / 180.00 * angle);

				float angleAsRadians = -dAngleAsRadians;

				Matrix rotationMatrix = Matrix.RotationZ(angleAsRadians);

				// The corners of a w by h box centered on the origin are rotated, and their
				// extremes give the bounding box of the turned text.
				int vertexCount = 4;
				Vector2[] boxVertices = new Vector2[vertexCount];

				boxVertices[0].X = - w / 2;
				boxVertices[0].Y = - h / 2;

				boxVertices[1].X = w / 2;
				boxVertices[1].Y = - h / 2;

				boxVertices[2].X = w / 2;
				boxVertices[2].Y = h / 2;

				boxVertices[3].X = - w / 2;
				boxVertices[3].Y = h / 2;

				for(int i = 0; i < vertexCount; i++)
				{
					boxVertices[i] = Vector2.TransformCoordinate(boxVertices[i], rotationMatrix);
				}


				float maxX = float.MinValue;
				float minX = float.MaxValue;

				float maxY = float.MinValue;
				float minY = float.MaxValue;

				for(int i = 0; i < vertexCount; i++)
				{
					if(boxVertices[i].X > maxX) maxX = boxVertices[i].X;
					if(boxVertices[i].X < minX) minX = boxVertices[i].X;

					if(boxVertices[i].Y > maxY) maxY = boxVertices[i].Y;
					if(boxVertices[i].Y < minY) minY = boxVertices[i].Y;
				}

				float addX = 0;
				float addY = 0;

				// Near puts the box's right edge on location.X, Far puts its left edge there, and
				// Center keeps the text centered. For example, w 40 and h 10 at 90 degrees give X
				// from -5 to 5 and Y from -20 to 20, so Near shifts the text left by 5.
				if(horizontalAlign == Alignment.Near)
				{
					addX = -maxX;
				}
				else if(horizontalAlign == Alignment.Far)
				{
					addX = -minX;
				}

				// Vertically, Near puts the box's bottom on location.Y and Far puts its top there.
				if(verticalAlign == Alignment.Near)
				{
					addY = -maxY;
				}
				else if(verticalAlign == Alignment.Far)
				{
					addY = -minY;
				}


				Matrix translateMatrix = Matrix.Translation(location.X + addX, location.Y + addY, 0);

				m_spriteText.Begin(SpriteFlags.AlphaBlend);
				m_spriteText.Transform = rotationMatrix * translateMatrix;

				if(dxFont != null) 
				{
					// The text starts at (-w/2, -h/2), so its center sits on the sprite origin,
					// which is the rotation pivot. The cast binds before the division: w 41 gives
					// (int)-41 / 2 = -20.
					dxFont.DrawString(m_spriteText, text, (int)-w / 2, (int)-h /2, (Color4)color);
				}

				m_spriteText.Flush();
				m_spriteText.End();

				// Reset so that later unrotated text through the shared sprite is not transformed.
				m_spriteText.Transform = Matrix.Identity;
			}
			
			/// <summary>
			/// Renders a list of text items into an offscreen surface the size of the back buffer
			/// and returns it as a managed texture of that size, which is reported through width
			/// and height. Without a device it returns null with both sizes 0.
			/// </summary>
			internal Texture CreateTexture(List<BatchTextDrawItem> listItems, out int width, out int height)
			{
				width = 0;
				height = 0;

				if(m_dxDevice == null) return null;

				if(this.m_spriteText == null) this.m_spriteText = new Sprite(m_dxDevice);

				width = this.m_pp.BackBufferWidth;
				height = this.m_pp.BackBufferHeight;

				// The A8R8G8B8 target keeps alpha, so after the transparent clear every pixel
				// outside the text stays see-through.
				Surface rt = Surface.CreateRenderTarget(this.m_dxDevice, m_pp.BackBufferWidth, m_pp.BackBufferHeight, Format.A8R8G8B8, MultisampleType.None, m_pp.MultisampleQuality, false);

				// The current target is saved and restored after drawing, and the reference
				// obtained here is disposed once it has been restored.
				Surface originalTarget = this.m_dxDevice.GetRenderTarget(0);
				this.m_dxDevice.SetRenderTarget(0, rt);

				this.m_dxDevice.Clear(ClearFlags.Target, (Color4)Color.Transparent, 1.0f, 0);

				// One sprite batch covers all items. Rotated items change its transform for each
				// item, and unrotated items draw with the identity transform.
				this.m_spriteText.Begin(SpriteFlags.AlphaBlend);

				foreach(BatchTextDrawItem kv in listItems)
				{
					SlimDX.Direct3D9.Font dxFont;

					if(!this.m_fontBuffers.FontBuffers.ContainsKey(kv.m_font))
					{
						dxFont = CreateDxFont(m_dxDevice, kv.m_font);
						this.m_fontBuffers.FontBuffers.Add(kv.m_font, dxFont);
					}
					else
					{
						dxFont = (SlimDX.Direct3D9.Font)m_fontBuffers.FontBuffers[kv.m_font];
					}

					if(kv.m_dAngle == 0)
					{
						// Reset because a rotated item earlier in the list may have left its
						// transform on the shared sprite.
						this.m_spriteText.Transform = Matrix.Identity;
						// The location is truncated to whole pixels, and the zero-size rectangle
						// with the alignment mapping below matches DrawString.
						System.Drawing.RectangleF textRectangle = new System.Drawing.RectangleF(new System.Drawing.PointF((float)kv.m_pnLocation.X, (float)kv.m_pnLocation.Y), System.Drawing.SizeF.Empty);

						DrawTextFormat format = DrawTextFormat.NoClip;

						if(kv.m_enumHorizontalAlign == Alignment.Near)
						{
							format = format | DrawTextFormat.Right;
						}
						else if(kv.m_enumHorizontalAlign == Alignment.Center)
						{
							format = format | DrawTextFormat.Center;
						}
						else if(kv.m_enumHorizontalAlign == Alignment.Far)
						{
							format = format | DrawTextFormat.Left;
						}

						if(kv.m_enumVerticalAlign == Alignment.Near)
						{
							format = format | DrawTextFormat.Bottom;
						}
						else if(kv.m_enumVerticalAlign == Alignment.Center)
						{
							format = format | DrawTextFormat.VerticalCenter;
						}
						else if(kv.m_enumVerticalAlign == Alignment.Far)
						{
							format = format | DrawTextFormat.Top;
						}

						if(dxFont != null) 
						{
							dxFont.DrawString(this.m_spriteText, kv.m_strText, new System.Drawing.Rectangle((int)textRectangle.X, (int)textRectangle.Y, (int)textRectangle.Width, (int)textRectangle.Height), format, (Color4)kv.m_color);
						}
					}
					else
					{
						// BatchTextDrawItem is a reference type, since a field of the foreach
						// variable is assigned here. The measurement therefore stays on the item
						// for later calls such as CalcCenterPointOfBatchTextDrawItem.
						if(kv.m_rectFTextMeasured == Rectangle.Empty) kv.m_rectFTextMeasured = dxFont.MeasureString(this.m_spriteText, kv.m_strText, DrawTextFormat.NoClip);

						float w = kv.m_rectFTextMeasured.Width;
						float h = kv.m_rectFTextMeasured.Height;

						// From here on, the rotation, bounding box and alignment offsets follow
						// the aligned DrawRotatedString, using Vector3 corners with Z 0.
						float dAngleAsRadians =  (float)(Math.PI / 180.00 * kv.m_dAngle);

						float angleAsRadians = -dAngleAsRadians;

						Matrix rotationMatrix = Matrix.RotationZ(angleAsRadians);

						int vertexCount = 4;
						Vector3[] boxVertices = new Vector3[vertexCount];

						boxVertices[0].X = -w / 2;
						boxVertices[0].Y = -h / 2;
						boxVertices[0].Z = 0;

						boxVertices[1].X = w / 2;
						boxVertices[1].Y = -h / 2;
						boxVertices[1].Z = 0;

						boxVertices[2].X = w / 2;
						boxVertices[2].Y = h / 2;
						boxVertices[2].Z = 0;

						boxVertices[3].X = -w / 2;
						boxVertices[3].Y = h / 2;
						boxVertices[3].Z = 0;

						for(int i = 0; i < vertexCount; i++)
						{
							boxVertices[i] = Vector3.TransformCoordinate(boxVertices[i], rotationMatrix);
						}


						float maxX = float.MinValue;
						float minX = float.MaxValue;

						float maxY = float.MinValue;
						float minY = float.MaxValue;

						for(int i = 0; i < vertexCount; i++)
						{
							if(boxVertices[i].X > maxX) maxX = boxVertices[i].X;
							if(boxVertices[i].X < minX) minX = boxVertices[i].X;

							if(boxVertices[i].Y > maxY) maxY = boxVertices[i].Y;
							if(boxVertices[i].Y < minY) minY = boxVertices[i].Y;
						}

						float addX = 0;
						float addY = 0;

						if(kv.m_enumHorizontalAlign == Alignment.Near)
						{
							addX = -maxX;
						}
						else if(kv.m_enumHorizontalAlign == Alignment.Far)
						{
							addX = -minX;
						}

						if(kv.m_enumVerticalAlign == Alignment.Near)
						{
							addY = -maxY;
						}
						else if(kv.m_enumVerticalAlign == Alignment.Far)
						{
							addY = -minY;
						}

						Matrix translateMatrix = Matrix.Translation(kv.m_pnLocation.X + addX, kv.m_pnLocation.Y + addY, 0);
						this.m_spriteText.Transform = rotationMatrix * translateMatrix;

						if(dxFont != null) 
						{
							dxFont.DrawString(this.m_spriteText, kv.m_strText, (int)-w / 2, (int)-h /2, (Color4)kv.m_color);
						}
					
					}
				}			

				// One Flush and End cover the whole batch. Then the transform is reset and the
				// original render target restored before the surface is read.
				this.m_spriteText.Flush();
				this.m_spriteText.End();
				this.m_spriteText.Transform = Matrix.Identity;

				this.m_dxDevice.SetRenderTarget(0, originalTarget);
				originalTarget.Dispose();

				// The surface is encoded to PNG in memory and decoded into a managed texture with
				// one mip level. Pixels matching the Color.Transparent color key become fully
				// transparent.
				DataStream stream = Surface.ToStream(rt, ImageFileFormat.Png);
				rt.Dispose();
				Texture tex =  Texture.FromStream(this.m_dxDevice, stream, this.m_pp.BackBufferWidth, this.m_pp.BackBufferHeight, 1, Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, System.Drawing.Color.Transparent.ToArgb());

				return tex;
			}

			/// <summary>
			/// Returns the point on which a batch item's text is centered, using the same placement
			/// rules as CreateTexture. If the item's measurement is empty, it is measured here and
			/// stored on the item.
			/// </summary>
			internal PointFloat CalcCenterPointOfBatchTextDrawItem(BatchTextDrawItem btdi)
			{
				if(btdi.m_rectFTextMeasured == Rectangle.Empty) btdi.m_rectFTextMeasured = MeasureString(btdi.m_strText, btdi.m_font);

				PointFloat pt;

				// Unrotated text: Near means the text ends at the location, so its center is half
				// a width to the left, and Far is half a width to the right. For example, location
				// X 100 with width 40 and Near gives 80.
				if(btdi.m_dAngle == 0)
				{
					pt = new PointFloat(btdi.m_pnLocation.X, btdi.m_pnLocation.Y);

					if(btdi.m_enumHorizontalAlign == Alignment.Near)
					{
						pt.X = pt.X - btdi.m_rectFTextMeasured.Width / 2f;
                            
					}
					else if(btdi.m_enumHorizontalAlign == Alignment.Far)
					{
						pt.X = pt.X + btdi.m_rectFTextMeasured.Width/ 2f;
					}

					// Near puts the text above the point, so the center moves up by half the
					// height; Far moves it down.
					if(btdi.m_enumVerticalAlign == Alignment.Near)
					{
						pt.Y = pt.Y - btdi.m_rectFTextMeasured.Height / 2f;
					}
					else if(btdi.m_enumVerticalAlign == Alignment.Far)
					{
						pt.Y = pt.Y + btdi.m_rectFTextMeasured.Height / 2f;
					}

					return pt;
				}

				// Rotated text: the text is drawn centered on its translation point, so location
				// plus the alignment offset is the center.
				float w = btdi.m_rectFTextMeasured.Width;
				float h = btdi.m_rectFTextMeasured.Height;

				float dAngleAsRadians =  (float)(Math.PI / 180.00 * btdi.m_dAngle);

				float angleAsRadians = -dAngleAsRadians;

				Matrix rotationMatrix = Matrix.RotationZ(angleAsRadians);

				int vertexCount = 4;
				Vector2[] boxVertices = new Vector2[vertexCount];

				boxVertices[0].X = -w / 2;
				boxVertices[0].Y = -h / 2;

				boxVertices[1].X = w / 2;
				boxVertices[1].Y = -h / 2;

				boxVertices[2].X = w / 2;
				boxVertices[2].Y = h / 2;

				boxVertices[3].X = -w / 2;
				boxVertices[3].Y = h / 2;

				// This array overload rotates all four corners in one call, with the same effect
				// as the per-corner loops in the draw methods.
				boxVertices = Vector2.TransformCoordinate(boxVertices, ref rotationMatrix);

				float maxX = float.MinValue;
				float minX = float.MaxValue;

				float maxY = float.MinValue;
				float minY = float.MaxValue;

				for(int i = 0; i < vertexCount; i++)
				{
					if(boxVertices[i].X > maxX) maxX = boxVertices[i].X;
					if(boxVertices[i].X < minX) minX = boxVertices[i].X;

					if(boxVertices[i].Y > maxY) maxY = boxVertices[i].Y;
					if(boxVertices[i].Y < minY) minY = boxVertices[i].Y;
				}

				float addX = 0;
				float addY = 0;

				// For example, w 40 and h 10 at 90 degrees give X from -5 to 5, so Far gives addX
				// 5 and the center sits 5 pixels right of location.
				if(btdi.m_enumHorizontalAlign == Alignment.Near)
				{
					addX = -maxX;
				}
				else if(btdi.m_enumHorizontalAlign == Alignment.Far)
				{
					addX = -minX;
				}

				if(btdi.m_enumVerticalAlign == Alignment.Near)
				{
					addY = -maxY;
				}
				else if(btdi.m_enumVerticalAlign == Alignment.Far)
				{
					addY = -minY;
				}

				return new PointFloat(btdi.m_pnLocation.X + addX, btdi.m_pnLocation.Y + addY);


			}

		}
}
