using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Members the engine base declares abstract that none of the engine's files implements. They are written on the
    /// engine's own draw data: the 2D series data (SeriesDrawData) and the 3D meshes (MeshDrawData), with the line
    /// builders and hit tests the other files use.
    /// </summary>
    public partial class RenderingEngine9
    {
        public override void MakeLineDrawData(ref DrawData ddRef, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint)
        {
            MakeLineDrawData(ref ddRef, points, separateLines, width, linePattern, patternScale, aa, lineColor, lineJointMetering, allowEndJoint, forceBeginJoint, null);
        }

        /// <summary>
        /// A line colored per point (colors, lineColor where it is null): separate segments take the color of their
        /// first point, a connected line blends the colors of its points, with round joints.
        /// </summary>
        public override void MakeLineDrawData(PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint, int[] colors, ref DrawData drawData)
        {
            if (colors == null || points == null || points.Length < 2)
            {
                MakeLineDrawData(ref drawData, points, separateLines, width, linePattern, patternScale, aa, lineColor, lineJointMetering, allowEndJoint, forceBeginJoint);
                return;
            }
            SeriesDrawData dd = drawData as SeriesDrawData ?? new SeriesDrawData(this);
            dd.lineWidth = width;
            dd.linePattern = linePattern;
            dd.patternFactor = patternScale;
            dd.lineColor = System.Drawing.Color.FromArgb(lineColor);
            dd.lineAntialias = aa;
            dd.primitiveType = dyhwc.etttv;
            dyhwg[] vertices = separateLines
                ? CreateSeparateLinesColorMesh(points, width, linePattern, patternScale, aa, lineJointMetering, lineColor, colors)
                : CreateConnectedLinesRoundMesh(points, width, linePattern, patternScale, aa, lineColor, lineJointMetering, allowEndJoint, forceBeginJoint, colors);
            if (swuia)
                dd.vertexArray3 = vertices;
            else
                yegzz(vertices, ref dd.vertexArray1);
            drawData = dd;
        }

        /// <summary>
        /// The low and high edges of a high-low area (in that order; null for an edge not drawn, null when neither
        /// is): each column adds its first value, its minimum and maximum when they are two pixels apart or more,
        /// and its last value when it differs from the first. The first coordsSkipCountFromBeginning columns are
        /// left out.
        /// </summary>
        public override List<DrawData> MakeLineDrawData(DrawColumnForArea[] aCoords, bool drawMin, bool drawMax, bool dataBreaking, float widthLow, LinePattern linePatternLow, int patternScaleLow, LineAntialias aaLow, LineJointMitering joinMiteringLow, int colorLow, float widthHigh, LinePattern linePatternHigh, int patternScaleHigh, LineAntialias aaHigh, LineJointMitering joinMiteringHigh, int colorHigh, int coordsSkipCountFromBeginning)
        {
            if (aCoords == null || (!drawMin && !drawMax))
                return null;
            var low = new List<PointFloat>();
            var high = new List<PointFloat>();
            for (int i = Math.Max(0, coordsSkipCountFromBeginning); i < aCoords.Length; i++)
            {
                DrawColumnForArea c = aCoords[i];
                AddColumn(low, c.iX, c.fFirstLowY, c.fLowMinY, c.fLowMaxY, c.fLastLowY);
                AddColumn(high, c.iX, c.fFirstHighY, c.fHighMinY, c.fHighMaxY, c.fLastHighY);
            }
            return new List<DrawData>
            {
                drawMin && widthLow > 0 ? MakeLineDrawData(low.ToArray(), false, widthLow, linePatternLow, patternScaleLow, aaLow, colorLow, joinMiteringLow, false, false) : null,
                drawMax && widthHigh > 0 ? MakeLineDrawData(high.ToArray(), false, widthHigh, linePatternHigh, patternScaleHigh, aaHigh, colorHigh, joinMiteringHigh, false, false) : null
            };
        }

        private static void AddColumn(List<PointFloat> points, int x, float first, float min, float max, float last)
        {
            points.Add(new PointFloat(x, first));
            if (2f <= max - min)
            {
                points.Add(new PointFloat(x, min));
                points.Add(new PointFloat(x, max));
            }
            if (last != first)
                points.Add(new PointFloat(x, last));
        }

        public override bool DrawData3DContainsPrimitiveVerticesWithNormals(DrawData drawData)
        {
            var mesh = drawData as MeshDrawData;
            return mesh != null && (mesh.vertexArray1 != null || mesh.vertexArray4 != null || mesh.vertexArray5 != null || mesh.TwVData != null);
        }

        public override bool IsDrawData3DIndexed(DrawData drawData)
        {
            var mesh = drawData as MeshDrawData;
            return mesh != null && (mesh.indices16 != null || mesh.indices32 != null);
        }

        public override DrawDataType3D Get3DDDType(object dd)
        {
            var mesh = dd as MeshDrawData;
            return mesh != null ? mesh.dataType : default(DrawDataType3D);
        }

        /// <summary>
        /// Whether the pick ray meets a triangle of the mesh (the given positions, indexed by the mesh's indices,
        /// stand for its own vertices), and the distance to the nearest hit; with returnFirst the first hit ends
        /// the search.
        /// </summary>
        public override bool IsMouseOverDrawData(DrawData dd, float x, float y, Ray pickRay, Vector3[] aVectorsNormalTextured, Vector3[] aVectorsNormalNonTextured, out float distance, bool returnFirst)
        {
            distance = float.MaxValue;
            var mesh = dd as MeshDrawData;
            if (mesh == null)
                return false;
            Vector3[] positions = aVectorsNormalTextured ?? aVectorsNormalNonTextured ?? MeshPositions(mesh);
            if (positions == null)
                return false;
            int count = mesh.indices32 != null ? mesh.indices32.Length : mesh.indices16 != null ? mesh.indices16.Length : positions.Length;
            bool hit = false;
            for (int i = 0; i + 2 < count; i += 3)
            {
                Vector3 p1 = positions[Index(mesh, i)], p2 = positions[Index(mesh, i + 1)], p3 = positions[Index(mesh, i + 2)];
                Vector3 point;
                if (!pickRay.Intersects(ref p1, ref p2, ref p3, out point))
                    continue;
                hit = true;
                distance = Math.Min(distance, Vector3.Distance(pickRay.Position, point));
                if (returnFirst)
                    break;
            }
            return hit;
        }

        /// <summary>
        /// The positions of a mesh's triangle vertices, from whichever vertex array it has.
        /// </summary>
        private static Vector3[] MeshPositions(MeshDrawData mesh)
        {
            return mesh.vertexArray1 != null ? Array.ConvertAll(mesh.vertexArray1, v => v.Position)
                : mesh.vertexArray4 != null ? Array.ConvertAll(mesh.vertexArray4, v => v.vertex)
                : mesh.vertexArray5 != null ? Array.ConvertAll(mesh.vertexArray5, v => v.Position)
                : mesh.TwVData != null ? Array.ConvertAll(mesh.TwVData, v => v.Position)
                : mesh.vertexArray2 != null ? Array.ConvertAll(mesh.vertexArray2, v => v.vertex) : null;
        }

        /// <summary>
        /// The X of the first vertex of 2D series data.
        /// </summary>
        public override bool GetFirstXCoord(DrawData dd, out float fX)
        {
            fX = 0;
            var data = dd as SeriesDrawData;
            if (data == null)
                return false;
            if (data.vertexArray3 != null && data.vertexArray3.Length > 0)
                fX = data.vertexArray3[0].X;
            else if (data.vertexArray1 != null && data.vertexArray1.Length > 0)
                fX = data.vertexArray1[0].X;
            else if (data.vertexArray2 != null && data.vertexArray2.Length > 0)
                fX = data.vertexArray2[0].x;
            else if (data.vertexArray4 != null && data.vertexArray4.Length > 0)
                fX = data.vertexArray4[0].oprcx;
            else if (data.points != null && data.points.Length > 0)
                fX = data.points[0].X;
            else
                return false;
            return true;
        }

        /// <summary>
        /// Moves every vertex of 2D series data by panX and panY pixels.
        /// </summary>
        public override void PanDrawData(DrawData drawData, float panX, float panY)
        {
            var data = drawData as SeriesDrawData;
            if (data == null)
                return;
            data.MarkVertexDataDirty();
            for (int i = 0; data.vertexArray1 != null && i < data.vertexArray1.Length; i++) { data.vertexArray1[i].X += panX; data.vertexArray1[i].Y += panY; }
            for (int i = 0; data.vertexArray2 != null && i < data.vertexArray2.Length; i++) { data.vertexArray2[i].x += panX; data.vertexArray2[i].y += panY; }
            for (int i = 0; data.vertexArray3 != null && i < data.vertexArray3.Length; i++) { data.vertexArray3[i].X += panX; data.vertexArray3[i].Y += panY; }
            for (int i = 0; data.vertexArray4 != null && i < data.vertexArray4.Length; i++) { data.vertexArray4[i].oprcx += panX; data.vertexArray4[i].oprcy += panY; }
            for (int i = 0; data.points != null && i < data.points.Length; i++) { data.points[i].X += panX; data.points[i].Y += panY; }
            for (int i = 0; data.Vertices2D != null && i < data.Vertices2D.Length; i++) { data.Vertices2D[i].X += panX; data.Vertices2D[i].Y += panY; }
        }
    }
}
