/*
 * Builds and adjusts Direct3D 11 draw data and device state for the engine: wall meshes from
 * triangle lists, panned 2D vertex arrays, surface wireframes as lines or points, and the light
 * constant buffers. Several methods share the same engine fields. kmkdp is set from a back-buffer
 * size change, or held true for the span of ResetDevice. kmkhh and kmkhi are disposed on a size
 * change, and ResetDevice rebuilds kmkhh through CreatePrimaryDepthSurface. ResetDevice releases
 * size-dependent resources, resizes the swap chain and rebuilds state in that order, checking for
 * device removal before and after.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;

using Color = Arction.RenderingDefinitions.ColorRD;
using Buffer = SharpDX.Direct3D11.Buffer;
using MessageSeverity = Arction.RenderingDefinitions.MessageSeverity;

namespace Arction.RenderingEngine11
{
	public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
	{
        /// <summary>
        /// Builds a triangle-list DrawData11 holding the regular vertices followed by the wall
        /// vertices, with one VSConstantBuffer entry per vertex. A null aGridWallVerts gives a wall
        /// count of zero, so the wall loops run no iterations and that array is never dereferenced.
        /// </summary>
        public override DrawData MakeWallDrawDataFromTriangleList(PointFloat3DNormal[] aRegularVerts, PointFloat3DNormal[] aGridWallVerts)
		{
            // Normals are calculated for the regular triangles before any vertex is copied into
            // the draw data below.
            CalculateNormalsForNonIndexedTrianglesForPointFloat3D
                (aRegularVerts, true, true);
			DrawData11 result = new DrawData11(this);
			result.TopologyType =
                PrimitiveTopology.TriangleList;

			int regularVertCount, wallVertCount;
			regularVertCount = aRegularVerts.Length;
			wallVertCount = 0;
			if (aGridWallVerts != null)
				wallVertCount = aGridWallVerts.Length;

			//VS constant buffer
			result.VSSetConstantBuffer = new VSConstantBuffer[regularVertCount + wallVertCount];
			// Each Parallel.For iteration writes only its own array element, so the loops need no
			// locking. Regular vertices get a zero WorldNormal.
			Parallel.For(0, regularVertCount, ParallelUtils.Options, delegate (int i)
			{
				result.VSSetConstantBuffer[i].WorldNormal =
                    Vector4.Zero;
			});

			Parallel.For(0, wallVertCount, ParallelUtils.Options,
                delegate (int i)
			{
				// Wall entries sit after the regular ones at regularVertCount + i, carrying the
				// wall vertex Z in X and -1 in W; e.g. with 6 regular and 3 wall vertices, wall
				// vertex 0 lands at index 6.
				result.VSSetConstantBuffer[regularVertCount + i].WorldNormal =
                    new Vector4(aGridWallVerts[i].Z, 0f, 0f, -1f);
			});
			// The vertices themselves (position, computed normal, color), the wall ones after the regular ones.
			result.m_vector4ColorVertices = new tgkxq[regularVertCount + wallVertCount];
			// SecondOffset is the regular count, so the filler splits the vertex array at the same
			// point as the constant buffer layout above.
			NormalVertexFiller filler = new NormalVertexFiller { Data = result, FirstPoints = aRegularVerts, SecondOffset = regularVertCount, SecondPoints = aGridWallVerts };
			Parallel.For(0, regularVertCount, ParallelUtils.Options, filler.FillFirst);
			Parallel.For(0, wallVertCount, ParallelUtils.Options, filler.FillSecond);
			result.VertexCount = regularVertCount + wallVertCount;
			result.VertexBufferStride = 28;
			result.PerDrawFlags = DrawData11.DrawFlags.PerVertexNoTexturing;

			return result;
        }

		/// <summary>
		/// Shifts every vertex of a 2D draw data by (panX, panY). Draw data that is not a
		/// DrawData11 is ignored, while a DrawData11 with neither aXandY nor aPosAndColor throws.
		/// </summary>
		public override void PanDrawData(DrawData dd, float panX, float panY)
		{
			DrawData11 ld = dd as DrawData11;
			if (ld == null)
				return;

            // Marks the vertex data dirty before the position arrays are replaced below.
            ld.MarkVertexDataDirty();

			if (ld.aXandY != null)
			{
				int count = ld.aXandY.Length;
				PosXY[] orig = ld.aXandY;
				// A new array is built rather than the old one edited, so any other reference to
				// the old array keeps the unpanned positions. Example: x = 10 with panX = 5
				// becomes 15.
				PosXY[] changed = new PosXY[count];
				for (int i = 0; i < count; i++)
				{
					changed[i].x = orig[i].x + panX;
					changed[i].y = orig[i].y + panY;
				}
				ld.aXandY = changed;
			} else if (ld.aPosAndColor != null)
			{
				int count = ld.aPosAndColor.Length;
				PosAndColor[] orig = ld.aPosAndColor;
				PosAndColor[] changed = new PosAndColor[count];
				for (int i = 0; i < count; i++)
				{
					changed[i].x = orig[i].x + panX;
					changed[i].y = orig[i].y + panY;
					// z is copied unchanged; only x and y are panned.
					changed[i].z = orig[i].z;
				}
				ld.aPosAndColor = changed;
			} else
			{
				throw new Exception("no data");
			}

        }

        /// <summary>
        /// Sets counter-clockwise culling and resets kmkhy, kmkhx, kmkip, kmkir and kmkhu. The
        /// resets come before RefreshShaderSettings so the refresh reads the new values.
        /// </summary>
        public override void PrepareFor3D(bool flatShading)
		{
            SetRenderState(RenderState.CullMode, Cull.CCW);

			kmkhy = false;
			kmkhx = false;
			kmkhu = Matrix.Identity;
			kmkip = false;
			kmkir = 0;
			RefreshShaderSettings();
		}

        public override void PrepareRenderTargetSurfaceForSave(int width, int height)
		{
			// kmkdp records whether the requested size differs from the current back buffer; e.g.
			// going from 800x600 to 1024x600 sets it true.
			kmkdp = m_iBackBufferW != width || m_iBackBufferH != height;

			m_iBackBufferW = width;
			m_iBackBufferH = height;

			// WPF controls switch to the save surface here; EndRenderingForSave clears the flag
			// again.
			if (m_bIsWPFControl)
				m_bUseSaveSurface = true;

			// On a size change kmkhi and kmkhh are disposed; ResetDevice builds a new kmkhh
			// through CreatePrimaryDepthSurface when it finds it null.
			if (kmkdp)
			{
                DisposeItem(ref kmkhi);
                DisposeItem(ref kmkhh);
            }
		}

		/// <summary>
		/// Repeats the size check of PrepareRenderTargetSurfaceForSave and, for WPF controls,
		/// undoes the save setup.
		/// </summary>
		public override void EndRenderingForSave(int width, int height)
		{
			kmkdp = m_iBackBufferW != width || m_iBackBufferH != height;

			m_iBackBufferW = width;
			m_iBackBufferH = height;

			if (m_bIsWPFControl)
			{
				m_bUseSaveSurface = false;
				// The kmkbu texture and kmkcs are released, then kmkbs takes back the index held
				// in kmkbt. kmkbs must be assigned before GetItem so kmkbr is looked up by the
				// restored index, and only then is kmkbt set to -1.
				m_TextureUVContainer.DisposeItem(ref kmkbu);
				DisposeItem(ref kmkcs);
				kmkbs = kmkbt;
				kmkbr = (TextureUVItem)m_TextureUVContainer.GetItem(kmkbs);
				kmkbt = -1;
			}

			if (kmkdp)
			{
                DisposeItem(ref kmkhi);
                DisposeItem(ref kmkhh);
            }
		}

		/// <summary>
		/// Converts a grid of rendering points into wireframe draw data. renderingPoints is indexed
		/// [column][row] and must hold iVertexCols columns of iVertexRows points each. The mesh
		/// types and the dot types form two disjoint groups, so at most one block sets result; any
		/// other wireframe type returns null.
		/// </summary>
		public override Arction.RenderingEngine.DrawData RebuildWireframeInner(
			 IntensityRenderingPoint[][] renderingPoints,
			 int iVertexCols, int iVertexRows,
			 SurfaceWireframeType wireframeType,
			 Color lineColor,
			 float width, LinePattern linePattern, int linePatternScale, LineAntialias lineAA)
		{
			// Only SurfaceMeshWithColoredPoints reaches the mesh block with this true;
			// SurfaceDotsWithColoredPoints reaches the point-sprite path instead.
			bool bVaryingPointColors =
                (wireframeType == SurfaceWireframeType.SurfaceMeshWithColoredPoints ||
                wireframeType == SurfaceWireframeType.SurfaceDotsWithColoredPoints);


            Arction.RenderingEngine.DrawData result = null;

			if (wireframeType == SurfaceWireframeType.SurfaceMesh
					|| wireframeType == SurfaceWireframeType.SurfaceLines
					|| wireframeType == SurfaceWireframeType.SurfaceMeshWithColoredPoints
					)
			{
				//mesh has line width
				if (width > 1.0f || linePattern != LinePattern.Solid)
				{
					// Wide or patterned lines go through MakeLineDrawData as independent segments:
					// first each row's horizontal segments, then each column's vertical ones, two
					// points per segment. For 4 columns and 3 rows that is 3*3 + 4*2 = 17
					// segments, or 34 points.
					PointFloat[] points;
					points = new PointFloat[((iVertexRows * (iVertexCols - 1)) +
                        (iVertexCols * (iVertexRows - 1))) * 2];
					int iCurIndex;
                    iCurIndex = 0;
					for (int row = 0; row < iVertexRows; row++)
					{
						for (int col = 1; col < iVertexCols; col++)
						{
							points[iCurIndex].X = renderingPoints[col - 1][row].X;
							points[iCurIndex].Y = renderingPoints[col - 1][row].Y;
							points[iCurIndex + 1].X = renderingPoints[col][row].X;
							points[iCurIndex + 1].Y = renderingPoints[col][row].Y;
							iCurIndex += 2;
						}
					}

					for (int col = 0; col < iVertexCols; col++)
					{
						for (int row = 1; row < iVertexRows; row++)
						{
							points[iCurIndex].X = renderingPoints[col][row - 1].X;
							points[iCurIndex].Y = renderingPoints[col][row - 1].Y;
							points[iCurIndex + 1].X = renderingPoints[col][row].X;
							points[iCurIndex + 1].Y = renderingPoints[col][row].Y;
							iCurIndex += 2;
						}
					}

					// Only lineColor is passed on this path; per-point colors are not read.
					int colorToUse = lineColor.ToArgb();
					result = MakeLineDrawData(
						points, true,
						width, linePattern, linePatternScale, lineAA, colorToUse,
						LineJointMitering.AutoMiter, false, false
						);
				}
				else if (wireframeType == SurfaceWireframeType.SurfaceLines)
				{
					//Faster
					DrawData11 ld;
                    // Thin solid SurfaceLines: a raw line list whose vertices carry each point's
                    // Value in data.Y instead of a color, using the same segment order as above.
                    ld = new DrawData11(this);
                    ld.TopologyType = PrimitiveTopology.LineList;

					PosXY[] pv;
					pv = new PosXY[((iVertexRows * (iVertexCols - 1)) + (iVertexCols * (iVertexRows - 1))) * 2];
					int iCurIndex;
                    iCurIndex = 0;
					for (int row = 0; row < iVertexRows; row++)
					{
						for (int col = 1; col < iVertexCols; col++)
						{
							pv[iCurIndex].x = renderingPoints[col - 1][row].X;
							pv[iCurIndex].y = renderingPoints[col - 1][row].Y;
							pv[iCurIndex].data.Y = renderingPoints[col - 1][row].Value;
							pv[iCurIndex + 1].x = renderingPoints[col][row].X;
							pv[iCurIndex + 1].y = renderingPoints[col][row].Y;
							pv[iCurIndex + 1].data.Y = renderingPoints[col][row].Value;
							iCurIndex += 2;
						}
					}

					for (int col = 0; col < iVertexCols; col++)
					{
						for (int row = 1; row < iVertexRows; row++)
						{
							pv[iCurIndex].x = renderingPoints[col][row - 1].X;
							pv[iCurIndex].y = renderingPoints[col][row - 1].Y;
							pv[iCurIndex].data.Y = renderingPoints[col][row - 1].Value;
							pv[iCurIndex + 1].x = renderingPoints[col][row].X;
							pv[iCurIndex + 1].y = renderingPoints[col][row].Y;
							pv[iCurIndex + 1].data.Y = renderingPoints[col][row].Value;
							iCurIndex += 2;
						}
					}
					ld.aXandY = pv;
					ld.VertexCount = pv.Length;
					ld.VertexBufferStride = 20;
					ld.PerDrawFlags = DrawData11.DrawFlags.UsePerVertexData;
					result = ld;
				}
				else
				{
					//faster
					int totalVertices = ((iVertexRows * (iVertexCols - 1)) +
                        (iVertexCols * (iVertexRows - 1)) ) * 2;
					// The remaining thin solid cases, SurfaceMesh and
					// SurfaceMeshWithColoredPoints, build parallel position and color arrays. Each
					// endpoint gets its own point color when bVaryingPointColors is set, and
					// lineColor otherwise.
					PointFloat[] aXandY = new PointFloat[totalVertices];
					int[] aColors = new int[totalVertices];


					int iCurIndex;
					iCurIndex = 0;
					for (int row = 0; row < iVertexRows; row++)
					{
						for (int col = 1; col < iVertexCols; col++)
						{
							aXandY[iCurIndex].X = renderingPoints[col - 1][row].X;
							aXandY[iCurIndex].Y = renderingPoints[col - 1][row].Y;
							if (bVaryingPointColors)
								aColors[iCurIndex] = renderingPoints[col - 1][row].Color;
							else
								aColors[iCurIndex] = lineColor.ToArgb();

							aXandY[iCurIndex + 1].X = renderingPoints[col][row].X;
							aXandY[iCurIndex + 1].Y = renderingPoints[col][row].Y;
							if (bVaryingPointColors)
								aColors[iCurIndex + 1] = renderingPoints[col][row].Color;
							else
								aColors[iCurIndex + 1] = lineColor.ToArgb();

							iCurIndex += 2;
						}
					}

					for (int col = 0; col < iVertexCols; col++)
					{
						for (int row = 1; row < iVertexRows; row++)
						{
							aXandY[iCurIndex].X = renderingPoints[col][row - 1].X;
							aXandY[iCurIndex].Y = renderingPoints[col][row - 1].Y;
							if (bVaryingPointColors)
								aColors[iCurIndex] = renderingPoints[col][row - 1].Color;
							else
								aColors[iCurIndex] = lineColor.ToArgb();

							aXandY[iCurIndex + 1].X = renderingPoints[col][row].X;
							aXandY[iCurIndex + 1].Y = renderingPoints[col][row].Y;
							if (bVaryingPointColors)
								aColors[iCurIndex + 1] = renderingPoints[col][row].Color;
							else
								aColors[iCurIndex + 1] = lineColor.ToArgb();

							iCurIndex += 2;
						}
					}

					// This overload writes its draw data into result through the ref parameter,
					// with width 1, a solid pattern and no antialiasing, and passes aColors
					// alongside.
					MakeLineDrawData(
						 aXandY, true,
						 1.0f, LinePattern.Solid, 1, LineAntialias.None, lineColor.ToArgb(),
						 LineJointMitering.AutoMiter, true, false, aColors, ref result);

				}
			}

			if (wireframeType == SurfaceWireframeType.SurfaceDots
					|| wireframeType == SurfaceWireframeType.SurfaceLinesWithColoredPoints
					|| wireframeType == SurfaceWireframeType.SurfaceDotsWithColoredPoints
					)
			{
				// SurfaceLinesWithColoredPoints draws one point per grid node, storing Value in
				// data.Y like the thin line list. Nodes are visited row by row, so index = row *
				// iVertexCols + col.
				if (wireframeType == SurfaceWireframeType.SurfaceLinesWithColoredPoints)
				{
					//Faster
					DrawData11 ld;
                    ld = new DrawData11(this);
                    ld.TopologyType = PrimitiveTopology.PointList;

					PosXY[] pv;
					pv = new PosXY[iVertexRows * iVertexCols];

					int iCurIndex;
					iCurIndex = 0;
					for (int row = 0; row < iVertexRows; row++)
					{
						for (int col = 0; col < iVertexCols; col++)
						{
							pv[iCurIndex].x = renderingPoints[col][row].X;
							pv[iCurIndex].y = renderingPoints[col][row].Y;
							pv[iCurIndex].data.Y = renderingPoints[col][row].Value;
							iCurIndex++;
						}
					}
					ld.aXandY = pv;
					ld.VertexCount = pv.Length;
                    ld.VertexBufferStride = 20;
                    ld.PerDrawFlags = DrawData11.DrawFlags.UsePerVertexData;
					result = ld;
				} else
				{
                    // SurfaceDots and SurfaceDotsWithColoredPoints store a color per node instead.
                    // SetUpPointSpriteDrawData then adjusts ps by ref before it is returned.
                    int fallbackColor = lineColor.ToArgb();
                    DrawData11 ps = new DrawData11(this);
					ps.TopologyType = PrimitiveTopology.PointList;
                    PosXY[] pv = new PosXY[iVertexRows * iVertexCols];

					int index = 0;
					for (int row = 0; row < iVertexRows; row++)
					{
						for (int col = 0; col < iVertexCols; col++)
						{
							pv[index].x = renderingPoints[col][row].X;
							pv[index].y = renderingPoints[col][row].Y;
							if (bVaryingPointColors)
								pv[index].color = renderingPoints[col][row].Color;
							else
								pv[index].color = fallbackColor;
							index++;
						}
					}
					ps.aXandY = pv;
					ps.VertexCount = pv.Length;
                    ps.VertexBufferStride = 20;
                    ps.PerDrawFlags = DrawData11.DrawFlags.UsePerVertexData;
					SetUpPointSpriteDrawData(ref ps, false);
					result = ps;

				}
			}

			return result;
		}

		public override void RecreateGraphicsDevice(int iWidth, int iHeight, bool isXP)
		{
			
		}

		/// <summary>
		/// Delegates to the shared base implementation.
		/// </summary>
		public override PointFloat[] RemoveSubsequentDuplicatePoints(PointFloat[] points)
		{
			return RenderingEngineBase.RemoveSubsequentDuplicatePointsInner(points);
		}

		/// <summary>
		/// Returns false without touching resources when there is no device or it is already
		/// removed. kmkdp stays true for the span of the reset, and the context is flushed before
		/// any resource is disposed.
		/// </summary>
		public override bool ResetDevice(int width, int height, bool isXP)
		{
			if (kmkcn == null)
				return false;

			if (kmkcn.DeviceRemovedReason.Failure)
				return false;

			kmkdp = true;

			kmkbn.Flush();

            m_iBackBufferW = width;
			m_iBackBufferH = height;

            // Size-dependent resources are released before the swap chain resize; the texture
            // indexes kmkbs and kmkbu are disposed only when they are 0 or more.
            DisposeItem(ref kmkcx);
            DisposeItem(ref kmkcv);
            DisposeItem(ref kmkcw);
			DisposeUnmanagedResourcesFor3DOnly();
            DisposeItem(ref kmkct);
            DisposeItem(ref kmkcs);
            DisposeItem(ref kmkbo);
			DisposeItem(ref kmkhi);
			DisposeItem(ref kmkhh);
			if (kmkbs >= 0)
				m_TextureUVContainer.DisposeItem(ref kmkbs);
			if (kmkbu >= 0)
				m_TextureUVContainer.DisposeItem(ref kmkbu);
			// If kmkbr is still undisposed at this point, a development note is emitted before it
			// is disposed below.
			if (kmkbr != null && !kmkbr.IsDisposed)
				this.EmitEngineMessage(MessageSeverity.DevelopmentNote,EngineMessageType.RenderingIssue,
					("The Rendering Engine may leak memory " +
					"because one or more textures were not disposed before device reset."),
					("Texture was not disposed"),
					this, kmkbr, DateTime.Now);

			kmkbs = -1;
			DisposeItem(ref kmkcr);
			DisposeItem(ref kmkbr);

			if (!m_bHeadless)
			{
                // Headless engines have no swap chain to resize. Passing 0 buffers and
                // Format.Unknown keeps the existing buffer count and format, changing only the
                // size.
                kmkbv.ResizeBuffers(0, m_iBackBufferW, m_iBackBufferH, SharpDX.DXGI.Format.Unknown, SharpDX.DXGI.SwapChainFlags.AllowModeSwitch);
            }

			// State blocks are rebuilt for the new size and handed to SetUpInitialResources.
			SetUpInitialResources(RebuildStateBlocks(m_iBackBufferW, m_iBackBufferH));

			kmkdp = false;

			// A device lost during the rebuild throws with the removal code rather than returning
			// false.
			if (kmkcn.DeviceRemovedReason.Failure)
				throw new RenderEngineException(
						"DEVICEREMOVEDREASON",
						kmkcn.DeviceRemovedReason.Code,
						null);

			// The depth surface is created again when it was disposed or no longer matches the
			// back buffer, e.g. a 1024x768 back buffer against an 800x600 surface.
			if (kmkhh == null
					|| m_iBackBufferW != kmkhh.Description.Width
					|| m_iBackBufferH != kmkhh.Description.Height)
			{
				//make new surface
				CreatePrimaryDepthSurface();
			}
				
			// A final removal check reports failure from the depth surface step as false.
			if (kmkcn.DeviceRemovedReason.Failure)
				return false;

			return true;
		}

		public override bool ReusingAATextureAsRenderTargetSupported()
		{
			return m_bReusingAATextureAsRenderTargetSupported;
		}

		public override void SetPrimitiveVerticesPalettedByValue(bool v)
		{
		}

        /// <summary>
        /// Returns at once when the factor is unchanged. Otherwise it reinitializes the whole
        /// engine with kmkdk, or kmkdl when that is null, and writes m_uiAntiAliasFactor back
        /// through factor after Initialize.
        /// </summary>
        public override void SetAntiAliasFactor(ref uint factor)
		{
			if (m_uiAntiAliasFactor == factor)
				return;

			m_uiAntiAliasFactor = factor;

			Initialize(kmkdk ?? kmkdl, CreateInitSettings());

            factor = m_uiAntiAliasFactor;
		}

        /// <summary>
        /// Gathers the current engine fields into the settings used to reinitialize; kmkdh selects
        /// a hardware device when true and a reference device otherwise.
        /// </summary>
        private EngineInitSettings CreateInitSettings()
        {
            return new EngineInitSettings()
            {
                designMode = m_bDesignMode,
                HeadlessMode = m_bInHeadlessMode,
                gpuPreference = kmkdi,
                DpiAware = m_bDpiAware,
                deviceType = kmkdh ? Arction.RenderingDefinitions.DeviceType.Hardware : Arction.RenderingDefinitions.DeviceType.Reference,
                forceDeviceCreateOnResize = this.m_bForceRecreateDeviceOnResize,
                antiAliasFactor = m_uiAntiAliasFactor,
                waitForVSync = m_bVSync,
                fontQuality = this.m_fontsQuality,
                D2DEnabled = kmklt,
                sizeDPIFactor = m_sizeDpiFactor,
                wpfControl = m_bIsWPFControl
            };
        }

        /// <summary>
        /// Stores a plane in kmkcm by index 0 to 5, and any other index is ignored. Nothing is
        /// uploaded to the device here.
        /// </summary>
        public override void SetClipPlane(int plane, RawVector4 planeNormal)
		{
			switch (plane)
			{
				case 0:
					kmkcm.leftPlane = planeNormal;
					break;
				case 1:
					kmkcm.rightPlane = planeNormal;
					break;
				case 2:
					kmkcm.clipPlane = planeNormal;
					break;
				case 3:
					kmkcm.frontPlane = planeNormal;
					break;
				case 4:
					kmkcm.rearPlane = planeNormal;
					break;
				case 5:
					kmkcm.bottomPlane = planeNormal;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// An unchanged rectangle does nothing. Scissoring is enabled exactly when the rectangle is
		/// non-empty, and kmkdt is set only when that state flips, so moving from one non-empty
		/// rectangle to another leaves it alone. The scissor rectangle itself is always set,
		/// truncated to integers.
		/// </summary>
		public override void SetClipRect(RectangleRD value)
		{
			if (kmkjn == value)
				return;
			kmkjn = value;

			bool bRebuildRasterizerState = true;

			if (kmkcd.IsScissorEnabled == (RawBool)(!value.IsEmpty))
				bRebuildRasterizerState = false;

			if (bRebuildRasterizerState)
			{
				kmkcd.IsScissorEnabled = (RawBool)(!value.IsEmpty);
                kmkdt = true;
            }

            kmkbn.Rasterizer.SetScissorRectangle(
				(int)value.Left, (int)value.Top, (int)value.Right, (int)value.Bottom);
		}

        /// <summary>
        /// Any object that is not a Texture2D makes the cast throw InvalidCastException; null is
        /// stored as is.
        /// </summary>
        public override void SetDepthStencilSurface(object surface)
		{
			kmkhh = (Texture2D)surface;
		}

		/// <summary>
		/// Fragment shaders are rebuilt on every call, even when the quality is unchanged.
		/// </summary>
		public override void SetFontsQuality(FontsRenderingQuality quality)
		{
			this.m_fontsQuality = quality;

			RecreateFragmentShaders();
		}

		public override void SetForceRecreateDeviceOnResize(bool value)
		{
			m_bForceRecreateDeviceOnResize = value;
		}

		/// <summary>
		/// Null or empty lights clear kmkii and zero the light counts. The method then returns
		/// before touching the eye position, EnsureLightingEnabled or the light buffers.
		/// </summary>
		public override void SetLighting(IList<Light3D> lights, Vector3 cameraLocation)
		{
			if (lights == null || lights.Count < 1)
			{
				kmkii.Clear();
				kmkcl.dirLightCount = 0;
				kmkcl.pointLightCount = 0;
				return;
			}

			m_eyePosition = cameraLocation;

			EnsureLightingEnabled();

			kmkii.Clear();
			int lightCount = lights.Count;
			// Both arrays are sized for every light, then trimmed to the counts actually used
			// before upload.
			DirectionalLight[] aDirectionalLight = new DirectionalLight[lightCount];
			PointLight[] aPointLight = new PointLight[lightCount];
			int dirLightCount = 0;
			int pointLightCount = 0;

			foreach (Light3D light in lights)
			{
				// Disabled lights are skipped and not added to kmkii.
				if (light.m_bEnabled)
				{
					RawColor4 diffuseColor;
					RawColor4 specularColor;
					diffuseColor = RawColor4FromColor(light.m_diffuseColor);
					specularColor = RawColor4FromColor(light.m_specularColor);

					if (light.m_type == LightType.Directional)
					{
                        // The direction runs from the camera, or from the light location, toward
                        // the target, with w = 0, and is then normalized. For example, location
                        // (0,0,0) and target (0,0,-10) give (0,0,-1,0).
                        Vector4 direction = new Vector4();
						if (light.m_bLocationFromCamera)
						{
							direction = new Vector4(
								(float)(light.m_target.X - cameraLocation.X),
								(float)(light.m_target.Y - cameraLocation.Y),
								(float)(light.m_target.Z - cameraLocation.Z),
								0);
						} else
						{
							direction = new Vector4((float)(light.m_target.X - light.m_location.X),
								(float)(light.m_target.Y - light.m_location.Y),
								(float)(light.m_target.Z - light.m_location.Z),
							0);
						}
						direction.Normalize();

                        aDirectionalLight[dirLightCount] = new DirectionalLight();
						aDirectionalLight[dirLightCount].direction = direction;
						aDirectionalLight[dirLightCount].diffuseColor = diffuseColor;
						aDirectionalLight[dirLightCount].specularColor = specularColor;

						dirLightCount++;
					} else
					{
						aPointLight[pointLightCount] = new PointLight();
						// When all three attenuation terms are zero, constant attenuation falls
						// back to 1, giving factors (1, 0, 0).
						if (light.m_dAttn0 == 0.0 && light.m_dAttn1 == 0.0 && light.m_dAttn2 == 0.0)
							//if empty, set defaults
							aPointLight[pointLightCount].attenuation.X = 1.0f;
						else
							aPointLight[pointLightCount].attenuation.X = (float)light.m_dAttn0;
						aPointLight[pointLightCount].attenuation.Y = (float)light.m_dAttn1;
						aPointLight[pointLightCount].attenuation.Z = (float)light.m_dAttn2;
						aPointLight[pointLightCount].diffuseColor = diffuseColor;
						// A point light located from the camera sits at cameraLocation itself.
						if (light.m_bLocationFromCamera)
						{
							aPointLight[pointLightCount].position.X = cameraLocation.X;
							aPointLight[pointLightCount].position.Y = cameraLocation.Y;
							aPointLight[pointLightCount].position.Z = cameraLocation.Z;
						} else
						{
							aPointLight[pointLightCount].position.X = (float)light.m_location.X;
							aPointLight[pointLightCount].position.Y = (float)light.m_location.Y;
							aPointLight[pointLightCount].position.Z = (float)light.m_location.Z;
						}
						aPointLight[pointLightCount].specularColor = specularColor;

						pointLightCount++;
					}
					kmkii.Add(light);
				}
            }
			// The counts go into kmkcl and are mirrored in kmkib and kmkic before
			// RebuildLightingCBufferAndEnableNeeded runs.
			kmkcl.dirLightCount = dirLightCount;
			kmkcl.pointLightCount = pointLightCount;
			kmkib = dirLightCount;
			kmkic = pointLightCount;

			RebuildLightingCBufferAndEnableNeeded();

			if (dirLightCount > 0)
			{
				Array.Resize(ref aDirectionalLight, dirLightCount);

                // Each directional light takes 48 bytes, so 3 lights start at 144.
                // UpdateLightConstBufSize may change size by ref, and the buffer is recreated only
                // when its size differs.
                int size = 48 * dirLightCount;
                UpdateLightConstBufSize(ref size);

                if (kmkbz == null
                    || kmkbz.Description.SizeInBytes != size)
                {
                    DisposeItem(ref kmkbz);
                    kmkbz = new Buffer(kmkcn, size,
                        ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write,
                        ResourceOptionFlags.None, size);
                }

                DataStream stream;
                // Map, write and unmap happen inside a lock on kmkbn using WriteDiscard; the
                // stream is disposed after unmapping.
                lock (kmkbn)
                {
                    kmkbn.MapSubresource(kmkbz, 0, MapMode.WriteDiscard, SharpDX.Direct3D11.MapFlags.None, out stream);
                    stream.WriteRange(aDirectionalLight);
                    kmkbn.UnmapSubresource(kmkbz, 0);
                }
                stream.Dispose();
                // Directional lights are bound to slot 7 for both the vertex and pixel shaders.
                kmkbn.VertexShader.SetConstantBuffer(7, kmkbz);
                kmkbn.PixelShader.SetConstantBuffer(7, kmkbz);
			}

			if (pointLightCount > 0)
			{
				Array.Resize(ref aPointLight, pointLightCount);

				// Point lights take 64 bytes each, so 2 lights start at 128. They follow the same
				// recreate, map and bind steps, on slot 8.
				int size = 64 * pointLightCount;
				UpdateLightConstBufSize(ref size);

                if (kmkca == null
                    || kmkca.Description.SizeInBytes != size)
                {
                    DisposeItem(ref kmkca);
                    kmkca = new Buffer(kmkcn, size,
                        ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write,
                        ResourceOptionFlags.None, size);
                }

                DataStream stream;
                lock (kmkbn)
                {
                    kmkbn.MapSubresource(kmkca, 0, MapMode.WriteDiscard, SharpDX.Direct3D11.MapFlags.None, out stream);
                    stream.WriteRange(aPointLight);
                    kmkbn.UnmapSubresource(kmkca, 0);
                }
                stream.Dispose();
                kmkbn.VertexShader.SetConstantBuffer(8, kmkca);
                kmkbn.PixelShader.SetConstantBuffer(8, kmkca);
			}

		}
	}
}
