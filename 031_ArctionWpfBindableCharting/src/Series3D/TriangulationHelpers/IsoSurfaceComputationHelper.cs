/*
 * Traces contour lines where a grid of sampled values crosses a chosen level, and can map those
 * lines onto a 3D surface. GetQuadIso_31 visits each grid cell and splits it into four triangles
 * around an averaged centre point. Where the value minus the level changes sign, it emits short
 * segments and records in a per-cell table which segment indices each cell produced. JoinCurves31
 * chains those segments across neighbouring cells into polylines, using JoinSegment31 and
 * PointsMatch31 to glue shared end points. Compute_31 shifts the level by the offset and runs both
 * steps; Compute then lifts every vertex from grid-index space to 3D by barycentric interpolation
 * over node positions that only the vector constructor stores.
 */
using System;
using System.Collections.Generic;

using System.Linq;

namespace Arction.Wpf.BindableCharting.Series3D.TriangulationHelpers
{
    /// <summary>
    /// One grid sample: a planar position, which becomes a triangle node's coordinates, and a
    /// scalar that is compared against the level.
    /// </summary>
    class PointForIso
    {
        internal double X;
        internal double Y;
        /// <summary>
        /// GetQuadIso_31 subtracts the level from this, and the sign of the result selects the
        /// triangle case.
        /// </summary>
        internal double Value;

        /// <summary>
        /// The vector-based helper constructor passes the grid indices as x and y, so contours
        /// built from it come out in index space.
        /// </summary>
        internal PointForIso(double x, double y, double value)
        {
            this.X = x;
            this.Y = y;
            this.Value = value;
        }

        /// <summary>
        /// Copies position and value from an intensity point, so contours come out in that point's
        /// own X and Y.
        /// </summary>
        internal PointForIso(SeriesXY.IntensityPoint p)
        {
            this.X = p.X;
            this.Y = p.Y;
            this.Value = p.Value;
        }
        internal PointForIso(RenderingDefinitions.IntensityRenderingPoint p)
        {
            this.X = p.X;
            this.Y = p.Y;
            this.Value = p.Value;
        }
    }

    /// <summary>
    /// Groups a planar point with two integer indices, two source samples and a horizontal flag.
    /// </summary>
    class PlanarPointOut31
    {
        internal Point3D point;

        internal int xInd;
        internal int zInd;

        internal PointForIso sourcePoint;
        internal PointForIso secondSourcePoint;

        internal bool horizontal;
    }

    /// <summary>
    /// Despite the name, holds only X and Y: contour vertices in the samples' planar coordinates,
    /// which Compute later lifts to 3D.
    /// </summary>
    class Point3D
    {
        internal double X;
        internal double Y;
    }

    /// <summary>
    /// Compute stores the row and column of the cell a vertex was interpolated in as that output
    /// point's Tag.
    /// </summary>
    class IntegerPoint
    {
        internal int X;
        internal int Y;
    }


    /// <summary>
    /// Holds one value grid and, optionally, its 3D node positions, and answers level queries
    /// against them. Each query builds all of its working tables afresh and leaves the fields
    /// untouched, so one instance can serve many levels.
    /// </summary>
    class IsoSurfaceComputationHelper
    {
        /// <summary>
        /// Indexed [row][column]; the length of row 0 sets the column count used for every row, so
        /// all rows must match it.
        /// </summary>
        PointForIso[][] surface;
        double valueOffset;//The offset of the surface. Helper values are computed in relation to 0, so offset allow to compute values for example for levels [-1;0]

        /// <summary>
        /// Node positions split into one array per axis, indexed [row, column]; filled only by the
        /// vector constructor and read by Compute.
        /// </summary>
        double[,] surface3DX;
        double[,] surface3DY;
        double[,] surface3DZ;

        double tolerance = 1e-15;//Tolerance for matching segment end points.

        /// <summary>
        /// Keeps a reference to the caller's grid. The 3D position arrays stay unset, so after this
        /// constructor only Compute_31 has what it needs.
        /// </summary>
        internal IsoSurfaceComputationHelper(PointForIso[][] surface, double offset)
        {
            this.surface = surface;
            this.valueOffset = offset;
        }

        /// <summary>
        /// Turns a grid of 3D vertices plus a parallel grid of values into index-space samples:
        /// each PointForIso gets its row and column as X and Y, while the real positions go to the
        /// three per-axis arrays. surfaceValues must have the same shape as surface.
        /// </summary>
        internal IsoSurfaceComputationHelper(SharpDX.Vector3[][] surface, double[][] surfaceValues, double offset)
        {
            this.valueOffset = offset;

            //Below we separate components

            int xL = surface.Length;
            // Row 0 supplies the column count, so an empty surface throws here.
            int yL = surface[0].Length;

            surface3DX = new double[xL, yL];
            surface3DY = new double[xL, yL];
            surface3DZ = new double[xL, yL];

            this.surface = new PointForIso[xL][];
            for (int i = 0; i < xL; i++)
            {
                this.surface[i] = new PointForIso[yL];
                for (int j = 0; j < yL; j++)
                {
                    // X=i and Y=j, so a contour vertex at X=2.5 lies halfway between rows 2 and 3,
                    // which is what Compute's cell search expects.
                    this.surface[i][j] = new PointForIso(i, j, surfaceValues[i][j]);

                    surface3DX[i, j] = surface[i][j].X;
                    surface3DY[i, j] = surface[i][j].Y;
                    surface3DZ[i, j] = surface[i][j].Z;
                }
            }
        }




