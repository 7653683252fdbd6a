using System;
using System.IO;

using SlimDX;
using SlimDX.Direct3D9;

using Arction.LightningChartUltimate.Views.View3D;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Generic;
using System.Drawing;
using Arction.LightningChartUltimate.Series3D;
using System.Drawing.Imaging;
using Arction.LightningChartUltimate;

namespace Arction.LightningChartUltimate.SlimDx
{
	/// <summary>
	/// Execution graphical device render order
	/// </summary>
	internal partial class RenderDeviceSlimDx
	{
		/// <summary>
		/// Stores vertex buffer data from given 3D drawing vertices
		/// </summary>
		/// <param name="vertexBuffer"></param>
		/// <param name="drawData"></param>
		/// <param name="isDynamic"></param>
		/// <returns></returns>
		internal VertexBuffer StoreVertexBufferDataFrom3DVertices(VertexBuffer vertexBuffer, DrawData3DSlimDX drawData, bool isDynamic)
		{
			// A null draw data yields null and leaves the passed buffer untouched, so the caller
			// keeps ownership of it.
			if (drawData == null)
			{
				return null;
			}

			// Stays 0 for any other primitive type, so only an existing buffer can then be written
			// to; with no buffer a zero-size one is requested.
			int iBufferSizeInBytes = 0;

			DrawData3DSlimDX drawData_ = (DrawData3DSlimDX)drawData;
			VertexBuffer vBuffer = vertexBuffer;
			VertexFormat vertexFormat = VertexFormat.None;
			if (drawData_.Type == DrawDataType3D.TrianglePrimitives)
			{
				//check that is is TrianglePrimitives data
				//position, normal and color
				vertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;
				// 28 bytes per vertex: position (3 floats), normal (3 floats) and a packed 32-bit
				// diffuse colour, e.g. 100 vertices need 2800 bytes.
				iBufferSizeInBytes = drawData_.PrimitiveVerticesWithNormals.Length * 28;
			}
			else if (drawData_.Type == DrawDataType3D.LineListPrimitives ||
				drawData_.Type == DrawDataType3D.LineStripPrimitives)
			{
				//check that is is LineListPrimitives or LineStripPrimitives data

				//position and color
				vertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
				// 24 bytes per line vertex, e.g. 100 vertices need 2400 bytes.
				iBufferSizeInBytes = drawData_.PrimitiveVertices.Length * 24;
			}

			// A buffer that is large enough is reused even if bigger than needed, so its size only
			// grows and Tag, not the buffer size, tells the drawn vertex count.
			bool bNewBufferRequired = false;
			if (vBuffer != null)
			{
				//check if current buffer is smaller than required in size
				VertexBufferDescription description = vBuffer.Description;
				if (description.SizeInBytes < iBufferSizeInBytes)
				{
					//too small -> dispose and replace by a bigger one
					vBuffer.Dispose();
					vBuffer = null;
					bNewBufferRequired = true;
				}
			}
			else
			{
				//buffer not yet created
				bNewBufferRequired = true;
			}

			if (bNewBufferRequired)
			{
				if (isDynamic)
				{
					// Dynamic buffers live in the default pool, which Direct3D does not restore
					// after a device reset; managed buffers are restored automatically.
					vBuffer = new VertexBuffer(m_dxDevice, iBufferSizeInBytes,
						Usage.Dynamic | Usage.WriteOnly, vertexFormat, Pool.Default);
				}
				else
				{
					vBuffer = new VertexBuffer(m_dxDevice, iBufferSizeInBytes,
						Usage.WriteOnly, vertexFormat, Pool.Managed);
				}
			}

			// Reset before writing so a buffer that receives no vertices reports a count of 0.
			vBuffer.Tag = 0;	//record the number of primitive vertices we actually record to the buffer

			//write vertices to buffer
			if (drawData_.PrimitiveVerticesWithNormals != null)
			{
				//system requires vertex normals as well
				DataStream iDataStream = vBuffer.Lock(0, vBuffer.Description.SizeInBytes, LockFlags.None);
				// The stream is disposed even if writing fails, but Unlock is then skipped and the
				// buffer stays locked.
				try
				{
					iDataStream.WriteRange(drawData_.PrimitiveVerticesWithNormals);
					vBuffer.Unlock();
				}
				finally
				{
					if (iDataStream != null)
						((IDisposable)iDataStream).Dispose();
				}

				// Normals take precedence: if both vertex arrays are set, only the one with
				// normals is written, regardless of the format chosen above.
				vBuffer.Tag = drawData_.PrimitiveVerticesWithNormals.Length;
			}
			else if (drawData_.PrimitiveVertices != null)
			{
				//system doesn't require vertex normals
				DataStream iDataStream = vBuffer.Lock(0, vBuffer.Description.SizeInBytes, LockFlags.None);
				try
				{
					iDataStream.WriteRange(drawData_.PrimitiveVertices);
					vBuffer.Unlock();
				}
				finally
				{
					if (iDataStream != null)
						((IDisposable)iDataStream).Dispose();
				}

				vBuffer.Tag = drawData_.PrimitiveVertices.Length;
			}

			return vBuffer;
		}

