/*
 * Turns chart data into Direct3D 9 resources and pictures on the device held in SD. Vertex and
 * index buffers are filled from mesh arrays and reused while their recorded byte capacity is large
 * enough. The current render target is read back into files or System.Drawing bitmaps. Chart
 * lights are copied into the fixed-function light slots, and a sequence of point records is split
 * into two triangle meshes. Each buffer carries a DB object in its Tag: A holds capacity in bytes
 * and B the element count last written, so every buffer passed back in must have a DB Tag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Views.View3D;
using SharpDX;
using SharpDX.Direct3D9;
using System.Collections.Generic;
using Arction.LightningChartUltimate.Views;
using System.Drawing;
using Arction.LightningChartUltimate.DirectX;
using System.ComponentModel;
namespace A
{
	internal partial class KB : SharpDX.Component
	{
		/// <summary>
		///    Sets Line Style.
		/// </summary>
		internal static MH YJ(LineStyle LStyle)
		{
			// Solid lines of width exactly 1 and every patterned line map to A = 1, B = 0; only
			// other solid widths take A = 6, with B chosen by the joint mitering.
			MH oStyle;
			oStyle = new MH();
			if ((LStyle.m_fWidth == 1.0f) && (LStyle.m_enumPattern == LinePattern.Solid))
			{
				oStyle.A = 1;
				oStyle.B = 0;
			}
			else if ((LStyle.m_enumPattern == LinePattern.Solid))
			{
				oStyle.A = 6;
				if (LStyle.m_enumJointMitering == LineJointMitering.Beveled)
				{
					// Beveled joints: B grows with the truncated square root of twice the width.
					// Width 8 gives sqrt(16) = 4, i = 12, B = 36; width 3 gives sqrt(6) ≈ 2.45 →
					// 2, i = 8, B = 24.
					int i = 4 + 2 * (int)Math.Sqrt(LStyle.m_fWidth + LStyle.m_fWidth);
					oStyle.B = i * 3;
				}
				else if (LStyle.m_enumJointMitering == LineJointMitering.Mitered)
				{
					// Mitered joints use a fixed B of 3; any other mitering value leaves B as the
					// new MH holds it.
					oStyle.B = 3;
				}
			}
			else
			{
				oStyle.A = 1;
				oStyle.B = 0;
			}
			return oStyle;
		}

		internal P QJ(P buffer, EB oMesh, bool bDynamic)
		{
			if (oMesh == null)
			{
				return null;
			}
			// Byte size is the vertex count times the stride of the chosen format: position,
			// normal and colour take 12 + 12 + 4 = 28 bytes, position and colour 12 + 4 = 16. For
			// example, 100 vertices of the first kind need 2800 bytes.
			int iBufferSize = 0;
			EB oBufferMesh = oMesh;
			P vertexBuffer = buffer;
			VertexFormat vertexFormat = 0;
			if (oBufferMesh.A == global::A.CC.A)
			{
				if (oBufferMesh.B != null)
				{
					vertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;
					iBufferSize = oBufferMesh.B.Length * 28;
				}
			}
			else if (oBufferMesh.A == global::A.CC.B)
			{
				if (oBufferMesh.F != null)
				{
					vertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Texture1;
					iBufferSize = oBufferMesh.F.Length * global::A.SB.H;
				}
			}
			else if (oBufferMesh.A == global::A.CC.C || oBufferMesh.A == global::A.CC.F)
			{
				vertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
				iBufferSize = oBufferMesh.C.Length * 16;
			}

			// Only byte capacity decides reuse. A buffer whose Tag records at least iBufferSize
			// bytes is kept even if it was made with another vertex format, while a smaller one
			// goes through QG and is replaced. For example, a 4000-byte buffer is reused for the
			// 2800-byte mesh above.
			bool bRecreate = false;
			if (vertexBuffer != null)
			{
				DB vertexBufferData = (DB)vertexBuffer.Tag;
				if (((DB)vertexBufferData).A < iBufferSize)
				{
					QG(vertexBuffer);
					vertexBuffer = null;
					bRecreate = true;
				}
			}
			else
			{
				bRecreate = true;
			}

			if (bRecreate)
			{
				// Dynamic buffers go to the default pool with the Dynamic flag for frequent
				// rewrites; static ones use the managed pool, which Direct3D restores after a
				// device reset.
				if (bDynamic)
				{
					vertexBuffer = new P(this, SD, iBufferSize, Usage.Dynamic | Usage.WriteOnly, vertexFormat, Pool.Default);
				}
				else
				{
					vertexBuffer = new P(this, SD, iBufferSize, Usage.WriteOnly, vertexFormat, Pool.Managed);
				}
				// A new buffer is sized exactly to this mesh, and its DB record is attached before
				// RG receives it.
				DB vertexBufferData = new DB();
				vertexBufferData.A = iBufferSize;
				vertexBuffer.Tag = vertexBufferData;
				RG(vertexBuffer);
			}
			// The lock covers the whole recorded capacity, which may exceed this mesh. B then
			// holds how many vertices this call wrote, and stays 0 when none of the arrays is set.
			DB vertexBufferData1 = (DB)vertexBuffer.Tag;
			int lockLenBytes = vertexBufferData1.A;
			vertexBufferData1.B = 0;
			// Arrays are tried in the order B, F, C regardless of the mesh kind in A, so the first
			// non-null array is the one written.
			if (oBufferMesh.B != null)
			{
				using(var stream1 = vertexBuffer.Lock(0, lockLenBytes, LockFlags.None)){
				stream1.WriteRange<RB>(oBufferMesh.B);
				vertexBuffer.Unlock();}
				vertexBufferData1.B = oBufferMesh.B.Length;
			}
			else if (oBufferMesh.F != null)
			{
				using(var stream2 = vertexBuffer.Lock(0, lockLenBytes, LockFlags.None)){
				stream2.WriteRange<SB>(oBufferMesh.F);
				vertexBuffer.Unlock();}
				vertexBufferData1.B = oBufferMesh.F.Length;
			}
			else if (oBufferMesh.C != null)
			{
				using(var stream3 = vertexBuffer.Lock(0, lockLenBytes, LockFlags.None)){
				stream3.WriteRange<OB>(oBufferMesh.C);
				vertexBuffer.Unlock();}
				vertexBufferData1.B = oBufferMesh.C.Length;
			}
			return vertexBuffer;
		}


		internal Q RJ(Q buffer, EB oMesh, bool bDynamic)
		{
			if (oMesh == null)
			{
				return null;
			}

			// A mesh with neither index array yields null even when a buffer was passed in; that
			// buffer is left as it was.
			if (oMesh.H == null && oMesh.G == null)
			{
				return null;
			}

			int iBufferSize = 0;
			EB oBufferMesh = oMesh;
			Q indexBuffer = buffer;
			bool bIs16bitMesh = false;
			// 32-bit indices in H take precedence over 16-bit ones in G. Each index is 4 or 2
			// bytes, so 300 ushort indices need 600 bytes in an Index16 buffer.
			if (oBufferMesh.H != null)
			{
				iBufferSize = oBufferMesh.H.Length * 4;
			}
			else if (oBufferMesh.G != null)
			{
				iBufferSize = oBufferMesh.G.Length * 2;
				bIs16bitMesh = true;
			}

			bool bRecreate = false;
			// A reused buffer keeps its original index width. The code checks byte capacity and
			// recreates the buffer when the width does not match.
			if (indexBuffer != null)
			{
				DB indexBufferData = (DB)indexBuffer.Tag;
				if (((DB)indexBufferData).A < iBufferSize || (indexBuffer.Description.Format == Format.Index16) != bIs16bitMesh)
				{
					OG(indexBuffer);
					indexBuffer = null;
					bRecreate = true;
				}
			}
			else
			{
				bRecreate = true;
			}

			// New index buffers get the width found above and are registered through PG; a
			// replaced buffer has already been handed to OG.
			if (bRecreate)
			{
				if (bDynamic)
				{
					indexBuffer = new Q(this, SD, iBufferSize, Usage.Dynamic | Usage.WriteOnly, Pool.Default, bIs16bitMesh);
				}
				else
				{
					indexBuffer = new Q(this, SD, iBufferSize, Usage.WriteOnly, Pool.Managed, bIs16bitMesh);
				}
				DB indexBufferData = new DB();
				indexBufferData.A = iBufferSize;
				indexBuffer.Tag = indexBufferData;
				PG(indexBuffer);
			}
			// The count in B is in indices, not bytes.
			DB indexBufferData1 = (DB)indexBuffer.Tag;
			indexBufferData1.B = 0;
			if (oBufferMesh.H != null)
			{
				using (SharpDX.DataStream stream1 = indexBuffer.Lock(0, indexBufferData1.A, LockFlags.None))
				{
					stream1.WriteRange<uint>(oBufferMesh.H);
					indexBuffer.Unlock();
				}

				indexBufferData1.B = oBufferMesh.H.Length;
			}
			else if (oBufferMesh.G != null)
			{
				using (SharpDX.DataStream stream2 = indexBuffer.Lock(0, indexBufferData1.A, LockFlags.None))
				{
					stream2.WriteRange<ushort>(oBufferMesh.G);
					indexBuffer.Unlock();
				}

				indexBufferData1.B = oBufferMesh.G.Length;
			}
			return indexBuffer;
		}

		/// <summary>
		/// Same reuse and fill rules as RJ, but the data comes from a U: 32-bit indices in K win
		/// over 16-bit ones in J, and a U with neither yields null.
		/// </summary>
		internal Q SJ(Q buffer, U point, bool bDynamic)
		{
			if (point == null)
			{
				return null;
			}

			if (point.K == null && point.J == null)
			{
				return null;
			}

			int iBufferSize = 0;
			U oBufferMesh = point;
			Q indexBuffer = buffer;
			bool bIs16bitMesh = false;
			if (oBufferMesh.K != null)
			{
				iBufferSize = oBufferMesh.K.Length * 4;
			}
			else if (oBufferMesh.J != null)
			{
				iBufferSize = oBufferMesh.J.Length * 2;
				bIs16bitMesh = true;
			}

			bool bRecreate = false;
			if (indexBuffer != null)
			{
				DB indexBufferData = (DB)indexBuffer.Tag;
				if (((DB)indexBufferData).A < iBufferSize || (indexBuffer.Description.Format == Format.Index16) != bIs16bitMesh)
				{
					OG(indexBuffer);
					indexBuffer = null;
					bRecreate = true;
				}
			}
			else
			{
				bRecreate = true;
			}

			if (bRecreate)
			{
				if (bDynamic)
				{
					indexBuffer = new Q(this, SD, iBufferSize, Usage.Dynamic | Usage.WriteOnly, Pool.Default, bIs16bitMesh);
				}
				else
				{
					indexBuffer = new Q(this, SD, iBufferSize, Usage.WriteOnly, Pool.Managed, bIs16bitMesh);
				}
				DB indexBufferData = new DB();
				indexBufferData.A = iBufferSize;
				indexBuffer.Tag = indexBufferData;
				PG(indexBuffer);
			}
			DB indexBufferData1 = (DB)indexBuffer.Tag;
			indexBufferData1.B = 0;
			if (oBufferMesh.K != null)
			{
				using (SharpDX.DataStream stream1 = indexBuffer.Lock(0, indexBufferData1.A, LockFlags.None))
				{
					stream1.WriteRange<uint>(oBufferMesh.K);
					indexBuffer.Unlock();
				}

				indexBufferData1.B = oBufferMesh.K.Length;
			}
			else if (oBufferMesh.J != null)
			{
				using (SharpDX.DataStream stream2 = indexBuffer.Lock(0, indexBufferData1.A, LockFlags.None))
				{
					stream2.WriteRange<ushort>(oBufferMesh.J);
					indexBuffer.Unlock();
				}

				indexBufferData1.B = oBufferMesh.J.Length;
			}
			return indexBuffer;
		}

		internal bool TJ(string imageFilePath)
		{
			return TJ(imageFilePath, null);
		}

		/// <summary>
		/// Extensions are compared after lowercasing, so ".JPG" is accepted. Only .png, .bmp and
		/// .jpg are written; anything else, such as ".jpeg", writes nothing and returns false.
		/// </summary>
		internal bool TJ(string imageFilePath, BitmapAntialiasOptions aaOptions)
		{
			bool result = false;
			Surface renderTarget = SD.GetRenderTarget(0);
			string extension = System.IO.Path.GetExtension(imageFilePath).ToLower();
			bool bError = false;
			ImageFileFormat imageFormat = ImageFileFormat.Png;
			System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Png;
			if (extension == ".png")
			{
				imageFormat = ImageFileFormat.Png;
				format = System.Drawing.Imaging.ImageFormat.Png;
				bError = true;
			}
			else if (extension == ".bmp")
			{
				imageFormat = ImageFileFormat.Bmp;
                format = System.Drawing.Imaging.ImageFormat.Bmp;
				bError = true;
			}
			else if (extension == ".jpg")
			{
				imageFormat = ImageFileFormat.Jpg;
                format = System.Drawing.Imaging.ImageFormat.Jpeg;
				bError = true;
			}
			// bError is set only for a recognised extension, so this block runs exactly when a
			// file format was chosen.
			if (bError)
			{
				if (aaOptions == null)
				{
					// GetRenderTargetData copies a render target into lockable system memory but
					// does not accept multisampled sources. So only without multisampling is the
					// image copied into a DD by ED surface in the back-buffer format; otherwise
					// the render target goes to ToFile directly.
					if (VC.MultiSampleType == MultisampleType.None)
					{
						Surface offscreenPlain = Surface.CreateOffscreenPlain(SD, DD, ED, VC.BackBufferFormat, Pool.SystemMemory);
						SD.GetRenderTargetData(renderTarget, offscreenPlain);
						Surface.ToFile(offscreenPlain, imageFilePath, imageFormat);
						offscreenPlain.Dispose();
					}
					else
					{
						Surface.ToFile(renderTarget, imageFilePath, imageFormat);
					}
					// Success is judged by the file existing after the write.
					if (System.IO.File.Exists(imageFilePath))
					{
						result = true;
					}
				}
				else
				{
					// With antialiasing, the surface is first encoded as BMP in memory and decoded
					// into a Bitmap. It is then filtered by ChartTools.AntiAliasBitmap and saved
					// in the System.Drawing format matching the extension; a null filter result
					// writes nothing and leaves result false.
					DataStream stream;
					SharpDX.Direct3D.Blob errors;

					if (VC.MultiSampleType == MultisampleType.None)
					{
						Surface offscreenPlain = Surface.CreateOffscreenPlain(SD, DD, ED, VC.BackBufferFormat, Pool.SystemMemory);
						SD.GetRenderTargetData(renderTarget, offscreenPlain);
						stream = SharpDX.Direct3D9.Surface.ToStream(offscreenPlain, ImageFileFormat.Bmp, out errors);
						offscreenPlain.Dispose();
					}
					else
					{
						stream = SharpDX.Direct3D9.Surface.ToStream(renderTarget, ImageFileFormat.Bmp, out errors);
					}
					
					Bitmap bitmap = (Bitmap)Bitmap.FromStream(stream);
					Bitmap aaBitmap = ChartTools.AntiAliasBitmap(bitmap, aaOptions);
					if (aaBitmap != null)
					{
						aaBitmap.Save(imageFilePath, format);
						if (System.IO.File.Exists(imageFilePath))
						{
							result = true;
						}
						aaBitmap.Dispose();
					}
                    if (errors != null)
                    {
                        errors.Dispose();
                    }
					bitmap.Dispose();
				}
			}
			// The surface obtained from GetRenderTarget is disposed on every path, including
			// unknown extensions.
			renderTarget.Dispose();
			return result;
		}

		/// <summary>
		/// Same capture as TJ, but the image is returned, or null when there is no device. With aa
		/// set, the returned bitmap is whatever AntiAliasBitmap produced, so a null from it makes
		/// UJ return null.
		/// </summary>
		internal Bitmap UJ(BitmapAntialiasOptions aa)
		{
			if (SD == null)
			{
				return null;
			}
			Surface renderTarget = SD.GetRenderTarget(0);
			Bitmap bitmap = null;
			SharpDX.Direct3D.Blob errors;
			if (VC.MultiSampleType == MultisampleType.None)
			{
				Surface offscreenPlain = Surface.CreateOffscreenPlain(SD, DD, ED, VC.BackBufferFormat, Pool.SystemMemory);
				SD.GetRenderTargetData(renderTarget, offscreenPlain);
				
				DataStream str = SharpDX.Direct3D9.Surface.ToStream(offscreenPlain, ImageFileFormat.Bmp, out errors);
				bitmap = (Bitmap)Bitmap.FromStream(str);
				offscreenPlain.Dispose();
			}
			else
			{
				DataStream str = SharpDX.Direct3D9.Surface.ToStream(renderTarget, ImageFileFormat.Bmp, out errors);
				bitmap = (Bitmap)Bitmap.FromStream(str);	
				str.Dispose();
			}
            if (errors != null)
            {
                errors.Dispose();
            }
			if (aa != null)
			{
				bitmap = ChartTools.AntiAliasBitmap(bitmap, aa);
			}
			renderTarget.Dispose();
			return bitmap;
		}

		internal Bitmap VJ()
		{
			return XJ(ImageFileFormat.Bmp);
		}

		internal Bitmap WJ()
		{
			return XJ(ImageFileFormat.Png);
		}

		/// <summary>
		/// Unlike TJ and UJ, the system-memory copy takes its width, height and format from the
		/// render target's own description. The image is encoded in the requested format: BMP for
		/// VJ, PNG for WJ.
		/// </summary>
		internal Bitmap XJ(ImageFileFormat format)
		{
			
			Surface renderTarget = SD.GetRenderTarget(0);
			Bitmap bitmap;
			SharpDX.Direct3D.Blob errors;
			if (VC.MultiSampleType == MultisampleType.None)
			{
				Surface offscreenPlain = Surface.CreateOffscreenPlain(SD, renderTarget.Description.Width, renderTarget.Description.Height, renderTarget.Description.Format, Pool.SystemMemory);
				SD.GetRenderTargetData(renderTarget, offscreenPlain);
				bitmap = (Bitmap)Bitmap.FromStream(SharpDX.Direct3D9.Surface.ToStream(offscreenPlain, format, out errors));
				offscreenPlain.Dispose();
			}
			else
			{
				bitmap = (Bitmap)Bitmap.FromStream(SharpDX.Direct3D9.Surface.ToStream(renderTarget, format, out errors));
			}
            if (errors != null)
            {
                errors.Dispose();
            }
			renderTarget.Dispose();
			return bitmap;
		}

		/// <summary>
		/// Scales each 0–255 channel to the 0–1 range Color4 uses: 255 becomes 1.0 and 128 about
		/// 0.502. Alpha is converted too, so a fully transparent colour keeps zero alpha.
		/// </summary>
		internal static Color4 ZJ(System.Drawing.Color color)
		{
			return new Color4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
		}

		/// <summary>
		/// Lights fill device slots 0, 1, 2… in list order, each enabled or disabled by its own
		/// flag. HB is cleared first and then gets a copy of each light. A null list leaves HB and
		/// the device unchanged.
		/// </summary>
		internal void AK(IList<Light3D> lights, Vector3 cameraPosition)
		{
			if (lights == null)
			{
				return;
			}
			HB.Clear();
			int i = 0;
			foreach (Light3D lightSource in lights)
			{
				var light = default(SharpDX.Direct3D9.Light);
				light.Ambient = new Color4(lightSource.m_ambientColor);
				light.Diffuse = new Color4(lightSource.m_diffuseColor);
				light.Specular = new Color4(lightSource.m_specularColor);
				// Every type other than Directional becomes a point light.
				if (lightSource.m_type == Light3DType.Directional)
				{
					light.Type = LightType.Directional;
				}
				else
				{
					light.Type = LightType.Point;
				}
				if (lightSource.m_bLocationFromCamera)
				{
					light.Position = cameraPosition;
				}
				else
				{
					light.Position = new Vector3((float)lightSource.m_location.X, (float)lightSource.m_location.Y, (float)lightSource.m_location.Z);
				}
				// Direction is target minus position and is not normalised: position (0,0,0) and
				// target (10,0,0) give (10,0,0). For camera-bound lights the position is the
				// camera, so the direction changes with the camera too.
				light.Direction = new Vector3((float)lightSource.m_target.X - light.Position.X, (float)lightSource.m_target.Y - light.Position.Y, (float)lightSource.m_target.Z - light.Position.Z);
				light.Falloff = (float)lightSource.m_dSpotlightDistribution;
				// Cone angle arrives in degrees. Phi is the outer cone in radians and Theta, the
				// inner cone, is half of it: 60° gives Phi ≈ 1.047 and Theta ≈ 0.524.
				light.Phi = (float)(lightSource.m_dSpotlightConeAngle * Math.PI / 180.0);
				light.Theta = light.Phi / 2.0f;
				// Range is fixed at 5000 units for every light.
				light.Range = 5000f;
				light.Attenuation0 = (float)lightSource.m_dAttn0;
				light.Attenuation1 = (float)lightSource.m_dAttn1;
				light.Attenuation2 = (float)lightSource.m_dAttn2;
				// Direct3D divides light intensity by a0 + a1·d + a2·d², so all three at zero
				// would divide by zero. Forcing a0 = 1 gives a light that does not fade with
				// distance.
				if (lightSource.m_dAttn0 == 0 && lightSource.m_dAttn1 == 0 && lightSource.m_dAttn2 == 0)
				{
					light.Attenuation0 = 1.0f;
				}
				SD.SetLight(i, ref light);
				SD.EnableLight(i, lightSource.m_bEnabled);
				HB.Add(light); 

				i++;
			}
		}
		/// <summary>
		///   Disables all light sources.
		/// </summary>
		internal void BK()
		{
			// AK never disables slots left over from a longer earlier list, so this loop is what
			// clears them; slots above 9 are untouched.
			for (int i = 0; i < 10; i++) //sets 10 light sources as disabled in DX
			{
				SD.EnableLight(i, false);
			}
		}

		/// <summary>
		/// For each pair of neighbours i and i+1, the band between them becomes triangles. They are
		/// sorted into lists A and B by comparing truncated F against truncated H at both ends.
		/// List A is built by WH into the return value and list B into oTriangleBMesh.
		/// </summary>
		internal U CK(IH[] points2f, float width, float depth, bool xySwapped, out U oTriangleBMesh)
		{
			oTriangleBMesh = new U();
			// An empty array yields two empty meshes; a single point gives no segments, so WH
			// receives two empty lists.
			if (points2f.Length < 1)
			{
				return new U();
			}
			List<U> oTriangleListA = new List<U>((points2f.Length - 1) * 2);
			List<U> oTriangleListB = new List<U>((points2f.Length - 1) * 2);

			PointFloat[] oPts4 = new PointFloat[6];
			PointFloat[] oPts3 = new PointFloat[3];

			int iPointsLen = points2f.Length;

			int iLen = iPointsLen - 1;
			for (int i = 0; i < iLen; i++)
			{
				float x1s = points2f[i].F;
				float y1s = points2f[i].C;

				float x1snew = points2f[i].H;
				float y1snew = points2f[i].G;

				float x2s = points2f[i + 1].F;
				float y2s = points2f[i + 1].C;

				float x2snew = points2f[i + 1].H;
				float y2snew = points2f[i + 1].G;

				// With xySwapped, the two endpoints trade all four values, so the segment is
				// handled from the next point back to this one.
				if (xySwapped)
				{
					float helper = x1s; x1s = x2s; x2s = helper; helper = y1s; y1s = y2s; y2s = helper;
					helper = x1snew; x1snew = x2snew; x2snew = helper; helper = y1snew; y1snew = y2snew; y2snew = helper;
				}

				// minY and maxY end as the smallest and largest of F, C, H and G at the left end,
				// and minVal and maxVal the same at the right end. These spans give each edge its
				// vertical extent: left values F=2, C=5, H=3, G=1 give 1 to 5.
				float minY = x1snew;
				float maxY = y1snew;
				float minVal = x2s;
				float maxVal = y2s;

				if (y1snew < minY)
				{
					minY = y1snew;
				}
				if (x1s < minY)
				{
					minY = x1s;
				}
				if (y1s < minY)
				{
					minY = y1s;
				}

				if (maxY < x1snew)
				{
					maxY = x1snew;
				}
				if (maxY < x1s)
				{
					maxY = x1s;
				}
				if (maxY < y1s)
				{
					maxY = y1s;
				}

				if (y2snew < minVal)
				{
					minVal = y2snew;
				}
				if (x2snew < minVal)
				{
					minVal = x2snew;
				}
				if (y2s < minVal)
				{
					minVal = y2s;
				}

				if (maxVal < y2snew)
				{
					maxVal = y2snew;
				}
				if (maxVal < x2snew)
				{
					maxVal = x2snew;
				}
				if (maxVal < x2s)
				{
					maxVal = x2s;
				}

				// Field A gives each edge's horizontal position. Swapped segments take the next
				// point's A minus 0.5 as left and this point's A plus 0.5 as right, and a
				// zero-width segment is widened by 0.5.
				float xLeftSide = points2f[i].A;
				float xRightSide = points2f[i + 1].A;
				if (xySwapped)
				{
					float helper = xLeftSide;
					xLeftSide = xRightSide - 0.5f;
					xRightSide = helper + 0.5f;
				}
				
				if (xRightSide == xLeftSide)
				{
					xRightSide = xLeftSide + 0.5f;
				}

				// Only F and H are truncated, and only for the comparisons below; the spans above
				// used the unrounded values. F = 3.7 and H = 3.2 both become 3 and count as equal.
				x1s = (int)x1s;
				x1snew = (int)x1snew;
				x2snew = (int)x2snew;
				x2s = (int)x2s;
				// F not above H at both ends: the full quad, as two triangles sharing the
				// left-bottom corner, goes to list A.
				if ((x1s <= x1snew && x2s <= x2snew))
				{
					oPts4[0].X = xLeftSide;
					oPts4[0].Y = minY;
					oPts4[1].X = xLeftSide;
					oPts4[1].Y = maxY;
					oPts4[2].X = xRightSide;
					oPts4[2].Y = maxVal;

					oPts4[3].X = xLeftSide;
					oPts4[3].Y = minY;
					oPts4[4].X = xRightSide;
					oPts4[4].Y = maxVal;
					oPts4[5].X = xRightSide;
					oPts4[5].Y = minVal;

					oTriangleListA.Add(GH(oPts4, System.Drawing.Color.White, false));
				}
				else if ((x1snew < x1s && x2snew < x2s))
				{
					oPts4[0].X = xLeftSide;
					oPts4[0].Y = minY;
					oPts4[1].X = xLeftSide;
					oPts4[1].Y = maxY;
					oPts4[2].X = xRightSide;
					oPts4[2].Y = maxVal;

					oPts4[3].X = xLeftSide;
					oPts4[3].Y = minY;
					oPts4[4].X = xRightSide;
					oPts4[4].Y = maxVal;
					oPts4[5].X = xRightSide;
					oPts4[5].Y = minVal;

					oTriangleListB.Add(GH(oPts4, System.Drawing.Color.White, false));
				}
				else if (x1s < x1snew && x2snew < x2s)
				{
					PointFloat p1 = new PointFloat(xLeftSide, minY);
					PointFloat p2 = new PointFloat(xLeftSide, maxY);
					PointFloat p3 = new PointFloat(xRightSide, minVal);
					PointFloat p4 = new PointFloat(xRightSide, maxVal);

					PointFloat mid = new PointFloat();
					bool bIntersected = ChartTools.LineIntersection(p1, p4, p2, p3, out mid);
					if (!bIntersected)
					{
						var midVal = (minY + maxY + minVal + maxVal) / 4;
						mid = new PointFloat(xLeftSide, midVal);
					}

					oPts3[0] = p1;
					oPts3[1] = p2;
					oPts3[2] = mid;
					oTriangleListA.Add(GH(oPts3, System.Drawing.Color.White, false));

					oPts3[0] = mid;
					oPts3[1] = p4;
					oPts3[2] = p3;
					oTriangleListB.Add(GH(oPts3, System.Drawing.Color.White, false));
				}
				else if (x1s == x1snew)
				{
					PointFloat p1 = new PointFloat(xLeftSide, minY);
					PointFloat p3 = new PointFloat(xRightSide, minVal);
					PointFloat p4 = new PointFloat(xRightSide, maxVal);

					oPts3[0] = p1;
					oPts3[1] = p4;
					oPts3[2] = p3;
					if (x2snew < x2s)
					{
						oTriangleListB.Add(GH(oPts3, System.Drawing.Color.White, false));
					}
					else
					{
						oTriangleListA.Add(GH(oPts3, System.Drawing.Color.White, false));
					}
				}
				else if (x2snew == x2s)
				{
					PointFloat p1 = new PointFloat(xLeftSide, minY);
					PointFloat p2 = new PointFloat(xLeftSide, maxY);
					PointFloat p3 = new PointFloat(xRightSide, minVal);

					oPts3[0] = p1;
					oPts3[1] = p2;
					oPts3[2] = p3;
					if (x1s < x1snew)
					{
						oTriangleListA.Add(GH(oPts3, System.Drawing.Color.White, false));
					}
					else
					{
						oTriangleListB.Add(GH(oPts3, System.Drawing.Color.White, false));
					}
				}
				else
				{
					PointFloat p1 = new PointFloat(xLeftSide, minY);
					PointFloat p2 = new PointFloat(xLeftSide, maxY);
					PointFloat p3 = new PointFloat(xRightSide, minVal);
					PointFloat p4 = new PointFloat(xRightSide, maxVal);

					PointFloat mid = new PointFloat();
					bool bIntersected = ChartTools.LineIntersection(p1, p4, p2, p3, out mid);
					if (bIntersected)
					{
						oPts3[0] = p1;
						oPts3[1] = p2;
						oPts3[2] = mid;
						oTriangleListB.Add(GH(oPts3, System.Drawing.Color.White, false));

						oPts3[0] = mid;
						oPts3[1] = p4;
						oPts3[2] = p3;
						oTriangleListA.Add(GH(oPts3, System.Drawing.Color.White, false));
					}
					else
					{
						oPts3[0] = p1;
						oPts3[1] = p2;
						oPts3[2] = p3;
						oTriangleListB.Add(GH(oPts3, System.Drawing.Color.White, false));
					}
				}
			}

			// List B becomes the out mesh and list A the return value.
			oTriangleBMesh = WH(oTriangleListB);
			return WH(oTriangleListA);
		}
	}
}