        /// <summary>
        /// Returns contour polylines in the samples' planar coordinates, or null when no cell
        /// crosses the level.
        /// </summary>
        internal List<Point3D[]> Compute_31(double level)
        {
            // The level is shifted instead of every sample. For example, level 0.5 with offset -1
            // traces where the sample values equal -0.5.
            level = level + this.valueOffset;

            List<Point3D[]> res = GetQuadIso_31(this.surface, level);

            return res;
        }



        /// <summary>
        /// Runs Compute_31 and lifts each polyline vertex from grid-index space onto the 3D
        /// surface. It reads surface3DX/Y/Z and treats vertex X and Y as row and column indices, so
        /// it needs the vector constructor. It returns an empty list, not null, when the level is
        /// not crossed.
        /// </summary>
        internal List<Series3D.SeriesPoint3D[]> Compute(double level)
        {
            List<Point3D[]> res = Compute_31(level);


            List<Series3D.SeriesPoint3D[]> tempVal = new List<Arction.Wpf.BindableCharting.Series3D.SeriesPoint3D[]>(10);

            // Compute_31 yields null when no segment was found, and the result then stays empty.
            if (res != null)
            {
                // Node counts; the cells span rowCount-1 by columnCount-1.
                int rowCount = this.surface.Length;
                int columnCount = this.surface[0].Length;


                for (int i = 0; i < res.Count; i++)
                {
                    Point3D[] point3DArray = res[i];

                    // One output point per contour vertex, in the same order.
                    Series3D.SeriesPoint3D[] surfacePointArray = new Arction.Wpf.BindableCharting.Series3D.SeriesPoint3D[point3DArray.Length];
                    for (int j = 0; j < point3DArray.Length; j++)
                    {
                        double rowMin, rowMax, columnMin, columnMax;
                        double vertexX = point3DArray[j].X;
                        double vertexY = point3DArray[j].Y;

                        // Clamps the vertex into the node range so the search below finds a cell;
                        // a vertex at -0.001 would become 0.
                        if (vertexX < 0)
                        {
                            vertexX = 0;
                        }

                        if (vertexX > (rowCount - 1))
                        {
                            vertexX = rowCount - 1;
                        }

                        if (vertexY < 0)
                        {
                            vertexY = 0;
                        }

                        if (vertexY > (columnCount - 1))
                        {
                            vertexY = columnCount - 1;
                        }



                        //Find the triangle which contains the vertex
                        for (int row = 0; row < (rowCount - 1); row++)
                        {
                            // Cell r spans rows r to r+1. The loops do not stop at the first hit,
                            // so a vertex exactly on a grid line, such as X=2.0, matches cells 1
                            // and 2, and the later cell's result and Tag remain. With a single row
                            // or column there are no cells, and the entry stays null.
                            rowMin = row;
                            rowMax = row + 1;
                            if ((vertexX >= rowMin) && (vertexX <= rowMax))
                            {
                                for (int column = 0; column < (columnCount - 1); column++)
                                {
                                    columnMin = column;
                                    columnMax = column + 1;
                                    if ((vertexY >= columnMin) && (vertexY <= columnMax))
                                    {
                                        // Lower half of the cell: A=(row,col), B=(row+1,col+1),
                                        // C=(row+1,col), the half where X-row >= Y-col.
                                        double ax = rowMin;
                                        double ay = columnMin;
                                        double bx = rowMax;
                                        double by = columnMax;
                                        double cx = rowMax;
                                        double cy = columnMin;
                                        double x = vertexX;
                                        double y = vertexY;


                                        // Barycentric weights; for this triangle the denominator
                                        // is always -1. Example in cell (0,0): vertex (0.75,0.25)
                                        // gives weights 0.25, 0.25 and 0.5, and
                                        // 0.25*(0,0)+0.25*(1,1)+0.5*(1,0) gives back (0.75,0.25).
                                        double denominator = ((by - cy) * (ax - cx)) + ((cx - bx) * (ay - cy));
                                        double weightA = ((by - cy) * (x - cx) + (cx - bx) * (y - cy)) / denominator;
                                        double weightB = ((cy - ay) * (x - cx) + (ax - cx) * (y - cy)) / denominator;
                                        double weightC = 1 - weightA - weightB;

                                        // These stay zero only if neither half accepts the
                                        // weights; a vertex inside the cell lies in one of the two
                                        // halves.
                                        double interpolatedPointX = 0;
                                        double interpolatedPointY = 0;
                                        double interpolatedPointZ = 0;


                                        // Weights down to -1e-6 are accepted, so a vertex on the
                                        // diagonal or on a cell edge is not rejected by rounding.
                                        double tol = -1e-6;

                                        if ((weightA > tol) && (weightA <= 1) && (weightB > tol) && (weightB <= 1) && (weightC > tol) && (weightC <= 1))
                                        {
                                            // The same weights blend the 3D positions of the
                                            // triangle's three nodes. A vertex a quarter of the
                                            // way along a cell edge therefore lands a quarter of
                                            // the way between those two 3D nodes.
                                            interpolatedPointX = weightA * this.surface3DX[row, column] + weightB * this.surface3DX[row + 1, column + 1] + weightC * this.surface3DX[row + 1, column];
                                            interpolatedPointY = weightA * this.surface3DY[row, column] + weightB * this.surface3DY[row + 1, column + 1] + weightC * this.surface3DY[row + 1, column];
                                            interpolatedPointZ = weightA * this.surface3DZ[row, column] + weightB * this.surface3DZ[row + 1, column + 1] + weightC * this.surface3DZ[row + 1, column];
                                        }
                                        else
                                        {
                                            // Upper half of the cell: A=(row,col),
                                            // B=(row+1,col+1), C=(row,col+1), with a denominator
                                            // of 1. Example: (0.25,0.75) fails the lower half with
                                            // weightC=-0.5, and here it gets weights 0.25, 0.25
                                            // and 0.5.
                                            ax = rowMin;
                                            ay = columnMin;
                                            bx = rowMax;
                                            by = columnMax;
                                            cx = rowMin;
                                            cy = columnMax;

                                            denominator = (((by - cy) * (ax - cx)) + ((cx - bx) * (ay - cy)));

                                            weightA = (((by - cy) * (x - cx)) + ((cx - bx) * (y - cy))) / denominator;
                                            weightB = (((cy - ay) * (x - cx)) + ((ax - cx) * (y - cy))) / denominator;


                                            weightC = 1 - weightA - weightB;

                                            if ((weightA > tol) && (weightA <= 1) && (weightB > tol) && (weightB <= 1) && (weightC > tol) && (weightC <= 1))
                                            {
                                                interpolatedPointX = weightA * this.surface3DX[row, column] + weightB * this.surface3DX[row + 1, column + 1] + weightC * this.surface3DX[row, column + 1];
                                                interpolatedPointY = weightA * this.surface3DY[row, column] + weightB * this.surface3DY[row + 1, column + 1] + weightC * this.surface3DY[row, column + 1];
                                                interpolatedPointZ = weightA * this.surface3DZ[row, column] + weightB * this.surface3DZ[row + 1, column + 1] + weightC * this.surface3DZ[row, column + 1];
                                            }
                                        }


                                        // Written once for each matching cell, so the last
                                        // matching cell wins; Tag records that cell's row and
                                        // column.
                                        surfacePointArray[j] = new Arction.Wpf.BindableCharting.Series3D.SeriesPoint3D()
                                        {
                                            X = interpolatedPointX,
                                            Y = interpolatedPointY,
                                            Z = interpolatedPointZ,
                                            Tag = new IntegerPoint() { X = row, Y = column }
                                        };
                                    }
                                }
                            }
                        }
                    }

                    // Each contour polyline becomes one output array.
                    tempVal.Add(surfacePointArray);
                }
            }

            return tempVal;
        }



