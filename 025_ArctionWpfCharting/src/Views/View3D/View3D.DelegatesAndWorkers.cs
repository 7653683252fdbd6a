/*
 * Maps chart data values into a centered 3D box, projects them to integer screen pixels, and
 * collects the 3D series for which RFC reports a hit along a mouse ray. Each worker gets its
 * inputs through fields set before use. Each call handles one index, row or series and writes only
 * that slot of its output array, so calls for different indexes share no output element. Values
 * become box coordinates either by a linear formula centered on the box or through the axis EMC
 * method. Picking is the only worker that writes shared state, and it adds hits to a list on the
 * view under a lock.
 */
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Series3D;
using System;
using System.Windows.Input;
using System.ComponentModel;
using Arction.RenderingDefinitions;


namespace Arction.Wpf.Charting.Views.View3D
{
	#region View3D class

	public partial class View3D : View3DBase
	{
		#region Delegates and events


		/// <summary>
		/// Delegate for CameraViewChanged event.
		/// </summary>
		[Description("Delegate for CameraViewChanged event.")]
		public delegate void CameraViewChangedHandler(Camera3D newCameraViewPoint, View3D view, LightningChart chart);

		
		/// <summary>
        /// Delegate for DimensionsChanged event
		/// </summary>
		[Description("Delegate for DimensionsChanged event")]
#pragma warning disable 1591
		public delegate void DimensionsChangedHandler(double newWidth, double newHeight, double newDepth, View3D view, LightningChart chart);
#pragma warning restore 1591



		#endregion


        #region Parallel workers

        private sealed partial class SK<T0>
        {
            /// <summary>
            /// Reads the point at index from the first non-null of A, C, H and F, maps each
            /// coordinate into the box, projects it with OB and stores rounded pixels in I[index].
            /// If none of the four sources is set, x, y and z stay NaN and go through the same
            /// math.
            /// </summary>
            public void ComputeScreenPoint(int index)
            {
                double x = double.NaN;
                double y = double.NaN;
                double z = double.NaN;
                if (A != null)
                {
                    x = A[index].X;
                    y = A[index].Y;
                    z = A[index].Z;
                }
                else if (C != null)
                {
                    x = C[index].Point.X;
                    y = C[index].Point.Y;
                    z = C[index].Point.Z;
                }
                else if (H != null)
                {
                    x = H[index].X;
                    y = H[index].Y;
                    z = H[index].Z;
                }
                else if (F != null)
                {
                    x = F[index].X;
                    y = F[index].Y;
                    z = F[index].Z;
                }

                // When LB is set, a point can be rejected before projection. With MB set, JB tests
                // each coordinate; without it, a coordinate equal to NB rejects the point. A
                // rejected point gets int.MinValue for both pixel coordinates.
                if (LB)
                {
                    if ((MB && (ChartTools.JB(x) || ChartTools.JB(y) || ChartTools.JB(z))) || (!MB && (x == NB || y == NB || z == NB)))
                    {
                        I[index].X = int.MinValue;
                        I[index].Y = int.MinValue;
                        return;
                    }
                }

                float x3D;
                // On the linear path the offset from V is scaled by CB and measured from the -Q/2
                // end of the box, or from the +Q/2 end when FB is set. For Q = 100, V = 10, CB = 2
                // and x = 20 this gives -50 + 20 = -30, or 50 - 20 = 30 with FB. Otherwise O.EMC
                // maps x using the box length.
                if (IB)
                {
                    if (FB)
                        x3D = (float)(Q / 2d - (x - V) * CB);
                    else
                        x3D = (float)(-Q / 2d + (x - V) * CB);
                }
                else
                    x3D = O.EMC(x, (float)Q);

                // Same mapping as X, using AB, DB, GB and box length T, or N.EMC.
                float y3D;
                if (JB)
                {
                    if (GB)
                        y3D = (float)(T / 2d - (y - AB) * DB);
                    else
                        y3D = (float)(-T / 2d + (y - AB) * DB);
                }
                else
                    y3D = N.EMC(y, (float)T);

                // Same mapping for depth, using BB, EB, HB and box length U, or P.EMC.
                float z3D;
                if (KB)
                {
                    if (HB)
                        z3D = (float)(U / 2d - (z - BB) * EB);
                    else
                        z3D = (float)(-U / 2d + (z - BB) * EB);
                }
                else
                    z3D = P.EMC(z, (float)U);

                //Calculate screen coordinates
                SharpDX.Vector3 projected = SharpDX.Vector3.TransformCoordinate(new SharpDX.Vector3(x3D, y3D, z3D), OB);

                // TransformCoordinate divides by w, so a projected X of -1 lands on L and 1 lands
                // on L + J. Adding 0.5 and truncating rounds to nearest only for non-negative
                // values, so negatives subtract 0.5 instead: -3.6 becomes -4.1 and truncates to
                // -4, where adding would give -3.
                float screenX = J / 2f * projected.X + L + J / 2f;
                I[index].X = (int)(screenX + 0.5f);
                if (screenX < 0f)
                    I[index].X = (int)(screenX - 0.5f);

                // Y is flipped because screen Y grows downward: a projected Y of 1 gives M and -1
                // gives M + K. Negative values are rounded the same way as X.
                float screenY = K / 2f + M - projected.Y * K / 2f;
                I[index].Y = (int)(screenY + 0.5f);
                if (screenY < 0f)
                    I[index].Y = (int)(screenY - 0.5f);
            }
        }