		/// <summary>
		/// Stores index buffer data from given 3D drawing indices
		/// </summary>
		/// <param name="indexBuffer"></param>
		/// <param name="drawData"></param>
		/// <param name="isDynamic"></param>
		/// <returns></returns>
		internal IndexBuffer StoreIndexBufferDataFrom3DIndices(IndexBuffer indexBuffer, DrawData3DSlimDX drawData, bool isDynamic)
		{
			if (drawData == null)
			{
				return null;
			}

			// Without indices the caller's buffer is not returned, so the draw data is expected to
			// be drawn unindexed.
			if (drawData.Indices32 == null && drawData.Indices16 == null)
			{
				return null;
			}

			int iBufferSizeInBytes = 0;

            DrawData3DSlimDX drawData_ = (DrawData3DSlimDX)drawData;
			IndexBuffer iBuffer = indexBuffer;
			bool use16Bit = false;
			// 32-bit indices win when both arrays are present; 16-bit ones are used only when the
			// 32-bit array is null.
			if (drawData_.Indices32 != null)
			{
				// 4 bytes per index, e.g. 600 indices need 2400 bytes; 16-bit indices would need
				// 1200.
				iBufferSizeInBytes = drawData_.Indices32.Length * sizeof(Int32);
			}
			else if (drawData_.Indices16 != null)
			{
				iBufferSizeInBytes = drawData_.Indices16.Length * sizeof(UInt16);
				use16Bit = true;
			}

			bool bNewBufferRequired = false;
			if (iBuffer != null)
			{
				//check if current buffer is smaller than required in size
				IndexBufferDescription description = iBuffer.Description;
				// A reused buffer keeps the index width it was created with, so a buffer of the
				// other width is replaced as well.
				if (description.SizeInBytes < iBufferSizeInBytes || description.Format != (use16Bit ? Format.Index16 : Format.Index32))
				{
					//too small or other index width -> dispose and replace
					iBuffer.Dispose();
					iBuffer = null;
					bNewBufferRequired = true;
				}
			}
			else
			{
				//buffer not yet created
				bNewBufferRequired = true;
			}

			if (bNewBufferRequired)
			{
				if (isDynamic)
				{
					iBuffer = new IndexBuffer(m_dxDevice, iBufferSizeInBytes,
						Usage.Dynamic | Usage.WriteOnly, Pool.Default, use16Bit);
				}
				else
				{
					iBuffer = new IndexBuffer(m_dxDevice, iBufferSizeInBytes,
						Usage.WriteOnly, Pool.Managed, use16Bit);
				}
			}

			// Tag holds the number of indices written, not the buffer capacity.
			iBuffer.Tag = 0;	//record the number of discrete indices we actually record to the buffer

			//write indices to buffer
			if (drawData_.Indices32 != null)
			{
				DataStream iDataStream = iBuffer.Lock(0, iBuffer.Description.SizeInBytes, LockFlags.None);
				try
				{
					iDataStream.WriteRange(drawData_.Indices32);
					iBuffer.Unlock();
				}
				finally
				{
					if (iDataStream != null)
						((IDisposable)iDataStream).Dispose();
				}

				iBuffer.Tag = drawData_.Indices32.Length;
			}
			else if (drawData_.Indices16 != null)
			{
				DataStream iDataStream = iBuffer.Lock(0, iBuffer.Description.SizeInBytes, LockFlags.None);
				try
				{
					iDataStream.WriteRange(drawData_.Indices16);
					iBuffer.Unlock();
				}
				finally
				{
					if (iDataStream != null)
						((IDisposable)iDataStream).Dispose();
				}

				iBuffer.Tag = drawData_.Indices16.Length;
			}

			return iBuffer;
		}

