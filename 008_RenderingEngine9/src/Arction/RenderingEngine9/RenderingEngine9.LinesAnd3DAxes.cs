/*
 * Builds vertex data for drawing: 2D line segments, filled stock-series rectangles, 3D axis quads
 * and 3D lines. The 2D builders fill Vertex9 arrays, and the swuia flag decides whether an array
 * is kept raw or converted with ToVertexBuffer. 3D axes follow a fixed call order:
 * Initialize3DAxisDrawData allocates and colors three meshes, then Update3DAxisPosition and
 * Update3DAxisNibPosition write six positions per quad at a caller-held cursor and turn the
 * normals toward the camera. 3D lines either keep plain vertices or raw coordinates, or become one
 * oriented cylinder per segment, merged into a single triangle-list mesh. Data objects being
 * replaced are disposed once their successor exists.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Threading.Tasks;

namespace Arction.RenderingEngine9 {
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        #region Draw data

        /// <summary>
        /// Builds 2D draw data for separate segments, taken as point pairs (0–1, 2–3, ...), and
        /// stores it in ddRef. Null or empty input disposes the old data and leaves ddRef null.
        /// Solid lines of width exactly 1 become a line-segment list. Other solid widths become a
        /// triangle list with six vertices per segment, using angles[i] for segment i, so angles
        /// needs at least points.Length / 2 entries. Patterned lines go to MakeLineDrawData with
        /// true and LineJointMitering.None.
        /// </summary>
        public override void MakeLineSegmentsDrawData(ref DrawData ddRef, PointFloat[] points, float[] angles, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color)
        {
            if (points == null || points.Length < 1)
            {
                if (ddRef != null) { ddRef.Dispose(); ddRef = null; }
                return;
            }

            // Only solid lines use the direct vertex paths below. The old ddRef is disposed
            // before being replaced in this branch.
            if (linePattern == LinePattern.Solid)
            {
                DrawDataPrim9 dd = new DrawDataPrim9(this);

                // Only a width equal to 1 takes the thin path; widths such as 0.5 or 1.5 go
                // through the wide triangle builder.
                if (width == 1)
                {
                    dd.primitiveType = PrimitiveType9.LineSegments;
                    var vertexBuffer = this.MakeThinLineVertices(points, color);
                    // When swuia is set, the raw Vertex9 array is kept in vertices_0_dx9;
                    // otherwise ToVertexBuffer converts it into vertices. Every 2D builder in this
                    // file makes the same choice.
                    if (swuia) { dd.vertices_0_dx9 = vertexBuffer; }
                    else { dd.vertices = ToVertexBuffer(vertexBuffer); }
                }
                else
                {
                    dd.primitiveType = PrimitiveType9.TriangleList;
                    var vertexBuffer = this.MakeWideLineVertices(points, angles, width, linePattern, patternScale, aa, color, null);
                    if (swuia) { dd.vertices_0_dx9 = vertexBuffer; }
                    else { dd.vertices = ToVertexBuffer(vertexBuffer); }
                }

                // The old data stays in ddRef until the replacement is fully built; only then is
                // it disposed and swapped.
                DrawData.Dispose(ddRef);
                ddRef = dd;
            }
            else
            {
                MakeLineDrawData(ref ddRef, points, true, width, linePattern, patternScale, aa, color, LineJointMitering.None, false, false);
            }
        }

        /// <summary>
        /// Copies points one to one into a line-list vertex array with a single color. Returns null
        /// for fewer than two points.
        /// </summary>
        private Vertex9[] MakeThinLineVertices(PointFloat[] coordinates, int color)
        {
            if (coordinates == null || coordinates.Length < 2)
            {
                return null;
            }
            var numOfPoints = coordinates.Length;
            var vertices = new Vertex9[numOfPoints];
            vertices[0].X = coordinates[0].X;
            vertices[0].Y = coordinates[0].Y;
            vertices[0].Color = color;
            for (int i = 1; i < numOfPoints; i++)
            {
                // A pair whose two ends are equal would have zero length. So when a point at an
                // odd index, the second end of a pair, matches its predecessor, its X moves by
                // one: (5,5),(5,5) becomes (5,5),(6,5). A match at an even index starts a new pair
                // and is left alone.
                if (coordinates[i] == coordinates[i - 1] && i % 2 != 0)
                {
                    vertices[i].X = coordinates[i].X + 1;
                    vertices[i].Y = coordinates[i].Y;
                }
                else
                {
                    vertices[i].X = coordinates[i].X;
                    vertices[i].Y = coordinates[i].Y;
                }
                vertices[i].Color = color;
            }
            return vertices;
        }

        /// <summary>
        /// Expands each point pair into a quad made of two triangles, six vertices per segment,
        /// offset width/2 to each side by CalculateLineCornerPoints. A trailing unpaired point is
        /// ignored, so 5 points give iter = 2 and a 12-vertex array. Returns null for fewer than
        /// two points.
        /// </summary>
        private Vertex9[] MakeWideLineVertices(PointFloat[] coordinates, float[] angles, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, int[] arrayColors)
        {
            var numberPoints = coordinates.Length;
            var numOfItems = color;
            // If no per-point colors are given, or their count differs from the point count, every
            // point takes the single color held in numOfItems. This runs before the point-count
            // check.
            if (arrayColors == null || arrayColors.Length != coordinates.Length)
            {
                arrayColors = new int[numberPoints];
                for (int i = 0; i < numberPoints; i++) { arrayColors[i] = numOfItems; }
            }

            if (numberPoints < 2)
            {
                return null;
            }

            float separation = width / 2f;

            // Integer division: segment i uses points 2i and 2i+1 and angles[i].
            int iter = numberPoints / 2;
            Vertex9[] pointArray = new Vertex9[iter * 6];

            PointFloat pointOne = new PointFloat();
            PointFloat pointTwo = new PointFloat();
            PointFloat pointThree = new PointFloat();
            PointFloat pointFour = new PointFloat();

            int colOne = 0;
            int colTwo = 0;
            int strInd = 0;
            int point1 = 0;
            int point2 = 0;

            for (int i = 0; i < iter; i++)
            {
                point1 = i * 2;
                point2 = point1 + 1;
                // Corners one and two take the first point's color, and corners three and four
                // take the second point's color, so differing colors interpolate along the
                // segment.
                colOne = arrayColors[point1];
                colTwo = arrayColors[point2];

                RenderingEngineBase.CalculateLineCornerPoints(angles[i], separation, coordinates[point1], coordinates[point2], out pointOne, out pointTwo, out pointThree, out pointFour);

                //Adjust proper drawing
                if (angles[i] == (float)Math.PI || angles[i] == 0)
                {
                    // Applies only to segments at an angle of exactly 0 or π with normal
                    // antialiasing. Corners three and four then move one unit left, unless that
                    // would put corner three exactly on corner one's X. Example: one.X = 10 and
                    // three.X = 20 gives 19, while one.X = 10 and three.X = 11 stays unchanged.
                    if (aa == LineAntialias.Normal && pointThree.X - 1 != pointOne.X)
                    {
                        pointThree.X -= 1;
                        pointFour.X -= 1;
                    }
                }

                // The triangles are corners (1, 4, 2) and (1, 3, 4). They share the edge from
                // corner one to corner four.
                pointArray[strInd].X = pointOne.X;
                pointArray[strInd].Y = pointOne.Y;
                pointArray[strInd].Color = colOne;
                strInd += 1;

                pointArray[strInd].X = pointFour.X;
                pointArray[strInd].Y = pointFour.Y;
                pointArray[strInd].Color = colTwo;
                strInd += 1;

                pointArray[strInd].X = pointTwo.X;
                pointArray[strInd].Y = pointTwo.Y;
                pointArray[strInd].Color = colOne;
                strInd += 1;

                pointArray[strInd].X = pointOne.X;
                pointArray[strInd].Y = pointOne.Y;
                pointArray[strInd].Color = colOne;
                strInd += 1;

                pointArray[strInd].X = pointThree.X;
                pointArray[strInd].Y = pointThree.Y;
                pointArray[strInd].Color = colTwo;
                strInd += 1;

                pointArray[strInd].X = pointFour.X;
                pointArray[strInd].Y = pointFour.Y;
                pointArray[strInd].Color = colTwo;
                strInd += 1;
            }

            return pointArray;
        }

        /// <summary>
        /// Builds one triangle-list draw data with a filled rectangle per stock point, six vertices
        /// each, so n points give 6n vertices. CloseAboveOpen chooses between the up and down fill
        /// and gradient colors. Left-edge vertices take the base color and right-edge vertices the
        /// gradient color, giving a left-to-right blend. A Solid gradient type makes both colors
        /// the same. points must not be null, because points.Length is read directly.
        /// </summary>
        public override DrawData MakeRectangleDrawData(StockSeriesPointCoordinates[] points, ColorRD colorFillUp, ColorRD colorFillUpG, ColorRD colorFillDown, ColorRD colorFillDownG, GradientFill gradientFillTypeUp, GradientFill gradientFillTypeDown)
        {
            DrawDataPrim9 ddRef = new DrawDataPrim9(this);
            // The line settings are fixed defaults; the visible fill comes only from the
            // per-vertex colors set below.
            ddRef.antialias = LineAntialias.None;
            ddRef.color = System.Drawing.Color.Black;
            ddRef.linePattern = LinePattern.Solid;
            ddRef.patternScale = 1;
            ddRef.lineWidth = 1;
            ddRef.primitiveType = PrimitiveType9.TriangleList;

            int num = points.Length;
            Vertex9[] vertexBuffer = new Vertex9[num * 2 * 3]; //TriangleList

            int vertexColor;
            int iPositionArray = 0;
            int gColor;
            int fillColor = colorFillUp.ToArgb();
            int filColG = colorFillUpG.ToArgb();
            int fillColorD = colorFillDown.ToArgb();
            int filColG_D = colorFillDownG.ToArgb();

            float posX2 = 0;
            float posY2 = 0;
            float width2 = 0;
            float height2 = 0;

            for (int iCnt = 0; iCnt < num; iCnt++)  //Set a Vertex Position and color according to number of vertices
            {
                StockSeriesPointCoordinates tupla = points[iCnt];
                if (tupla.CloseAboveOpen == true)
                {
                    vertexColor = fillColor;
                    gColor = filColG;
                    if (gradientFillTypeUp == GradientFill.Solid)
                        gColor = vertexColor;
                }
                else
                {
                    vertexColor = fillColorD;
                    gColor = filColG_D;
                    if (gradientFillTypeDown == GradientFill.Solid)
                        gColor = vertexColor;
                }
                RectangleRD rect = tupla.Range;
                posX2 = rect.X;
                posY2 = rect.Y;
                width2 = rect.Width;
                height2 = rect.Height;

                // The triangles are (X,Y), (X+W,Y), (X,Y+H) and then (X+W,Y), (X+W,Y+H), (X,Y+H).
                // Example: X=10, Y=20, Width=4, Height=30 gives corners (10,20), (14,20), (10,50)
                // and (14,50). The second triangle is (14,20), (14,50), (10,50).
                vertexBuffer[iPositionArray].X = posX2;
                vertexBuffer[iPositionArray].Y = posY2;
                vertexBuffer[iPositionArray].Color = vertexColor;
                iPositionArray += 1;

                vertexBuffer[iPositionArray].X = posX2 + width2;
                vertexBuffer[iPositionArray].Y = posY2;
                vertexBuffer[iPositionArray].Color = gColor;
                iPositionArray += 1;

                vertexBuffer[iPositionArray].X = posX2;
                vertexBuffer[iPositionArray].Y = posY2 + height2;
                vertexBuffer[iPositionArray].Color = vertexColor;
                iPositionArray += 1;

                vertexBuffer[iPositionArray].X = posX2 + width2;
                vertexBuffer[iPositionArray].Y = posY2;
                vertexBuffer[iPositionArray].Color = gColor;
                iPositionArray += 1;

                vertexBuffer[iPositionArray].X = posX2 + width2;
                vertexBuffer[iPositionArray].Y = posY2 + height2;
                vertexBuffer[iPositionArray].Color = gColor;
                iPositionArray += 1;

                vertexBuffer[iPositionArray].X = posX2;
                vertexBuffer[iPositionArray].Y = posY2 + height2;
                vertexBuffer[iPositionArray].Color = vertexColor;
                iPositionArray += 1;
            }
            if (swuia) { ddRef.vertices_0_dx9 = vertexBuffer; }
            else { ddRef.vertices = ToVertexBuffer(vertexBuffer); }
            return ddRef;
        }

        /// <summary>
        /// Allocates three triangle-list meshes, for the axis body and its two end nibs, each with
        /// axisVertexCount vertices. Only colors are set here. Update3DAxisPosition and
        /// Update3DAxisNibPosition write the positions later, six per quad, so axisVertexCount must
        /// cover every vertex those calls will write.
        /// </summary>
        public override void Initialize3DAxisDrawData(int axisColor, int nibColorBegin, int nibColorEnd, int axisVertexCount, bool reversed, out DrawData ddAxis, out DrawData ddNibBegin, out DrawData ddNibEnd)
        {
            var drawDataAxis = new DrawDataPrim9_3D(this);
            var drawDataNibBegin = new DrawDataPrim9_3D(this);
            var drawDataNibEnd = new DrawDataPrim9_3D(this);
            drawDataAxis.primitiveType = DrawDataType3D.TriangleList;
            drawDataNibBegin.primitiveType = DrawDataType3D.TriangleList;
            drawDataNibEnd.primitiveType = DrawDataType3D.TriangleList;
            drawDataAxis.vertices3D = new VertexNormal9_3D[axisVertexCount];
            drawDataNibBegin.vertices3D = new VertexNormal9_3D[axisVertexCount];
            drawDataNibEnd.vertices3D = new VertexNormal9_3D[axisVertexCount];

            //Assign color
            for (int i = 0; i < axisVertexCount; i++)
            {
                drawDataAxis.vertices3D[i].ColorValue = axisColor;
                // A reversed axis swaps the nib colors: the begin nib gets nibColorEnd and the end
                // nib gets nibColorBegin.
                if (reversed)
                {
                    drawDataNibBegin.vertices3D[i].ColorValue = nibColorEnd;
                    drawDataNibEnd.vertices3D[i].ColorValue = nibColorBegin;
                }
                else
                {
                    drawDataNibBegin.vertices3D[i].ColorValue = nibColorBegin;
                    drawDataNibEnd.vertices3D[i].ColorValue = nibColorEnd;
                }
            }

            ddAxis = drawDataAxis;
            ddNibBegin = drawDataNibBegin;
            ddNibEnd = drawDataNibEnd;
        }

        /// <summary>
        /// Replaces drawData with an empty 3D mesh of the given primitive type. The mesh holds
        /// pointCount vertices in the vertices array, not vertices3D, and the old mesh is disposed.
        /// Update3DDrawDataPoint then fills it one vertex at a time.
        /// </summary>
        public override void Initialize3DVertices(int pointCount, DrawDataType3D ddType, ref DrawData drawData)
        {
            var v = new DrawDataPrim9_3D(this);
            v.vertices = new Vertex9_3D[pointCount];
            v.primitiveType = ddType;
            if (drawData != null)
            {
                DrawData.Dispose(drawData);
            }
            drawData = v;
        }

        /// <summary>
        /// Writes one axis quad as the triangles (v1, v2, v4) and (v4, v3, v1) at the shared cursor
        /// iVertex. The cursor advances by six, so successive calls append quads. Normals are then
        /// recomputed over the whole vertex array, not only the new quad.
        /// </summary>
        public override void Update3DAxisPosition(ref DrawData dd, ref int iVertex, ref Vector3 v1, ref Vector3 v2, ref Vector3 v3, ref Vector3 v4, ref Vector3 cameraLoc, bool oppositeNormals)
        {
            var drawData0 = dd as DrawDataPrim9_3D;

            drawData0.vertices3D[iVertex++].PositionValue = v1;
            drawData0.vertices3D[iVertex++].PositionValue = v2;
            drawData0.vertices3D[iVertex++].PositionValue = v4;
            drawData0.vertices3D[iVertex++].PositionValue = v4;
            drawData0.vertices3D[iVertex++].PositionValue = v3;
            drawData0.vertices3D[iVertex++].PositionValue = v1;

            CalculateNormals(drawData0.vertices3D, oppositeNormals);

            // Compares the vector from the camera to vertex 0 with that vertex's normal. An angle
            // below 90 degrees means the normal points away from the camera, so every normal is
            // flipped. Example: camera at the origin, vertex at (0,0,5) and normal (0,0,1) give an
            // angle of 0, so the normals are inverted.
            if (RenderingEngineBase.CalcAngleBetweenVectors(drawData0.vertices3D[0].NormalValue, drawData0.vertices3D[0].PositionValue - cameraLoc) < Math.PI / 2)
            {
                InvertNormals(drawData0.vertices3D);
            }
        }

        /// <summary>
        /// Works like Update3DAxisPosition but writes the nib quad as (v1, v4, v2) and (v2, v4,
        /// v3). This splits the quad along the v2–v4 diagonal instead of v1–v4, and the same normal
        /// recalculation and camera-facing flip follow.
        /// </summary>
        public override void Update3DAxisNibPosition(ref DrawData dd, ref int iVertex, ref Vector3 v1, ref Vector3 v2, ref Vector3 v3, ref Vector3 v4, ref Vector3 cameraLoc, bool oppositeNormals)
        {
            var drawData0 = dd as DrawDataPrim9_3D;

            drawData0.vertices3D[iVertex++].PositionValue = v1;
            drawData0.vertices3D[iVertex++].PositionValue = v4;
            drawData0.vertices3D[iVertex++].PositionValue = v2;
            drawData0.vertices3D[iVertex++].PositionValue = v2;
            drawData0.vertices3D[iVertex++].PositionValue = v4;
            drawData0.vertices3D[iVertex++].PositionValue = v3;

            CalculateNormals(drawData0.vertices3D, oppositeNormals);

            if (RenderingEngineBase.CalcAngleBetweenVectors(drawData0.vertices3D[0].NormalValue, drawData0.vertices3D[0].PositionValue - cameraLoc) < Math.PI / 2)
            {
                InvertNormals(drawData0.vertices3D);
            }
        }

        /// <summary>
        /// Sets the position and color of one vertex in the array made by Initialize3DVertices. The
        /// cursor is incremented only after the color write, so both writes hit the same index and
        /// the caller's counter moves to the next vertex.
        /// </summary>
        public override void Update3DDrawDataPoint(ref DrawData drawData, ref int vertex, ref Vector3 position, int color)
        {
            var dd = drawData as DrawDataPrim9_3D;
            dd.vertices[vertex].Position = position;
            dd.vertices[vertex++].Color = color;
        }

        /// <summary>
        /// Builds a 3D line in one color, choosing the draw type from two flags. Separate segments
        /// with Normal optimization give Line3DGeometry, other separate lines give Line3DNG,
        /// connected lines with Normal give LineStrip3DGeometry, and other connected lines give
        /// LineStrip. The geometry types keep raw coordinates or plain vertices. LineStrip and
        /// Line3DNG are rebuilt as cylinders, one per segment, merged into one triangle-list mesh.
        /// Null or empty input returns null.
        /// </summary>
        public override DrawData MakeLineDrawData3D(Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization, LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD color, LineJointMitering lineJointMitering)
        {
            DrawDataType3D finalType = DrawDataType3D.LineStrip;
            if (coordsW == null || coordsW.Length < 1) { return null; }

            if (separateLines)
            {
                if (lineOptimization == LineOptimization.Normal)
                {
                    finalType = DrawDataType3D.Line3DGeometry;
                }
                else
                {
                    finalType = DrawDataType3D.Line3DNG;
                }
            }
            else
            {
                if (lineOptimization == LineOptimization.Normal)
                {
                    finalType = DrawDataType3D.LineStrip3DGeometry;
                }
                else
                {
                    finalType = DrawDataType3D.LineStrip;
                }
            }

            int accentColor = color.ToArgb();
            DrawDataPrim9_3D dd = new DrawDataPrim9_3D(this);
            dd.antialias = aa;
            dd.color = System.Drawing.Color.FromArgb(accentColor);
            dd.vertices = null;
            dd.verticesForGeometry = null;

            int coordsCnt = coordsW.Length;

            if (finalType == DrawDataType3D.Line3DGeometry || finalType == DrawDataType3D.LineStrip3DGeometry)
            {
                dd.linePattern = linePattern;
                dd.patternScale = patternScale;

                // A positive width keeps the coordinates unchanged in verticesForGeometry with the
                // matching primitive type. A width of zero or less falls back to plain line
                // vertices with lineWidth set to the negated width, so -2 stores 2 and 0 stores 0.
                if (0 < width)
                {
                    dd.lineWidth = width;
                    dd.verticesForGeometry = coordsW;
                    if (separateLines)
                    {
                        dd.primitiveType = DrawDataType3D.Line3DGeometry;
                    }
                    else
                    {
                        dd.primitiveType = DrawDataType3D.LineStrip3DGeometry;
                    }
                }
                else
                {
                    // In the fallback, separate segments become Line3DNG and connected lines
                    // become LineStrip, and every vertex takes the single color.
                    if (separateLines)
                        dd.primitiveType = DrawDataType3D.Line3DNG;
                    else
                        dd.primitiveType = DrawDataType3D.LineStrip;

                    dd.lineWidth = -width;
                    dd.vertices = new Vertex9_3D[coordsCnt];
                    for (int i = 0; i < coordsCnt; i++)
                    {
                        dd.vertices[i].X = coordsW[i].X;
                        dd.vertices[i].Y = coordsW[i].Y;
                        dd.vertices[i].Z = coordsW[i].Z;
                        dd.vertices[i].Color = accentColor;
                    }
                }
            }
            else if (finalType == DrawDataType3D.LineStrip)
            {
                dd.primitiveType = DrawDataType3D.TriangleList;

                // cap is 20 times the width as an integer, with a floor of 3. Width 0.5 gives 10;
                // width 0.1 gives 2, which is raised to 3.
                int cap = (int)(20f * width);
                if (cap < 3)
                    cap = 3;

                if (linePattern == LinePattern.Solid)
                {
                    // For a connected solid line, segment i spans points i and i+1, so n points
                    // give n-1 cylinders. Each iteration writes only its own slot, so the parallel
                    // loop needs no locking.
                    var segments = new DrawDataPrim9_3D[coordsCnt - 1];
                    Parallel.For(0, coordsCnt - 1, ParallelHelper.Options, i =>
                    {
                        var v = coordsW[i];
                        var d = coordsW[i + 1] - v;
                        // The length and the midpoint translation use d before it is normalized.
                        // Normalizing earlier would give every cylinder length 1 and a wrong
                        // center. Example: from (0,0,0) to (0,0,4) gives length 4 and center
                        // (0,0,2). After normalizing, yaw = atan2(0,1) = 0 and pitch = acos(0) +
                        // π/2 = π.
                        var cylinder = (DrawDataPrim9_3D)CreateCylinder(width, width, d.Length(), cap, 1, accentColor, accentColor);
                        var m = Matrix.Translation(v + d / 2f);
                        d.Normalize();
                        float yaw = (float)Math.Atan2(d.X, d.Z); //y axis
                        float pitch = (float)(Math.Acos(d.Y) + Math.PI / 2); //x axis
                        Matrix rotation = Matrix.RotationYawPitchRoll(yaw, pitch, 0);
                        this.TransformMesh(ref cylinder, ref rotation, ref m);
                        segments[i] = cylinder;
                    });
                    // dd is disposed and replaced by the single mesh MergeDrawData builds from the
                    // segment list.
                    dd.Dispose();
                    dd = (DrawDataPrim9_3D)MergeDrawData(new List<DrawDataPrim9_3D>(segments));
                }
                else
                {
                    // CreatePatterned3DHairLine first cuts a patterned line into vertex pairs,
                    // read here as HLS[2i] and HLS[2i+1] with their own colors. Each pair becomes
                    // one cylinder, so 2k vertices give k cylinders. If the pattern yields no
                    // vertices, dd stays as the triangle-list mesh with no vertices.
                    var HLS = CreatePatterned3DHairLine(coordsW, null, separateLines, linePattern, patternScale, accentColor);
                    coordsCnt = HLS.Length;
                    if (0 < coordsCnt)
                    {
                        var segments = new DrawDataPrim9_3D[coordsCnt - 1];

                        Parallel.For(0, coordsCnt / 2, ParallelHelper.Options, i =>
                        {
                            var v = HLS[i * 2].Position;
                            var d = HLS[i * 2 + 1].Position - v;
                            var cylinder = (DrawDataPrim9_3D)CreateCylinder(width, width, d.Length(), cap, 1, HLS[i * 2].Color, HLS[i * 2 + 1].Color);
                            var m = Matrix.Translation(v + d / 2f);
                            d.Normalize();
                            float yaw = (float)Math.Atan2(d.X, d.Z); //y axis
                            float pitch = (float)(Math.Acos(d.Y) + Math.PI / 2); //x axis
                            Matrix rotation = Matrix.RotationYawPitchRoll(yaw, pitch, 0);
                            this.TransformMesh(ref cylinder, ref rotation, ref m);
                            segments[i] = cylinder;
                        });

                        dd.Dispose();
                        dd = (DrawDataPrim9_3D)MergeDrawData(new List<DrawDataPrim9_3D>(segments));
                    }
                }
            }
            else if (finalType == DrawDataType3D.Line3DNG)
            {
                dd.primitiveType = DrawDataType3D.TriangleList;

                int cap = (int)(20f * width);
                if (cap < 3)
                    cap = 3;

                if (linePattern == LinePattern.Solid)
                {
                    // Separate solid segments use pairs (0,1), (2,3), and so on, so n points give
                    // n/2 cylinders and an odd trailing point is ignored. Orientation and merging
                    // work as in the connected case.
                    var segments = new DrawDataPrim9_3D[coordsCnt / 2];

                    Parallel.For(0, coordsCnt / 2, ParallelHelper.Options, i =>
                    {
                        var v = coordsW[i * 2];
                        var d = coordsW[i * 2 + 1] - v;
                        var cylinder = (DrawDataPrim9_3D)CreateCylinder(width, width, d.Length(), cap, 1, accentColor, accentColor);
                        var m = Matrix.Translation(v + d / 2f);
                        d.Normalize();
                        float yaw = (float)Math.Atan2(d.X, d.Z); //y axis
                        float pitch = (float)(Math.Acos(d.Y) + Math.PI / 2); //x axis
                        Matrix rotation = Matrix.RotationYawPitchRoll(yaw, pitch, 0);
                        this.TransformMesh(ref cylinder, ref rotation, ref m);
                        segments[i] = cylinder;
                    });

                    dd.Dispose();
                    dd = (DrawDataPrim9_3D)MergeDrawData(new List<DrawDataPrim9_3D>(segments));
                }
                else
                {
                    // Patterned separate lines take the same pair-to-cylinder route as patterned
                    // connected lines above.
                    var HLS = CreatePatterned3DHairLine(coordsW, null, separateLines, linePattern, patternScale, accentColor);
                    coordsCnt = HLS.Length;
                    if (0 < coordsCnt)
                    {
                        var segments = new DrawDataPrim9_3D[coordsCnt - 1];

                        Parallel.For(0, coordsCnt / 2, ParallelHelper.Options, i =>
                        {
                            var v = HLS[i * 2].Position;
                            var d = HLS[i * 2 + 1].Position - v;
                            var cylinder = (DrawDataPrim9_3D)CreateCylinder(width, width, d.Length(), cap, 1, HLS[i * 2].Color, HLS[i * 2 + 1].Color);
                            var m = Matrix.Translation(v + d / 2f);
                            d.Normalize();
                            float yaw = (float)Math.Atan2(d.X, d.Z); //y axis
                            float pitch = (float)(Math.Acos(d.Y) + Math.PI / 2); //x axis
                            Matrix rotation = Matrix.RotationYawPitchRoll(yaw, pitch, 0);
                            this.TransformMesh(ref cylinder, ref rotation, ref m);
                            segments[i] = cylinder;
                        });

                        dd.Dispose();
                        dd = (DrawDataPrim9_3D)MergeDrawData(new List<DrawDataPrim9_3D>(segments));
                    }
                }
            }
            return dd;
        }

        public override void ChangeGeometryShader()
        {
        }

        /// <summary>
        /// Overload with per-vertex colors. Its flag mapping differs from the single-color
        /// overload: separate with Normal gives Line3DNG, otherwise Line3DGeometry; connected with
        /// Normal gives LineStrip, otherwise LineStrip3DGeometry. aColors must hold at least one
        /// color. The solid cylinder paths index it alongside coordsW, so there it needs at least
        /// coordsW.Length entries. Null or empty coordinates return null.
        /// </summary>
        public override DrawData MakeLineDrawData3D(Vector3[] coordsW, bool separateLines, float width, LineOptimization lineOptimization, LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD[] aColors, LineJointMitering lineJointMitering)
        {
            if (coordsW == null || coordsW.Length < 1) { return null; }


            DrawDataType3D finalType = DrawDataType3D.LineStrip;
            if (separateLines)
            {
                if (lineOptimization == LineOptimization.Normal)
                    finalType = DrawDataType3D.Line3DNG;
                else
                    finalType = DrawDataType3D.Line3DGeometry;
            }
            else
            {
                if (lineOptimization == LineOptimization.Normal)
                    finalType = DrawDataType3D.LineStrip;
                else
                    finalType = DrawDataType3D.LineStrip3DGeometry;
            }

            DrawDataPrim9_3D dd = new DrawDataPrim9_3D(this);
            dd.antialias = aa;
            dd.color = System.Drawing.Color.FromArgb(aColors[0].ToArgb());
            dd.linePattern = linePattern;
            dd.patternScale = patternScale;
            dd.lineWidth = width;
            dd.primitiveType = finalType;
            dd.vertices = null;
            dd.verticesForGeometry = null;
            if (finalType == DrawDataType3D.Line3DNG || finalType == DrawDataType3D.LineStrip)
            {
                if (coordsW != null)
                {
                    // Solid plain lines copy the coordinates but color every vertex with
                    // aColors[0]; no other color is read on this path.
                    if (linePattern == LinePattern.Solid)
                    {
                        int numOfItems = coordsW.Length;
                        var vertices = new Vertex9_3D[numOfItems];

                        Parallel.For(0, numOfItems, ParallelHelper.Options, i =>
                        {
                            vertices[i].X = coordsW[i].X;
                            vertices[i].Y = coordsW[i].Y;
                            vertices[i].Z = coordsW[i].Z;
                            vertices[i].Color = aColors[0].ToArgb();
                        });
                        dd.vertices = vertices;
                    }
                    else
                    {
                        // Patterned plain lines pass all colors, as ARGB integers, to
                        // MakePatternedLineVertices, which fills dd through its ref argument. The
                        // type is then set to Line3DNG whether or not separateLines was set.
                        int numOfItems = aColors.Length;
                        var colorsInt = new int[numOfItems];

                        for (int i = 0; i < numOfItems; i++)
                        {
                            colorsInt[i] = aColors[i].ToArgb();
                        }

                        MakePatternedLineVertices(ref dd, ref coordsW, colorsInt, linePattern, patternScale, separateLines);
                        dd.primitiveType = DrawDataType3D.Line3DNG;
                    }
                }
                else { dd.vertices = null; }
            }
            else if (finalType == DrawDataType3D.LineStrip3DGeometry)
            {
                // For connected cylinders, cylinder i runs from point i to point i+1 and takes
                // aColors[i] and aColors[i+1] as its end colors, so colors blend along each
                // segment. cap follows the same rule of 20 times the width, with a minimum of 3.
                dd.primitiveType = DrawDataType3D.TriangleList;
                int cap = (int)(20f * width);

                if (cap < 3)
                    cap = 3;

                int length = coordsW.Length;

                if (linePattern == LinePattern.Solid)
                {
                    var segments = new DrawDataPrim9_3D[length - 1];
                    Parallel.For(0, length - 1, ParallelHelper.Options, i =>
                    {
                        var v = coordsW[i];
                        var d = coordsW[i + 1] - v;
                        var cylinder = (DrawDataPrim9_3D)CreateCylinder(width, width, d.Length(), cap, 1, aColors[i].ToArgb(), aColors[i + 1].ToArgb());
                        var m = Matrix.Translation(v + d / 2f);
                        d.Normalize();
                        float yaw = (float)Math.Atan2(d.X, d.Z); //y axis
                        float pitch = (float)(Math.Acos(d.Y) + Math.PI / 2); //x axis
                        Matrix rotation = Matrix.RotationYawPitchRoll(yaw, pitch, 0);
                        this.TransformMesh(ref cylinder, ref rotation, ref m);
                        segments[i] = cylinder;
                    });

                    dd.Dispose();
                    dd = (DrawDataPrim9_3D)MergeDrawData(new List<DrawDataPrim9_3D>(segments));
                }
                else
                {
                    // For patterns, the colors are converted and handed to
                    // CreatePatterned3DHairLine. Each returned vertex pair becomes one cylinder
                    // with that pair's colors.
                    length = aColors.Length;
                    var colorsInt = new int[length];

                    for (int i = 0; i < length; i++)
                    {
                        colorsInt[i] = aColors[i].ToArgb();
                    }

                    var HLS = CreatePatterned3DHairLine(coordsW, null, separateLines, linePattern, patternScale, colorsInt);
                    length = HLS.Length;
                    if (0 < length)
                    {
                        var segments = new DrawDataPrim9_3D[length - 1];

                        Parallel.For(0, length / 2, ParallelHelper.Options, i =>
                        {
                            var v = HLS[i * 2].Position;
                            var d = HLS[i * 2 + 1].Position - v;
                            var cylinder = (DrawDataPrim9_3D)CreateCylinder(width, width, d.Length(), cap, 1, HLS[i * 2].Color, HLS[i * 2 + 1].Color);
                            var m = Matrix.Translation(v + d / 2f);
                            d.Normalize();
                            float yaw = (float)Math.Atan2(d.X, d.Z); //y axis
                            float pitch = (float)(Math.Acos(d.Y) + Math.PI / 2); //x axis
                            Matrix rotation = Matrix.RotationYawPitchRoll(yaw, pitch, 0);
                            this.TransformMesh(ref cylinder, ref rotation, ref m);
                            segments[i] = cylinder;
                        });

                        dd.Dispose();
                        dd = (DrawDataPrim9_3D)MergeDrawData(new List<DrawDataPrim9_3D>(segments));
                    }
                }
            }
            else if (finalType == DrawDataType3D.Line3DGeometry)
            {
                // Separate cylinders are built one after another into a list, not in parallel.
                // Pairs are read with step 2 while i < cnt - 1, so 5 points give pairs (0,1) and
                // (2,3) and the fifth point is ignored.
                int cap = (int)(20f * width);
                if (cap < 3)
                    cap = 3;
                int cnt = coordsW.Length;
                var list = new List<DrawDataPrim9_3D>(cnt);
                if (linePattern != LinePattern.Solid)
                {
                    cnt = aColors.Length;
                    var colorsInt = new int[cnt];
                    for (int i = 0; i < cnt; i++) { colorsInt[i] = aColors[i].ToArgb(); }
                    var HLS = CreatePatterned3DHairLine(coordsW, null, separateLines, linePattern, patternScale, colorsInt);
                    cnt = HLS.Length;
                    for (int i = 0; i < cnt - 1; i += 2)
                    {
                        var v = HLS[i].Position;
                        var d = (HLS[i + 1].Position - v);
                        var length = d.Length();
                        var cylinder = (DrawDataPrim9_3D)CreateCylinder(width, width, length, cap, 1, HLS[i].Color, HLS[i + 1].Color);
                        var m = Matrix.Translation(v + d / 2f);
                        v = v + d;
                        d.Normalize();
                        float yaw = (float)Math.Atan2(d.X, d.Z); //y axis
                        float pitch = (float)(Math.Acos(d.Y) + Math.PI / 2); //x axis
                        Matrix rotation = Matrix.RotationYawPitchRoll(yaw, pitch, 0);
                        this.TransformMesh(ref cylinder, ref rotation, ref m);
                        list.Add(cylinder);
                    }
                }
                else
                {
                    for (int i = 0; i < cnt - 1; i += 2)
                    {
                        var v = coordsW[i];
                        var d = (coordsW[i + 1] - v);
                        var length = d.Length();
                        // Each end of a separate segment takes its own color, aColors[i] and
                        // aColors[i+1].
                        var cylinder = (DrawDataPrim9_3D)CreateCylinder(width, width, length, cap, 1, aColors[i].ToArgb(), aColors[i + 1].ToArgb());
                        var m = Matrix.Translation(v + d / 2f);
                        v = v + d;
                        d.Normalize();
                        float yaw = (float)Math.Atan2(d.X, d.Z); //y axis
                        float pitch = (float)(Math.Acos(d.Y) + Math.PI / 2); //x axis
                        Matrix rotation = Matrix.RotationYawPitchRoll(yaw, pitch, 0);
                        this.TransformMesh(ref cylinder, ref rotation, ref m);
                        list.Add(cylinder);
                    }
                }
                //dispose
                dd.Dispose();
                // dd is replaced by the merge of every cylinder built above. An empty list, such
                // as from a pattern yielding no vertices, is still passed to MergeDrawData.
                dd = (DrawDataPrim9_3D)MergeDrawData(list);
            }
            return dd;
        }

        #endregion
    }
}