        /// <summary>
        /// Projects coordinates that are already in box space into integer pixels in points, with
        /// none of the axis mapping or rejection done in SK.
        /// </summary>
        private sealed class CoordinateProjection
        {
            public PointInt[] points;
            public float viewWidth;
            public float viewHeight;
            public float offsetX;
            public float offsetY;
            public SharpDX.Matrix transform;
            public CoordXYZ[] coordinates;

            public void Project(int index)
            {
                float screenX, screenY;
                SharpDX.Vector3 projected = SharpDX.Vector3.TransformCoordinate(new SharpDX.Vector3(coordinates[index].X, coordinates[index].Y, coordinates[index].Z), transform);

                // Uses the same mapping and symmetric rounding as SK: a projected X of -1 lands on
                // offsetX and 1 on offsetX + viewWidth. Y is flipped, so a projected Y of 1 lands
                // on offsetY.
                screenX = viewWidth / 2f * projected.X + offsetX + viewWidth / 2f;
                points[index].X = (int)(screenX + 0.5f);
                if (screenX < 0f)
                    points[index].X = (int)(screenX - 0.5f);

                screenY = viewHeight / 2f + offsetY - projected.Y * viewHeight / 2f;
                points[index].Y = (int)(screenY + 0.5f);
                if (screenY < 0f)
                    points[index].Y = (int)(screenY - 0.5f);
            }
        }

        /// <summary>
        /// Turns the Value of each surface point into a coordinate along one box axis, filling
        /// values row by row.
        /// </summary>
        private sealed class SurfaceValueConversion
        {
            public int columnCount;
            public Axis3DBase axis;
            public bool inverted;
            public double size;
            public double minimum;
            public double scale;
            public bool linear;
            public float[,] values;
            public SurfacePoint[,] data;

            /// <summary>
            /// Each call covers one full row of columnCount cells, so data and values need at least
            /// row + 1 rows and columnCount columns.
            /// </summary>
            public void ConvertRow(int row)
            {
                float value;
                SurfacePoint point;
                for (int column = 0; column < columnCount; column++)
                {
                    point = data[row, column];
                    if (linear)
                    {
                        // Value is cast to float before minimum is subtracted. With size 100,
                        // minimum 10, scale 2 and a value of 20, the result is -30, or 30 when
                        // inverted.
                        if (inverted)
                            value = (float)(size / 2d - ((float)point.Value - minimum) * scale);
                        else
                            value = (float)(-size / 2d + ((float)point.Value - minimum) * scale);
                    }
                    else
                        value = axis.EMC((float)point.Value, (float)size);

                    values[row, column] = value;
                }
            }
        }

