/*
 * Static helpers for drawing 2D charts through SharpDX Direct3D9. They place rotated text boxes,
 * convert between vertex array layouts, scale or write the alpha bytes of locked 32-bit textures
 * and surfaces, hit-test points against Poly3D line and triangle primitives and legend rectangles,
 * and cut leading vertices of a Poly3D at an X border. No state is shared between calls: each
 * method works only on its arguments, but several replace arrays on the Poly3D they are given or
 * rewrite locked GPU memory in place. Every triangle hit test ends in
 * IsPointInPolygonXY_Triangle's sign test. PointIsInsideRectangleXY builds two CLegendCheckRect
 * triangles and hands them to the rectangle overload of IsPointInPolygonXY. Each texture writer
 * locks level 0, writes through the stream, disposes it, then unlocks, so a lock is always paired
 * with its unlock.
 */
using SharpDX;
using SharpDX.Direct3D9;
using System;
using System.ComponentModel;
using System.Drawing;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Static tools for 2D handling.
	/// </summary>
	[Description("Static tools for 2D handling.")]
	internal class Tools_2D
	{
		/// <summary>
		/// Quarter turn as a float: Math.PI / 2, about 1.5708.
		/// </summary>
		internal const float PI2 = (float)(Math.PI / 2);
        /// <summary>
        /// Also Math.PI / 2 (about 1.5708), held as a double, so it equals PI2 and not a half turn.
        /// </summary>
        internal const double PI = Math.PI / 2;        

        /// <summary>
        /// Gets absolute location for text in given rectangle.
        /// </summary>
        internal static void CalcTextBoxLocation(
			SizeFloat rectSize,
			PointFloat rectLocation,
			PointFloat textRelativeLocation,
			AlignmentHorizontal alignmentH,
			AlignmentVertical alignmentV,
			double rotation,
			int margin,
			out PointFloat textAbsoluteLocation,
            out PointFloat rotationCenter)
        {
            // Works in a frame whose origin is rectLocation, which sits at fraction
            // textRelativeLocation inside the box. The text origin is found in that frame,
            // rotated, moved back to screen space and rounded. rotationCenter receives the anchor
            // as a fraction (0, 0.5 or 1) on each axis, matching the chosen alignment.
            float rectWidth = rectSize.Width;
            float rectHeight = rectSize.Height;

            // Degrees become radians with the sign flipped, so 90 gives -π/2 and the Z rotation
            // below turns the other way from the given angle.
            float rot = -(float)(Math.PI / 180.0 * rotation);
            // The pivot of the rotation and the translation back to absolute coordinates.
            Vector2 center = new Vector2(rectLocation.X, rectLocation.Y);

            Vector2 point = new Vector2();
            // The box's left edge lies textRelativeLocation.X * width left of the pivot, and Left
            // alignment starts margin pixels inside it. Any value other than Left or Center takes
            // the Right branch.
            if (alignmentH == AlignmentHorizontal.Left)
            {
                rotationCenter.X = 0;
                point.X = -textRelativeLocation.X * rectWidth + margin;
            }
            else if (alignmentH == AlignmentHorizontal.Center)
            {
                rotationCenter.X = 0.5f;
                // Centre: width 100 and relative X 0.25 give -25 + 50 = 25, the box midpoint 25
                // units right of the pivot. The margin is ignored here.
                point.X = -textRelativeLocation.X * rectWidth + rectWidth / 2f;
            }
            else
            {
                rotationCenter.X = 1;
                // Right: width 100, relative X 0.5 and margin 4 give (1 - 0.5) * 100 - 4 = 46,
                // four units inside the right edge.
                point.X = (1 - textRelativeLocation.X) * rectWidth - margin;
            }

            // Same scheme vertically. Top is measured from the upper edge plus margin, Center
            // ignores margin, and anything else is treated as Bottom.
            if (alignmentV == AlignmentVertical.Top)
            {
                rotationCenter.Y = 0;
                point.Y = -textRelativeLocation.Y * rectHeight + margin;
            }
            else if (alignmentV == AlignmentVertical.Center)
            {
                rotationCenter.Y = 0.5f;
                point.Y = -textRelativeLocation.Y * rectHeight + rectHeight / 2f;
            }
            else
            {
                rotationCenter.Y = 1;
                point.Y = (1 - textRelativeLocation.Y) * rectHeight - margin;
            }

            // SharpDX multiplies row vectors, so the offset is rotated about the origin first and
            // then moved to the pivot. Swapping the factors would rotate the already translated
            // point about the screen origin.
            Matrix mat = Matrix.RotationZ(rot) * SharpDX.Matrix.Translation(center.X, center.Y, 0);
            point = Vector2.TransformCoordinate(point, mat);

            // Adding 0.5 and truncating rounds non-negative values to nearest. Negative values
            // truncate toward zero after the shift, so -2.7 becomes -2.
            textAbsoluteLocation = new PointFloat((int)(point.X + 0.5f), (int)(point.Y + 0.5f));
        }

        /// <summary>
        /// Projection parameter of p on direction d: (p·d)/(d·d). For p = (2,2) and d = (4,0) this
        /// gives 8/16 = 0.5, the midpoint of d. A zero d makes both dots 0, giving NaN.
        /// </summary>
        internal static float CalcT(Vector2 p, Vector2 d)
        {
            return Vector2.Dot(p, d) / Vector2.Dot(d, d);
        }

        /// <summary>
        /// Field-by-field copy of X and Y. A null input gives null and an empty input gives an
        /// empty array.
        /// </summary>
        internal static PointFloat[] Vector2ArrayToDPointFArray(Vector2[] src)
        {
            if (src == null)
                return null;

            int cnt = src.Length;
            PointFloat[] _return = new PointFloat[cnt];

            for (int i = 0; i < cnt; i++)
            {
                _return[i].X = src[i].X;
                _return[i].Y = src[i].Y;
            }            

            return _return;
        }

        /// <summary>
        /// A null input gives an empty array, not null. Colour and position are copied, Intensity
        /// is forced to 1, and Z is never set, so it keeps its default.
        /// </summary>
        internal static Vertex_XYZ_D3D[] Vertex_XYZ_ColorArray_ToArrayOfVertex_XYZ_D3D(Vertex_XYZ_Color[] vertArray)
		{
			if (vertArray == null)
			{
				return new Vertex_XYZ_D3D[] { };
			}
			int cnt = vertArray.Length;
			Vertex_XYZ_D3D[] verts = new Vertex_XYZ_D3D[cnt];

			for (int i = 0; i < cnt; i++)
			{
				verts[i].X = vertArray[i].X;
				verts[i].Y = vertArray[i].Y;
				verts[i].Color = vertArray[i].Color;
				verts[i].Intensity = 1;
			}
			return verts;
		}

        /// <summary>
        /// Scales the alpha byte of every 4-byte pixel in mip level 0 by alfa/255. Bytes 3, 7, 11
        /// and so on of the locked data are taken as alpha. The arithmetic is integer: 200 * 128 /
        /// 255 = 25600 / 255 = 100, and 255 leaves alpha unchanged. A null or disposed texture is
        /// left alone.
        /// </summary>
        internal static void SetAlfaChannelToTextureInt32(Texture t, byte alfa)
        {
            if (t != null && t.IsDisposed == false)
            {
                DataStream ds = null;
                // The whole locked level, including any row padding, is read into a managed
                // buffer, edited there and written back.
                t.LockRectangle(0, LockFlags.None, out ds);
                if (ds != null)
                {
                    int cnt = (int)ds.Length;
                    byte[] data = new byte[ds.Length];
                    ds.ReadRange(data, 0, cnt);

                    for(int i = 3; i < cnt; i+=4)
                    {
                        data[i] = (byte)(data[i] * alfa / 255);
                    }



                    // ReadRange moved the stream to its end, so it must be rewound before the
                    // edited bytes overwrite the original ones.
                    ds.Position = 0;
                    ds.WriteRange(data);
                    // The stream is disposed before UnlockRectangle. The unlock runs even when no
                    // stream came back, keeping lock and unlock paired.
                    ds.Dispose();
                }
                t.UnlockRectangle(0);
            }

        }

        /// <summary>
        /// Only X and Y are copied. The colour and index fields of the result stay at their default
        /// values, and a null input gives null.
        /// </summary>
        internal static Vertex_XYZ_ColorIndex[] Vertex_XYZ_ColorArray_ToVertex_XYZ_ColorIndex_Array(Vertex_XYZ_Color[] srcArray)
        {
            if (srcArray == null)
            {
                return null;
            }
            int cnt = srcArray.Length;
            Vertex_XYZ_ColorIndex[] verts = new Vertex_XYZ_ColorIndex[cnt];

            for (int i = 0; i < cnt; i++)
            {
                verts[i].X = srcArray[i].X;
                verts[i].Y = srcArray[i].Y;
            }
            return verts;
        }

        /// <summary>
        /// Despite the method name, the input is Vertex_XYZ_D3D. X, Y, Z and Intensity are copied
        /// and no colour field is set. A null input gives null.
        /// </summary>
        internal static Vertex_XYZ_ColorIntensity[] Vertex_XYZ_ColorArray_ToArrayOfVertex_XYZ_ColorIntensity(Vertex_XYZ_D3D[] srcArray)
        {
            if (srcArray == null)
            {
                return null;
            }
            int cnt = srcArray.Length;
            Vertex_XYZ_ColorIntensity[] verts = new Vertex_XYZ_ColorIntensity[cnt];

            for (int i = 0; i < cnt; i++)
            {
                verts[i].X = srcArray[i].X;
                verts[i].Y = srcArray[i].Y;
                verts[i].Z = srcArray[i].Z;
                verts[i].Intensity = srcArray[i].Intensity;
            }
            return verts;
        }

        /// <summary>
        /// Multiplies each alpha byte of mip level 0 by a real factor and clamps the result to
        /// 0..255. For example 200 * 0.25 = 50, while 200 * 1.5 = 300 is clamped to 255. The
        /// float-to-byte cast truncates, so 101 * 0.3 = 30.3 stores 30.
        /// </summary>
        internal static void SetAlfaChannelToTextureDouble(Texture t, double alfa)
        {
            if (t != null && t.IsDisposed == false)
            {
                DataStream ds = null;
                t.LockRectangle(0, LockFlags.None, out ds);
                if (ds != null)
                {
                    int cnt = (int)ds.Length;
                    byte[] data = new byte[ds.Length];
                    ds.ReadRange(data, 0, cnt);

                    float fAlfa;
                    float fdata;
                    // Converted once outside the loop so each pixel costs only a float multiply.
                    float fval = (float)alfa;
                    for (int i = 3; i < cnt; i += 4)
                    {
						fdata = data[i];
						
                        fAlfa = fdata * fval;
                        // The clamp is needed before the byte cast, because factors above 1 or
                        // below 0 would otherwise take the out-of-range path of the conversion.
                        if (fAlfa > 255)
                            fAlfa = 255;
                        else if (fAlfa < 0)
                            fAlfa = 0;
						
                        data[i] = (byte)fAlfa;
                    }
                    ds.Position = 0;
                    ds.WriteRange(data);
                    ds.Dispose();
                }
                t.UnlockRectangle(0);
            }
        }

		/// <summary>
		/// Same alpha scaling as SetAlfaChannelToTextureDouble, but on a Surface, which is locked
		/// as a whole with no mip level argument.
		/// </summary>
		internal static void SetAlfaChannelToSurfaceDouble(Surface t, double alfa)
		{
			if (t != null && t.IsDisposed == false)
			{
				DataStream ds = null;
				t.LockRectangle(LockFlags.None, out ds);
				if (ds != null)
				{
					int cnt = (int)ds.Length;
					byte[] data = new byte[ds.Length];
					ds.ReadRange(data, 0, cnt);

					float fAlfa;
					float fdata;
					float fval = (float)alfa;
					for (int i = 3; i < cnt; i += 4)
					{
						fdata = data[i];

						fAlfa = fdata * fval;
						if (fAlfa > 255)
							fAlfa = 255;
						else if (fAlfa < 0)
							fAlfa = 0;

						data[i] = (byte)fAlfa;
					}
					// Rewind before writing back, as in the texture variants.
					ds.Position = 0;
					ds.WriteRange(data);
					ds.Dispose();
				}
				t.UnlockRectangle();
			}
		}
        /// <summary>
        /// Copies tightly packed 32-bit pixel rows into mip level 0. When the driver's row pitch is
        /// wider than width * 4, each row is followed by zero padding. It returns without locking
        /// when the texture is null or disposed, the data is null, or either size is 0.
        /// </summary>
        internal static void SetTextureFrom32BitARGBArray(SharpDX.Direct3D9.Texture t, byte[] data, int width, int height)
        {
            if (t == null || t.IsDisposed || data == null || width == 0 || height == 0)
                return;

            SharpDX.DataStream ds = null;
            // The flags argument 0 is the same as LockFlags.None. The returned DataRectangle
            // supplies the pitch needed below.
            SharpDX.DataRectangle rect = t.LockRectangle(0, 0, out ds);
            if (ds != null)
            {
                int loc = 0;
                int lengthPart = 4 * width;
                // Example: width 10 gives 40 bytes per row. With a pitch of 48, each of the height
                // rows writes 40 data bytes and then 8 zero bytes, and the source offset advances
                // 40 per row.
                if (lengthPart != rect.Pitch)
                {
                    int dx = rect.Pitch - lengthPart;
                    byte[] dummy = new byte[dx];
                    for (int i = 0; i < height; i++)
                    {
                        ds.Write(data, loc, lengthPart);
                        ds.Write(dummy, 0, dx);
                        loc += lengthPart;
                    }
                }
                else
                {
                    // When pitch equals the packed row length, the whole source array goes in with
                    // one write. Its length is used as it stands and is not checked against width
                    // * height * 4.
                    ds.Write(data, 0, data.Length);
                }

                ds.Dispose();
            }
            t.UnlockRectangle(0);
        }

        /// <summary>
        /// Same row-by-row copy from unmanaged memory at data. Here length is the byte count, used
        /// only when pitch matches the packed row width. A null pointer is not checked, only the
        /// texture and the sizes.
        /// </summary>
        internal static void SetTextureFrom32BitARGBArray(SharpDX.Direct3D9.Texture t, IntPtr data, int width, int height, int length)
        {
            if (t == null || t.IsDisposed || width == 0 || height == 0)
                return;

            SharpDX.DataStream ds = null;
            SharpDX.DataRectangle rect = t.LockRectangle(0, SharpDX.Direct3D9.LockFlags.None, out ds);
            if (ds != null)
            {
                int loc = 0;
                int lengthPart = 4 * width;
                if (lengthPart != rect.Pitch)
                {
                    int dx = rect.Pitch - lengthPart;
                    byte[] dummy = new byte[dx];
                    for (int i = 0; i < height; i++)
                    {
                        // This Write overload copies lengthPart bytes from the unmanaged block
                        // starting at offset loc.
                        ds.Write(data, loc, lengthPart);
                        ds.Write(dummy, 0, dx);
                        loc += lengthPart;
                    }
                }
                else
                {
                    ds.Write(data, 0, length);
                }

                ds.Dispose();
            }
            t.UnlockRectangle(0);
        }

        /// <summary>
        /// Hit-tests (x, y) against a Poly3D. Line primitives count as thickened segments with a
        /// 1-unit tolerance, and triangles count as hit if any corner of a 2x2 box around the point
        /// lies inside. It returns at the first hit. A NaN x gives false, y is not checked for NaN,
        /// and primitive types not listed give false.
        /// </summary>
        internal static bool IsPointInPolygonXY(Poly3D poly, float x, float y)
		{
			//Return true if the point is in the polygon that the vertices define.

			if (float.IsNaN(x))
				return false;

			if (poly != null)
			{
				switch (poly.PrimitiveType)
				{
					case P3DPrimitiveType.LineList:
						{
							// When both arrays exist, VertsDouble takes precedence over Verts. At
							// least two vertices are needed to form a segment.
							if (poly.VertsDouble != null && poly.VertsDouble.Length > 1)
							{
								Vertex_XYZ_D3D[] verts = poly.VertsDouble;
								// Vertices are taken in pairs, so an odd trailing vertex is
								// ignored.
								int cnt = verts.Length / 2;
								Vector2 A, B, P;
								// Half the line style width, so the hit band extends that far on
								// each side of the centre line.
								float halfLine = poly.LineStyle.m_fWidth / 2;
								for (int i = 0; i < (cnt * 2); i += 2)
								{
									A.X = (float)verts[i].X;
									A.Y = (float)verts[i].Y;
									B.X = (float)verts[i + 1].X;
									B.Y = (float)verts[i + 1].Y;
									P.X = x;
									P.Y = y;
									// The point is made relative to A and then rotated by the
									// negative of the angle ChartTools gives for A→B. This puts it
									// in a frame where the segment runs along the X axis from 0 to
									// its length.
									float rotation = ChartTools.CalcAngleOfLineVectorFloat(A.X, A.Y, B.X, B.Y);
									B.X = B.X - A.X;
									B.Y = B.Y - A.Y;

									P.X = P.X - A.X;
									P.Y = P.Y - A.Y;

									P = Vector2.TransformCoordinate(P, Matrix.RotationZ(-rotation));

									// This checks a box around the segment, widened by 1 unit at
									// each end and side. Example: A (0,0), B (10,0), width 4 gives
									// halfLine 2. The point (5,2.5) hits because 2.5 ≤ 3, but
									// (12,0) misses because 12 > 11.
									if (P.X >= -1 && P.X <= (B.Length() + 1) && P.Y >= -halfLine - 1 && P.Y <= halfLine + 1)
									{
										return true;
									}
								}
							}
							else if (poly.Verts != null && poly.Verts.Length > 1)
							{
								Vertex_XYZ_Color[] verts = poly.Verts;
								int cnt = verts.Length / 2;
								Vector2 A, B, P;
								float halfLine = poly.LineStyle.m_fWidth / 2;
								for (int i = 0; i < (cnt * 2); i += 2)
								{
									A.X = verts[i].X;
									A.Y = verts[i].Y;
									B.X = verts[i + 1].X;
									B.Y = verts[i + 1].Y;
									P.X = x;
									P.Y = y;
									float rotation = ChartTools.CalcAngleOfLineVectorFloat(A.X, A.Y, B.X, B.Y);
									B.X = B.X - A.X;
									B.Y = B.Y - A.Y;

									P.X = P.X - A.X;
									P.Y = P.Y - A.Y;

									P = Vector2.TransformCoordinate(P, Matrix.RotationZ(-rotation));

									if (P.X >= -1 && P.X <= (B.Length() + 1) && P.Y >= -halfLine - 1 && P.Y <= halfLine + 1)
									{
										return true;
									}
								}
							}
						}
						break;
					// Strip: every consecutive pair (i-1, i) forms a segment, so n vertices give
					// n-1 segments.
					case P3DPrimitiveType.LineStrip:
						{
							if (poly.VertsDouble != null && poly.VertsDouble.Length > 1)
							{
								Vertex_XYZ_D3D[] verts = poly.VertsDouble;
								int cnt = verts.Length;
								Vector2 A, B, P;
								float halfLine = poly.LineStyle.m_fWidth / 2;
								for (int i = 1; i < cnt; i += 1)
								{
									A.X = (float)verts[i - 1].X;
									A.Y = (float)verts[i - 1].Y;
									B.X = (float)verts[i].X;
									B.Y = (float)verts[i].Y;
									P.X = x;
									P.Y = y;
									float rotation = ChartTools.CalcAngleOfLineVectorFloat(A.X, A.Y, B.X, B.Y);
									B.X = B.X - A.X;
									B.Y = B.Y - A.Y;

									P.X = P.X - A.X;
									P.Y = P.Y - A.Y;

									P = Vector2.TransformCoordinate(P, Matrix.RotationZ(-rotation));

									if (P.X >= -1 && P.X <= (B.Length() + 1) && P.Y >= -halfLine - 1 && P.Y <= halfLine + 1)
									{
										return true;
									}
								}
							}
							else if (poly.Verts != null && poly.Verts.Length > 1)
							{
								Vertex_XYZ_Color[] verts = poly.Verts;
								int cnt = verts.Length;
								Vector2 A, B, P;
								float halfLine = poly.LineStyle.m_fWidth / 2;
								for (int i = 1; i < cnt; i += 1)
								{
									A.X = verts[i - 1].X;
									A.Y = verts[i - 1].Y;
									B.X = verts[i].X;
									B.Y = verts[i].Y;
									P.X = x;
									P.Y = y;
									float rotation = ChartTools.CalcAngleOfLineVectorFloat(A.X, A.Y, B.X, B.Y);
									B.X = B.X - A.X;
									B.Y = B.Y - A.Y;

									P.X = P.X - A.X;
									P.Y = P.Y - A.Y;

									P = Vector2.TransformCoordinate(P, Matrix.RotationZ(-rotation));

									if (P.X >= -1 && P.X <= (B.Length() + 1) && P.Y >= -halfLine - 1 && P.Y <= halfLine + 1)
									{
										return true;
									}
								}
							}
						}
						break;
					// XLineList keeps its points in Verts2D, already as Vector2, and pairs them as
					// a list.
					case P3DPrimitiveType.XLineList:
						{
							if (poly.Verts2D != null && poly.Verts2D.Length > 1)
							{
								Vector2[] verts = poly.Verts2D;
								int cnt = verts.Length / 2;
								Vector2 A, B, P;
								float halfLine = poly.LineStyle.m_fWidth / 2;
								for (int i = 0; i < (cnt * 2); i += 2)
								{
									A = verts[i];
									B = verts[i + 1];
									P.X = x;
									P.Y = y;
									float rotation = ChartTools.CalcAngleOfLineVectorFloat(A.X, A.Y, B.X, B.Y);
									B.X = B.X - A.X;
									B.Y = B.Y - A.Y;

									P.X = P.X - A.X;
									P.Y = P.Y - A.Y;

									P = Vector2.TransformCoordinate(P, Matrix.RotationZ(-rotation));

									if (P.X >= -1 && P.X <= (B.Length() + 1) && P.Y >= -halfLine - 1 && P.Y <= halfLine + 1)
									{
										return true;
									}
								}
							}
						}
						break;
					// XLineStrip walks Verts2D as consecutive segments.
					case P3DPrimitiveType.XLineStrip:
						{
							if (poly.Verts2D != null && poly.Verts2D.Length > 1)
							{
								Vector2[] verts = poly.Verts2D;
								int cnt = verts.Length;
								Vector2 A, B, P;
								float halfLine = poly.LineStyle.m_fWidth / 2;
								for (int i = 1; i < cnt; i += 1)
								{
									A = verts[i - 1];
									B = verts[i];
									P.X = x;
									P.Y = y;
									float rotation = ChartTools.CalcAngleOfLineVectorFloat(A.X, A.Y, B.X, B.Y);
									B.X = B.X - A.X;
									B.Y = B.Y - A.Y;

									P.X = P.X - A.X;
									P.Y = P.Y - A.Y;

									P = Vector2.TransformCoordinate(P, Matrix.RotationZ(-rotation));

									if (P.X >= -1 && P.X <= (B.Length() + 1) && P.Y >= -halfLine - 1 && P.Y <= halfLine + 1)
									{
										return true;
									}
								}
							}
						}
						break;
					// Triangle hit is tested at the four corners (x±1, y±1) rather than at the
					// point itself. Any corner strictly inside a triangle counts, which gives
					// roughly a 1-unit tolerance around the edges.
					case P3DPrimitiveType.TriangleList:
						{
							if (poly.VertsDouble != null && poly.VertsDouble.Length >= 3)
							{
								Vertex_XYZ_D3D[] verts = poly.VertsDouble;
								int cnt = verts.Length;
								Vector3 A, B, C, P, P2, P3, P4;
								A.Z = 0;
								B.Z = 0;
								C.Z = 0;
								// P2, P3, P4 and P are the bottom-left, bottom-right, top-right
								// and top-left corners, for a Y axis growing upward. They are
								// built once, outside the triangle loop.
								P2 = new Vector3(x - 1, y - 1, 0);
								P3 = new Vector3(x + 1, y - 1, 0);
								P4 = new Vector3(x + 1, y + 1, 0);
								P = new Vector3(x - 1, y + 1, 0);

								// Vertices are taken three at a time as independent triangles.
								for (int i = 0; i < cnt; i += 3)
								{
									A.X = (float)verts[i].X;
									A.Y = (float)verts[i].Y;
									B.X = (float)verts[i + 1].X;
									B.Y = (float)verts[i + 1].Y;
									C.X = (float)verts[i + 2].X;
									C.Y = (float)verts[i + 2].Y;
									bool isInsideTriangle = Tools_2D.IsPointInPolygonXY_Triangle(A, B, C, P)
										|| Tools_2D.IsPointInPolygonXY_Triangle(A, B, C, P2)
										|| Tools_2D.IsPointInPolygonXY_Triangle(A, B, C, P3)
										|| Tools_2D.IsPointInPolygonXY_Triangle(A, B, C, P4);
									if (isInsideTriangle)
									{
										return true;
									}
								}
							}
							else if (poly.Verts != null && poly.Verts.Length >= 3)
							{
								Vertex_XYZ_Color[] verts = poly.Verts;
								Vector3 A, B, C, P, P2, P3, P4;
								A.Z = 0;
								B.Z = 0;
								C.Z = 0;
								P2 = new Vector3(x - 1, y - 1, 0);
								P3 = new Vector3(x + 1, y - 1, 0);
								P4 = new Vector3(x + 1, y + 1, 0);
								P = new Vector3(x - 1, y + 1, 0);
								int cnt = verts.Length;
								for (int i = 0; i < cnt; i += 3)
								{
									A.X = verts[i].X;
									A.Y = verts[i].Y;
									B.X = verts[i + 1].X;
									B.Y = verts[i + 1].Y;
									C.X = verts[i + 2].X;
									C.Y = verts[i + 2].Y;
									bool isInsideTriangle = Tools_2D.IsPointInPolygonXY_Triangle(A, B, C, P)
										|| Tools_2D.IsPointInPolygonXY_Triangle(A, B, C, P2)
										|| Tools_2D.IsPointInPolygonXY_Triangle(A, B, C, P3)
										|| Tools_2D.IsPointInPolygonXY_Triangle(A, B, C, P4);

									if (isInsideTriangle)
									{
										return true;
									}
								}
							}
						}
						break;
					// Triangle strip: every window (i, i+1, i+2) is a triangle, so n vertices give
					// n-2 triangles. Alternating winding is harmless because the sign test accepts
					// both orientations.
					case P3DPrimitiveType.TriangleStrip:
						{
							if (poly.VertsStrip != null && poly.VertsStrip.Length >= 3)
							{
								Vertex_XYZ_I[] verts = poly.VertsStrip;
								Vector3 A, B, C, P, P2, P3, P4;
								A.Z = 0;
								B.Z = 0;
								C.Z = 0;
								P2 = new Vector3(x - 1, y - 1, 0);
								P3 = new Vector3(x + 1, y - 1, 0);
								P4 = new Vector3(x + 1, y + 1, 0);
								P = new Vector3(x - 1, y + 1, 0);
								int cnt = verts.Length;
								for (int i = 0; i + 2 < cnt; i++)
								{
									A.X = verts[i].X;
									A.Y = verts[i].Y;
									B.X = verts[i + 1].X;
									B.Y = verts[i + 1].Y;
									C.X = verts[i + 2].X;
									C.Y = verts[i + 2].Y;
									bool isInsideTriangle = Tools_2D.IsPointInPolygonXY_Triangle(A, B, C, P)
										|| Tools_2D.IsPointInPolygonXY_Triangle(A, B, C, P2)
										|| Tools_2D.IsPointInPolygonXY_Triangle(A, B, C, P3)
										|| Tools_2D.IsPointInPolygonXY_Triangle(A, B, C, P4);

									if (isInsideTriangle)
									{
										return true;
									}
								}
							}
						}
						break;
					default:
						break;
				}
			}

			return false;
		}

		/// <summary>
		/// Finds the first triangle under (x, y) and reports its index through id. Triangles are
		/// enlarged by hitThicknessHalf before the exact test. Only TriangleList and TriangleStrip
		/// are handled, and any other type, a null poly or a NaN x gives false with id -1.
		/// </summary>
		internal static bool GetPointerOverPrimitiveXY(Poly3D poly, float x, float y, float hitThicknessHalf, out int id)
		{
			// -1 marks "no triangle hit" and is kept on every false return.
			id = -1;

			if (float.IsNaN(x))
				return false;

			if (poly == null)
				return false;

			Vector3 A, B, C, P;
			A.Z = 0;
			B.Z = 0;
			C.Z = 0;
			P.X = x;
			P.Y = y;
			P.Z = 0;

			// In both cases the index source is chosen in order: IndicesUInt32, then
			// IndicesUInt16, then the vertices in plain order. id is the position of the triple in
			// that sequence, i / 3.
			switch (poly.PrimitiveType)
			{
				case P3DPrimitiveType.TriangleList:

					// VertsDouble wins over Verts when both hold at least three vertices.
					if (poly.VertsDouble != null && poly.VertsDouble.Length >= 3)
					{

						if (poly.IndicesUInt32 != null)
						{
							uint[] indices = poly.IndicesUInt32;
							Vertex_XYZ_D3D[] verts = poly.VertsDouble;
							for (int i = 0, iMax = indices.Length; i < iMax; i += 3)
							{
								// Cheap rejection: if all three vertices lie on the same side of x
								// or of y, the triangle cannot contain the point. This uses the
								// unenlarged vertices, so the hitThicknessHalf margin only matters
								// for points already inside the triangle's bounding box.
								if (verts[indices[i]].X > x && verts[indices[i + 1]].X > x && verts[indices[i + 2]].X > x)
									continue;
								if (verts[indices[i]].X < x && verts[indices[i + 1]].X < x && verts[indices[i + 2]].X < x)
									continue;
								if (verts[indices[i]].Y > y && verts[indices[i + 1]].Y > y && verts[indices[i + 2]].Y > y)
									continue;
								if (verts[indices[i]].Y < y && verts[indices[i + 1]].Y < y && verts[indices[i + 2]].Y < y)
									continue;

								A.X = (float)verts[indices[i]].X;
								A.Y = (float)verts[indices[i]].Y;

								B.X = (float)verts[indices[i + 1]].X;
								B.Y = (float)verts[indices[i + 1]].Y;

								C.X = (float)verts[indices[i + 2]].X;
								C.Y = (float)verts[indices[i + 2]].Y;

								// Converted to float Vector3 with Z 0 so the shared 2D test can be
								// reused.
								if (IsPointInPolygonXY_TriangleFatter(A, B, C, P, hitThicknessHalf))
								{
									id = i / 3;
									return true;
								}
							}
						}
						else if (poly.IndicesUInt16 != null)
						{
							ushort[] indices = poly.IndicesUInt16;
							Vertex_XYZ_D3D[] verts = poly.VertsDouble;
							for (int i = 0, iMax = indices.Length; i < iMax; i += 3)
							{

								if (verts[indices[i]].X > x && verts[indices[i + 1]].X > x && verts[indices[i + 2]].X > x)
									continue;
								if (verts[indices[i]].X < x && verts[indices[i + 1]].X < x && verts[indices[i + 2]].X < x)
									continue;
								if (verts[indices[i]].Y > y && verts[indices[i + 1]].Y > y && verts[indices[i + 2]].Y > y)
									continue;
								if (verts[indices[i]].Y < y && verts[indices[i + 1]].Y < y && verts[indices[i + 2]].Y < y)
									continue;

								A.X = (float)verts[indices[i]].X;
								A.Y = (float)verts[indices[i]].Y;

								B.X = (float)verts[indices[i + 1]].X;
								B.Y = (float)verts[indices[i + 1]].Y;

								C.X = (float)verts[indices[i + 2]].X;
								C.Y = (float)verts[indices[i + 2]].Y;

								if (IsPointInPolygonXY_TriangleFatter(A, B, C, P, hitThicknessHalf))
								{
									id = i / 3;
									return true;
								}
							}
						}
						else
						{
							Vertex_XYZ_D3D[] verts = poly.VertsDouble;
							for (int i = 0, iMax = poly.VertsDouble.Length; i < iMax; i += 3)
							{
								if (verts[i].X > x && verts[i + 1].X > x && verts[i + 2].X > x)
									continue;
								if (verts[i].X < x && verts[i + 1].X < x && verts[i + 2].X < x)
									continue;
								if (verts[i].Y > y && verts[i + 1].Y > y && verts[i + 2].Y > y)
									continue;
								if (verts[i].Y < y && verts[i + 1].Y < y && verts[i + 2].Y < y)
									continue;

								A.X = (float)verts[i].X;
								A.Y = (float)verts[i].Y;

								B.X = (float)verts[i + 1].X;
								B.Y = (float)verts[i + 1].Y;

								C.X = (float)verts[i + 2].X;
								C.Y = (float)verts[i + 2].Y;

								if (IsPointInPolygonXY_TriangleFatter(A, B, C, P, hitThicknessHalf))
								{
									id = i / 3;
									return true;
								}
							}
						}
					}
					else if (poly.Verts != null && poly.Verts.Length >= 3)
					{
						// Float vertex branch, with the same three index sources and bounding-box
						// rejection.
						Vertex_XYZ_Color[] verts = poly.Verts;

						if (poly.IndicesUInt32 != null)
						{
							uint[] indices = poly.IndicesUInt32;
							for (int i = 0, iMax = indices.Length; i < iMax; i += 3)
							{
								if (verts[indices[i]].X > x && verts[indices[i + 1]].X > x && verts[indices[i + 2]].X > x)
									continue;
								if (verts[indices[i]].X < x && verts[indices[i + 1]].X < x && verts[indices[i + 2]].X < x)
									continue;
								if (verts[indices[i]].Y > y && verts[indices[i + 1]].Y > y && verts[indices[i + 2]].Y > y)
									continue;
								if (verts[indices[i]].Y < y && verts[indices[i + 1]].Y < y && verts[indices[i + 2]].Y < y)
									continue;

								A.X = verts[indices[i]].X;
								A.Y = verts[indices[i]].Y;

								B.X = verts[indices[i + 1]].X;
								B.Y = verts[indices[i + 1]].Y;

								C.X = verts[indices[i + 2]].X;
								C.Y = verts[indices[i + 2]].Y;

								if (IsPointInPolygonXY_TriangleFatter(A, B, C, P, hitThicknessHalf))
								{
									id = i / 3;

									return true;
								}
							}
						}
						else if (poly.IndicesUInt16 != null)
						{
							ushort[] indices = poly.IndicesUInt16;

							for (int i = 0, iMax = indices.Length; i < iMax; i += 3)
							{
								if (verts[indices[i]].X > x && verts[indices[i + 1]].X > x && verts[indices[i + 2]].X > x)
									continue;
								if (verts[indices[i]].X < x && verts[indices[i + 1]].X < x && verts[indices[i + 2]].X < x)
									continue;
								if (verts[indices[i]].Y > y && verts[indices[i + 1]].Y > y && verts[indices[i + 2]].Y > y)
									continue;
								if (verts[indices[i]].Y < y && verts[indices[i + 1]].Y < y && verts[indices[i + 2]].Y < y)
									continue;

								A.X = verts[indices[i]].X;
								A.Y = verts[indices[i]].Y;

								B.X = verts[indices[i + 1]].X;
								B.Y = verts[indices[i + 1]].Y;

								C.X = verts[indices[i + 2]].X;
								C.Y = verts[indices[i + 2]].Y;

								if (IsPointInPolygonXY_TriangleFatter(A, B, C, P, hitThicknessHalf))
								{
									id = i / 3;

									return true;
								}
							}
						}
						else
						{
							for (int i = 0, iMax = verts.Length; i < iMax; i += 3)
							{
								if (verts[i].X > x && verts[i + 1].X > x && verts[i + 2].X > x)
									continue;
								if (verts[i].X < x && verts[i + 1].X < x && verts[i + 2].X < x)
									continue;
								if (verts[i].Y > y && verts[i + 1].Y > y && verts[i + 2].Y > y)
									continue;
								if (verts[i].Y < y && verts[i + 1].Y < y && verts[i + 2].Y < y)
									continue;

								A.X = verts[i].X;
								A.Y = verts[i].Y;

								B.X = verts[i + 1].X;
								B.Y = verts[i + 1].Y;

								C.X = verts[i + 2].X;
								C.Y = verts[i + 2].Y;

								if (IsPointInPolygonXY_TriangleFatter(A, B, C, P, hitThicknessHalf))
								{
									id = i / 3;

									return true;
								}
							}
						}
					}

					break;
				// Unlike the strip branch of IsPointInPolygonXY, strip data here is read in
				// disjoint triples stepping by 3, and id counts those triples.
				case P3DPrimitiveType.TriangleStrip:
				{
					if (poly.VertsStrip != null && poly.VertsStrip.Length >= 3)
					{
						Vertex_XYZ_I[] verts = poly.VertsStrip;

						if (poly.IndicesUInt32 != null)
						{
							uint[] indices = poly.IndicesUInt32;
							for (int i = 0, iMax = indices.Length; i < iMax; i += 3)
							{
								if (verts[indices[i]].X > x && verts[indices[i + 1]].X > x && verts[indices[i + 2]].X > x) continue;
								if (verts[indices[i]].X < x && verts[indices[i + 1]].X < x && verts[indices[i + 2]].X < x) continue;
								if (verts[indices[i]].Y > y && verts[indices[i + 1]].Y > y && verts[indices[i + 2]].Y > y) continue;
								if (verts[indices[i]].Y < y && verts[indices[i + 1]].Y < y && verts[indices[i + 2]].Y < y) continue;

								A.X = verts[indices[i]].X;
								A.Y = verts[indices[i]].Y;

								B.X = verts[indices[i + 1]].X;
								B.Y = verts[indices[i + 1]].Y;

								C.X = verts[indices[i + 2]].X;
								C.Y = verts[indices[i + 2]].Y;

								if (IsPointInPolygonXY_TriangleFatter(A, B, C, P, hitThicknessHalf))
								{
									id = i / 3;
									return true;
								}
							}
						}
						else if (poly.IndicesUInt16 != null)
						{
							ushort[] indices = poly.IndicesUInt16;
							for (int i = 0, iMax = indices.Length; i < iMax; i += 3)
							{
								if (verts[indices[i]].X > x && verts[indices[i + 1]].X > x && verts[indices[i + 2]].X > x) continue;
								if (verts[indices[i]].X < x && verts[indices[i + 1]].X < x && verts[indices[i + 2]].X < x) continue;
								if (verts[indices[i]].Y > y && verts[indices[i + 1]].Y > y && verts[indices[i + 2]].Y > y) continue;
								if (verts[indices[i]].Y < y && verts[indices[i + 1]].Y < y && verts[indices[i + 2]].Y < y) continue;

								A.X = verts[indices[i]].X;
								A.Y = verts[indices[i]].Y;

								B.X = verts[indices[i + 1]].X;
								B.Y = verts[indices[i + 1]].Y;

								C.X = verts[indices[i + 2]].X;
								C.Y = verts[indices[i + 2]].Y;

								if (IsPointInPolygonXY_TriangleFatter(A, B, C, P, hitThicknessHalf))
								{
									id = i / 3;
									return true;
								}
							}
						}
						else
						{
							for (int i = 0, iMax = verts.Length; i < iMax; i += 3)
							{
								if (verts[i].X > x && verts[i + 1].X > x && verts[i + 2].X > x) continue;
								if (verts[i].X < x && verts[i + 1].X < x && verts[i + 2].X < x) continue;
								if (verts[i].Y > y && verts[i + 1].Y > y && verts[i + 2].Y > y) continue;
								if (verts[i].Y < y && verts[i + 1].Y < y && verts[i + 2].Y < y) continue;

								A.X = verts[i].X;
								A.Y = verts[i].Y;

								B.X = verts[i + 1].X;
								B.Y = verts[i + 1].Y;

								C.X = verts[i + 2].X;
								C.Y = verts[i + 2].Y;

								if (IsPointInPolygonXY_TriangleFatter(A, B, C, P, hitThicknessHalf))
								{
									id = i / 3;
									return true;
								}
							}
						}
					}
				}
					break;
			}

			return false;
		}

		/// <summary>
		/// Edge sign test. Each cross value tells which side of an edge the point lies on, and the
		/// point is inside only when all three are non-zero with the same sign, so either winding
		/// works. A point exactly on an edge or vertex, or a degenerate triangle, gives false. Z is
		/// ignored.
		/// </summary>
		internal static bool IsPointInPolygonXY_Triangle(SharpDX.Vector3 p1, SharpDX.Vector3 p2, 
            SharpDX.Vector3 p3, SharpDX.Vector3 point)
		{
			// Determine whether the triangle defined by p1, p2 and p3
			// contains the point at (x, y) using cross products.

			float x = point.X;
			float y = point.Y;
			float cross1 = (x - p1.X) * (p2.Y - p1.Y) - (y - p1.Y) * (p2.X - p1.X);
			float cross2 = (x - p2.X) * (p3.Y - p2.Y) - (y - p2.Y) * (p3.X - p2.X);
			float cross3 = (x - p3.X) * (p1.Y - p3.Y) - (y - p3.Y) * (p1.X - p3.X);

			// Triangle (0,0), (4,0), (0,4) with point (1,1): cross1 = -4, cross2 = -12 + 4 = -8,
			// cross3 = -4. Both products are positive, so the result is true.
			return (((cross1 * cross2) > 0) && ((cross1 * cross3) > 0));
		}

		/// <summary>
		/// Pushes each vertex halfThickness further from the centroid on every axis, then runs the
		/// plain test on the larger triangle. The vectors are copies, so the caller's points are
		/// unchanged. A zero halfThickness skips the enlargement, and a negative one shrinks the
		/// triangle.
		/// </summary>
		internal static bool IsPointInPolygonXY_TriangleFatter(SharpDX.Vector3 p1, SharpDX.Vector3 p2, SharpDX.Vector3 p3, SharpDX.Vector3 point, float halfThickness)
		{
			// Determine whether the triangle defined by p1, p2 and p3
			// contains the point at (x, y) using cross products.

			if (halfThickness != 0)
			{
				// Example: (0,0), (4,0), (0,4) with halfThickness 1 has centroid (1.33, 1.33). The
				// vertices become (-1,-1), (5,-1) and (-1,5). A coordinate equal to the centroid's
				// moves in the + direction.
				SharpDX.Vector3 midPoint;
				midPoint.X = (p1.X + p2.X + p3.X) / 3;
				midPoint.Y = (p1.Y + p2.Y + p3.Y) / 3;
				midPoint.Z = (p1.Z + p2.Z + p3.Z) / 3;

				if (p1.X < midPoint.X)
				{
					p1.X = p1.X - halfThickness;
				}
				else
				{
					p1.X = p1.X + halfThickness;
				}
				if (p1.Y < midPoint.Y)
				{
					p1.Y = p1.Y - halfThickness;
				}
				else
				{
					p1.Y = p1.Y + halfThickness;
				}
				// Z is moved the same way for symmetry, but the 2D test below never reads it.
				if (p1.Z < midPoint.Z)
				{
					p1.Z = p1.Z - halfThickness;
				}
				else
				{
					p1.Z = p1.Z + halfThickness;
				}


				if (p2.X < midPoint.X)
				{
					p2.X = p2.X - halfThickness;
				}
				else
				{
					p2.X = p2.X + halfThickness;
				}
				if (p2.Y < midPoint.Y)
				{
					p2.Y = p2.Y - halfThickness;
				}
				else
				{
					p2.Y = p2.Y + halfThickness;
				}
				if (p2.Z < midPoint.Z)
				{
					p2.Z = p2.Z - halfThickness;
				}
				else
				{
					p2.Z = p2.Z + halfThickness;
				}


				if (p3.X < midPoint.X)
				{
					p3.X = p3.X - halfThickness;
				}
				else
				{
					p3.X = p3.X + halfThickness;
				}
				if (p3.Y < midPoint.Y)
				{
					p3.Y = p3.Y - halfThickness;
				}
				else
				{
					p3.Y = p3.Y + halfThickness;
				}
				if (p3.Z < midPoint.Z)
				{
					p3.Z = p3.Z - halfThickness;
				}
				else
				{
					p3.Z = p3.Z + halfThickness;
				}

			}

			return IsPointInPolygonXY_Triangle(p1, p2, p3, point);
		}

		/// <summary>
		/// Returns the index of the first rectangle whose IsInside accepts (x, y), or -1 for a null
		/// array, a NaN x or no match. Earlier entries win when rectangles overlap.
		/// </summary>
		internal static int IsPointInPolygonXY(CLegendCheckRect[] rects, SharpDX.Vector3 pt)
		{
			if (rects == null)
			{
				return -1;
			}

			float x = pt.X;
			float y = pt.Y;

			if (float.IsNaN(x))
				return -1;

			for (int i = 0, iMax = rects.Length; i < iMax; i++)
			{
				if (rects[i].IsInside(x, y))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Builds a new TriangleList Poly3D with the same positions and colours blended through
		/// ChartTools.CalcColor with col's ARGB value and alfa. Other primitive types, and a null
		/// source, give null. Only the primitive type and the vertex arrays are set on the copy,
		/// and both arrays are processed when both exist.
		/// </summary>
		internal static Poly3D ChangeColor(Poly3D srcPoly, System.Drawing.Color col, double alfa)
		{
			if (srcPoly == null)
			{
				return null;
			}

			if(srcPoly.PrimitiveType != P3DPrimitiveType.TriangleList)
			{
				return null;
			}
			Poly3D _poly = new Poly3D();
			_poly.PrimitiveType = srcPoly.PrimitiveType;
			int colInt = col.ToArgb();


			if (srcPoly.Verts != null)
			{
				int c = srcPoly.Verts.Length;
				_poly.Verts = new Vertex_XYZ_Color[c];
				for (int i = 0; i < c; i++)
				{
					// For float vertices only X, Y and the blended colour are copied. For double
					// vertices Z and Intensity are carried over too.
					_poly.Verts[i].X = srcPoly.Verts[i].X;
					_poly.Verts[i].Y = srcPoly.Verts[i].Y;
					_poly.Verts[i].Color = ChartTools.CalcColor(srcPoly.Verts[i].Color, colInt, alfa);
				}
			}
			if (srcPoly.VertsDouble != null)
			{
				int c = srcPoly.VertsDouble.Length;
				_poly.VertsDouble = new Vertex_XYZ_D3D[c];
				for (int i = 0; i < c; i++)
				{
					_poly.VertsDouble[i].X = srcPoly.VertsDouble[i].X;
					_poly.VertsDouble[i].Y = srcPoly.VertsDouble[i].Y;
					_poly.VertsDouble[i].Z = srcPoly.VertsDouble[i].Z;
					_poly.VertsDouble[i].Color = ChartTools.CalcColor(srcPoly.VertsDouble[i].Color, colInt, alfa);
					_poly.VertsDouble[i].Intensity = srcPoly.VertsDouble[i].Intensity;
				}
			}


			return _poly;
		}

		/// <summary>
		/// Cuts leading vertices whose X is strictly below border, stopping at the first that is
		/// not. Each affected array is replaced with a new, shorter copy. Example: X values [1, 2,
		/// 5, 3] with border 4 keep [5, 3]. A NaN X stops the scan, because the test is written as
		/// !(X &lt; border).
		/// </summary>
		internal static void MoveCloserPolyByX(Poly3D poly, float border)
		{
			if (poly == null)
			{
				return;
			}

			// Points, LineList and LineStrip are trimmed one vertex at a time, including LineList,
			// which is not trimmed by pairs as XLineList is below.
			if (poly.PrimitiveType == P3DPrimitiveType.PointList || poly.PrimitiveType == P3DPrimitiveType.LineList || poly.PrimitiveType == P3DPrimitiveType.LineStrip)
			{
				if (poly.Verts != null)
				{
					Vertex_XYZ_Color[] verts = poly.Verts;
					int iMax = verts.Length;
					int startFrom = 0;
					int i;
					for (i = 0; i < iMax; i++)
					{
						if (!(verts[i].X < border))
						{
							break;
						}
						startFrom += 1;
					}
					int newLength = iMax - startFrom;
					Vertex_XYZ_Color[] newData = new Vertex_XYZ_Color[newLength];
					Array.Copy(verts, startFrom, newData, 0, newLength);
					poly.Verts = newData;
					// Returning here means VertsDouble is left untouched whenever Verts exists.
					return;
				}
				else if (poly.VertsDouble != null)
				{
					Vertex_XYZ_D3D[] verts = poly.VertsDouble;
					int iMax = verts.Length;
					int startFrom = 0;
					int i;
					for (i = 0; i < iMax; i++)
					{
						if (!(verts[i].X < border))
						{
							break;
						}
						startFrom += 1;
					}
					int newLength = iMax - startFrom;
					Vertex_XYZ_D3D[] newData = new Vertex_XYZ_D3D[newLength];
					Array.Copy(verts, startFrom, newData, 0, newLength);
					poly.VertsDouble = newData;
				}
			}
			else if (poly.PrimitiveType == P3DPrimitiveType.TriangleList)
			{
				if (poly.Verts != null)
				{
					Vertex_XYZ_Color[] verts = poly.Verts;
					int iMax = verts.Length;
					// A triangle is dropped only if all three of its vertices are below border.
					// Trailing vertices that do not fill a whole triangle are kept, so 7 vertices
					// with one dropped triangle leave 4.
					int triangleCount = iMax / 3;
					int startFrom = 0;
					int i;
					for (i = 0; i < triangleCount; i++)
					{
						if (!(verts[i * 3].X < border) || !(verts[i * 3 + 1].X < border) || !(verts[i * 3 + 2].X < border))
						{
							break;
						}
						startFrom += 1;
					}
					int newLength = iMax - (startFrom * 3);
					Vertex_XYZ_Color[] newData = new Vertex_XYZ_Color[newLength];
					Array.Copy(verts, startFrom * 3, newData, 0, newLength);
					poly.Verts = newData;
					return;
				}
				else if (poly.VertsDouble != null)
				{
					Vertex_XYZ_D3D[] verts = poly.VertsDouble;
					int iMax = verts.Length;
					int triangleCount = iMax / 3;
					int startFrom = 0;
					int i;
					for (i = 0; i < triangleCount; i++)
					{
						if (!(verts[i * 3].X < border) || !(verts[i * 3 + 1].X < border) || !(verts[i * 3 + 2].X < border))
						{
							break;
						}
						startFrom += 1;
					}
					int newLength = iMax - (startFrom * 3);
					Vertex_XYZ_D3D[] newData = new Vertex_XYZ_D3D[newLength];
					Array.Copy(verts, startFrom * 3, newData, 0, newLength);
					poly.VertsDouble = newData;
				}
			}
			else if (poly.PrimitiveType == P3DPrimitiveType.XLineList)
			{
				Vector2[] verts = poly.Verts2D;
				int iMax = verts.Length;
				int lineCount = iMax / 2;
				int startFrom = 0;
				int i;
				for (i = 0; i < lineCount; i++)
				{
					if (!(verts[i * 2].X < border) || !(verts[i * 2 + 1].X < border))
					{
						break;
					}
					startFrom += 1;
				}
				int newLength = iMax - (startFrom * 2);
				Vector2[] newData = new Vector2[newLength];
				Array.Copy(verts, startFrom * 2, newData, 0, newLength);
				poly.Verts2D = newData;
			}
			else if (poly.PrimitiveType == P3DPrimitiveType.XLineStrip)
			{
				Vector2[] verts = poly.Verts2D;
				int iMax = verts.Length;
				int startFrom = 0;
				int i;
				for (i = 0; i < iMax; i++)
				{
					if (!(verts[i].X < border))
						break;

					startFrom += 1;

				}
				int newLength = iMax - startFrom;
				Vector2[] newData = new Vector2[newLength];
				Array.Copy(verts, startFrom, newData, 0, newLength);
				poly.Verts2D = newData;
			}
		}

		/// <summary>
		/// Mirror of MoveCloserPolyByX: it cuts leading vertices, triangles or XLineList pairs
		/// whose X is strictly greater than border. Example: X values [9, 7, 3, 8] with border 5
		/// keep [3, 8]. Array choice and the early return on Verts match the forward version.
		/// </summary>
		internal static void MoveCloserPolyByXBackwards(Poly3D poly, float border)
		{
			if (poly == null)
			{
				return;
			}

			if (poly.PrimitiveType == P3DPrimitiveType.PointList || poly.PrimitiveType == P3DPrimitiveType.LineList || poly.PrimitiveType == P3DPrimitiveType.LineStrip)
			{
				if (poly.Verts != null)
				{
					Vertex_XYZ_Color[] verts = poly.Verts;
					int iMax = verts.Length;
					int startFrom = 0;
					int i;
					for (i = 0; i < iMax; i++)
					{
						if (!(verts[i].X > border))
						{
							break;
						}
						startFrom += 1;
					}
					int newLength = iMax - startFrom;
					Vertex_XYZ_Color[] newData = new Vertex_XYZ_Color[newLength];
					Array.Copy(verts, startFrom, newData, 0, newLength);
					poly.Verts = newData;
					return;
				}
				else if (poly.VertsDouble != null)
				{
					Vertex_XYZ_D3D[] verts = poly.VertsDouble;
					int iMax = verts.Length;
					int startFrom = 0;
					int i;
					for (i = 0; i < iMax; i++)
					{
						if (!(verts[i].X > border))
						{
							break;
						}
						startFrom += 1;
					}
					int newLength = iMax - startFrom;
					Vertex_XYZ_D3D[] newData = new Vertex_XYZ_D3D[newLength];
					Array.Copy(verts, startFrom, newData, 0, newLength);
					poly.VertsDouble = newData;
				}
			}
			else if (poly.PrimitiveType == P3DPrimitiveType.TriangleList)
			{
				if (poly.Verts != null)
				{
					Vertex_XYZ_Color[] verts = poly.Verts;
					int iMax = verts.Length;
					int triangleCount = iMax / 3;
					int startFrom = 0;
					int i;
					for (i = 0; i < triangleCount; i++)
					{
						// The triangle is kept as soon as any of its vertices is at or left of
						// border.
						if (!(verts[i * 3].X > border) || !(verts[i * 3 + 1].X > border) || !(verts[i * 3 + 2].X > border))
						{
							break;
						}
						startFrom += 1;
					}
					int newLength = iMax - (startFrom * 3);
					Vertex_XYZ_Color[] newData = new Vertex_XYZ_Color[newLength];
					Array.Copy(verts, startFrom * 3, newData, 0, newLength);
					poly.Verts = newData;
					return;
				}
				else if (poly.VertsDouble != null)
				{
					Vertex_XYZ_D3D[] verts = poly.VertsDouble;
					int iMax = verts.Length;
					int triangleCount = iMax / 3;
					int startFrom = 0;
					int i;
					for (i = 0; i < triangleCount; i++)
					{
						if (!(verts[i * 3].X > border) || !(verts[i * 3 + 1].X > border) || !(verts[i * 3 + 2].X > border))
						{
							break;
						}
						startFrom += 1;
					}
					int newLength = iMax - (startFrom * 3);
					Vertex_XYZ_D3D[] newData = new Vertex_XYZ_D3D[newLength];
					Array.Copy(verts, startFrom * 3, newData, 0, newLength);
					poly.VertsDouble = newData;
				}
			}
			else if (poly.PrimitiveType == P3DPrimitiveType.XLineList)
			{
				Vector2[] verts = poly.Verts2D;
				int iMax = verts.Length;
				int lineCount = iMax / 2;
				int startFrom = 0;
				int i;
				for (i = 0; i < lineCount; i++)
				{
					if (!(verts[i * 2].X > border) || !(verts[i * 2 + 1].X > border))
					{
						break;
					}
					startFrom += 1;
				}
				int newLength = iMax - (startFrom * 2);
				Vector2[] newData = new Vector2[newLength];
				Array.Copy(verts, startFrom * 2, newData, 0, newLength);
				poly.Verts2D = newData;
			}
			else if (poly.PrimitiveType == P3DPrimitiveType.XLineStrip)
			{
				Vector2[] verts = poly.Verts2D;
				int iMax = verts.Length;
				int startFrom = 0;
				int i;
				for (i = 0; i < iMax; i++)
				{
					if (!(verts[i].X > border))
						break;

					startFrom += 1;

				}
				int newLength = iMax - startFrom;
				Vector2[] newData = new Vector2[newLength];
				Array.Copy(verts, startFrom, newData, 0, newLength);
				poly.Verts2D = newData;
			}
		}

		/// <summary>
		/// Reports the X of the first vertex as the left border. It does not search for the
		/// minimum, so it matches the true left edge only if the data starts there. Verts is read
		/// before VertsDouble, and XLine types read Verts2D.
		/// </summary>
		internal static bool GetPolyLeftBorder(Poly3D srcPoly, out float border)
		{
			border = float.MinValue;

			if (srcPoly == null)
			{
				return false;
			}

			if (srcPoly.PrimitiveType == P3DPrimitiveType.PointList || srcPoly.PrimitiveType == P3DPrimitiveType.LineList || srcPoly.PrimitiveType == P3DPrimitiveType.LineStrip || srcPoly.PrimitiveType == P3DPrimitiveType.TriangleList)
			{
				if (srcPoly.Verts != null && srcPoly.Verts.Length > 0)
				{
					border = (float)srcPoly.Verts[0].X;
				}
				else if (srcPoly.VertsDouble != null && srcPoly.VertsDouble.Length > 0)
				{
					border = (float)srcPoly.VertsDouble[0].X;
				}
			}
			else if (srcPoly.PrimitiveType == P3DPrimitiveType.XLineList || srcPoly.PrimitiveType == P3DPrimitiveType.XLineStrip)
			{
				if (srcPoly.Verts2D != null && srcPoly.Verts2D.Length > 0)
				{
					border = srcPoly.Verts2D[0].X;
				}
			}
			// float.MinValue doubles as the "not found" marker. False is returned for a null poly,
			// an empty or missing array, an unlisted type such as TriangleStrip, or a first X that
			// is NaN or exactly float.MinValue.
			return border > float.MinValue;
		}

		/// <summary>
		/// Tests whether location lies in a rectangle of rectSize, rotated by rectRotation degrees
		/// about rectLocation. rectCenter gives the pivot as a fraction of the size. The rectangle
		/// is built as four corners, transformed, split into two triangles and handed to the
		/// CLegendCheckRect overload.
		/// </summary>
		internal static bool PointIsInsideRectangleXY(PointFloat location, PointFloat rectLocation, PointFloat rectCenter, SizeFloat rectSize, double rectRotation)
		{
			// The left and right edges are relative to the pivot. Width 100 with rectCenter.X 0.5
			// gives -50 and 50, and with rectCenter.X 0 gives 0 and 100.
			float hgt = -rectSize.Width * rectCenter.X;
			float wid = hgt + rectSize.Width;

			// Top and bottom edges are derived the same way from the height and rectCenter.Y.
			float vgt = -rectSize.Height * rectCenter.Y;
			float vid = vgt + rectSize.Height;
			// Make the rectangle.

			Vector3 v1;
			v1.X = hgt; v1.Y = vgt; v1.Z = 0;
			Vector3 v2;
			v2.X = wid; v2.Y = vgt; v2.Z = 0;
			Vector3 v3;
			v3.X = hgt; v3.Y = vid; v3.Z = 0;
			Vector3 v4;
			v4.X = wid; v4.Y = vid; v4.Z = 0;

			Matrix mat;
			// With zero rotation only the translation is built. The result is the same as the
			// general matrix, without the rotation product.
			if (rectRotation == 0)
			{
				mat = Matrix.Translation(rectLocation.X, rectLocation.Y, 0);
			}
			else
			{
				// Unlike CalcTextBoxLocation, the angle here is used with its given sign.
				mat = Matrix.RotationZ((float)MathRoutines.DegreesAsRadians(rectRotation)) * Matrix.Translation(rectLocation.X, rectLocation.Y, 0);
			}

			v1 = Vector3.TransformCoordinate(v1, mat);
			v2 = Vector3.TransformCoordinate(v2, mat);
			v3 = Vector3.TransformCoordinate(v3, mat);
			v4 = Vector3.TransformCoordinate(v4, mat);

			// The two triangles share the diagonal v2–v3 and together cover the rectangle v1, v2,
			// v4, v3.
			CLegendCheckRect[] rects = new CLegendCheckRect[2];
			rects[0].X1 = v1.X; rects[0].Y1 = v1.Y;
			rects[0].X2 = v2.X; rects[0].Y2 = v2.Y;
			rects[0].X3 = v3.X; rects[0].Y3 = v3.Y;

			rects[1].X1 = v3.X; rects[1].Y1 = v3.Y;
			rects[1].X2 = v2.X; rects[1].Y2 = v2.Y;
			rects[1].X3 = v4.X; rects[1].Y3 = v4.Y;

			int result = Tools_2D.IsPointInPolygonXY(rects, new Vector3(location.X, location.Y, 0));

			// Any non-negative index means one of the two triangles accepted the point.
			return result >= 0;
		}

		/// <summary>
		/// Expands a sequence of n points into n-1 line segments listed as separate pairs. Example:
		/// [a, b, c] becomes [a, b, b, c]. No closing segment from last to first is added. A null
		/// input gives null, an empty input gives an empty array, and a single point is returned
		/// alone in a new array.
		/// </summary>
		internal static PointFloat[] ChangePolygonToLines(PointFloat[] points)
		{
			if (points == null)
				return null;

			int cnt = points.Length;

			if (cnt == 0)
				return new PointFloat[0];

			if (cnt == 1)
			{
				PointFloat[] _return = new PointFloat[1];
				_return[0] = points[0];
				return _return;
			}

			// Each inner point appears twice, once as the end of one segment and once as the start
			// of the next.
			int lineCnt = cnt - 1;
			int arrCnt = lineCnt * 2;

			PointFloat[] pointsReturn = new PointFloat[arrCnt];
			for (int i = 0; i < lineCnt; i++)
			{
				pointsReturn[i * 2] = points[i];
				pointsReturn[i * 2 + 1] = points[i + 1];
			}

			return pointsReturn;
		}

		/// <summary>
		/// Same strip-to-list expansion for an index array. [0, 1, 2] becomes [0, 1, 1, 2], with
		/// the same null, empty and single-element cases.
		/// </summary>
		internal static int[] ChangePolygonToLines(int[] indices)
		{
			if (indices == null)
				return null;

			int cnt = indices.Length;

			if (cnt == 0)
				return new int[0];

			if (cnt == 1)
			{
				int[] _return = new int[1];
				_return[0] = indices[0];
				return _return;
			}

			int lineCnt = cnt - 1;
			int arrCnt = lineCnt * 2;

			int[] indicesReturn = new int[arrCnt];
			for (int i = 0; i < lineCnt; i++)
			{
				indicesReturn[i * 2] = indices[i];
				indicesReturn[i * 2 + 1] = indices[i + 1];
			}

			return indicesReturn;
		}
	}
}