        /// <summary>
        /// Marching-squares pass. Each cell's corners, numbered 1 to 4 around the cell, and its
        /// averaged centre, numbered 0, form four triangles (corner f, centre, corner f+1). The
        /// signs of value minus level at their nodes pick a case giving at most one segment per
        /// triangle. Touching segments of one cell are merged and stored in a flat list, and clA
        /// records per cell how many segments it produced and their indices for JoinCurves31.
        /// </summary>
        private List<Point3D[]> GetQuadIso_31(PointForIso[][] grid, double level)
        {
            // Row and column of the cell that produced each segment, kept parallel to outTrig.
            List<int[]> indices = new List<int[]>(200);

            List<Point3D[]> outTrig = new List<Point3D[]>(200);


            // After each add, segmentTotal-1 is the index of the segment just stored.
            int segmentTotal = 0;

            double firstY = 0;
            double secondY = 0;

            double firstX = 0;
            double secondX = 0;

            // Index 0 is the cell centre and 1 to 4 are the corners. The values already have the
            // level subtracted, so a crossing is where they pass zero.
            double[] cornerValues = new double[] { 0, 0, 0, 0, 0 };
            int[] cornerSigns = new int[] { 0, 0, 0, 0, 0 };

            double[] cornerX = new double[] { 0, 0, 0, 0, 0 };
            double[] cornerY = new double[] { 0, 0, 0, 0, 0 };


            int firstRow = 0;
            int lastRow = grid.Length - 1;
            int firstColumn = 0;
            int lastColumn = grid[0].Length - 1;

            // Corner f sits at grid[s+rowOffsets[f-1]][g+columnOffsets[f-1]], that is (s,g),
            // (s+1,g), (s+1,g+1), (s,g+1). This walks the cell boundary in order, so corners f and
            // f+1 share a side.
            int[] rowOffsets = new int[] { 0, 1, 1, 0 };
            int[] columnOffsets = new int[] { 0, 0, 1, 1 };
            // Indexed by sign+1 of corner, centre and next corner. 0 means no segment. 1 to 3 mean
            // the side corner-centre, centre-next or next-corner lies on the level. 4 to 6 run
            // from the one node on the level to the crossing on its opposite side. 7 to 9 join the
            // crossings on the two sides of the node with the odd sign. Example: corner -1, centre
            // -1, next +1 gives [0,0,2]=8.
            int[,,] caseTable = new int[,,]{
                {
                    { 0, 0, 8 },
                {
                    0, 2, 5
                },
                {7,6,9}},
            {
                {
                    0, 3, 4
                },
            {
                1, 3, 1
            },
            {
                4,3,0
            }},
        {
            {
                9, 6, 7
            },
        {
            5, 2, 0
        },
        {
            8, 0, 0
        }}};


            // Interpolates the X coordinate where the level crosses the side between the two corners
            Func<int, int, double> XFTp = (p1, p2) =>
            {
                // Zero of the straight line through (x1,v1) and (x2,v2). Example: v1=-1 at x=0 and
                // v2=3 at x=1 give (3*0+1*1)/(3+1)=0.25. The table only sends pairs of opposite
                // nonzero sign here, so the denominator is never zero. Swapping the arguments only
                // negates numerator and denominator, so triangles or cells sharing a side compute
                // the identical crossing.
                double XUp = (cornerValues[p2] * cornerX[p1] - cornerValues[p1] * cornerX[p2]) / (cornerValues[p2] - cornerValues[p1]);

                return XUp;
            };

            // Interpolates the Y coordinate where the level crosses the side between the two corners
            Func<int, int, double> YFTp = (p1, p2) =>
            {
                // Same zero as XFTp, applied to the Y coordinates of the same pair.
                double YPr = (cornerValues[p2] * cornerY[p1] - cornerValues[p1] * cornerY[p2]) / (cornerValues[p2] - cornerValues[p1]);

                return YPr;
            };


            // One entry per cell, indexed [row, column]: segment count 0 to 2, index of the first
            // segment, then index of the second, with -1 meaning none.
            int[,][] clA = new int[lastRow, lastColumn][];

            for (int g = 0; g < lastRow; g++)
            {
                for (int s = 0; s < lastColumn; s++)
                {
                    clA[g, s] = new int[] { 0, -1, -1 };
                }
            }
            int[] cellIndex;
            // Columns run from last to first and rows from first to last. This order only sets the
            // segment numbering, and so which segment starts each curve in JoinCurves31.
            for (int g = lastColumn - 1; g >= firstColumn; g--)
            {
                for (int s = firstRow; s <= lastRow - 1; s++)
                {
                    // p5 and p6 are row s, p7 and p8 are row s+1; only their range is used here.
                    double p5 = grid[s][g].Value;
                    double p6 = grid[s][g + 1].Value;
                    double p7 = grid[s + 1][g].Value;
                    double p8 = grid[s + 1][g + 1].Value;



                    double minP = p5;

                    if (p6 < minP)
                    {
                        minP = p6;
                    }

                    if (p7 < minP)
                    {
                        minP = p7;
                    }

                    if (p8 < minP)
                    {
                        minP = p8;
                    }


                    double maxP = p5;

                    if (p6 > maxP)
                    {
                        maxP = p6;
                    }

                    if (p7 > maxP)
                    {
                        maxP = p7;
                    }

                    if (p8 > maxP)
                    {
                        maxP = p8;
                    }


                    // A cell lying entirely above or entirely below the level is skipped. A corner
                    // exactly on the level keeps the cell.
                    if (maxP < level)
                    {
                        continue;
                    }

                    if (minP > level)
                    {
                        continue;
                    }



                    int f;

                    // Runs from 4 down to 0 so the corners are filled before the centre, which is
                    // their average. When diagonally opposite corners share a sign, the centre's
                    // sign decides which way the lines connect.
                    for (f = 4; f >= 0; f--)
                    {
                        if (f > 0)
                        {
                            PointForIso od = grid[s + rowOffsets[f - 1]][g + columnOffsets[f - 1]];
                            // Subtracting the level here makes every later test a comparison with
                            // zero.
                            cornerValues[f] = od.Value - level;

                            cornerX[f] = od.X;
                            cornerY[f] = od.Y;
                        }
                        else
                        {
                            // Example: corner offsets -1, 1, -1 and 1 average to 0, so the centre
                            // lies exactly on the level.
                            cornerValues[0] = 0.25 * (cornerValues[1] + cornerValues[2] + cornerValues[3] + cornerValues[4]);

                            cornerX[0] = 0.25 * (cornerX[1] + cornerX[2] + cornerX[3] + cornerX[4]);
                            cornerY[0] = 0.25 * (cornerY[1] + cornerY[2] + cornerY[3] + cornerY[4]);
                        }
                        // Exact zero is its own sign, so a node lying on the level yields segments
                        // through that node instead of an interpolation.
                        if (cornerValues[f] > 0.0)
                        {
                            cornerSigns[f] = 1;
                        }
                        else if (cornerValues[f] < 0.0)
                        {
                            cornerSigns[f] = -1;
                        }
                        else
                        {
                            cornerSigns[f] = 0;
                        }
                    }



                    // The cell's first segment goes to arrA and its second to arrB; later ones are
                    // merged into one of these.
                    List<Point3D> arrA = new List<Point3D>(2);

                    List<Point3D> arrB = new List<Point3D>(2);


                    int crossings = 0;
                    for (f = 1; f <= 4; f++)
                    {
                        Point3D trOutOne = new Point3D();
                        Point3D trOutTwo = new Point3D();

                        // Triangle f is corner f, the centre and corner f+1, wrapping from 4 back
                        // to 1.
                        int corner = f;
                        int center = 0;

                        int nextCorner;

                        // Corner following the current one
                        if (f != 4)
                        {
                            nextCorner = f + 1;
                        }
                        else
                        {
                            nextCorner = 1;
                        }
                        // Adding 1 maps each sign -1, 0 or 1 to a table index 0 to 2.
                        int caseIndex = caseTable[cornerSigns[corner] + 1, cornerSigns[center] + 1, cornerSigns[nextCorner] + 1];

                        if (caseIndex != 0)
                        {
                            switch (caseIndex)
                            {
                                // Cases 1 to 3: a whole triangle side lies on the level and
                                // becomes the segment.
                                case 1:

                                    firstY = cornerY[corner];
                                    firstX = cornerX[corner];

                                    secondY = cornerY[center];
                                    secondX = cornerX[center];

                                    break;
                                case 2:

                                    firstY = cornerY[center];
                                    firstX = cornerX[center];

                                    secondY = cornerY[nextCorner];
                                    secondX = cornerX[nextCorner];

                                    break;
                                case 3:

                                    firstY = cornerY[nextCorner];
                                    firstX = cornerX[nextCorner];

                                    secondY = cornerY[corner];
                                    secondX = cornerX[corner];

                                    break;

                                // Cases 4 to 6: one node is on the level and the other two
                                // straddle it, so the segment runs from that node to the crossing
                                // on the opposite side.
                                case 4:

                                    firstY = cornerY[corner];
                                    firstX = cornerX[corner];

                                    secondY = YFTp(center, nextCorner);
                                    secondX = XFTp(center, nextCorner);

                                    break;

                                case 5:

                                    firstY = cornerY[center];
                                    firstX = cornerX[center];

                                    secondY = YFTp(nextCorner, corner);
                                    secondX = XFTp(nextCorner, corner);

                                    break;

                                case 6:

                                    firstY = cornerY[nextCorner];
                                    firstX = cornerX[nextCorner];

                                    secondY = YFTp(corner, center);
                                    secondX = XFTp(corner, center);

                                    break;

                                // Cases 7 to 9: no node is on the level, and both sides meeting at
                                // the odd-signed node are crossed.
                                case 7:

                                    firstY = YFTp(corner, center);
                                    firstX = XFTp(corner, center);

                                    secondY = YFTp(center, nextCorner);
                                    secondX = XFTp(center, nextCorner);

                                    break;

                                case 8:

                                    firstY = YFTp(center, nextCorner);
                                    firstX = XFTp(center, nextCorner);

                                    secondY = YFTp(nextCorner, corner);
                                    secondX = XFTp(nextCorner, corner);

                                    break;
                                case 9:

                                    firstY = YFTp(nextCorner, corner);
                                    firstX = XFTp(nextCorner, corner);

                                    secondY = YFTp(corner, center);
                                    secondX = XFTp(corner, center);

                                    break;
                            }
                            // Counts only triangles that produced a segment.
                            ++crossings;


                            trOutOne.X = firstX;
                            trOutOne.Y = firstY;
                            trOutTwo.X = secondX;
                            trOutTwo.Y = secondY;


                            if (crossings == 1)
                            {
                                arrA.Add(trOutOne);
                                arrA.Add(trOutTwo);
                            }
                            else if (crossings == 2)
                            {
                                arrB.Add(trOutOne);
                                arrB.Add(trOutTwo);
                            }
                            else
                            {
                                List<Point3D> arrC = new List<Point3D>(2);
                                arrC.Add(trOutOne);
                                arrC.Add(trOutTwo);
                                // A third or fourth segment may touch either partial line, because
                                // the triangles are visited in a fixed order around the centre,
                                // and it is appended to whichever one it touches. If it touches
                                // neither, arrA and arrB are tried together, and when they connect
                                // the new segment takes arrB's place. Otherwise it is not kept.
                                if (!JoinSegment31(ref arrA, arrC) && !JoinSegment31(ref arrB, arrC))
                                {
                                    if (JoinSegment31(ref arrA, arrB))
                                    {
                                        arrB = arrC;
                                    }
                                }
                            }
                        }
                    }



                    // Marked with one segment; this becomes 2 below only when the second partial
                    // line stays separate.
                    if (crossings > 0)
                    {
                        clA[s, g][0] = 1;

                        int[] indd = new int[2] { s, g };
                        cellIndex = indd;

                        if (crossings > 1)
                        {
                            // Two separate pieces in one cell: arrB is stored first, so its index
                            // goes to slot 2, and arrA follows in slot 1.
                            if (!JoinSegment31(ref arrA, arrB))
                            {
                                segmentTotal += 1;
                                outTrig.Add(arrB.ToArray());
                                indices.Add(cellIndex);

                                clA[s, g][2] = segmentTotal - 1;
                                clA[s, g][0] = 2;
                            }
                        }


                        // arrA is always stored, and it may already hold arrB merged into it.
                        segmentTotal += 1;
                        outTrig.Add(arrA.ToArray());
                        indices.Add(cellIndex);
                        clA[s, g][1] = segmentTotal - 1;
                    }


                }
            }



            // Chains the per-cell segments into longer curves.
            List<Point3D[]> finalList = JoinCurves31(outTrig, clA, indices);



            return finalList;
        }