		/// <summary>
		/// Capture the screen to file
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		internal bool CaptureToFile(string fileName)
		{
			return CaptureToFile(fileName, null);
		}

		/// <summary>
		/// Capture the screen applied with filter to file
		/// </summary>
		/// <param name="fileName">Possible image file extensions are: png, bmp and jpg</param>
		/// <param name="antialiasOptions"></param>
		/// <returns></returns>
		internal bool CaptureToFile(string fileName, BitmapAntialiasOptions antialiasOptions)
		{
			bool bResult = false;

			Surface surface = m_dxDevice.GetBackBuffer(0, 0);

			// The comparison is case-insensitive, but only ".jpg" is accepted, not ".jpeg"; an
			// unknown extension saves nothing and returns false.
			string ext = Path.GetExtension(fileName).ToLower();

			bool bExtOk = false;
			ImageFileFormat dxType = ImageFileFormat.Png;
			System.Drawing.Imaging.ImageFormat gdiType = System.Drawing.Imaging.ImageFormat.Png;
			if (ext == ".png")
			{
				dxType = ImageFileFormat.Png;
				gdiType = System.Drawing.Imaging.ImageFormat.Png;
				bExtOk = true;
			}
			else if (ext == ".bmp")
			{
				dxType = ImageFileFormat.Bmp;
				gdiType = System.Drawing.Imaging.ImageFormat.Bmp;
				bExtOk = true;
			}
			else if (ext == ".jpg")
			{
				dxType = ImageFileFormat.Jpg;
				gdiType = System.Drawing.Imaging.ImageFormat.Jpeg;
				bExtOk = true;
			}

			if (bExtOk)
			{
				// The back buffer is round-tripped through an in-memory BMP so GDI+ can smooth it
				// before saving in the requested format.
				if (antialiasOptions != null)
				{
					//antialias before save using GDI+ bitmap
					DataStream ds = Surface.ToStream(surface, ImageFileFormat.Bmp);
					Bitmap bmpGdi = (Bitmap)System.Drawing.Image.FromStream(ds);
					Bitmap bmpGdiAA = ChartTools.AntiAliasBitmap(bmpGdi, antialiasOptions);
					if (bmpGdiAA != null)
					{
						bmpGdiAA.Save(fileName, gdiType);
						// Success is judged by the file's existence, so a file left from an
						// earlier save also counts as success.
						if (File.Exists(fileName))
						{
							bResult = true;
						}
						bmpGdiAA.Dispose();
					}
					bmpGdi.Dispose();
				}
				else
				{
					//save directly
					Surface.ToFile(surface, fileName, dxType);
					if (File.Exists(fileName))
					{
						bResult = true;
					}
				}
			}

			// The back buffer is released on every path that returns normally.
			surface.Dispose();

			return bResult;
		}

		/// <summary>
		/// Returns null only if the antialiasing helper does; without options the raw back buffer
		/// is converted unchanged. The caller owns and disposes the bitmap.
		/// </summary>
		internal Bitmap CaptureToBitmap(BitmapAntialiasOptions antialiasOptions)
		{
			Surface surface = m_dxDevice.GetBackBuffer(0, 0);

			Bitmap bmp = null;

			if (antialiasOptions == null)
			{
				bmp = (Bitmap)System.Drawing.Image.FromStream(Surface.ToStream(surface, ImageFileFormat.Bmp));
			}
			else
			{
				//capture antialiased
				DataStream ds = Surface.ToStream(surface, ImageFileFormat.Bmp);
				bmp = ChartTools.AntiAliasBitmap((Bitmap)System.Drawing.Image.FromStream(ds), antialiasOptions);
			}

			surface.Dispose();

			return bmp;
		}




		//Static part of class

		internal enum EffectFlags
		{
			BasicEffect = 1,
			BasicEffectPhong = 2,
			ClipEffect = 4
		}