        /// <summary>
        /// Converts the X, Y and Z of surface points into box-space vertices, one jagged row per
        /// call. Each axis independently uses either the linear formula or its axis EMC.
        /// </summary>
        private sealed class SurfaceVertexConversion
        {
            public Axis3DBase axisX;
            public Axis3DBase axisY;
            public Axis3DBase axisZ;
            public double scaleX;
            public double scaleY;
            public double scaleZ;
            public int columnCount;
            public bool invertedX;
            public bool invertedY;
            public bool invertedZ;
            public bool linearX;
            public bool linearY;
            public bool linearZ;
            public double width;
            public double height;
            public double depth;
            public double minimumX;
            public double minimumY;
            public double minimumZ;
            public SharpDX.Vector3[][] vertices;
            public SurfacePoint[,] data;

            public void ConvertRow(int row)
            {
                // A new array for each row means calls for different rows never share a buffer.
                // Vertex is a struct, so storing it in rowVertices copies it, and reusing it for
                // the next column leaves stored entries unchanged.
                SharpDX.Vector3[] rowVertices = new SharpDX.Vector3[columnCount];
                SharpDX.Vector3 vertex = new SharpDX.Vector3();
                SurfacePoint point;
                for (int column = 0; column < columnCount; column++)
                {
                    point = data[row, column];

                    if (linearX)
                    {
                        if (invertedX)
                            vertex.X = (float)(width / 2d - (point.X - minimumX) * scaleX);
                        else
                            vertex.X = (float)(-width / 2d + (point.X - minimumX) * scaleX);
                    }
                    else
                        vertex.X = axisX.EMC(point.X, (float)width);

                    if (linearY)
                    {
                        if (invertedY)
                            vertex.Y = (float)(height / 2d - (point.Y - minimumY) * scaleY);
                        else
                            vertex.Y = (float)(-height / 2d + (point.Y - minimumY) * scaleY);
                    }
                    else
                        vertex.Y = axisY.EMC(point.Y, (float)height);

                    if (linearZ)
                    {
                        if (invertedZ)
                            vertex.Z = (float)(depth / 2d - (point.Z - minimumZ) * scaleZ);
                        else
                            vertex.Z = (float)(-depth / 2d + (point.Z - minimumZ) * scaleZ);
                    }
                    else
                        vertex.Z = axisZ.EMC(point.Z, (float)depth);

                    rowVertices[column] = vertex;
                }
                // The row array is stored only after it is full, and it replaces whatever
                // vertices[row] held before.
                vertices[row] = rowVertices;
            }
        }

        /// <summary>
        /// Tests one 3D series against mouseHitRay and records a hit for rView.
        /// </summary>
        private sealed class PickingState
        {
            public int width;
            public int height;
            public object obj;
            public View3D rView;
            public MouseEventArgs e;
            public SharpDX.Ray mouseHitRay;

            public void method(Arction.Wpf.Charting.Series3D.SeriesBase3D s)
            {
                // IIB is set on every series passed in, whether or not it is visible or hit.
                s.IIB = true;

                float mouseHitRayLengthInCoordinateSystem = float.MaxValue;
                // Hidden series skip RFC entirely. Whenever RFC runs, its out argument overwrites
                // the float.MaxValue start, and only a true result records a hit.
                if (s.m_bVisible && s.RFC(width, height, mouseHitRay, out mouseHitRayLengthInCoordinateSystem, false))
                {
                    A.IH data = default(A.IH);
                    data.A = s;
                    data.C = mouseHitRayLengthInCoordinateSystem;
                    // Only button events carry a changed button. For other mouse args H is false
                    // and F keeps its default.
                    MouseButtonEventArgs arg = e as MouseButtonEventArgs;
                    if (arg != null)
                    {
                        data.F = arg.ChangedButton;
                        data.H = true;
                    }
                    else
                        data.H = false;
                    // The lock on obj serializes additions to rView.FZB, which calls for different
                    // series share. Every caller adding to the same list must lock the same obj.
                    lock (obj)
                    {
                        //make a list of series that mouse hit
                        rView.FZB.Add(data);
                    }
                }
            }
        }

        #endregion

    }





	#endregion
}
