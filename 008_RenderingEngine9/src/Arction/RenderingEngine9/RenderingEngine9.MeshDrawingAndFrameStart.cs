/*
 * Draws 3D batches on a Direct3D 9 device through SharpDX, and opens, clears and closes frames.
 * DrawData3D switches on the batch type, then on which index array is set (16-bit hdrux, 32-bit
 * hdruy or none) and which vertex array is filled. For each case it sets a matching vertex format
 * and declaration, then draws from user arrays, from the bound stream, or, for 3D instances, from
 * vertex buffers filled by UpdateVertexBuffer. Batches flagged hdrvw go through DrawPerInstance,
 * which repeats one draw action per position with its own transform, and line batches go through
 * the swuki line object with a margin-adjusted matrix. A frame is StartDrawingFrame, which picks
 * the render target and begins the scene, then the draw calls, then EndScene.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.Mathematics.Interop;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using Arction.RenderingDefinitions;
using System.ComponentModel.Composition;
using System.Windows.Media;
using System.ComponentModel;
using RenderState = SharpDX.Direct3D9.RenderState;
// The vertex names of the mesh drawing: each is the vertex of the declaration it selects (see
// RenderingEngine9.Create_AllInitialized).
using VertexD3PosSpeJpe1 = Arction.RenderingEngine9.MeshDrawData.vertexdata3dPerPolygon;
using VertexD3PosNorTe1 = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoly;
using VertexD3PosSpeGe1 = Arction.RenderingEngine9.dyhws;
using VertexD3PosNor = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoint;
using D3PosSpe = Arction.RenderingEngine9.dyhwi;
using VertexD3PosNorTe2 = Arction.RenderingEngine9.VertexPositionTexture;
using VertexD3PosNorTe3 = Arction.RenderingEngine9.VertexPositionColorTextureRotated;
using VertexD3PosSpeNorJpeTe1 = Arction.RenderingEngine9.VertexColoredTextureTransformed;
using Blend = SharpDX.Direct3D9.Blend;
using Color = System.Drawing.Color;
using Matrix = SharpDX.Matrix;
using Rectangle = System.Drawing.Rectangle;
using Vector4 = SharpDX.Vector4;

namespace Arction.RenderingEngine9
{
	/// <summary>
	/// Encapsulates the rendering programming interface.
	/// </summary>
	public partial class RenderingEngine9 : RenderingEngineBase
	{
		/// <summary>
		/// Picks a draw path from data.hdrvc and from which arrays are filled. Within each case the
		/// first non-null index array and the first vertex array with enough vertices win, and a
		/// batch that matches no branch draws nothing. drawOption is passed on only to some of the
		/// DrawPrimitives calls.
		/// </summary>
		void DrawData3D(dyhwa data, bool drawOption = true)
		{
			// Without a device there is nothing to draw into, so the batch is dropped.
			if (swukp == null) { return; }

			switch (data.hdrvc)
			{
				#region ------Solid Triangles--------
				case DrawDataType3D.SolidTriangles:
					#region With indices
					// 16-bit indices are checked first, and hdruy is used only when hdrux is null,
					// so a batch that has both is drawn with hdrux.
					if (data.hdrux != null)
					{
						//With vertices count
						if (data.hdrvd != null && data.hdrvd.Length > 2)
						{
							// More than two vertices are needed for one triangle. The primitive
							// count is the index count divided by three, so 36 indices give 12
							// triangles.
							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;
							swukp.VertexDeclaration = swujs;
							swukp.DrawIndexedUserPrimitives(PrimitiveType.TriangleList, 0, data.hdrvd.Length, data.hdrux.Length / 3, data.hdrux, Format.Index16, data.hdrvd);
						}
						//Without vertices count
						else if (data.hdrvf != null && (2 < data.hdrvf.Length))
						{
							// Without hdrvd, the 16-bit indices are drawn as triangles over
							// hdrvf with the matching format and declaration.
							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
							swukp.VertexDeclaration = swujv;
							swukp.DrawIndexedUserPrimitives(PrimitiveType.TriangleList, 0, data.hdrvf.Length, data.hdrux.Length / 3, data.hdrux, Format.Index16, data.hdrvf);
						}
					}
					else if (data.hdruy != null)
					{
						//With vertices count
						if (data.hdrvd != null && data.hdrvd.Length > 2)
						{
							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;
							swukp.VertexDeclaration = swujs;

							// The draw is wrapped in a delegate so that DrawPerInstance can repeat
							// it once per instance with a new transform; otherwise it runs once.
							Action action = delegate () { swukp.DrawIndexedUserPrimitives<uint, VertexD3PosSpeJpe1>(PrimitiveType.TriangleList, 0, data.hdrvd.Length, data.hdruy.Length / 3, data.hdruy, Format.Index32, data.hdrvd); };

							if (data.hdrvw)
							{
								this.DrawPerInstance(data, action);
							}
							else
							{
								action();
							}
						}
						//Without vertices count
						else if (data.hdrvf != null && (2 < data.hdrvf.Length))
						{
							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
							swukp.VertexDeclaration = swujv;
							swukp.DrawIndexedUserPrimitives<uint, VertexD3PosNorTe1>(PrimitiveType.TriangleList, 0, data.hdrvf.Length, data.hdruy.Length / 3, data.hdruy, Format.Index32, data.hdrvf);
						}
						else if (data.hdrvh != null && (2 < data.hdrvh.Length))
						{
							// hdrvh is a fallback only under 32-bit indices; with 16-bit indices
							// this case never draws it.
							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;
							swukp.VertexDeclaration = swujt;
							swukp.DrawIndexedUserPrimitives<uint, VertexD3PosSpeGe1>(PrimitiveType.TriangleList, 0, data.hdrvh.Length, data.hdruy.Length / 3, data.hdruy, Format.Index32, data.hdrvh);
						}

					}
					#endregion
					#region Without indices
					else
					{
						#region With without vertices count
						//With vertices count
						if (data.hdrvd != null && data.hdrvd.Length > 2)
						{
							// The current declaration and format are saved here and restored after
							// the draw, so later draws that rely on them are not disturbed by this
							// case.
							var _oldDec = swukp.VertexDeclaration;
							var _oldFormat = swukp.VertexFormat;

							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse | VertexFormat.Texture1;
							swukp.VertexDeclaration = swujz;
							DrawPrimitives(PrimitiveType.TriangleList, data.hdrvd, drawOption);

							swukp.VertexFormat = _oldFormat;
							swukp.VertexDeclaration = _oldDec;
						}
						//Without vertices count
						else
						{
							if (data.hdrvn != null && data.hdrvn.Length != 0)
							{
								var _oldDec = swukp.VertexDeclaration;
								var _oldFormat = swukp.VertexFormat;

								swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse | VertexFormat.Texture1;
								swukp.VertexDeclaration = swuka;

								// Binds hdrva to stage 0, then draws from the vertex stream
								// already bound on the device instead of from a user array. hdrvn
								// supplies only the count, so 30 elements give 10 triangles.
								SetTexture(0, data.hdrva);
								Action action = delegate () { swukp.DrawPrimitives(PrimitiveType.TriangleList, 0, data.hdrvn.Length / 3); };

								if (data.hdrvw)
								{
									this.DrawPerInstance(data, action);
								}
								else
								{
									action();
								}

								swukp.VertexFormat = _oldFormat;
								swukp.VertexDeclaration = _oldDec;
							}
							else
							{
								if (data.hdrvg != null && data.hdrvg.Length > 2)
								{
									// hdrvg is drawn with drawOption fixed to false, unlike the
									// hdrvd path above.
									swukp.VertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Texture1;
									swukp.VertexDeclaration = swujx;
									DrawPrimitives(PrimitiveType.TriangleList, data.hdrvg, false);
								}
								else if (data.hdrve != null && (2 < data.hdrve.Length))
								{
									swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
									swukp.VertexDeclaration = swuju;

									Action action = delegate () { swukp.DrawPrimitives(PrimitiveType.TriangleList, 0, data.hdrve.Length / 3); };

									if (data.hdrvw)
									{
										this.DrawPerInstance(data, action);
									}
									else
									{
										action();
									}
								}
							}
						}

						#endregion
					}
					#endregion
					break;
				#endregion

				#region ------Vertex and index DataCount wrong--------
				// Every branch here draws hdrvh alone, with 16-bit, 32-bit or no indices; other
				// vertex arrays are ignored.
				case DrawDataType3D.VertexIndexDataCountWrong:
					#region With indices
					if (data.hdrux != null)
					{
						if (data.hdrvh != null && data.hdrvh.Length > 2)
						{
							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;
							swukp.VertexDeclaration = swujt;
							swukp.DrawIndexedUserPrimitives(PrimitiveType.TriangleList, 0, data.hdrvh.Length, data.hdrux.Length / 3, data.hdrux, Format.Index16, data.hdrvh);
						}
					}
					else if (data.hdruy != null)
					{
						if (data.hdrvh != null && data.hdrvh.Length > 2)
						{
							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;
							swukp.VertexDeclaration = swujt;
							swukp.DrawIndexedUserPrimitives(PrimitiveType.TriangleList, 0, data.hdrvh.Length, data.hdruy.Length / 3, data.hdruy, Format.Index32, data.hdrvh);
						}
					}
					else
					{
						if (data.hdrvh != null && data.hdrvh.Length > 2)
						{
							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;
							swukp.VertexDeclaration = swujt;

							DrawPrimitives(PrimitiveType.TriangleList, data.hdrvh, true);
						}
					}
					#endregion
					break;
				#endregion
				#region ------Solid Lines--------
				// Despite the case name, hdrvg is drawn as a triangle list with the
				// position-normal-texture declaration.
				case DrawDataType3D.SolidLines:
					// WITH indices, WITH seperate vertices list
					if (data.hdrux != null)
					{
						if (data.hdrvg != null && data.hdrvg.Length > 2)
						{
							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Texture1;
							swukp.VertexDeclaration = swujx;

							swukp.DrawIndexedUserPrimitives(PrimitiveType.TriangleList, 0, data.hdrvg.Length, data.hdrux.Length / 3, data.hdrux, Format.Index16, data.hdrvg);
						}
					}
					else if (data.hdruy != null)
					{
						if (data.hdrvg != null && data.hdrvg.Length > 2)
						{
							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Texture1;
							swukp.VertexDeclaration = swujx;
							swukp.DrawIndexedUserPrimitives(PrimitiveType.TriangleList, 0, data.hdrvg.Length, data.hdruy.Length / 3, data.hdruy, Format.Index32, data.hdrvg);
						}
					}
					else
					{
						if (data.hdrvg != null && data.hdrvg.Length > 2)
						{
							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Texture1;
							swukp.VertexDeclaration = swujx;
							DrawPrimitives(PrimitiveType.TriangleList, data.hdrvg, true);
						}
					}
					break;
				#endregion
				#region ------Solid Lines 2 Points--------
				case DrawDataType3D.SolidLines2Points:
					// Lighting is turned off for these line draws and turned back on at the end of
					// the case, so afterwards it is on whatever it was before.
					swukp.SetRenderState(RenderState.Lighting, false);
					//With vertices count	
					if (data.hdrvd != null && data.hdrvd.Length > 2)
					{
						// hdrvd takes priority over any index array in this case.
						swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse | VertexFormat.Texture1;
						swukp.VertexDeclaration = swujz;
						DrawPrimitives(PrimitiveType.LineList, data.hdrvd, drawOption);
					}
					//Solid lines
					else if (data.hdrux != null)
					{
						swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
						swukp.VertexDeclaration = swuju;
						if (data.hdrve != null && data.hdrve.Length > 2)
						{
							// Each line uses two indices, so 20 indices give 10 lines.
							swukp.DrawIndexedUserPrimitives(PrimitiveType.LineList, 0, data.hdrve.Length, data.hdrux.Length / 2, data.hdrux, Format.Index16, data.hdrve);
						}
					}
					else if (data.hdruy != null)
					{
						swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
						swukp.VertexDeclaration = swuju;
						if (data.hdrve != null && data.hdrve.Length > 2)
						{
							swukp.DrawIndexedUserPrimitives(PrimitiveType.LineList, 0, data.hdrve.Length, data.hdruy.Length / 2, data.hdruy, Format.Index32, data.hdrve);
						}
					}
					else if (data.hdrve != null && data.hdrve.Length > 1)
					{
						swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
						swukp.VertexDeclaration = swuju;

						// Draws from the bound stream. Shifting right by one halves the count, so
						// 9 elements give 4 lines and the odd last vertex is left out.
						Action action = delegate () { swukp.DrawPrimitives(PrimitiveType.LineList, 0, data.hdrve.Length >> 1); };

						if (data.hdrvw)
						{
							this.DrawPerInstance(data, action);
						}
						else
						{
							action();
						}
					}
					//Dotted lines
					else
					{
						// Reached only when no index array is set and hdrve is too short; hdrvf
						// then needs just two vertices.
						if (data.hdrvf != null && (1 < data.hdrvf.Length))
						{
							swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
							swukp.VertexDeclaration = swujv;
							DrawPrimitives(PrimitiveType.LineList, data.hdrvf, drawOption);
						}
					}
					swukp.SetRenderState(RenderState.Lighting, true);
					break;
				#endregion
				#region Solid Lines With Vertex Texture
				case DrawDataType3D.SolidLines2PointsWithVertexTexture:
					swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
					swukp.VertexDeclaration = swuju;
					swukp.SetRenderState(RenderState.Lighting, false);
					if (data.hdrve != null && data.hdrve.Length > 1)
					{
						// hdrve is drawn as one connected strip, so two vertices make one segment.
						DrawPrimitives(PrimitiveType.LineStrip, data.hdrve, true);
					}
					swukp.SetRenderState(RenderState.Lighting, true);
					break;
				#endregion
				#region ------Wireframe--------
				case DrawDataType3D.WireFrame:

					// Takes hdrvo in pairs, (0,1), (2,3) and so on, and draws each pair as a
					// separate segment with the line object, so the count is expected to be even.
					if (data.hdrvo != null)
					{
						var length = data.hdrvo.Length;

						swuki.Width = data.hdrus;
						// The pattern bits are reinterpreted as a signed int without overflow
						// checking.
						swuki.Pattern = unchecked((int)data.hdrut);
						swuki.PatternScale = data.hdruu;
						swuki.Antialias = data.hdruv ? true : false;
						var lineColor = data.hdruw;

						// One two-element array is reused for every segment, so no array is
						// allocated per segment.
						Vector3[] lineVertices = new Vector3[2];
						swuki.Begin();

						RawColorBGRA convertedColor;
						// Channels are copied one at a time into the byte-per-channel BGRA struct
						// that the line API takes.
						convertedColor.A = lineColor.A;
						convertedColor.B = lineColor.B;
						convertedColor.G = lineColor.G;
						convertedColor.R = lineColor.R;

						// Computed once before the loop; see GetMarginAdjustedMatrix for how
						// margins shift it.
						var matrix = GetMarginAdjustedMatrix();
						for (int i = 0; i < length; i += 2)
						{
							lineVertices[0] = data.hdrvo[i];
							lineVertices[1] = data.hdrvo[i + 1];
							swuki.DrawTransform(lineVertices, matrix, convertedColor);
						}

						swuki.End();
					}
					break;
				#endregion
				#region ------Solid Points--------
				case DrawDataType3D.SolidPoints:
					// Despite the case name, hdrvf is drawn as line lists, with lighting off for
					// the length of the case.
					swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
					swukp.VertexDeclaration = swujv;
					swukp.SetRenderState(RenderState.Lighting, false);
					if (data.hdrux != null)
					{
						if (data.hdrvf != null && (2 < data.hdrvf.Length))
						{
							// Halving the index count gives the line count, so 12 indices give 6
							// lines.
							swukp.DrawIndexedUserPrimitives(PrimitiveType.LineList, 0, data.hdrvf.Length, data.hdrux.Length >> 1, data.hdrux, Format.Index16, data.hdrvf);
						}
					}
					else if (data.hdruy != null)
					{
						if (data.hdrvf != null && (2 < data.hdrvf.Length))
						{
							swukp.DrawIndexedUserPrimitives(PrimitiveType.LineList, 0, data.hdrvf.Length, data.hdruy.Length >> 1, data.hdruy, Format.Index32, data.hdrvf);
						}
					}
					else
					{
						if (data.hdrvf != null && data.hdrvf.Length > 1)
						{
							DrawPrimitives(PrimitiveType.LineList, data.hdrvf, true);
						}
					}

					swukp.SetRenderState(RenderState.Lighting, true);

					break;
				#endregion
				#region ------Lines--------
				case DrawDataType3D.Lines2:

					if (data.hdrvo != null && data.hdrvo.Length > 1)
					{
						swuki.Width = data.hdrus;
						swuki.Pattern = unchecked((int)data.hdrut);
						swuki.PatternScale = data.hdruu;
						swuki.Antialias = data.hdruv ? true : false;
						var lineColor = data.hdruw;

						RawColorBGRA convertedColor;
						convertedColor.A = lineColor.A;
						convertedColor.B = lineColor.B;
						convertedColor.G = lineColor.G;
						convertedColor.R = lineColor.R;

						swuki.Begin();
						var matrix = GetMarginAdjustedMatrix();
						// Unlike WireFrame, the whole hdrvo array goes to a single DrawTransform
						// call, so consecutive points join into one polyline.
						swuki.DrawTransform(data.hdrvo, matrix, convertedColor);
						swuki.End();
					}
					break;
				#endregion
				#region ------Instances 3D--------
				case DrawDataType3D.Instances3D:
					swukp.SetRenderState(RenderState.Lighting, false);
					// With hdrvi set, one quad is drawn per instance through hardware instancing;
					// otherwise hdrve is drawn as points.
					if (data.hdrvi != null)
					{
						// Buffers are refilled only when a dirty flag is set, and the flag is then
						// cleared so unchanged data is not uploaded again on the next frame.
						if (data.VertexDataDirty)
						{ 
							UpdateVertexBuffer(ref data.hdrvm, data.hdrvi); 
							data.VertexDataDirty = false; 
						}
						if (data.InstanceDataDirty)
						{
							UpdateVertexBuffer(ref data.hdrvl, data.hdrve); 
							data.InstanceDataDirty = false; 
						}
						// The four indices for the quad are built once and kept in hdrvj.
						// Compatibility mode uses 32-bit indices and other modes use 16-bit.
						if (data.hdrvj == null)
						{
							if (swulm == RenderingEngine9Mode.Compatibility)
							{
								data.hdruy = new uint[] { 0, 1, 2, 3 };
							}
							else
							{
								data.hdrux = new ushort[] { 0, 1, 2, 3 };
							}
							data.hdrvj = StoreIndexBufferDataFromIndices(data.hdrvj, data, true) as IndexBuffer9;
						}

						swukp.Indices = data.hdrvj;
						// Stream 0 holds per-vertex data at 12 bytes per vertex, repeated xknlv
						// times. Stream 1 holds per-instance data at 16 bytes each and advances
						// once per instance.
						swukp.SetStreamSourceFrequency(0, data.xknlv, StreamSource.IndexedData);
						swukp.SetStreamSource(0, data.hdrvm, 0, 12);
						swukp.SetStreamSourceFrequency(1, 1, StreamSource.InstanceData);
						swukp.SetStreamSource(1, data.hdrvl, 0, 16);
						swukp.VertexDeclaration = swujy;
						// Four vertices drawn as a triangle strip make two triangles, which form
						// one quad per instance.
						swukp.DrawIndexedPrimitive(PrimitiveType.TriangleStrip, 0, 0, 4, 0, 2);
						// Frequencies are reset so that later non-instanced draws read the streams
						// normally.
						swukp.ResetStreamSourceFrequency(0);
						swukp.ResetStreamSourceFrequency(1);
					}
					else
					{
						swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
						swukp.VertexDeclaration = swuju;
						DrawPrimitives(PrimitiveType.PointList, data.hdrve, true);
					}
					swukp.SetRenderState(RenderState.Lighting, true);

					break;
				#endregion
				#region ------Some Fixed Size Points With Alpha Disabled--------
				case DrawDataType3D.Points3DFixedSizeAlphaDisabled:
					swukp.SetRenderState(RenderState.Lighting, false);
					swukp.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
					swukp.VertexDeclaration = swujv;
					DrawPrimitives(PrimitiveType.PointList, data.hdrvf, true);
					swukp.SetRenderState(RenderState.Lighting, true);
					break;
					#endregion
			}
		}

		#region Auxiliary draw methods
		/// <summary>
		/// Runs drawAction once for each entry of hdrvq, which must be non-null. Each run uses a
		/// world matrix made from that entry's scale followed by its position.
		/// </summary>
		void DrawPerInstance(dyhwa data, Action drawAction)
		{
			for (int i = 0; i < data.hdrvq.Length; i++)
			{
				Matrix scaling;

				// The scale comes from the per-instance 3D sizes in hdrvr, else from the 2D sizes
				// in hdrvp with Z left at 1, else from the shared factors. Per-instance arrays
				// need at least as many entries as hdrvq. For example, hdrvp[i] = (2, 3) with
				// hdrvt = 0.5 and hdrvu = 1 gives a scale of (1, 3, 1).
				if (data.hdrvr != null)
				{
					scaling = Matrix.Scaling
					(
						data.hdrvr[i].X * data.hdrvt,
						data.hdrvr[i].Y * data.hdrvu,
						data.hdrvr[i].Z * data.hdrvv
					);
				}
				else if (data.hdrvp != null)
				{
					scaling = Matrix.Scaling
					(
						data.hdrvp[i].X * data.hdrvt, 
						data.hdrvp[i].Y * data.hdrvu, 
						1
					);
				}
				else
				{
					scaling = Matrix.Scaling
					(
						data.hdrvt, 
						data.hdrvu, 
						data.hdrvv
					);
				}

				// In SharpDX's row-vector order the scaling applies before the translation, so the
				// shape is sized about its origin and then moved to hdrvq[i].
				Matrix matrix =
					scaling *
					Matrix.Translation(new Vector3(data.hdrvq[i].X, data.hdrvq[i].Y, data.hdrvq[i].Z));

				Matrix _oldViewAndProjMat = m_viewAndProjectionMatrix;

				// The combined matrix is committed before the draw; otherwise the effect would
				// still use the previous transform.
				this.CurrentEffectSetValue(EffectValue.WorldViewProjection, matrix * m_viewAndProjectionMatrix);
				CurrentEffectCommitChanges();

				// With per-instance colors, hdrvs[i] is written into every vertex of the first
				// non-null array among hdrvd, hdrve and hdrvn. This changes the batch's arrays in
				// place before the draw.
				if( data.hdrvs != null)
				{
					if(data.hdrvd!=null) 
					{ 
						for(int j=0; j<data.hdrvd.Length; j++)
						{
							data.hdrvd[j].fbadp = data.hdrvs[i];
						}
					}
					else if(data.hdrve!=null)
					{ 
						for(int j=0; j<data.hdrve.Length; j++)
						{ 
							data.hdrve[j].mkpeq = data.hdrvs[i]; 
						}
					}
					else if(data.hdrvn!=null) 
					{ 
						for(int j=0; j<data.hdrvn.Length; j++)
						{ 
							data.hdrvn[j].fhwex = data.hdrvs[i]; 
						}
					}
				}

				drawAction();

				//Restore the original one
				m_viewAndProjectionMatrix = _oldViewAndProjMat;
			}
		}

		/// <summary>
		/// Fills a vertex buffer with items and replaces the buffer when the byte size changes;
		/// null or empty items leave it untouched. For example, 100 items of 16 bytes need 1600
		/// bytes: a 1600-byte buffer is reused, and a buffer of any other size is passed to
		/// postpone_vb_release_1 and created anew.
		/// </summary>
		void UpdateVertexBuffer<T>(ref dyhvx vertexBuffer, T[] items) where T:struct
		{
			if (items != null && items.Length != 0)
			{
				int data_size = items.Length * Marshal.SizeOf(items[0]);

				if ((vertexBuffer != null) && (vertexBuffer.Description.SizeInBytes != data_size))
				{ 
					postpone_vb_release_1(vertexBuffer); 
					vertexBuffer = null;
				}
				if (vertexBuffer == null) 
				{
					// The new buffer records its size in its Tag and is reported through
					// vb_created.
					vertexBuffer = new dyhvx(this, swukp, data_size, Usage.WriteOnly, VertexFormat.Position | VertexFormat.Diffuse, Pool.Default);
					var _vbd = new dyhwk();
					_vbd.xpskw = data_size;
					vertexBuffer.Tag = _vbd;

					vb_created(vertexBuffer);
				}
				// Discard lets the whole buffer be rewritten without waiting on draws that still
				// use the old contents.
				using (var stream = vertexBuffer.Lock(0, data_size, LockFlags.Discard))
				{
					stream.WriteRange(items);
					vertexBuffer.Unlock();
				}
			}
		}
		#endregion

		#region Another reusable subroutine
		/// <summary>
		/// Returns the view-projection matrix, adding a clip-space shift when any margin is set.
		/// For example, an 800-pixel-wide back buffer with 50-pixel left and right margins gives a
		/// width of 700 and an X offset of -2 × 50 / 700, about -0.143; the top margin gives a
		/// positive Y offset the same way.
		/// </summary>
		Matrix GetMarginAdjustedMatrix()
		{
			Matrix matWVP = m_viewAndProjectionMatrix;

			if (m_iMarginLeft != 0 || m_iMarginTop != 0 || m_iMarginRight != 0 || m_iMarginBottom != 0)
			{
				float fWidth = m_iBackBufferW - m_iMarginLeft - m_iMarginRight;
				float fHeight = m_iBackBufferH - m_iMarginTop - m_iMarginBottom;

				matWVP *= new Matrix(
					1, 0, 0, 0,
					0, 1, 0, 0,
					0, 0, 1, 0,
					-2.0f * m_iMarginLeft / fWidth, 2.0f * m_iMarginTop / fHeight, 0, 1);
			}
			return matWVP;
		}
		#endregion

		/// <summary>
		/// Draws an indexed triangle list. It picks the declaration from the runtime type of the
		/// first vertex and the index format from the first index (uint gives 32-bit, any other
		/// type 16-bit). Other primitive types draw nothing, and null or empty input returns at
		/// once.
		/// </summary>
		void DrawIndexedSplit<TVertex, TIndex>(PrimitiveType primitive, TVertex[] aVertices, TIndex[] indices)
			where TVertex : struct
			where TIndex : struct
		{
			if (aVertices == null || aVertices.Length == 0 ||
				indices == null || indices.Length == 0) { return; }

			if (aVertices[0] is D3PosSpe)
			{
				swukp.VertexDeclaration = swujn;
			}
			else if (aVertices[0] is VertexD3PosNor)
			{
				swukp.VertexDeclaration = swuju;
			}
			else if (aVertices[0] is VertexD3PosNorTe1)
			{
				swukp.VertexDeclaration = swujv;
			}
			else if (aVertices[0] is VertexD3PosNorTe2)
			{
				swukp.VertexDeclaration = swujq;
			}
			else if (aVertices[0] is VertexD3PosNorTe3)
			{
				swukp.VertexDeclaration = swujr;
			}
			else if (aVertices[0] is VertexD3PosSpeJpe1)
			{
				swukp.VertexDeclaration = swujs;
			}
			else if (aVertices[0] is VertexD3PosSpeGe1)
			{
				swukp.VertexDeclaration = swujt;
			}
			else if (aVertices[0] is VertexD3PosSpeNorJpeTe1)
			{
				swukp.VertexDeclaration = swujw;
			}
			else
			{
				// An unrecognized vertex type is reported and skipped unless swuia is set; in that
				// case swujo is used.
				if (!swuia) 
				{
					EmitEngineMessage
					(
						MessageSeverity.Error, 
						EngineMessageType.GenericException, 
						SharedExtensions.ToString(EngineMessageType.GenericException),
						"Internal error 3249632145", 
						this, 
						this, 
						DateTime.Now
					);
					return; 
				}
				swukp.VertexDeclaration = swujo;
			}

			Format format = Format.Index16;
			if (indices[0] is uint) { format = Format.Index32; }

			if (primitive == PrimitiveType.TriangleList)
			{
				int verticesCount = aVertices.Length;
				int pointSize = 3;

				// Meshes above swukh vertices are drawn in several calls, each taking the next at most
				// swukh indices.
				if (verticesCount > swukh)
				{
					int verticesPos = 0;
					int restCount = 0;


					// Worked case with a limit of 1000 and 2500 indices: chunks of 999, 999 and
					// 501 indices draw 333, 333 and 167 triangles. The last single index trims to
					// zero and ends the loop.
					while (verticesPos < indices.Length)
					{
						restCount = indices.Length - verticesPos;
						if (restCount > swukh)
						{
							restCount = swukh;
						}

						//Fix overlapping polygons
						int restTriangles = restCount % pointSize;
						// Trimming each chunk to a multiple of three keeps it on whole triangles,
						// so the next chunk starts at the first index of a triangle.
						restCount -= restTriangles;

						if (restCount <= 0)
						{
							break;
						}

						// verticesPos is the start index into the full index array, and every
						// chunk can see the whole vertex array.
						swukp.DrawIndexedUserPrimitives
						(
							primitive, 
							verticesPos, 
							0, 
							verticesCount, 
							restCount / pointSize, 
							indices, 
							format, 
							aVertices
						);

						verticesPos += restCount;
					}
				}
				else
				{
					swukp.DrawIndexedUserPrimitives
					(
						PrimitiveType.TriangleList, 
						0, 
						verticesCount, 
						indices.Length / 3, 
						indices, 
						format, 
						aVertices
					);
				}
			}
		}

		//In case of creating GraphicsDevice for 2nd time
		public override void RecreateGraphicsDevice(int iWidth, int iHeight, bool isXP)
		{
			// Delegates to ResetDevice with the new size.
			ResetDevice(iWidth, iHeight, isXP);
		}

		public override void Clear(ColorRD color, float depth = 1.0f, int stencil = 0)
		{
			// Clears color, depth and stencil together; without a device it does nothing.
			if (swukp != null)
			{
				RawColorBGRA converted_color;
				converted_color.A = color.A;
				converted_color.B = color.B;
				converted_color.G = color.G;
				converted_color.R = color.R;
				swukp.Clear
				(
					ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, 
					converted_color, 
					depth, 
					stencil
				);
			}
		}

		public override void StartDrawingFrame(bool allowRenderTargetChanging)
		{
			try
			{
				// The aux surface is chosen first and the save surface second, both only when
				// allowRenderTargetChanging is true; failing both, a WPF control rebinds its
				// current target.
				if (allowRenderTargetChanging && m_bUseAuxSurface)
				{
					swukp.SetRenderTarget(0, swukj);
					swukp.DepthStencilSurface = swukk;
				}
				else if (allowRenderTargetChanging && m_bUseSaveSurface)
				{
					swukp.SetRenderTarget(0, swukl);
					swukp.DepthStencilSurface = swukm;
				}
				//In case of WPF, we can not just clear the whole screen
				//because engine could be accidentally corrupted
				//so just clear the _surface that we are using, not the whole screen 
				else if (m_bIsWPFControl)
				{
					// The reference taken on the previous frame is disposed before a new one is
					// fetched, so only one reference is held at a time.
					if (swull != null && !swull.IsDisposed) { swull.Dispose(); }
					swull = swukp.GetRenderTarget(0);
					swukp.SetRenderTarget(0, swull);
				}

				swukp.BeginScene();
			}
			catch (SharpDXException)
			{
				// A SharpDX failure in target setup or in BeginScene is reported as an engine
				// message instead of being thrown, so the caller carries on.
				EmitEngineMessage
				(
					MessageSeverity.Error, 
					EngineMessageType.Direct3D9BeginSceneFailure, 
					SharedExtensions.ToString(EngineMessageType.Direct3D9BeginSceneFailure),
					"Internal error 3249632142", 
					this, 
					this, 
					DateTime.Now
				);
			}
		}

		public override void EndScene()
		{
			// Closes the scene begun in StartDrawingFrame; skipped when there is no device.
			if (swukp != null)
			{
				swukp.EndScene();
			}
		}
	}
}
