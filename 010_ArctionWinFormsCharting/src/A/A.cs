/*
 * Computes contour lines, where a grid of values crosses a given level, and can place them on 3D
 * vertex positions. CalculateContour shifts the level by the stored offset and hands the grid to
 * TraceSegments. TraceSegments splits each cell into four triangles around its centre, emits short
 * segments where the level crosses them, and joins segments within a cell. ConnectSegments then
 * chains segments of neighbouring cells into longer polylines, using the cell map built during
 * tracing. CalculateContour3D takes those index-space polylines and interpolates each point inside
 * triangles of the vertex grid. TryJoin and ArePointsEqual serve both passes and decide whether
 * two pieces meet end to end.
 */
using System;
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Class for storing 3D coordinates without assuming any particular rendering structure.
    /// </summary>
    internal class GridValuePoint
    {

      /// <summary>
      /// Grid node position; the vertex constructor of ContourLineCalculator stores column and row
      /// indices here, so tracing then works in index space.
      /// </summary>
      internal double X;
      internal double Y;
      /// <summary>
      /// Sampled value at this node; TraceSegments subtracts the shifted contour level from it to
      /// get each corner's sign.
      /// </summary>
      internal double Value;

      internal GridValuePoint(double x, double y, double value)
      {
        this.X = x;
        this.Y = y;
        this.Value = value;
      }

      internal GridValuePoint(Arction.WinForms.Charting.IntensityPoint point)
      {
        this.X = point.X;
        this.Y = point.Y;
        this.Value = point.Value;
      }

      internal GridValuePoint(Arction.RenderingDefinitions.IntensityRenderingPoint point)
      {
        this.X = point.X;
        this.Y = point.Y;
        this.Value = point.Value;
      }

    }

    /// <summary>
    /// Class for storing planar contour vertex.
    /// </summary>
    internal class ContourVertex
    {

      internal ContourPoint2D Point;
      internal int IndexX;
      internal int IndexY;
      internal GridValuePoint PointA;
      internal GridValuePoint PointB;
      internal bool Visited;

    }

    /// <summary>
    /// Class for storing 2D coordinate without assuming any particular rendering structure.
    /// </summary>
    internal class ContourPoint2D
    {

      internal double X;
      internal double Y;

    }

    /// <summary>
    /// Class for storing helping information for a cell in 3D data
    /// </summary>
    internal class ContourCellIndex
    {

      /// <summary>
      /// Cell column and row that CalculateContour3D stores in each resulting point's Tag; cell (c,
      /// r) spans grid nodes c to c+1 and r to r+1.
      /// </summary>
      internal int IndexX;
      internal int IndexY;

    }

    /// <summary>
    /// Class for contouring.
    /// </summary>
    internal class ContourLineCalculator
    {

      /// <summary>
      /// Value grid indexed [column][row]; TraceSegments takes the row count from column 0 and
      /// reads every column up to that length.
      /// </summary>
      private GridValuePoint[][] m_grid;

      /// <summary>
      /// Added to every requested level before tracing: level 5 with offset 2 traces the value 7.
      /// </summary>
      private double m_offset;

      /// <summary>
      /// These three arrays are filled only by the vertex constructor, and CalculateContour3D reads
      /// them to place each point.
      /// </summary>
      private double[,] m_coordX;  //x coordinate values by index [x,y]
      private double[,] m_coordY;  //y coordinate values by index [x,y]
      private double[,] m_coordZ;  //z coordinate values by index [x,y]
      /// <summary>
      /// ArePointsEqual treats two points as the same when the sum of their absolute X and Y
      /// differences falls below this. At 1e-15, endpoints must match practically exactly, which
      /// works because shared crossings are computed from the same corner data.
      /// </summary>
      private double m_tolerance = 1e-15;

      //storing intensity data
      internal ContourLineCalculator(GridValuePoint[][] grid, double offset)
      {
        this.m_grid = grid;
        this.m_offset = offset;
      }

      /// <summary>
      /// Separates geometry from values. Each grid node gets its column and row as X and Y, so
      /// contours are traced in index space, while the real positions are kept in m_coordX/Y/Z for
      /// CalculateContour3D. vertices and values are both indexed [column][row], and values must
      /// cover the shape of vertices. An empty vertices array throws at vertices[0].
      /// </summary>
      internal ContourLineCalculator(SharpDX.Vector3[][] vertices, double[][] values, double offset)
      {
        this.m_offset = offset;
        int columnCount = vertices.Length;
        int rowCount = vertices[0].Length;
        this.m_coordX = new double[columnCount, rowCount];
        this.m_coordY = new double[columnCount, rowCount];
        this.m_coordZ = new double[columnCount, rowCount];
        this.m_grid = new GridValuePoint[columnCount][];
        for (int column = 0; column < columnCount; column++)
        {
          this.m_grid[column] = new GridValuePoint[rowCount];
          for (int row = 0; row < rowCount; row++)
          {
            // Index coordinates, not the vertex position: node (2, 3) gets X = 2 and Y = 3
            // wherever that vertex lies in space.
            this.m_grid[column][row] = new GridValuePoint(column, row, values[column][row]);
            this.m_coordX[column, row] = vertices[column][row].X;
            this.m_coordY[column, row] = vertices[column][row].Y;
            this.m_coordZ[column, row] = vertices[column][row].Z;
          }
        }
      }

      /// <summary>
      /// Returns polylines in the grid's own X/Y coordinates, or null when no segment is found,
      /// because ConnectSegments returns null for zero segments.
      /// </summary>
      internal List<ContourPoint2D[]> CalculateContour(double level)
      {
        level += this.m_offset;
        return TraceSegments(this.m_grid, level);
      }

      /// <summary>
      /// Calculates interpolated 3D contour lines.
      /// </summary>
      /// <param name="level">Value of the contour line.</param>
      internal List<Arction.WinForms.Charting.SeriesPoint3D[]> CalculateContour3D(double level)
      {
        // Points come back in index space (column, row); the loops below turn them into positions
        // using the stored vertex coordinates.
        List<ContourPoint2D[]> contourData = this.CalculateContour(level);
        List<Arction.WinForms.Charting.SeriesPoint3D[]> list = new List<Arction.WinForms.Charting.SeriesPoint3D[]>(10);
        // A null result (no crossing) leaves the returned list empty rather than null.
        if (contourData != null)
        {
          int columnCount = this.m_grid.Length;
          int rowCount = this.m_grid[0].Length;
          for (int lineIndex = 0; lineIndex < contourData.Count; lineIndex++)
          {
            ContourPoint2D[] points = contourData[lineIndex];
            Arction.WinForms.Charting.SeriesPoint3D[] points3D = new Arction.WinForms.Charting.SeriesPoint3D[points.Length];
            for (int pointIndex = 0; pointIndex < points.Length; pointIndex++)
            {
              double x = points[pointIndex].X;
              double y = points[pointIndex].Y;
              // Clamping to [0, columnCount-1] and [0, rowCount-1] makes a point outside that
              // range fall into an edge cell for the search below.
              if (x < 0.0)
              {
                x = 0.0;
              }
              if (x > columnCount - 1)
              {
                x = columnCount - 1;
              }
              if (y < 0.0)
              {
                y = 0.0;
              }
              if (y > rowCount - 1)
              {
                y = rowCount - 1;
              }
              // The search does not stop at the first hit. A point on a shared cell edge, such as
              // x = 2.0, matches both column 1 and column 2, and the later cell's position and Tag
              // overwrite the earlier ones.
              for (int column = 0; column < columnCount - 1; column++)
              {
                double left = column;
                double right = column + 1;
                if (x >= left && x <= right)
                {
                  for (int row = 0; row < rowCount - 1; row++)
                  {
                    double bottom = row;
                    double top = row + 1;
                    if (y >= bottom && y <= top)
                    {
                      // The cell is split along its diagonal from (left, bottom) to (right, top).
                      // This first triangle adds the corner (right, bottom), and the weights below
                      // are the point's barycentric coordinates in it.
                      double x1 = left;
                      double x2 = right;
                      double x3 = right;
                      double y1 = bottom;
                      double y2 = top;
                      double y3 = bottom;
                      // In cell (0, 0) the denominator is -1. For x = 0.75, y = 0.25 this gives
                      // weight1 = 0.25, weight2 = 0.25 and weight3 = 0.5; all are in range, so the
                      // point lies in this triangle.
                      double denominator = (y2 - y3) * (x1 - x3) + (x3 - x2) * (y1 - y3);
                      double weight1 = ((y2 - y3) * (x - x3) + (x3 - x2) * (y - y3)) / denominator;
                      double weight2 = ((y3 - y1) * (x - x3) + (x1 - x3) * (y - y3)) / denominator;
                      double weight3 = 1.0 - weight1 - weight2;
                      // Weights down to -0.000001 still count as inside, so points lying on the
                      // diagonal or on the cell border are accepted even when a weight comes out
                      // slightly below zero.
                      double tolerance = -1E-06;
                      double resultX = 0.0;
                      double resultY = 0.0;
                      double resultZ = 0.0;
                      if (weight1 > tolerance && weight1 <= 1.0 && weight2 > tolerance && weight2 <= 1.0 && weight3 > tolerance && weight3 <= 1.0)
                      {
                        // The same weights are applied to the real vertex positions of corners
                        // (column,row), (column+1,row+1) and (column+1,row). This maps the
                        // index-space point onto the surface; for the example above the result is
                        // 0.25·P00 + 0.25·P11 + 0.5·P10.
                        resultX = weight1 * this.m_coordX[column, row] + weight2 * this.m_coordX[column + 1, row + 1] + weight3 * this.m_coordX[column + 1, row];
                        resultY = weight1 * this.m_coordY[column, row] + weight2 * this.m_coordY[column + 1, row + 1] + weight3 * this.m_coordY[column + 1, row];
                        resultZ = weight1 * this.m_coordZ[column, row] + weight2 * this.m_coordZ[column + 1, row + 1] + weight3 * this.m_coordZ[column + 1, row];
                      }
                      else
                      {
                        // Second triangle: the third corner becomes (left, top). For x = 0.25, y =
                        // 0.75 the first triangle gave weight3 = -0.5; here the denominator is 1
                        // and the weights are 0.25, 0.25 and 0.5, using corner (column, row+1).
                        x3 = left;
                        y3 = top;
                        denominator = (y2 - y3) * (x1 - x3) + (x3 - x2) * (y1 - y3);
                        weight1 = ((y2 - y3) * (x - x3) + (x3 - x2) * (y - y3)) / denominator;
                        weight2 = ((y3 - y1) * (x - x3) + (x1 - x3) * (y - y3)) / denominator;
                        weight3 = 1.0 - weight1 - weight2;
                        if (weight1 > tolerance && weight1 <= 1.0 && weight2 > tolerance && weight2 <= 1.0 && weight3 > tolerance && weight3 <= 1.0)
                        {
                          resultX = weight1 * this.m_coordX[column, row] + weight2 * this.m_coordX[column + 1, row + 1] + weight3 * this.m_coordX[column, row + 1];
                          resultY = weight1 * this.m_coordY[column, row] + weight2 * this.m_coordY[column + 1, row + 1] + weight3 * this.m_coordY[column, row + 1];
                          resultZ = weight1 * this.m_coordZ[column, row] + weight2 * this.m_coordZ[column + 1, row + 1] + weight3 * this.m_coordZ[column, row + 1];
                        }
                      }
                      // If neither triangle accepts the point, the position written is (0, 0, 0).
                      points3D[pointIndex].X = resultX;
                      points3D[pointIndex].Y = resultY;
                      points3D[pointIndex].Z = resultZ;
                      ContourCellIndex cellIndex = new ContourCellIndex();
                      cellIndex.IndexX = column;
                      cellIndex.IndexY = row;
                      // The Tag records which cell the position was interpolated in.
                      points3D[pointIndex].Tag = cellIndex;
                    }
                  }
                }
              }
            }
            list.Add(points3D);
          }
        }
        return list;
      }

      /*
       * Returns grid lines for contour plot, all x and y coordinates are in interval [0,x.Length-1], [0,y.Length-1].
          Use x and y to calculate point values.
       */
      private List<ContourPoint2D[]> TraceSegments(GridValuePoint[][] grid, double level)
      {
        // Scratch values for one cell: index 0 is the cell centre and 1 to 4 are its corners. The
        // two interpolation delegates below are bound to this instance, so they read whichever
        // cell was filled last.
        CornerValues corners = new CornerValues();
        // cellIndices runs parallel to segments: entry i holds the [column, row] of the cell that
        // produced segment i.
        List<int[]> cellIndices = new List<int[]>(200);
        List<ContourPoint2D[]> segments = new List<ContourPoint2D[]>(200);
        // segmentCount equals segments.Count after every Add, so segmentCount - 1 is the index of
        // the polyline just added.
        int segmentCount = 0;
        double y1 = 0.0;
        double y2 = 0.0;
        double x1 = 0.0;
        double x2 = 0.0;
        corners.Delta = new double[5];
        int[] signs = new int[5];
        corners.Ys = new double[5];
        corners.Xs = new double[5];
        int firstColumn = 0;
        int lastColumn = grid.Length - 1;
        int firstRow = 0;
        int lastRow = grid[0].Length - 1;
        // Corner k (1 to 4) sits at offset k-1 from the cell's lower-left node: 1 = (c, r), 2 =
        // (c+1, r), 3 = (c+1, r+1), 4 = (c, r+1). Going round the cell this way makes consecutive
        // corners share an edge.
        int[] offsetX = new int[]
        {
          0,
          1,
          1,
          0
        };
        int[] offsetY = new int[]
        {
          0,
          0,
          1,
          1
        };
        // Indexed by the signs of a triangle's first corner, centre and second corner, each
        // shifted by +1 to 0..2. 0 means no segment. 1 to 3 lay the segment along an edge lying on
        // the level (first–centre, centre–second, second–first). 4 to 6 run from a vertex on the
        // level (first, centre, second) to the crossing on the opposite edge. 7 to 9 join
        // crossings on two edges. Example: signs (-1, -1, +1) select [0,0,2] = 8, crossings on
        // centre–second and second–first.
        int[,,] caseTable = new int[,,]
        {
          { { 0, 0, 8 }, { 0, 2, 5 }, { 7, 6, 9 } },
          { { 0, 3, 4 }, { 1, 3, 1 }, { 4, 3, 0 } },
          { { 9, 6, 7 }, { 5, 2, 0 }, { 8, 0, 0 } }
        };
        Func<int, int, double> interpolateY = new Func<int, int, double>(corners.InterpolateY);
        Func<int, int, double> interpolateX = new Func<int, int, double>(corners.InterpolateX);
        // One entry per cell, one fewer than the node count in each direction. Element [0] is 0
        // with no segment, 1 with one polyline, 2 with two; [1] and [2] index the first and second
        // polyline in segments and stay -1 until set.
        int[,][] cellMap = new int[lastColumn, lastRow][];
        for (int column = 0; column < lastColumn; column++)
        {
          for (int row = 0; row < lastRow; row++)
          {
            cellMap[column, row] = new int[]
            {
              0,
              -1,
              -1
            };
          }
        }
        // Rows are visited from the top index down and columns left to right, so segment indices
        // follow this scan order, and so does the order in which ConnectSegments starts lines.
        for (int row = lastRow - 1; row >= firstRow; row--)
        {
          for (int column = firstColumn; column <= lastColumn - 1; column++)
          {
            // value01 is node (column, row + 1) and value10 is node (column + 1, row).
            double value00 = grid[column][row].Value;
            double value01 = grid[column][row + 1].Value;
            double value10 = grid[column + 1][row].Value;
            double value11 = grid[column + 1][row + 1].Value;
            double minValue = value00;
            if (value01 < minValue)
            {
              minValue = value01;
            }
            if (value10 < minValue)
            {
              minValue = value10;
            }
            if (value11 < minValue)
            {
              minValue = value11;
            }
            double maxValue = value00;
            if (value01 > maxValue)
            {
              maxValue = value01;
            }
            if (value10 > maxValue)
            {
              maxValue = value10;
            }
            if (value11 > maxValue)
            {
              maxValue = value11;
            }
            // A cell whose corner values all lie strictly above, or all strictly below, the level
            // cannot be crossed and is skipped; a corner equal to the level keeps the cell.
            if (maxValue >= level && minValue <= level)
            {
              int corner;
              // Counting down fills corners 4 to 1 before index 0, because the centre is the
              // average of the four corners' deltas and coordinates.
              for (corner = 4; corner >= 0; corner--)
              {
                if (corner > 0)
                {
                  GridValuePoint cornerPoint = grid[column + offsetX[corner - 1]][row + offsetY[corner - 1]];
                  corners.Delta[corner] = cornerPoint.Value - level;
                  corners.Ys[corner] = cornerPoint.Y;
                  corners.Xs[corner] = cornerPoint.X;
                }
                else
                {
                  // Example: corner deltas -1, 1, 3 and 1 give a centre delta of 1.0.
                  corners.Delta[0] = 0.25 * (corners.Delta[1] + corners.Delta[2] + corners.Delta[3] + corners.Delta[4]);
                  corners.Ys[0] = 0.25 * (corners.Ys[1] + corners.Ys[2] + corners.Ys[3] + corners.Ys[4]);
                  corners.Xs[0] = 0.25 * (corners.Xs[1] + corners.Xs[2] + corners.Xs[3] + corners.Xs[4]);
                }
                //Calculate sign of values
                if (corners.Delta[corner] > 0d)
                {
                  signs[corner] = 1;
                }
                else if (corners.Delta[corner] < 0d)
                {
                  signs[corner] = -1;
                }
                else
                {
                  signs[corner] = 0;
                }
              }
              // pointsA and pointsB collect at most two polylines for this cell. The four
              // triangles (1,0,2), (2,0,3), (3,0,4) and (4,0,1) each add at most one segment.
              List<ContourPoint2D> pointsA = new List<ContourPoint2D>(2);
              List<ContourPoint2D> pointsB = new List<ContourPoint2D>(2);
              int segmentsInCell = 0;
              for (corner = 1; corner <= 4; corner++)
              {
                ContourPoint2D start = new ContourPoint2D();
                ContourPoint2D end = new ContourPoint2D();
                int first = corner;
                int center = 0;
                int second;

                //loop with 1, 2, 3, 4, 1
                if (corner != 4)
                {
                  second = corner + 1;
                }
                else
                {
                  second = 1;
                }

                // The sign index is sign + 1. For example first = -1, centre = 0, second = 0 reads
                // [0,1,1] = 2, a segment lying along the centre–second edge.
                switch (caseTable[signs[first] + 1, signs[center] + 1, signs[second] + 1])
                {
                  case 0:
                    // continue moves to the next triangle without counting a segment.
                    continue;
                  case 1:
                    y1 = corners.Ys[first];
                    x1 = corners.Xs[first];
                    y2 = corners.Ys[center];
                    x2 = corners.Xs[center];
                    break;
                  case 2:
                    y1 = corners.Ys[center];
                    x1 = corners.Xs[center];
                    y2 = corners.Ys[second];
                    x2 = corners.Xs[second];
                    break;
                  case 3:
                    y1 = corners.Ys[second];
                    x1 = corners.Xs[second];
                    y2 = corners.Ys[first];
                    x2 = corners.Xs[first];
                    break;
                  case 4:
                    y1 = corners.Ys[first];
                    x1 = corners.Xs[first];
                    y2 = interpolateY(center, second);
                    x2 = interpolateX(center, second);
                    break;
                  case 5:
                    y1 = corners.Ys[center];
                    x1 = corners.Xs[center];
                    y2 = interpolateY(second, first);
                    x2 = interpolateX(second, first);
                    break;
                  case 6:
                    y1 = corners.Ys[second];
                    x1 = corners.Xs[second];
                    y2 = interpolateY(first, center);
                    x2 = interpolateX(first, center);
                    break;
                  case 7:
                    y1 = interpolateY(first, center);
                    x1 = interpolateX(first, center);
                    y2 = interpolateY(center, second);
                    x2 = interpolateX(center, second);
                    break;
                  case 8:
                    y1 = interpolateY(center, second);
                    x1 = interpolateX(center, second);
                    y2 = interpolateY(second, first);
                    x2 = interpolateX(second, first);
                    break;
                  case 9:
                    y1 = interpolateY(second, first);
                    x1 = interpolateX(second, first);
                    y2 = interpolateY(first, center);
                    x2 = interpolateX(first, center);
                    break;
                }

                // Every case except 0 reaches here with x1, y1 and x2, y2 set by its branch.
                segmentsInCell++;
                start.X = x1;
                start.Y = y1;
                end.X = x2;
                end.Y = y2;
                // The first two segments open the two polylines. From the third on, each segment
                // is attached to whichever polyline shares an endpoint with it.
                if (segmentsInCell == 1)
                {
                  pointsA.Add(start);
                  pointsA.Add(end);
                }
                else if (segmentsInCell == 2)
                {
                  pointsB.Add(start);
                  pointsB.Add(end);
                }
                else
                {
                  List<ContourPoint2D> segment = new List<ContourPoint2D>(2);
                  segment.Add(start);
                  segment.Add(end);
                  // If the segment fits neither polyline but pointsA and pointsB can be merged,
                  // the merged result stays in pointsA and the segment takes pointsB's place.
                  // TryJoin may reverse the list it is given.
                  if (!this.TryJoin(ref pointsA, segment) && !this.TryJoin(ref pointsB, segment) && this.TryJoin(ref pointsA, pointsB))
                  {
                    pointsB = segment;
                  }
                }
              }
              // State 1 is set first; it is raised to 2 only when pointsB cannot be merged into
              // pointsA and is stored as a segment of its own.
              if (segmentsInCell > 0)
              {
                cellMap[column, row][0] = 1;
                // The same index array is shared by both segments of this cell in cellIndices.
                int[] cellIndex = new int[]
                {
                  column,
                  row
                };
                if (segmentsInCell > 1)
                {
                  // A final merge is attempted. Only if it fails does pointsB become a separate
                  // segment, and it is stored before pointsA.
                  if (!this.TryJoin(ref pointsA, pointsB))
                  {
                    segmentCount++;
                    segments.Add(pointsB.ToArray());
                    cellIndices.Add(cellIndex);
                    cellMap[column, row][2] = segmentCount - 1;
                    cellMap[column, row][0] = 2;
                  }
                }
                segmentCount++;
                segments.Add(pointsA.ToArray());
                cellIndices.Add(cellIndex);
                cellMap[column, row][1] = segmentCount - 1;
              }
            }
          }
        }
        return this.ConnectSegments(segments, cellMap, cellIndices);
      }

      /// <summary>
      /// Extends line with segment when one of line's endpoints equals one of segment's, testing
      /// end-to-start, end-to-end, start-to-start and start-to-end in that order; the shared point
      /// is kept once. Example: line [A, B] and segment [C, A] match on the last test, and line
      /// becomes [C, A, B]. Two cases reverse segment in place, so callers pass a copy when the
      /// original must stay intact. Both lists must be non-empty, since index count - 1 is read.
      /// </summary>
      private bool TryJoin(ref List<ContourPoint2D> line, List<ContourPoint2D> segment)
      {
        int count = line.Count;
        int count2 = segment.Count;
        if (this.ArePointsEqual(line[count - 1], segment[0]))
        {
          line.AddRange(segment.GetRange(1, count2 - 1));
          return true;
        }
        if (this.ArePointsEqual(line[count - 1], segment[count2 - 1]))
        {
          segment.Reverse();
          line.AddRange(segment.GetRange(1, count2 - 1));
          return true;
        }
        if (this.ArePointsEqual(line[0], segment[0]))
        {
          segment.Reverse();
          line.InsertRange(0, segment.GetRange(0, count2 - 1));
          return true;
        }
        if (this.ArePointsEqual(line[0], segment[count2 - 1]))
        {
          line.InsertRange(0, segment.GetRange(0, count2 - 1));
          return true;
        }
        return false;
      }

      /// <summary>
      /// Compares by the sum of the absolute X and Y differences. Crossings on an edge shared by
      /// two triangles match exactly even when computed with the two corners in opposite order.
      /// Swapping the arguments of InterpolateX/Y negates both numerator and denominator, which
      /// leaves the quotient unchanged.
      /// </summary>
      private bool ArePointsEqual(ContourPoint2D first, ContourPoint2D second)
      {
        return Math.Abs(first.X - second.X) + Math.Abs(first.Y - second.Y) < this.m_tolerance;
      }

      /// <summary>
      /// Arrange divided contour lines to continous lines and returns them.
      /// </summary>
      private List<ContourPoint2D[]> ConnectSegments(List<ContourPoint2D[]> segments, int[,][] cellMap, List<int[]> cellIndices)
      {
        // Returns null when tracing produced no segments, and CalculateContour passes that null
        // on.
        int count = segments.Count;
        if (count == 0)
        {
          return null;
        }
        // Highest valid cell indices. They keep neighbour lookups inside cellMap and tell whether
        // a cell lies on the grid border.
        int maxX = cellMap.GetUpperBound(0);
        int maxY = cellMap.GetUpperBound(1);
        List<ContourPoint2D[]> lines = new List<ContourPoint2D[]>(10);
        // One buffer is reused for every line: it is copied with ToArray and cleared once the line
        // is finished.
        List<ContourPoint2D> line = new List<ContourPoint2D>(100);
        bool[] used = new bool[count];
        int usedCount = 0;
        while (usedCount < count)
        {
          // Each new line starts from the lowest-index unused segment; the outer loop ends once
          // every segment has been used.
          int index = 0;
          for (; used[index]; index++)
          {
          }
          bool reversed = false;
          int startIndex = index;
          line.AddRange(segments[index]);
          used[index] = true;
          usedCount++;
          // Walks from the cell of the most recently joined segment, trying its eight neighbours
          // in this order: right, +Y, left, -Y, then the diagonals (+1,+1), (-1,+1), (-1,-1) and
          // (+1,-1). A successful join restarts the search from the joined segment's cell. The
          // line is finished once all segments are used or its first and last points coincide.
          for (; ; )
          {
            int cellX = cellIndices[index][0];
            int cellY = cellIndices[index][1];
            int neighborX;
            int neighborY;
            List<ContourPoint2D> segment;

            neighborX = cellX + 1;
            neighborY = cellY;
            if (neighborX <= maxX && cellMap[neighborX, neighborY][0] > 0)
            {
              // A neighbour is examined if its first segment is still free or if it holds a second
              // one. The segment is copied into a new list so that a reversal inside TryJoin does
              // not alter the stored array.
              if (!used[cellMap[neighborX, neighborY][1]] || cellMap[neighborX, neighborY][0] == 2)
              {
                segment = new List<ContourPoint2D>(3);
                // index now points at the neighbour's segment. cellX and cellY were read earlier,
                // so a failed join here does not change where the remaining neighbours are looked
                // for.
                index = cellMap[neighborX, neighborY][1];
                segment.AddRange(segments[index]);
                if (!used[index] && this.TryJoin(ref line, segment))
                {
                  used[index] = true;
                  usedCount++;
                  // Stopping on a closed line keeps it from growing past its starting point;
                  // stopping when all segments are used ends the search.
                  if (usedCount != count)
                  {
                    if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                    {
                      continue;
                    }
                  }
                  break;
                }
                // If the first polyline of a two-polyline cell did not fit, its second polyline is
                // tried.
                if (cellMap[neighborX, neighborY][0] == 2 && !used[cellMap[neighborX, neighborY][2]])
                {
                  segment.Clear();
                  index = cellMap[neighborX, neighborY][2];
                  segment.AddRange(segments[index]);
                  if (this.TryJoin(ref line, segment))
                  {
                    used[index] = true;
                    usedCount++;
                    if (usedCount != count)
                    {
                      if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                      {
                        continue;
                      }
                    }
                    break;
                  }
                }
              }
            }

            neighborX = cellX;
            neighborY = cellY + 1;
            if (neighborY <= maxY && cellMap[neighborX, neighborY][0] > 0)
            {
              if (!used[cellMap[neighborX, neighborY][1]] || cellMap[neighborX, neighborY][0] == 2)
              {
                segment = new List<ContourPoint2D>(3);
                index = cellMap[neighborX, neighborY][1];
                segment.AddRange(segments[index]);
                if (!used[index] && this.TryJoin(ref line, segment))
                {
                  used[index] = true;
                  usedCount++;
                  if (usedCount != count)
                  {
                    if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                    {
                      continue;
                    }
                  }
                  break;
                }
                if (cellMap[neighborX, neighborY][0] == 2 && !used[cellMap[neighborX, neighborY][2]])
                {
                  segment.Clear();
                  index = cellMap[neighborX, neighborY][2];
                  segment.AddRange(segments[index]);
                  if (this.TryJoin(ref line, segment))
                  {
                    used[index] = true;
                    usedCount++;
                    if (usedCount != count)
                    {
                      if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                      {
                        continue;
                      }
                    }
                    break;
                  }
                }
              }
            }

            neighborX = cellX - 1;
            neighborY = cellY;
            if (neighborX >= 0 && cellMap[neighborX, neighborY][0] > 0)
            {
              if (!used[cellMap[neighborX, neighborY][1]] || cellMap[neighborX, neighborY][0] == 2)
              {
                segment = new List<ContourPoint2D>(3);
                index = cellMap[neighborX, neighborY][1];
                segment.AddRange(segments[index]);
                if (!used[index] && this.TryJoin(ref line, segment))
                {
                  used[index] = true;
                  usedCount++;
                  if (usedCount != count)
                  {
                    if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                    {
                      continue;
                    }
                  }
                  break;
                }
                if (cellMap[neighborX, neighborY][0] == 2 && !used[cellMap[neighborX, neighborY][2]])
                {
                  segment.Clear();
                  index = cellMap[neighborX, neighborY][2];
                  segment.AddRange(segments[index]);
                  if (this.TryJoin(ref line, segment))
                  {
                    used[index] = true;
                    usedCount++;
                    if (usedCount != count)
                    {
                      if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                      {
                        continue;
                      }
                    }
                    break;
                  }
                }
              }
            }

            neighborX = cellX;
            neighborY = cellY - 1;
            if (neighborY >= 0 && cellMap[neighborX, neighborY][0] > 0)
            {
              if (!used[cellMap[neighborX, neighborY][1]] || cellMap[neighborX, neighborY][0] == 2)
              {
                segment = new List<ContourPoint2D>(3);
                index = cellMap[neighborX, neighborY][1];
                segment.AddRange(segments[index]);
                if (!used[index] && this.TryJoin(ref line, segment))
                {
                  used[index] = true;
                  usedCount++;
                  if (usedCount != count)
                  {
                    if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                    {
                      continue;
                    }
                  }
                  break;
                }
                if (cellMap[neighborX, neighborY][0] == 2 && !used[cellMap[neighborX, neighborY][2]])
                {
                  segment.Clear();
                  index = cellMap[neighborX, neighborY][2];
                  segment.AddRange(segments[index]);
                  if (this.TryJoin(ref line, segment))
                  {
                    used[index] = true;
                    usedCount++;
                    if (usedCount != count)
                    {
                      if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                      {
                        continue;
                      }
                    }
                    break;
                  }
                }
              }
            }

            // Diagonal neighbours are tried only after all four edge neighbours have failed to
            // join.
            neighborX = cellX + 1;
            neighborY = cellY + 1;
            if (neighborX <= maxX && neighborY <= maxY && cellMap[neighborX, neighborY][0] > 0)
            {
              if (!used[cellMap[neighborX, neighborY][1]] || cellMap[neighborX, neighborY][0] == 2)
              {
                segment = new List<ContourPoint2D>(3);
                index = cellMap[neighborX, neighborY][1];
                segment.AddRange(segments[index]);
                if (!used[index] && this.TryJoin(ref line, segment))
                {
                  used[index] = true;
                  usedCount++;
                  if (usedCount != count)
                  {
                    if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                    {
                      continue;
                    }
                  }
                  break;
                }
                if (cellMap[neighborX, neighborY][0] == 2 && !used[cellMap[neighborX, neighborY][2]])
                {
                  segment.Clear();
                  index = cellMap[neighborX, neighborY][2];
                  segment.AddRange(segments[index]);
                  if (this.TryJoin(ref line, segment))
                  {
                    used[index] = true;
                    usedCount++;
                    if (usedCount != count)
                    {
                      if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                      {
                        continue;
                      }
                    }
                    break;
                  }
                }
              }
            }

            neighborX = cellX - 1;
            neighborY = cellY + 1;
            if (neighborX >= 0 && neighborY <= maxY && cellMap[neighborX, neighborY][0] > 0)
            {
              if (!used[cellMap[neighborX, neighborY][1]] || cellMap[neighborX, neighborY][0] == 2)
              {
                segment = new List<ContourPoint2D>(3);
                index = cellMap[neighborX, neighborY][1];
                segment.AddRange(segments[index]);
                if (!used[index] && this.TryJoin(ref line, segment))
                {
                  used[index] = true;
                  usedCount++;
                  if (usedCount != count)
                  {
                    if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                    {
                      continue;
                    }
                  }
                  break;
                }
                if (cellMap[neighborX, neighborY][0] == 2 && !used[cellMap[neighborX, neighborY][2]])
                {
                  segment.Clear();
                  index = cellMap[neighborX, neighborY][2];
                  segment.AddRange(segments[index]);
                  if (this.TryJoin(ref line, segment))
                  {
                    used[index] = true;
                    usedCount++;
                    if (usedCount != count)
                    {
                      if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                      {
                        continue;
                      }
                    }
                    break;
                  }
                }
              }
            }

            neighborX = cellX - 1;
            neighborY = cellY - 1;
            if (neighborX >= 0 && neighborY >= 0 && cellMap[neighborX, neighborY][0] > 0)
            {
              if (!used[cellMap[neighborX, neighborY][1]] || cellMap[neighborX, neighborY][0] == 2)
              {
                segment = new List<ContourPoint2D>(3);
                index = cellMap[neighborX, neighborY][1];
                segment.AddRange(segments[index]);
                if (!used[index] && this.TryJoin(ref line, segment))
                {
                  used[index] = true;
                  usedCount++;
                  if (usedCount != count)
                  {
                    if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                    {
                      continue;
                    }
                  }
                  break;
                }
                if (cellMap[neighborX, neighborY][0] == 2 && !used[cellMap[neighborX, neighborY][2]])
                {
                  segment.Clear();
                  index = cellMap[neighborX, neighborY][2];
                  segment.AddRange(segments[index]);
                  if (this.TryJoin(ref line, segment))
                  {
                    used[index] = true;
                    usedCount++;
                    if (usedCount != count)
                    {
                      if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                      {
                        continue;
                      }
                    }
                    break;
                  }
                }
              }
            }

            neighborX = cellX + 1;
            neighborY = cellY - 1;
            if (neighborX <= maxX && neighborY >= 0 && cellMap[neighborX, neighborY][0] > 0)
            {
              if (!used[cellMap[neighborX, neighborY][1]] || cellMap[neighborX, neighborY][0] == 2)
              {
                segment = new List<ContourPoint2D>(3);
                index = cellMap[neighborX, neighborY][1];
                segment.AddRange(segments[index]);
                if (!used[index] && this.TryJoin(ref line, segment))
                {
                  used[index] = true;
                  usedCount++;
                  if (usedCount != count)
                  {
                    if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                    {
                      continue;
                    }
                  }
                  break;
                }
                if (cellMap[neighborX, neighborY][0] == 2 && !used[cellMap[neighborX, neighborY][2]])
                {
                  segment.Clear();
                  index = cellMap[neighborX, neighborY][2];
                  segment.AddRange(segments[index]);
                  if (this.TryJoin(ref line, segment))
                  {
                    used[index] = true;
                    usedCount++;
                    if (usedCount != count)
                    {
                      if (!this.ArePointsEqual(line[0], line[line.Count - 1]))
                      {
                        continue;
                      }
                    }
                    break;
                  }
                }
              }
            }

            // A line that stalls in an interior cell is finished. If it stalls in a border cell,
            // the walk restarts once from the starting segment's cell, since TryJoin can also
            // prepend and so extend the line at its other end; reversed limits this to one
            // restart.
            if ((cellX != maxX && cellY != maxY && cellX != 0 && cellY != 0) || reversed)
            {
              break;
            }
            // Resetting index makes the next pass read the starting segment's cell.
            index = startIndex;
            reversed = true;
          }
          lines.Add(line.ToArray());
          line.Clear();
        }
        return lines;
      }

      /// <summary>
      /// Per-cell scratch arrays of five entries (0 = centre, 1 to 4 = corners): Delta holds value
      /// minus level, and Xs and Ys hold the positions.
      /// </summary>
      private sealed class CornerValues
      {

        public double[] Delta;
        public double[] Ys;
        public double[] Xs;

        /// <summary>
        /// Returns the Y at which the value crosses the level between points first and second, by
        /// linear interpolation of their deltas. Example: Delta -1 at Y 0 and Delta 3 at Y 1 give
        /// (3·0 − (−1)·1) / (3 − (−1)) = 0.25. The case table calls this only for edges whose ends
        /// have strictly opposite signs, so the denominator is never zero.
        /// </summary>
        internal double InterpolateY(int first, int second)
        {
          return (this.Delta[second] * this.Ys[first] - this.Delta[first] * this.Ys[second]) / (this.Delta[second] - this.Delta[first]);
        }

        /// <summary>
        /// Same interpolation as InterpolateY, applied to the X coordinates.
        /// </summary>
        internal double InterpolateX(int first, int second)
        {
          return (this.Delta[second] * this.Xs[first] - this.Delta[first] * this.Xs[second]) / (this.Delta[second] - this.Delta[first]);
        }

      }
    }
}
