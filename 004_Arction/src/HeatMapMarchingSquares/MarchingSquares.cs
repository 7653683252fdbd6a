/*
 * Extracts contour polylines at one level from a rectangular lattice of valued points, indexed
 * grid[column, row]. FindContours resets the per-call state. It then keeps asking FindStartPoint
 * for an unvisited lattice edge whose end values straddle the level, and has TraceLine walk cell
 * by cell from that edge through FindNextPoint, interpolating a crossing on each edge it enters.
 * Two visited arrays, one per edge orientation, are shared by these methods, so a used edge is not
 * taken again as a start or as an ordinary step. The traced pieces are then merged end to end by
 * JoinLines, first at tolerance 1 and then at tolerance 2, and converted to PointDouble2D arrays,
 * with ends that nearly meet closed into loops.
 */
using Arction.LightningChartUltimate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HeatMapMarchingSquares
{
    /// <summary>
    /// Point in world 2D coordinate system
    /// </summary>
    class GridPoint
    {
        /// <summary>
        /// World position of the lattice node; crossings are placed by linear interpolation between
        /// the X and Y of two nodes.
        /// </summary>
        internal double X;
        internal double Y;
        /// <summary>
        /// Sampled value at the node, compared with the contour level to decide which lattice edges
        /// the contour crosses.
        /// </summary>
        internal double Value;
        internal GridPoint(double x, double y, double value)
        {
            this.X = x;
            this.Y = y;
            this.Value = value;
        }
        /// <summary>
        /// Takes X, Y and Value from an IntensityPoint.
        /// </summary>
        internal GridPoint(IntensityPoint point)
        {
            this.X = point.X;
            this.Y = point.Y;
            this.Value = point.Value;
        }
    }

    /// <summary>
    /// Point at the line, refers to lattice grid lines
    /// </summary>
    struct LinePoint
    {
        /// <summary>
        /// Crossing position on the edge, linearly interpolated between From and To at the contour
        /// level.
        /// </summary>
        internal PointDouble2D Point;
        /// <summary>
        /// Column and Row name the edge by its lower-index node: a vertical edge runs from
        /// grid[Column, Row] to grid[Column, Row + 1], and a horizontal one from grid[Column, Row]
        /// to grid[Column + 1, Row]. The same pair indexes verticalVisited or horizontalVisited.
        /// </summary>
        internal int Column;
        internal int Row;
        /// <summary>
        /// From is always the lower-index node and To the higher one, whatever their values, so
        /// comparing To.Value with From.Value tells which way the value runs along the edge.
        /// </summary>
        internal GridPoint From;
        internal GridPoint To;
        /// <summary>
        /// Selects the edge orientation, and with it which visited array and which neighbour
        /// pattern FindNextPoint uses.
        /// </summary>
        internal bool Vertical;
    }
    /// <summary>
    /// Keeps its tracing state in fields, so one instance cannot serve two FindContours calls at
    /// once; each call overwrites every field before using it.
    /// </summary>
    class ContourTracer
    {
        private int columnCount;
        private int rowCount;
        /// <summary>
        /// One flag per vertical edge, sized [columns, rows - 1]. A flag is set once the edge's
        /// crossing is used, so the edge is neither a start nor a step candidate again; flags are
        /// only set during a call, never cleared.
        /// </summary>
        private bool[,] verticalVisited;
        /// <summary>
        /// One flag per horizontal edge, sized [columns - 1, rows], with the same meaning as
        /// verticalVisited.
        /// </summary>
        private bool[,] horizontalVisited;
        /// <summary>
        /// Scan cursors for FindStartPoint. Rows nextRow..lastRow and columns
        /// nextColumn..lastColumn may still hold crossings. The cursors only move inward, because a
        /// line found free of unvisited crossings stays that way while the flags only grow.
        /// </summary>
        private int nextColumn;
        private int lastColumn;
        private int nextRow;
        private int lastRow;
        /// <summary>
        /// Lattice being traced, indexed [column, row]; every neighbour lookup reads it.
        /// </summary>
        private GridPoint[,] grid;

        /// <summary>
        /// Returns the contour polylines at level for grid. Every returned array has at least three
        /// points, because shorter pieces are discarded after joining.
        /// </summary>
        internal System.Collections.Generic.List<Arction.LightningChartUltimate.PointDouble2D[]> FindContours(double level, GridPoint[,] grid)
        {
            // Traced pieces, still held as lattice edge points, before they are joined.
            System.Collections.Generic.List<LinePoint[]> lines = new System.Collections.Generic.List<LinePoint[]>(100);
            this.columnCount = grid.GetLength(0);
            this.rowCount = grid.GetLength(1);
            this.grid = grid;
            // Sized so every lattice edge has exactly one flag; fresh arrays here clear any marks
            // left by an earlier call.
            this.verticalVisited = new bool[this.columnCount, this.rowCount - 1];
            this.horizontalVisited = new bool[this.columnCount - 1, this.rowCount];
            // The cursors start on the four border lines, which FindStartPoint recognises by these
            // exact values and scans first.
            this.nextColumn = 0;
            this.lastColumn = this.columnCount - 1;
            this.nextRow = 0;
            this.lastRow = this.rowCount - 1;
            LinePoint start;
            // Each pass takes one unvisited crossing edge and traces a piece from it. The loop
            // ends when FindStartPoint finds none or fails, since traced edges are marked and not
            // offered again.
            while (this.FindStartPoint(level, out start))
            {
                // The start edge is marked before tracing so FindNextPoint cannot pick it as an
                // ordinary candidate; getting back to it happens only through the explicit closing
                // checks against the first point.
                if (start.Vertical)
                {
                    this.verticalVisited[start.Column, start.Row] = true;
                }
                else
                {
                    this.horizontalVisited[start.Column, start.Row] = true;
                }
                LinePoint[] line = this.TraceLine(start, level);
                if (line != null)
                {
                    lines.Add(line);
                }
            }
            // Merge pieces whose ends lie within one lattice step of each other, repeating until
            // no pair joins; each JoinLines call merges at most one pair.
            do
            {
            }
            while (this.JoinLines(lines, 1));
            // Then allow a gap of two steps for the pieces that remain, so the nearest ends pair
            // up in the tighter pass before looser matches are tried.
            do
            {
            }
            while (this.JoinLines(lines, 2));
            System.Collections.Generic.List<Arction.LightningChartUltimate.PointDouble2D[]> result = new System.Collections.Generic.List<Arction.LightningChartUltimate.PointDouble2D[]>();
            foreach (LinePoint[] contour in lines)
            {
                int count = contour.Length;
                // A piece is closed when its first and last edges differ by at most maxGap in both
                // column and row index. Example: first at (5, 3) and last at (7, 4) give dx = -2
                // and dy = -1, so the piece is closed unless both ends lie on the same border.
                bool close = false;
                if (count > 2)
                {
                    LinePoint first = contour[0];
                    LinePoint last = contour[count - 1];
                    int dx = first.Column - last.Column;
                    int dy = first.Row - last.Row;
                    // True when both ends have the same border index, such as both at column 0;
                    // such a piece stays open instead of being joined back across the grid edge.
                    bool onBorder = (last.Column == 0 && first.Column == 0)
                        || (last.Column == this.columnCount - 1 && first.Column == this.columnCount - 1)
                        || (last.Row == 0 && first.Row == 0)
                        || (last.Row == this.rowCount - 1 && first.Row == this.rowCount - 1);
                    int maxGap = 2;
                    // A loop already closed by TraceLine ends on its own start edge, so dx and dy
                    // are 0 here.
                    if (-maxGap <= dx && dx <= maxGap && -maxGap <= dy && dy <= maxGap && !onBorder)
                    {
                        close = true;
                    }
                }
                // Pieces of one or two points are left out of the result.
                if (count > 2)
                {
                    int length = count;
                    if (close)
                    {
                        // Room for a repeat of the first point at the end.
                        length++;
                    }
                    Arction.LightningChartUltimate.PointDouble2D[] points = new Arction.LightningChartUltimate.PointDouble2D[length];
                    for (int k = 0; k < count; k++)
                    {
                        // Only the interpolated coordinates are kept; edge indices and node
                        // references are dropped.
                        points[k].X = contour[k].Point.X;
                        points[k].Y = contour[k].Point.Y;
                    }
                    if (close)
                    {
                        // Repeats the first point so the polyline ends where it began.
                        points[count] = points[0];
                    }
                    result.Add(points);
                }
            }
            return result;
        }
        /// <summary>
        /// Traces a line through the lattice grid, starting from the given point
        /// </summary>
        private LinePoint[] TraceLine(LinePoint current, double level)
        {
            // Collects the piece, beginning with the given edge. pointCount tracks points.Count
            // and is passed to FindNextPoint for its closing guard.
            System.Collections.Generic.List<LinePoint> points = new System.Collections.Generic.List<LinePoint>(200);
            LinePoint first = current;
            LinePoint next = new LinePoint();
            points.Add(first);
            int pointCount = 1;
            try
            {
                bool found;
                bool closed;
                do
                {
                    found = false;
                    closed = false;
                    // Returns the chosen neighbouring crossing, or returns the first point with
                    // closed set when the walk reaches the start edge again.
                    found = this.FindNextPoint(current, level, out next, first, out closed, pointCount);
                    if (!found)
                    {
                        // No unvisited neighbour edge crosses the level, so the piece ends here as
                        // an open line.
                        break;
                    }
                    pointCount++;
                    // On closing, next is the first point, so a closed piece ends with its start
                    // repeated.
                    points.Add(next);
                    // Mark the edge just entered. The extra marks below handle a crossing that
                    // lands exactly on a lattice node, which is shared by several edges.
                    if (next.Vertical)
                    {
                        this.verticalVisited[next.Column, next.Row] = true;
                        // From equals the level, so the crossing is the node grid[Column, Row].
                        // Marking the horizontal edges on either side of it and the vertical edge
                        // below it keeps the same point from being used again as a start or a
                        // step. Each bounds test keeps the index inside the array being marked.
                        if (next.From.Value == level)
                        {
                            if (next.Column - 1 >= 0 && next.Row >= 0 && next.Column - 1 < this.columnCount - 1 && next.Row < this.rowCount)
                            {
                                this.horizontalVisited[next.Column - 1, next.Row] = true;
                            }
                            if (next.Column >= 0 && next.Row >= 0 && next.Column < this.columnCount - 1 && next.Row < this.rowCount)
                            {
                                this.horizontalVisited[next.Column, next.Row] = true;
                            }
                            if (next.Column >= 0 && next.Row - 1 >= 0 && next.Column < this.columnCount && next.Row - 1 < this.rowCount - 1)
                            {
                                this.verticalVisited[next.Column, next.Row - 1] = true;
                            }
                        }
                        else
                        {
                            // The crossing is the To node grid[Column, Row + 1]; the horizontal
                            // edges beside it and the vertical edge above it are marked.
                            if (next.To.Value == level)
                            {
                                if (next.Column - 1 >= 0 && next.Row + 1 >= 0 && next.Column - 1 < this.columnCount - 1 && next.Row + 1 < this.rowCount)
                                {
                                    this.horizontalVisited[next.Column - 1, next.Row + 1] = true;
                                }
                                if (next.Column >= 0 && next.Row + 1 >= 0 && next.Column < this.columnCount - 1 && next.Row + 1 < this.rowCount)
                                {
                                    this.horizontalVisited[next.Column, next.Row + 1] = true;
                                }
                                if (next.Column >= 0 && next.Row + 1 >= 0 && next.Column < this.columnCount && next.Row + 1 < this.rowCount - 1)
                                {
                                    this.verticalVisited[next.Column, next.Row + 1] = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Mark the horizontal edge just entered.
                        this.horizontalVisited[next.Column, next.Row] = true;
                        // The crossing is the From node grid[Column, Row]; the horizontal edge to
                        // its left and the vertical edges above and below it are marked.
                        if (next.From.Value == level)
                        {
                            if (next.Column - 1 >= 0 && next.Row >= 0 && next.Column - 1 < this.columnCount - 1 && next.Row < this.rowCount)
                            {
                                this.horizontalVisited[next.Column - 1, next.Row] = true;
                            }
                            if (next.Column >= 0 && next.Row >= 0 && next.Column < this.columnCount && next.Row < this.rowCount - 1)
                            {
                                this.verticalVisited[next.Column, next.Row] = true;
                            }
                            if (next.Column >= 0 && next.Row - 1 >= 0 && next.Column < this.columnCount && next.Row - 1 < this.rowCount - 1)
                            {
                                this.verticalVisited[next.Column, next.Row - 1] = true;
                            }
                        }
                        else
                        {
                            // The crossing is the To node grid[Column + 1, Row]; the horizontal
                            // edge to its right and the vertical edges above and below it are
                            // marked.
                            if (next.To.Value == level)
                            {
                                if (next.Column + 1 >= 0 && next.Row >= 0 && next.Column + 1 < this.columnCount - 1 && next.Row < this.rowCount)
                                {
                                    this.horizontalVisited[next.Column + 1, next.Row] = true;
                                }
                                if (next.Column + 1 >= 0 && next.Row >= 0 && next.Column + 1 < this.columnCount && next.Row < this.rowCount - 1)
                                {
                                    this.verticalVisited[next.Column + 1, next.Row] = true;
                                }
                                if (next.Column + 1 >= 0 && next.Row - 1 >= 0 && next.Column + 1 < this.columnCount && next.Row - 1 < this.rowCount - 1)
                                {
                                    this.verticalVisited[next.Column + 1, next.Row - 1] = true;
                                }
                            }
                        }
                    }
                    // The new point becomes the reference for the next neighbour search and for
                    // the distance measure in FindNextPoint.
                    current = next;
                }
                while (!closed);
            }
            catch (System.Exception)
            {
            }
            // An exception during the walk ends it without propagating, and the points gathered so
            // far are returned. The array always holds at least the start point.
            return points.ToArray();
        }
        /// <summary>
        /// Finds the crossing that continues the contour from current. The candidates are the six
        /// other edges of the two cells sharing current's edge: the left and right cells for a
        /// vertical edge, the cells below and above for a horizontal one. A candidate must be
        /// unvisited. A parallel candidate must rise or fall the same way as current, and a
        /// perpendicular one must have its far node across the level from the node it shares with
        /// current. Before each candidate, the first point is tested and returned at once with
        /// closed set if it is that edge.
        /// </summary>
        private bool FindNextPoint(LinePoint current, double level, out LinePoint next, LinePoint first, out bool closed, int pointCount)
        {
            int column = current.Column;
            int row = current.Row;
            next = new LinePoint();
            closed = false;
            System.Collections.Generic.List<LinePoint> candidates = new System.Collections.Generic.List<LinePoint>(6);
            // Vertical current edge: the candidates are the vertical edges at column - 1 and
            // column + 1, plus the bottom and top horizontal edges of the left and right cells.
            if (current.Vertical)
            {
                // To above From means grid[column, row] is the low node and grid[column, row + 1]
                // the high one, and every side test in this branch follows from that. The else
                // branch mirrors it for a falling or flat edge.
                if (current.To.Value > current.From.Value)
                {
                    if (column - 1 >= 0)
                    {
                        // Closing check. It needs more than two points already traced, so the walk
                        // cannot fold back onto its start from the second point, whose cells
                        // contain the start edge. Visited flags are not consulted because the
                        // first edge is always marked.
                        if (first.Vertical && pointCount > 2 && first.Column == column - 1 && first.Row == row)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        // Parallel vertical edge of the left cell; it shares no node with current,
                        // so it must rise the same way current does.
                        GridPoint p1 = this.grid[column - 1, row];
                        GridPoint p2 = this.grid[column - 1, row + 1];
                        if (!this.verticalVisited[column - 1, row] && p1.Value <= level && p2.Value >= level)
                        {
                            // Linear interpolation along the edge. Example: p1 value 2 at X 0, p2
                            // value 6 at X 10 and level 3 give X = (3 - 2) * 10 / 4 + 0 = 2.5; Y
                            // is found the same way.
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column - 1;
                            next.Row = row;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = true;
                            candidates.Add(next);
                        }
                    }
                    if (column + 1 < this.columnCount)
                    {
                        if (first.Vertical && pointCount > 2 && first.Column == column + 1 && first.Row == row)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column + 1, row];
                        GridPoint p2 = this.grid[column + 1, row + 1];
                        // Parallel vertical edge of the right cell, with the same rising
                        // requirement.
                        if (!this.verticalVisited[column + 1, row] && p1.Value <= level && p2.Value >= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column + 1;
                            next.Row = row;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = true;
                            candidates.Add(next);
                        }
                    }
                    if (column - 1 >= 0)
                    {
                        if (!first.Vertical && pointCount > 2 && first.Column == column - 1 && first.Row == row)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column - 1, row];
                        GridPoint p2 = this.grid[column, row];
                        // The bottom edge of the left cell has the low node grid[column, row] as
                        // its To end, so its From end must be at or above the level.
                        if (!this.horizontalVisited[column - 1, row] && p1.Value >= level && p2.Value <= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column - 1;
                            next.Row = row;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = false;
                            candidates.Add(next);
                        }
                    }
                    if (column + 1 < this.columnCount)
                    {
                        if (!first.Vertical && pointCount > 2 && first.Column == column && first.Row == row)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column, row];
                        GridPoint p2 = this.grid[column + 1, row];
                        // The bottom edge of the right cell has the low node as its From end, so
                        // its To end must be at or above the level.
                        if (!this.horizontalVisited[column, row] && p1.Value <= level && p2.Value >= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column;
                            next.Row = row;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = false;
                            candidates.Add(next);
                        }
                    }
                    if (column - 1 >= 0)
                    {
                        if (!first.Vertical && pointCount > 2 && first.Column == column - 1 && first.Row == row + 1)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column - 1, row + 1];
                        GridPoint p2 = this.grid[column, row + 1];
                        // The top edge of the left cell has the high node grid[column, row + 1] as
                        // its To end, so its From end must be at or below the level.
                        if (!this.horizontalVisited[column - 1, row + 1] && p1.Value <= level && p2.Value >= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column - 1;
                            next.Row = row + 1;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = false;
                            candidates.Add(next);
                        }
                    }
                    if (column + 1 < this.columnCount)
                    {
                        if (!first.Vertical && pointCount > 2 && first.Column == column && first.Row == row + 1)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column, row + 1];
                        GridPoint p2 = this.grid[column + 1, row + 1];
                        // The top edge of the right cell has the high node as its From end, so its
                        // To end must be at or below the level.
                        if (!this.horizontalVisited[column, row + 1] && p1.Value >= level && p2.Value <= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column;
                            next.Row = row + 1;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = false;
                            candidates.Add(next);
                        }
                    }
                }
                else
                {
                    // Falling or flat edge: grid[column, row] is the high node, and every test
                    // below mirrors the rising case.
                    if (column - 1 >= 0)
                    {
                        if (first.Vertical && pointCount > 2 && first.Column == column - 1 && first.Row == row)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column - 1, row];
                        GridPoint p2 = this.grid[column - 1, row + 1];
                        if (!this.verticalVisited[column - 1, row] && p1.Value >= level && p2.Value <= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column - 1;
                            next.Row = row;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = true;
                            candidates.Add(next);
                        }
                    }
                    if (column + 1 < this.columnCount)
                    {
                        if (first.Vertical && pointCount > 2 && first.Column == column + 1 && first.Row == row)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column + 1, row];
                        GridPoint p2 = this.grid[column + 1, row + 1];
                        if (!this.verticalVisited[column + 1, row] && p1.Value >= level && p2.Value <= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column + 1;
                            next.Row = row;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = true;
                            candidates.Add(next);
                        }
                    }
                    if (column - 1 >= 0)
                    {
                        if (!first.Vertical && pointCount > 2 && first.Column == column - 1 && first.Row == row)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column - 1, row];
                        GridPoint p2 = this.grid[column, row];
                        if (!this.horizontalVisited[column - 1, row] && p1.Value <= level && p2.Value >= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column - 1;
                            next.Row = row;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = false;
                            candidates.Add(next);
                        }
                    }
                    if (column + 1 < this.columnCount)
                    {
                        if (!first.Vertical && pointCount > 2 && first.Column == column && first.Row == row)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column, row];
                        GridPoint p2 = this.grid[column + 1, row];
                        if (!this.horizontalVisited[column, row] && p1.Value >= level && p2.Value <= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column;
                            next.Row = row;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = false;
                            candidates.Add(next);
                        }
                    }
                    if (column - 1 >= 0)
                    {
                        if (!first.Vertical && pointCount > 2 && first.Column == column - 1 && first.Row == row + 1)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column - 1, row + 1];
                        GridPoint p2 = this.grid[column, row + 1];
                        if (!this.horizontalVisited[column - 1, row + 1] && p1.Value >= level && p2.Value <= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column - 1;
                            next.Row = row + 1;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = false;
                            candidates.Add(next);
                        }
                    }
                    if (column + 1 < this.columnCount)
                    {
                        if (!first.Vertical && pointCount > 2 && first.Column == column && first.Row == row + 1)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column, row + 1];
                        GridPoint p2 = this.grid[column + 1, row + 1];
                        if (!this.horizontalVisited[column, row + 1] && p1.Value <= level && p2.Value >= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column;
                            next.Row = row + 1;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = false;
                            candidates.Add(next);
                        }
                    }
                }
            }
            else
            {
                // Horizontal current edge: the candidates are the parallel horizontal edges at row
                // - 1 and row + 1, plus the vertical edges at columns column and column + 1 in the
                // cells below and above.
                if (current.To.Value > current.From.Value)
                {
                    // Rising edge: grid[column, row] is the low node and grid[column + 1, row] the
                    // high one.
                    if (row - 1 >= 0)
                    {
                        if (!first.Vertical && pointCount > 2 && first.Column == column && first.Row == row - 1)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column, row - 1];
                        GridPoint p2 = this.grid[column + 1, row - 1];
                        if (!this.horizontalVisited[column, row - 1] && p1.Value <= level && p2.Value >= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column;
                            next.Row = row - 1;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = false;
                            candidates.Add(next);
                        }
                    }
                    if (row + 1 < this.rowCount)
                    {
                        if (!first.Vertical && pointCount > 2 && first.Column == column && first.Row == row + 1)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column, row + 1];
                        GridPoint p2 = this.grid[column + 1, row + 1];
                        if (!this.horizontalVisited[column, row + 1] && p1.Value <= level && p2.Value >= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column;
                            next.Row = row + 1;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = false;
                            candidates.Add(next);
                        }
                    }
                    if (row - 1 >= 0)
                    {
                        if (first.Vertical && pointCount > 2 && first.Column == column && first.Row == row - 1)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column, row - 1];
                        GridPoint p2 = this.grid[column, row];
                        // The vertical edge below the low node has that node as its To end, so its
                        // From end must be at or above the level.
                        if (!this.verticalVisited[column, row - 1] && p1.Value >= level && p2.Value <= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column;
                            next.Row = row - 1;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = true;
                            candidates.Add(next);
                        }
                    }
                    if (row - 1 >= 0)
                    {
                        if (first.Vertical && pointCount > 2 && first.Column == column + 1 && first.Row == row - 1)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column + 1, row - 1];
                        GridPoint p2 = this.grid[column + 1, row];
                        // The vertical edge below the high node grid[column + 1, row] has it as
                        // its To end, so its From end must be at or below the level.
                        if (!this.verticalVisited[column + 1, row - 1] && p1.Value <= level && p2.Value >= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column + 1;
                            next.Row = row - 1;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = true;
                            candidates.Add(next);
                        }
                    }
                    if (row + 1 < this.rowCount)
                    {
                        if (first.Vertical && pointCount > 2 && first.Column == column && first.Row == row)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column, row];
                        GridPoint p2 = this.grid[column, row + 1];
                        // The vertical edge above the low node has it as its From end, so its To
                        // end must be at or above the level.
                        if (!this.verticalVisited[column, row] && p1.Value <= level && p2.Value >= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column;
                            next.Row = row;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = true;
                            candidates.Add(next);
                        }
                    }
                    if (row + 1 < this.rowCount)
                    {
                        if (first.Vertical && pointCount > 2 && first.Column == column + 1 && first.Row == row)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column + 1, row];
                        GridPoint p2 = this.grid[column + 1, row + 1];
                        // The vertical edge above the high node has it as its From end, so its To
                        // end must be at or below the level.
                        if (!this.verticalVisited[column + 1, row] && p1.Value >= level && p2.Value <= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column + 1;
                            next.Row = row;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = true;
                            candidates.Add(next);
                        }
                    }
                }
                else
                {
                    // Falling or flat horizontal edge: grid[column, row] is the high node, and
                    // every test mirrors the rising case.
                    if (row - 1 >= 0)
                    {
                        if (!first.Vertical && pointCount > 2 && first.Column == column && first.Row == row - 1)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column, row - 1];
                        GridPoint p2 = this.grid[column + 1, row - 1];
                        if (!this.horizontalVisited[column, row - 1] && p1.Value >= level && p2.Value <= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column;
                            next.Row = row - 1;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = false;
                            candidates.Add(next);
                        }
                    }
                    if (row + 1 < this.rowCount)
                    {
                        if (!first.Vertical && pointCount > 2 && first.Column == column && first.Row == row + 1)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column, row + 1];
                        GridPoint p2 = this.grid[column + 1, row + 1];
                        if (!this.horizontalVisited[column, row + 1] && p1.Value >= level && p2.Value <= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column;
                            next.Row = row + 1;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = false;
                            candidates.Add(next);
                        }
                    }
                    if (row - 1 >= 0)
                    {
                        if (first.Vertical && pointCount > 2 && first.Column == column && first.Row == row - 1)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column, row - 1];
                        GridPoint p2 = this.grid[column, row];
                        if (!this.verticalVisited[column, row - 1] && p1.Value <= level && p2.Value >= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column;
                            next.Row = row - 1;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = true;
                            candidates.Add(next);
                        }
                    }
                    if (row - 1 >= 0)
                    {
                        if (first.Vertical && pointCount > 2 && first.Column == column + 1 && first.Row == row - 1)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column + 1, row - 1];
                        GridPoint p2 = this.grid[column + 1, row];
                        if (!this.verticalVisited[column + 1, row - 1] && p1.Value >= level && p2.Value <= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column + 1;
                            next.Row = row - 1;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = true;
                            candidates.Add(next);
                        }
                    }
                    if (row + 1 < this.rowCount)
                    {
                        if (first.Vertical && pointCount > 2 && first.Column == column && first.Row == row)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column, row];
                        GridPoint p2 = this.grid[column, row + 1];
                        if (!this.verticalVisited[column, row] && p1.Value >= level && p2.Value <= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column;
                            next.Row = row;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = true;
                            candidates.Add(next);
                        }
                    }
                    if (row + 1 < this.rowCount)
                    {
                        if (first.Vertical && pointCount > 2 && first.Column == column + 1 && first.Row == row)
                        {
                            next = first;
                            closed = true;
                            return true;
                        }
                        GridPoint p1 = this.grid[column + 1, row];
                        GridPoint p2 = this.grid[column + 1, row + 1];
                        if (!this.verticalVisited[column + 1, row] && p1.Value <= level && p2.Value >= level)
                        {
                            next.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            next.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            next.Column = column + 1;
                            next.Row = row;
                            next.From = p1;
                            next.To = p2;
                            next.Vertical = true;
                            candidates.Add(next);
                        }
                    }
                }
            }
            // No unvisited neighbour crosses the level; next is still a default LinePoint and
            // TraceLine ends the piece.
            if (candidates.Count == 0)
            {
                return false;
            }
            int count = candidates.Count;
            // Among several candidates, the one with the highest ratio of its edge's value span to
            // its distance from the current crossing wins, which favours the steepest nearby edge.
            // Example: spans 4 and 3 at distances 2 and 1 give ratios 2 and 3, so the second
            // candidate is chosen.
            double best = 0.0;
            int bestIndex = 0;
            {
                for (int k = 0; k < count; k++)
                {
                    LinePoint candidate = candidates[k];
                    // Value span across the candidate's whole edge, made non-negative.
                    double difference = candidate.From.Value - candidate.To.Value;
                    if (difference < 0.0)
                    {
                        difference = -difference;
                    }
                    // Euclidean distance in world coordinates between the current crossing and the
                    // candidate's crossing.
                    double distance = System.Math.Sqrt((current.Point.X - candidate.Point.X) * (current.Point.X - candidate.Point.X) + (current.Point.Y - candidate.Point.Y) * (current.Point.Y - candidate.Point.Y));
                    double ratio;
                    // A candidate at the same position as the current point, such as two edges
                    // crossing at a shared node that lies exactly on the level, gets the largest
                    // possible ratio.
                    if (distance == 0.0)
                    {
                        ratio = double.MaxValue;
                    }
                    else
                    {
                        ratio = difference / distance;
                    }
                    // The strict comparison keeps the earliest of equal ratios, and when every
                    // ratio is 0 the candidate at index 0 is returned.
                    if (ratio > best)
                    {
                        best = ratio;
                        bestIndex = k;
                    }
                } //for
            }
            next = candidates[bestIndex];
            return true;
        }

        /// <summary>
        /// Finds the next unvisited edge whose end values straddle the level, returning false when
        /// none is left. The search order is the bottom row, top row, left column and right column,
        /// then interior rows and interior columns, so unvisited border crossings are taken before
        /// any interior one. Each line found empty moves its cursor inward so later calls skip it.
        /// An exception also yields false.
        /// </summary>
        private bool FindStartPoint(double level, out LinePoint start)
        {
            start = new LinePoint();
            try
            {
                // Row 0 is scanned only while nextRow still points at it; once the row has no
                // unvisited crossing, nextRow moves to 1 and later calls skip this block.
                if (this.nextRow == 0)
                {
                    if (this.FindOnHorizontalLine(level, 0, ref start))
                    {
                        return true;
                    }
                    this.nextRow++;
                }
                // Top border row, handled the same way through lastRow.
                if (this.lastRow == this.rowCount - 1)
                {
                    if (this.FindOnHorizontalLine(level, this.rowCount - 1, ref start))
                    {
                        return true;
                    }
                    this.lastRow--;
                }
                // Left border column, scanned for vertical edges and retired through nextColumn.
                if (this.nextColumn == 0)
                {
                    if (this.FindOnVerticalLine(level, 0, ref start))
                    {
                        return true;
                    }
                    this.nextColumn++;
                }
                // Right border column, retired through lastColumn.
                if (this.lastColumn == this.columnCount - 1)
                {
                    if (this.FindOnVerticalLine(level, this.columnCount - 1, ref start))
                    {
                        return true;
                    }
                    this.lastColumn--;
                }
                int row;
                // Interior horizontal rows. nextRow advances with each row found empty, so the
                // next call resumes at the first row that may still hold a crossing.
                for (row = this.nextRow; row <= this.lastRow; row++)
                {
                    if (this.FindOnHorizontalLine(level, row, ref start))
                    {
                        return true;
                    }
                    this.nextRow++;
                }
                int column;
                // Interior vertical columns, reached only after every row from nextRow to lastRow
                // has come up empty.
                for (column = this.nextColumn; column <= this.lastColumn; column++)
                {
                    if (this.FindOnVerticalLine(level, column, ref start))
                    {
                        return true;
                    }
                    this.nextColumn++;
                }
            }
            catch (System.Exception)
            {
            }
            // Reached when no line holds an unvisited crossing, or when an exception cut the
            // search short.
            return false;
        }
        /// <summary>
        /// Finds the first line crossing point in the given horizontal lattice line and puts it to the given point
        /// </summary>
        private bool FindOnHorizontalLine(double level, int row, ref LinePoint point)
        {
            GridPoint p1;
            GridPoint p2;

            // Walks the row left to right, so the unvisited crossing with the smallest column is
            // returned; point is written only when one is found.
            for (int column = 0; column < this.columnCount - 1; column++)
            {
                p1 = this.grid[column, row];
                p2 = this.grid[column + 1, row];
                if (!this.horizontalVisited[column, row])
                {
                    // One end must be strictly below the level and the other at or above it. With
                    // level 5, the values 3 and 5 qualify, while 5 and 5 or 5 and 7 do not. An
                    // edge with equal ends therefore never qualifies, and the interpolation below
                    // never divides by zero.
                    if ((p1.Value < level && level <= p2.Value) || (p2.Value < level && level <= p1.Value))
                    {
                        point.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                        point.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                        point.Column = column;
                        point.Row = row;
                        point.From = p1;
                        point.To = p2;
                        point.Vertical = false;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Finds the first line crossing point in the given vertical lattice line and puts it to the given point
        /// </summary>
        private bool FindOnVerticalLine(double level, int column, ref LinePoint point)
        {
            {
                GridPoint p1;
                GridPoint p2;

                // Walks the column bottom to top, using the same straddle test as the row scan.
                for (int row = 0; row < this.rowCount - 1; row++)
                {
                    p1 = this.grid[column, row];
                    p2 = this.grid[column, row + 1];
                    if (!this.verticalVisited[column, row])
                    {
                        // A node exactly at the level counts only on edges whose other end lies
                        // strictly below the level.
                        if ((p1.Value < level && level <= p2.Value) || (p2.Value < level && level <= p1.Value))
                        {
                            point.Point.X = (level - p1.Value) * (p2.X - p1.X) / (p2.Value - p1.Value) + p1.X;
                            point.Point.Y = (level - p1.Value) * (p2.Y - p1.Y) / (p2.Value - p1.Value) + p1.Y;
                            point.Column = column;
                            point.Row = row;
                            point.From = p1;
                            point.To = p2;
                            point.Vertical = true;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Merges one pair of pieces whose ends lie within tolerance lattice steps of each other in
        /// both column and row index, and returns true. It returns false when no pair qualifies or
        /// when an exception occurs. For each pair, four end pairings are tried in order: start to
        /// start, start to end, end to start, end to end. Returning right after a merge keeps the
        /// loop from using the stale count.
        /// </summary>
        private bool JoinLines(System.Collections.Generic.List<LinePoint[]> lines, int tolerance)
        {
            try
            {
                int count = lines.Count;
                // Every ordered pair is visited, so each pairing is also tried with the roles of
                // the two pieces swapped.
                for (int index = 0; index < count; index++)
                {
                    LinePoint[] line = lines[index];
                    for (int j = 0; j < count; j++)
                    {
                        // Both pieces need at least two points, because the end checks below read
                        // the second and second-to-last entries.
                        if (j != index && lines[index].Length >= 2 && lines[j].Length >= 2)
                        {
                            LinePoint[] other = lines[j];
                            int dx = line[0].Column - other[0].Column;
                            int dy = line[0].Row - other[0].Row;
                            int lineLength = line.Length;
                            int otherLength = other.Length;
                            // Start meets start. Line is reversed so its start lands at the
                            // junction, and other follows in its own order. Example with tolerance
                            // 1: line starting at edge (4, 4) and other starting at (5, 3) give dx
                            // = -1 and dy = 1, so they are joined.
                            if (-tolerance <= dx && dx <= tolerance && -tolerance <= dy && dy <= tolerance)
                            {
                                LinePoint[] joined = new LinePoint[lineLength + otherLength];
                                int pos = 0;
                                int k;
                                for (k = lineLength - 1; k >= 0; k--)
                                {
                                    joined[pos++] = line[k];
                                }
                                for (int m = 0; m < otherLength; m++)
                                {
                                    joined[pos++] = other[m];
                                }
                                // The merged piece takes line's slot and other's slot is removed,
                                // so lines.Count drops by one.
                                lines[index] = joined;
                                lines.RemoveAt(j);
                                return true;
                            }
                            // Start of line against the end of other; other's second-to-last point
                            // may also serve as the match.
                            dx = line[0].Column - other[otherLength - 1].Column;
                            dy = line[0].Row - other[otherLength - 1].Row;
                            int dxFirstPrev = line[0].Column - other[otherLength - 2].Column;
                            int dyFirstPrev = line[0].Row - other[otherLength - 2].Row;
                            bool dropOtherLast = true;
                            // Other's last point is kept when it is at least as close to line's
                            // start, by squared index distance, as its second-to-last point;
                            // otherwise it is left out of the join. Example: line[0] at (4, 4),
                            // other's last at (6, 4) and its second-to-last at (5, 4) give 4
                            // against 1, so the last point is dropped.
                            if (dx * dx + dy * dy <= dxFirstPrev * dxFirstPrev + dyFirstPrev * dyFirstPrev)
                            {
                                dropOtherLast = false;
                            }
                            if (-tolerance <= dx && dx <= tolerance && -tolerance <= dy && dy <= tolerance || -tolerance <= dxFirstPrev && dxFirstPrev <= tolerance && -tolerance <= dyFirstPrev && dyFirstPrev <= tolerance)
                            {
                                if (dropOtherLast)
                                {
                                    otherLength--;
                                }
                                // The result is other, possibly without its last point, followed
                                // by line, so line's start directly follows other's end.
                                LinePoint[] joined = new LinePoint[lineLength + otherLength];
                                int pos = 0;
                                for (int k = 0; k < otherLength; k++)
                                {
                                    joined[pos++] = other[k];
                                }
                                int m;
                                for (m = 0; m < lineLength; m++)
                                {
                                    joined[pos++] = line[m];
                                }
                                lines[index] = joined;
                                lines.RemoveAt(j);
                                return true;
                            }
                            // End of line against the start of other; line's second-to-last point
                            // may also serve as the match.
                            dx = line[lineLength - 1].Column - other[0].Column;
                            dy = line[lineLength - 1].Row - other[0].Row;
                            int dxPrevFirst = line[lineLength - 2].Column - other[0].Column;
                            int dyPrevFirst = line[lineLength - 2].Row - other[0].Row;
                            // dropOne is set when line's second-to-last point is strictly closer
                            // to other's start than line's last point; the result is then one
                            // shorter and copying of line begins at index 1.
                            bool dropOne = true;
                            if (dx * dx + dy * dy <= dxPrevFirst * dxPrevFirst + dyPrevFirst * dyPrevFirst)
                            {
                                dropOne = false;
                            }
                            if (-tolerance <= dx && dx <= tolerance && -tolerance <= dy && dy <= tolerance || -tolerance <= dxPrevFirst && dxPrevFirst <= tolerance && -tolerance <= dyPrevFirst && dyPrevFirst <= tolerance)
                            {
                                int lineStart = 0;
                                int joinedLength = lineLength + otherLength;
                                if (dropOne)
                                {
                                    lineStart = 1;
                                    joinedLength--;
                                }
                                LinePoint[] joined = new LinePoint[joinedLength];
                                int pos = 0;
                                for (int k = lineStart; k < lineLength; k++)
                                {
                                    joined[pos++] = line[k];
                                }
                                int m;
                                for (m = 0; m < otherLength; m++)
                                {
                                    joined[pos++] = other[m];
                                }
                                lines[index] = joined;
                                lines.RemoveAt(j);
                                return true;
                            }
                            // End meets end. Four squared distances between the last two points of
                            // each piece are compared, and closest records the nearest pair,
                            // earlier pairs winning ties: 0 is last to last, 1 is line's
                            // second-to-last to other's last, 2 is second-to-last to
                            // second-to-last, 3 is line's last to other's second-to-last.
                            dx = line[lineLength - 1].Column - other[otherLength - 1].Column;
                            dy = line[lineLength - 1].Row - other[otherLength - 1].Row;
                            int dxPrevLast = line[lineLength - 2].Column - other[otherLength - 1].Column;
                            int dyPrevLast = line[lineLength - 2].Row - other[otherLength - 1].Row;
                            int dxPrevPrev = line[lineLength - 2].Column - other[otherLength - 2].Column;
                            int dyPrevPrev = line[lineLength - 2].Row - other[otherLength - 2].Row;
                            int dxLastPrev = line[lineLength - 1].Column - other[otherLength - 2].Column;
                            int dyLastPrev = line[lineLength - 1].Row - other[otherLength - 2].Row;
                            int closest = 0;
                            int minDistance = dx * dx + dy * dy;
                            int distance = dxPrevLast * dxPrevLast + dyPrevLast * dyPrevLast;
                            if (distance < minDistance)
                            {
                                minDistance = distance;
                                closest = 1;
                            }
                            distance = dxPrevPrev * dxPrevPrev + dyPrevPrev * dyPrevPrev;
                            if (distance < minDistance)
                            {
                                minDistance = distance;
                                closest = 2;
                            }
                            distance = dxLastPrev * dxLastPrev + dyLastPrev * dyLastPrev;
                            if (distance < minDistance)
                            {
                                minDistance = distance;
                                closest = 3;
                            }
                            // The pieces are joined when any of the four pairs is within tolerance
                            // in both index directions.
                            if (-tolerance <= dx && dx <= tolerance && -tolerance <= dy && dy <= tolerance || (-tolerance <= dxPrevLast && dxPrevLast <= tolerance && -tolerance <= dyPrevLast && dyPrevLast <= tolerance || (-tolerance <= dxPrevPrev && dxPrevPrev <= tolerance && -tolerance <= dyPrevPrev && dyPrevPrev <= tolerance || -tolerance <= dxLastPrev && dxLastPrev <= tolerance && -tolerance <= dyLastPrev && dyLastPrev <= tolerance)))
                            {
                                int lineStart = 0;
                                int joinedLength = lineLength + otherLength;
                                int otherCount = otherLength;
                                // For closest 1 and 2, copying of line starts at index 1. For
                                // closest 2 and 3, other's last point is left out, since other is
                                // copied backwards from otherCount - 1. joinedLength shrinks by
                                // one for each point left out.
                                if (closest == 1)
                                {
                                    lineStart = 1;
                                    joinedLength--;
                                }
                                else
                                {
                                    if (closest == 2)
                                    {
                                        lineStart = 1;
                                        joinedLength--;
                                        otherCount--;
                                        joinedLength--;
                                    }
                                    else
                                    {
                                        if (closest == 3)
                                        {
                                            otherCount--;
                                            joinedLength--;
                                        }
                                    }
                                }
                                LinePoint[] joined = new LinePoint[joinedLength];
                                int pos = 0;
                                for (int k = lineStart; k < lineLength; k++)
                                {
                                    joined[pos++] = line[k];
                                }
                                int m;
                                // Other is appended in reverse, so its end sits at the junction
                                // and its start becomes the end of the merged piece.
                                for (m = otherCount - 1; m >= 0; m--)
                                {
                                    joined[pos++] = other[m];
                                }
                                lines[index] = joined;
                                lines.RemoveAt(j);
                                return true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            // No pair was joined, or an exception ended the pass; either way the caller's do-while
            // loop stops.
            return false;
        }
    }
}