        /// <summary>
        /// Joins the segments of the cells into continuous curves
        /// </summary>
        private List<Point3D[]> JoinCurves31(List<Point3D[]> segments, int[,][] cells, List<int[]> cellIndices)
        {
            // Greedy chaining: start from the lowest-numbered unused segment, then search the
            // eight cells around the last joined segment's cell for an unused segment meeting
            // either end of the curve. The order is row+1, column+1, row-1, column-1, then the
            // four diagonals. A curve ends when its ends meet, when every segment is used, or when
            // no neighbour fits.
            int segmentCount = segments.Count;

            // With no crossings this returns null, which Compute_31 passes on and Compute turns
            // into an empty list.
            if (segmentCount == 0)
            {
                return null;
            }


            // Highest cell indices, not node counts, since cells has one entry per cell.
            int lastRow = cells.GetUpperBound(0);

            int lastColumn = cells.GetUpperBound(1);



            List<Point3D[]> curves = new List<Point3D[]>(10);

            List<Point3D> curve = new List<Point3D>(100);

            // Set once a segment belongs to a curve; joined counts these and ends the outer loop
            // when it reaches segmentCount.
            bool[] checkedArr = new bool[segmentCount];

            int joined = 0;
            while (joined < segmentCount) // go trough all unchecked
            {
                // Rescans from 0 for the first unused segment; the loop condition guarantees that
                // one exists.
                int current = 0;
                while (checkedArr[current])
                {
                    current = current + 1;
                }


                // retried allows one second pass from the start segment's cell, so an open curve
                // can also grow from its other end.
                bool retried = false;
                bool curveClosed = false;
                int start = current;

                Point3D[] startSegment = segments[current];
                // The same curve list is reused for every curve and cleared after each one is
                // stored.
                curve.AddRange(startSegment);

                checkedArr[current] = true;
                joined = joined + 1;
                while (true)
                {
                    // Cell of the segment joined most recently; its neighbours are searched below.
                    int row = cellIndices[current][0];
                    int column = cellIndices[current][1];


                    int nextRow = row + 1;
                    List<Point3D> nextRowList;
                    if (nextRow <= lastRow)
                    {
                        if (cells[nextRow, column][0] > 0)
                        {
                            // A neighbour is tried when its first segment is unused or when it
                            // holds a second segment. current changes even if the join fails, but
                            // this pass keeps using the row and column read above, and afterwards
                            // current is either reset to start or no longer read.
                            if (checkedArr[cells[nextRow, column][1]] == false || cells[nextRow, column][0] == 2)
                            {
                                nextRowList = new List<Point3D>(3);

                                current = cells[nextRow, column][1];

                                nextRowList.AddRange(segments[current]);


                                // JoinSegment31 attaches the candidate at either end of the curve
                                // and reverses it if needed.
                                if (!checkedArr[current] && JoinSegment31(ref curve, nextRowList))
                                {
                                    checkedArr[current] = true;
                                    joined = joined + 1;
                                    // Keeps tracing while segments remain and the curve is open.
                                    // Once its first and last points match, it is a closed loop
                                    // and is stored.
                                    if (joined != segmentCount)
                                    {
                                        if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                        {
                                            // Restarts the neighbour search around the newly
                                            // joined segment's cell.
                                            continue;
                                        }
                                    }

                                    curves.Add(curve.ToArray());

                                    curve.Clear();
                                    curveClosed = true;
                                    break;
                                }
                                else if (cells[nextRow, column][0] == 2)
                                {
                                    if (!checkedArr[cells[nextRow, column][2]])
                                    {
                                        nextRowList.Clear();

                                        current = cells[nextRow, column][2];

                                        nextRowList.AddRange(segments[current]);

                                        if (JoinSegment31(ref curve, nextRowList))
                                        {
                                            checkedArr[current] = true;
                                            joined = joined + 1;
                                            if (joined != segmentCount)
                                            {
                                                if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                                {
                                                    continue;
                                                }
                                            }

                                            curves.Add(curve.ToArray());

                                            curve.Clear();
                                            curveClosed = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // Each direction below repeats the same first-then-second segment logic for
                    // another neighbour.
                    var nextColumn = column + 1;
                    List<Point3D> nextColumnList;

                    if (nextColumn <= lastColumn)
                    {
                        if (cells[row, nextColumn][0] > 0)
                        {
                            if (checkedArr[cells[row, nextColumn][1]] == false || cells[row, nextColumn][0] == 2)
                            {
                                nextColumnList = new List<Point3D>(3);

                                current = cells[row, nextColumn][1];

                                nextColumnList.AddRange(segments[current]);

                                if (!checkedArr[current] && JoinSegment31(ref curve, nextColumnList))
                                {
                                    checkedArr[current] = true;
                                    joined = joined + 1;
                                    if (joined != segmentCount)
                                    {
                                        if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                        {
                                            continue;
                                        }
                                    }

                                    curves.Add(curve.ToArray());

                                    curve.Clear();
                                    curveClosed = true;
                                    break;
                                }
                                else if (cells[row, nextColumn][0] == 2)
                                {
                                    if (!checkedArr[cells[row, nextColumn][2]])
                                    {
                                        nextColumnList.Clear();

                                        current = cells[row, nextColumn][2];

                                        nextColumnList.AddRange(segments[current]);

                                        if (JoinSegment31(ref curve, nextColumnList))
                                        {
                                            checkedArr[current] = true;
                                            joined = joined + 1;
                                            if (joined != segmentCount)
                                            {
                                                if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                                {
                                                    continue;
                                                }
                                            }

                                            curves.Add(curve.ToArray());

                                            curve.Clear();
                                            curveClosed = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }


                    int prevRow = row - 1;
                    List<Point3D> prevRowList;

                    if (prevRow >= 0)
                    {
                        if (cells[prevRow, column][0] > 0)
                        {
                            if (checkedArr[cells[prevRow, column][1]] == false || cells[prevRow, column][0] == 2)
                            {
                                prevRowList = new List<Point3D>(3);

                                current = cells[prevRow, column][1];

                                prevRowList.AddRange(segments[current]);

                                if (!checkedArr[current] && JoinSegment31(ref curve, prevRowList))
                                {
                                    checkedArr[current] = true;
                                    joined = joined + 1;
                                    if (joined != segmentCount)
                                    {
                                        if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                        {
                                            continue;
                                        }
                                    }

                                    curves.Add(curve.ToArray());

                                    curve.Clear();
                                    curveClosed = true;
                                    break;
                                }
                                else if (cells[prevRow, column][0] == 2)
                                {
                                    if (!checkedArr[cells[prevRow, column][2]])
                                    {
                                        prevRowList.Clear();

                                        current = cells[prevRow, column][2];

                                        prevRowList.AddRange(segments[current]);

                                        if (JoinSegment31(ref curve, prevRowList))
                                        {
                                            checkedArr[current] = true;
                                            joined = joined + 1;
                                            if (joined != segmentCount)
                                            {
                                                if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                                {
                                                    continue;
                                                }
                                            }

                                            curves.Add(curve.ToArray());

                                            curve.Clear();
                                            curveClosed = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }





                    int prevColumn = column - 1;

                    if (prevColumn >= 0)
                    {
                        if (cells[row, prevColumn][0] > 0)
                        {
                            if (checkedArr[cells[row, prevColumn][1]] == false || cells[row, prevColumn][0] == 2)
                            {
                                List<Point3D> candidate = new List<Point3D>(3);

                                current = cells[row, prevColumn][1];

                                candidate.AddRange(segments[current]);



                                if (!checkedArr[current] && JoinSegment31(ref curve, candidate))
                                {
                                    checkedArr[current] = true;
                                    joined = joined + 1;
                                    if (joined != segmentCount)
                                    {
                                        if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                        {
                                            continue;
                                        }
                                    }

                                    curves.Add(curve.ToArray());

                                    curve.Clear();
                                    curveClosed = true;
                                    break;
                                }
                                else if (cells[row, prevColumn][0] == 2)
                                {
                                    if (!checkedArr[cells[row, prevColumn][2]])
                                    {
                                        candidate.Clear();

                                        current = cells[row, prevColumn][2];

                                        candidate.AddRange(segments[current]);



                                        if (JoinSegment31(ref curve, candidate))
                                        {
                                            checkedArr[current] = true;
                                            joined = joined + 1;
                                            if (joined != segmentCount)
                                            {
                                                if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                                {
                                                    continue;
                                                }
                                            }

                                            curves.Add(curve.ToArray());

                                            curve.Clear();
                                            curveClosed = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }



                    // Diagonal neighbours come last. A contour can cross into a diagonal cell, for
                    // example when it passes exactly through a grid node.
                    nextRow = row + 1;
                    nextColumn = column + 1;

                    if (nextRow <= lastRow && nextColumn <= lastColumn)
                    {
                        if (cells[nextRow, nextColumn][0] > 0)
                        {
                            if (checkedArr[cells[nextRow, nextColumn][1]] == false || cells[nextRow, nextColumn][0] == 2)
                            {
                                var candidate = new List<Point3D>(3);

                                current = cells[nextRow, nextColumn][1];

                                candidate.AddRange(segments[current]);



                                if (!checkedArr[current] && JoinSegment31(ref curve, candidate))
                                {
                                    checkedArr[current] = true;
                                    joined = joined + 1;
                                    if (joined != segmentCount)
                                    {
                                        if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                        {
                                            continue;
                                        }
                                    }

                                    curves.Add(curve.ToArray());

                                    curve.Clear();
                                    curveClosed = true;
                                    break;
                                }
                                else if (cells[nextRow, nextColumn][0] == 2)
                                {
                                    if (!checkedArr[cells[nextRow, nextColumn][2]])
                                    {
                                        candidate.Clear();

                                        current = cells[nextRow, nextColumn][2];

                                        candidate.AddRange(segments[current]);



                                        if (JoinSegment31(ref curve, candidate))
                                        {
                                            checkedArr[current] = true;
                                            joined = joined + 1;
                                            if (joined != segmentCount)
                                            {
                                                if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                                {
                                                    continue;
                                                }
                                            }

                                            curves.Add(curve.ToArray());

                                            curve.Clear();
                                            curveClosed = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }



                    prevRow = row - 1;
                    nextColumn = column + 1;
                    if (prevRow >= 0 && nextColumn <= lastColumn)
                    {
                        if (cells[prevRow, nextColumn][0] > 0)
                        {
                            if (checkedArr[cells[prevRow, nextColumn][1]] == false || cells[prevRow, nextColumn][0] == 2)
                            {
                                List<Point3D> candidate = new List<Point3D>(3);

                                current = cells[prevRow, nextColumn][1];

                                candidate.AddRange(segments[current]);



                                if (!checkedArr[current] && JoinSegment31(ref curve, candidate))
                                {
                                    checkedArr[current] = true;
                                    joined = joined + 1;
                                    if (joined != segmentCount)
                                    {
                                        if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                        {
                                            continue;
                                        }
                                    }

                                    curves.Add(curve.ToArray());

                                    curve.Clear();
                                    curveClosed = true;
                                    break;
                                }
                                else if (cells[prevRow, nextColumn][0] == 2)
                                {
                                    if (!checkedArr[cells[prevRow, nextColumn][2]])
                                    {
                                        candidate.Clear();

                                        current = cells[prevRow, nextColumn][2];

                                        candidate.AddRange(segments[current]);



                                        if (JoinSegment31(ref curve, candidate))
                                        {
                                            checkedArr[current] = true;
                                            joined = joined + 1;
                                            if (joined != segmentCount)
                                            {
                                                if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                                {
                                                    continue;
                                                }
                                            }

                                            curves.Add(curve.ToArray());

                                            curve.Clear();
                                            curveClosed = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }



                    prevRow = row - 1;
                    prevColumn = column - 1;
                    if (prevRow >= 0 && prevColumn >= 0)
                    {
                        if (cells[prevRow, prevColumn][0] > 0)
                        {
                            if (checkedArr[cells[prevRow, prevColumn][1]] == false || cells[prevRow, prevColumn][0] == 2)
                            {
                                List<Point3D> candidate = new List<Point3D>(3);

                                current = cells[prevRow, prevColumn][1];

                                candidate.AddRange(segments[current]);



                                if (!checkedArr[current] && JoinSegment31(ref curve, candidate))
                                {
                                    checkedArr[current] = true;
                                    joined = joined + 1;
                                    if (joined != segmentCount)
                                    {
                                        if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                        {
                                            continue;
                                        }
                                    }

                                    curves.Add(curve.ToArray());

                                    curve.Clear();
                                    curveClosed = true;
                                    break;
                                }
                                else if (cells[prevRow, prevColumn][0] == 2)
                                {
                                    if (!checkedArr[cells[prevRow, prevColumn][2]])
                                    {
                                        candidate.Clear();

                                        current = cells[prevRow, prevColumn][2];

                                        candidate.AddRange(segments[current]);



                                        if (JoinSegment31(ref curve, candidate))
                                        {
                                            checkedArr[current] = true;
                                            joined = joined + 1;
                                            if (joined != segmentCount)
                                            {
                                                if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                                {
                                                    continue;
                                                }
                                            }

                                            curves.Add(curve.ToArray());

                                            curve.Clear();
                                            curveClosed = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }



                    nextRow = row + 1;
                    prevColumn = column - 1;
                    if (nextRow <= lastRow && prevColumn >= 0)
                    {
                        if (cells[nextRow, prevColumn][0] > 0)
                        {
                            if (checkedArr[cells[nextRow, prevColumn][1]] == false || cells[nextRow, prevColumn][0] == 2)
                            {
                                List<Point3D> candidate = new List<Point3D>(3);

                                current = cells[nextRow, prevColumn][1];

                                candidate.AddRange(segments[current]);



                                if (!checkedArr[current] && JoinSegment31(ref curve, candidate))
                                {
                                    checkedArr[current] = true;
                                    joined = joined + 1;
                                    if (joined != segmentCount)
                                    {
                                        if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                        {
                                            continue;
                                        }
                                    }

                                    curves.Add(curve.ToArray());

                                    curve.Clear();
                                    curveClosed = true;
                                    break;
                                }
                                else if (cells[nextRow, prevColumn][0] == 2)
                                {
                                    if (!checkedArr[cells[nextRow, prevColumn][2]])
                                    {
                                        candidate.Clear();

                                        current = cells[nextRow, prevColumn][2];

                                        candidate.AddRange(segments[current]);



                                        if (JoinSegment31(ref curve, candidate))
                                        {
                                            checkedArr[current] = true;
                                            joined = joined + 1;
                                            if (joined != segmentCount)
                                            {
                                                if (!PointsMatch31(curve[0], curve[curve.Count - 1]))
                                                {
                                                    continue;
                                                }
                                            }

                                            curves.Add(curve.ToArray());

                                            curve.Clear();
                                            curveClosed = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // No neighbour fitted. If the cell is strictly inside the grid, or the second
                    // pass already ran, the curve ends here. At a grid border an open contour has
                    // reached the edge, so the search restarts from the start segment's cell to
                    // extend the other end.
                    if (((row != lastRow && column != lastColumn) && (row != 0 && column != 0)) || retried)
                    {
                        break;
                    }
                    current = start;
                    retried = true;
                }

                // A curve ended by a dead end, rather than by closing or using the last segment,
                // is stored here as an open curve.
                if (!curveClosed)
                {
                    curves.Add(curve.ToArray());

                    curve.Clear();
                }
            }



            // One vertex array per curve, in the samples' planar coordinates.
            return curves;
        }


        /// <summary>
        /// Attaches segment to the end of target it touches, trying target end with segment start,
        /// target end with segment end, target start with segment start, then target start with
        /// segment end. The shared point is kept once. Example: [A,B] with [B,C] becomes [A,B,C],
        /// and with [C,A] becomes [C,A,B]. Both lists need at least one point, segment may be
        /// reversed in place, and nothing changes when no end matches.
        /// </summary>
        private bool JoinSegment31(ref List<Point3D> target, List<Point3D> segment)
        {
            bool joinedSegment = false;

            int targetCount = target.Count;
            int segmentCount = segment.Count;

            if (PointsMatch31(target[targetCount - 1], segment[0]))
            {
                // Skips the segment's first point, which equals target's last.
                target.AddRange(segment.GetRange(1, segmentCount - 1));

                joinedSegment = true;
            }
            else if (PointsMatch31(target[targetCount - 1], segment[segmentCount - 1]))
            {
                segment.Reverse();
                target.AddRange(segment.GetRange(1, segmentCount - 1));

                joinedSegment = true;
            }
            else if (PointsMatch31(target[0], segment[0]))
            {
                // After reversing, the matching point is last, so every point except that one goes
                // in front.
                segment.Reverse();
                target.InsertRange(0, segment.GetRange(0, segmentCount - 1));

                joinedSegment = true;
            }
            else if (PointsMatch31(target[0], segment[segmentCount - 1]))
            {
                target.InsertRange(0, segment.GetRange(0, segmentCount - 1));

                joinedSegment = true;
            }
            else
            {
                joinedSegment = false;
            }


            return joinedSegment;
        }


        /// <summary>
        /// Manhattan distance below 1e-15, so for coordinates of ordinary size only identical
        /// values match. Shared crossings come out identical because XFTp and YFTp give the same
        /// result in either argument order. Shared grid nodes match too, since their coordinates
        /// are copied without arithmetic.
        /// </summary>
        private bool PointsMatch31(Point3D first, Point3D second)
        {
            bool match = (Math.Abs(first.X - second.X) + Math.Abs(first.Y - second.Y)) < this.tolerance;

            return match;
        }




    }
}