		/// <summary>
		/// Theoretically a line has to be drawn as quad according to the coordinates of its two endpoints.
		/// Basically a polyline with constant width, with two triangles per line segment.
		/// Optionally add some quads at segment joins to facilitate better appearance
		/// </summary>
		/// <param name="lineStyle"></param>
		/// <returns></returns>
		internal static LineStyleDrawDataInfo CalcPolyLineStyleDrawDataInfo(LineStyle lineStyle)
		{
			LineStyleDrawDataInfo info = new LineStyleDrawDataInfo();
			// Only a 1-pixel solid line can use the native line primitive; wider solid lines are
			// built from triangles.
			if (lineStyle.Width == 1f &&
				lineStyle.m_enumPattern == LinePattern.Solid)
			{
				info.PrimitiveCountForLine = 1;	//line starts going from first vertex until second vertex
				info.PrimitiveCountForJoint = 0;
			}
			else if (lineStyle.m_enumPattern == LinePattern.Solid)
			{
				//solid lines only
				info.PrimitiveCountForLine = 6;	//1st Tri (0,1,3), 2nd Tri (0,3,2)
				if (lineStyle.m_enumJointMitering == LineJointMitering.MiteredSmooth)
				{
					//calc how many primitive consumed for a join
					int zStripCount = 4 + 2 * (int)Math.Sqrt(lineStyle.m_fWidth + lineStyle.m_fWidth);
					info.PrimitiveCountForJoint = zStripCount * 3;					
				}
				else if (lineStyle.m_enumJointMitering == LineJointMitering.Mitered)
				{
					//1st Tri (pointA, pointB, cornerPt), 2nd Tri (pointB, pointC, cornerPt)
					info.PrimitiveCountForJoint = 3;
				}
			}
			else
			{
				//all other patterns
				info.PrimitiveCountForLine = 1;	//line starts going from first vertex until second vertex
				info.PrimitiveCountForJoint = 0;
			}

			return info;
		}

		internal static Color4 ColorToVector(Color color)
		{
			return new Color4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
		}

		internal void SetLighting(List<Light3D> lights, Vector3 cameraLocation)
		{
			if (lights == null)
			{
				return;
			}

			m_listLights.Clear();

			int iLightIndex = 0;
			Light light;
			foreach (Light3D light3d in lights)
			{
				light = new Light();

				light.Ambient = new Color4(light3d.m_ambientColor);
				light.Diffuse = new Color4(light3d.m_diffuseColor);
				light.Specular = new Color4(light3d.m_specularColor);

				// Directional lights map to directional and all other types to point lights.
				if (light3d.m_type == LightType3D.Directional)
				{
					light.Type = SlimDX.Direct3D9.LightType.Directional;
				}
				else
				{
					light.Type = SlimDX.Direct3D9.LightType.Point;
				}

				if (light3d.m_bLocationFromCamera)
				{
					light.Position = cameraLocation;
				}
				else
				{
					light.Position = new Vector3((float)light3d.m_location.X, (float)light3d.m_location.Y, (float)light3d.m_location.Z);
				}
				// Direction points from the light position to its target, so with the camera as
				// source it follows the camera.
				light.Direction = new Vector3((float)light3d.m_target.X - light.Position.X, (float)light3d.m_target.Y - light.Position.Y, (float)light3d.m_target.Z - light.Position.Z);

				light.Falloff = (float)light3d.m_dSpotlightDistribution;
				light.Phi = (float)(light3d.m_dSpotlightConeAngle * Math.PI / 180);	//angle of cone in radians
				light.Theta = light.Phi/2f;	//we don't have proper sources for defining the inner cone, assume half of the outer cone

				// Beyond 5000 units the light contributes nothing.
				light.Range = 5000f;	//max distance of spotlight working area

				light.Attenuation0 = (float)light3d.m_dAttn0;
				light.Attenuation1 = (float)light3d.m_dAttn1;
				light.Attenuation2 = (float)light3d.m_dAttn2;
				//if lighting attenuation definitions not defined, setup something
				if (light3d.m_dAttn0 == 0.0 && light3d.m_dAttn1 == 0.0 && light3d.m_dAttn2 == 0.0)
				{
					light.Attenuation0 = 1.0f;
				}

				// Lights are numbered in list order from 0, replacing earlier lights at the same
				// indices.
				m_dxDevice.SetLight(iLightIndex, light);
				m_dxDevice.EnableLight(iLightIndex, light3d.m_bEnabled);

				m_listLights.Add(light);

				iLightIndex++;
			}
		}

		internal void DisableLights()
		{
			// Only the first 10 light slots are switched off, so SetLighting should not be given
			// more than 10 lights.
			for (int i = 0; i < 10; i++)
			{
				m_dxDevice.EnableLight(i, false);
			}
		}
	}
}
