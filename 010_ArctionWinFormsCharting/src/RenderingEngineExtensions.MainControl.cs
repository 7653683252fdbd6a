// Written for this build from its callers: engine calls the main control makes with its own argument types (an
// image for a texture, draw data kept as object, the chart's bitmap layout and rectangle types), passed on to
// 006's IRenderingEngine.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    internal static partial class RenderingEngineExtensions
    {
        internal static void MakeLineDrawData(this IRenderingEngine rd, ref object drawData, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int lineColor, LineJointMitering joint, bool allowEndJoint, bool forceBeginJoint)
        {
            DrawData typed = drawData as DrawData;
            rd.MakeLineDrawData(ref typed, points, separateLines, width, linePattern, patternScale, aa, lineColor, joint, allowEndJoint, forceBeginJoint);
            drawData = typed;
        }

        internal static void MakeLineDrawData(this IRenderingEngine rd, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, LineJointMitering joint, bool allowEndJoint, bool forceBeginJoint, int[] colors, ref object drawData)
        {
            DrawData typed = drawData as DrawData;
            rd.MakeLineDrawData(points, separateLines, width, linePattern, patternScale, aa, color, joint, allowEndJoint, forceBeginJoint, colors, ref typed);
            drawData = typed;
        }

        /// <summary>The arc sector of the polar and Smith grids, with its area as a rectangle and its draw data kept as object.</summary>
        internal static void MakeArcSectorDrawData(this IRenderingEngine rd, PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter, double radius, ColorRD colorInner, ColorRD colorOuter, double thickness, bool separateLines, LinePattern linePattern, int linePatternScale, ref PointFloat[] borderLinePoints, ref RectangleF drawArea, ref object drawData)
        {
            RectangleRD area = drawArea;
            DrawData typed = drawData as DrawData;
            rd.MakeArcSectorDrawData(center, beginAngle, endAngle, angleIncInner, angleIncOuter, radius, colorInner, colorOuter, thickness, separateLines, linePattern, linePatternScale, ref borderLinePoints, ref area, ref typed);
            drawArea = area;
            drawData = typed;
        }

        // Lines whose joint is the line style's obfuscated joint field (LineStyle.KO, A.JB), as the polar series and
        // sectors hand it; the main control casts it to LineJointMitering at its calls.
        internal static void MakeLineDrawData(this IRenderingEngine rd, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, global::A.JB joint, bool allowEndJoint, bool forceBeginJoint, int[] colors, ref DrawData drawData)
        {
            rd.MakeLineDrawData(points, separateLines, width, linePattern, patternScale, aa, color, (LineJointMitering)joint, allowEndJoint, forceBeginJoint, colors, ref drawData);
        }

        internal static void MakeLineDrawData(this IRenderingEngine rd, ref DrawData drawData, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, global::A.JB joint, bool allowEndJoint, bool forceBeginJoint, float[] values)
        {
            rd.MakeLineDrawData(ref drawData, points, separateLines, width, linePattern, patternScale, aa, color, (LineJointMitering)joint, allowEndJoint, forceBeginJoint, values);
        }

        internal static DrawData MakeLineDrawData(this IRenderingEngine rd, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int color, global::A.JB joint, bool allowEndJoint, bool forceBeginJoint)
        {
            return rd.MakeLineDrawData(points, separateLines, width, linePattern, patternScale, aa, color, (LineJointMitering)joint, allowEndJoint, forceBeginJoint);
        }

        internal static DrawData CombineDrawData(this IRenderingEngine rd, List<object> drawData, bool isMiteredThickPolyLine, bool disposeOld)
        {
            return rd.CombineDrawData(drawData.ConvertAll(item => item as DrawData), isMiteredThickPolyLine, disposeOld);
        }

        internal static void Update3DAxisPosition(this IRenderingEngine rd, ref object drawData, ref int vertex, ref SharpDX.Vector3 v1, ref SharpDX.Vector3 v2, ref SharpDX.Vector3 v3, ref SharpDX.Vector3 v4, ref SharpDX.Vector3 camera, bool oppositeNormals)
        {
            DrawData typed = drawData as DrawData;
            rd.Update3DAxisPosition(ref typed, ref vertex, ref v1, ref v2, ref v3, ref v4, ref camera, oppositeNormals);
            drawData = typed;
        }

        internal static void Update3DAxisNibPosition(this IRenderingEngine rd, ref object drawData, ref int vertex, ref SharpDX.Vector3 v1, ref SharpDX.Vector3 v2, ref SharpDX.Vector3 v3, ref SharpDX.Vector3 v4, ref SharpDX.Vector3 camera, bool oppositeNormals)
        {
            DrawData typed = drawData as DrawData;
            rd.Update3DAxisNibPosition(ref typed, ref vertex, ref v1, ref v2, ref v3, ref v4, ref camera, oppositeNormals);
            drawData = typed;
        }

        internal static void MakeCircleSectorDrawData(this IRenderingEngine rd, PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter, double radius, ColorRD colorInner, ColorRD colorOuter, double thickness, ref PointFloat[] borderPoints, ref RectangleF drawArea, ref DrawData drawData)
        {
            RectangleRD area = drawArea;
            rd.MakeCircleSectorDrawData(center, beginAngle, endAngle, angleIncInner, angleIncOuter, radius, colorInner, colorOuter, thickness, ref borderPoints, ref area, ref drawData);
            drawArea = area;
        }

        internal static bool DrawMapTexture(this IRenderingEngine rd, int texture, int left, int top, int width, int height, ref Rectangle rectCopy)
        {
            RectangleRD copy = rectCopy;
            bool result = rd.DrawMapTexture(texture, left, top, width, height, ref copy);
            rectCopy = Rectangle.Round(copy);
            return result;
        }

        internal static DrawData MakeLineDrawData3D(this IRenderingEngine rd, SharpDX.Vector3[] coords, bool separateLines, float width, LineOptimization optimization, LinePattern linePattern, int patternScale, LineAntialias aa, Color[] colors, LineJointMitering joint)
        {
            return rd.MakeLineDrawData3D(coords, separateLines, width, optimization, linePattern, patternScale, aa, System.Array.ConvertAll(colors, c => (ColorRD)c), joint);
        }

        /// <summary>An engine mesh drawn with Gouraud shading (the 3D models' shading).</summary>
        internal static void DrawEngineMesh(this IRenderingEngine rd, EngineMesh fill, EngineMesh wireframe, bool drawFill, bool drawWireframe, Charting.Cull cull, ColorRD highlightColor)
        {
            rd.DrawEngineMesh(fill, wireframe, drawFill, drawWireframe, (RenderingDefinitions.Cull)(int)cull, ShadeMode.Gouraud, highlightColor);
        }

        /// <summary>3D lines of the points in a list.</summary>
        internal static DrawData MakeLineDrawData3D(this IRenderingEngine rd, IList<SharpDX.Vector3> coords, bool separateLines, float width, LineOptimization optimization, LinePattern linePattern, int patternScale, LineAntialias aa, ColorRD color, LineJointMitering joint)
        {
            return rd.MakeLineDrawData3D(new List<SharpDX.Vector3>(coords).ToArray(), separateLines, width, optimization, linePattern, patternScale, aa, color, joint);
        }

        /// <summary>A bar shape icon of the chart's bar shape (the same values as the engine's).</summary>
        internal static DrawData Make3DBarShape2DDrawData(this IRenderingEngine rd, PointFloat center, SizeFloat size, Charting.BarShape3D shape, ColorRD color)
        {
            return rd.Make3DBarShape2DDrawData(center, size, (RenderingDefinitions.BarShape3D)(int)shape, color);
        }

        /// <summary>A check box with a one pixel border (the other build passed the legend font, which the engine does
        /// not take).</summary>
        internal static void DrawCheckBox(this IRenderingEngine rd, int x, int y, int size, Font font, bool isChecked, ColorRD colorCheckBox, ColorRD colorCheckMark)
        {
            rd.DrawCheckBox(x, y, size, 1, isChecked, colorCheckBox, colorCheckMark);
        }

        /// <summary>The other build's pie legend icon into the slice's draw data: this build's slice keeps its 3D
        /// buffer there (ClassDrawData), which takes no engine draw data, so no icon is made.</summary>
        internal static void MakeRectangle(this IRenderingEngine rd, PointFloat anchor, PointFloat center, float width, float height, float angle, ColorRD colorLeft, ColorRD colorRight, ref Views.ViewPie3D.ClassDrawData drawData)
        {
            // Never reached: the slice makes its m_drawData (the 3D buffer) in its constructor, so the legend finds it set; it holds no engine draw data.
        }

        internal static DrawData MakeRectListDrawData(this IRenderingEngine rd, RectangleF[] rectangles, ColorRD color, ColorRD colorGradient, RenderingDefinitions.Direction gradientDirection, float borderWidth, ColorRD borderColor)
        {
            return rd.MakeRectListDrawData(System.Array.ConvertAll(rectangles, r => (RectangleRD)r), color, colorGradient, gradientDirection, borderWidth, borderColor);
        }

        internal static bool DrawRotatedTexturedRect(this IRenderingEngine rd, RectangleRD rectVisible, RectangleRD rectTarget, int texture, Charting.BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, ColorRD tint, double angle, float borderInset)
        {
            return rd.DrawRotatedTexturedRect(rectVisible, rectTarget, texture, (RenderingDefinitions.BitmapFillLayout)(int)layout, srcImageWidth, srcImageHeight, tint, angle, borderInset);
        }

        internal static bool DrawRotatedTexturedRect(this IRenderingEngine rd, PointFloat anchor, PointFloat location, SizeFloat size, int texture, Charting.BitmapFillLayout layout, int srcImageWidth, int srcImageHeight, ColorRD tint, double angle, float borderInset)
        {
            return rd.DrawRotatedTexturedRect(anchor, location, size, texture, (RenderingDefinitions.BitmapFillLayout)(int)layout, srcImageWidth, srcImageHeight, tint, angle, borderInset);
        }
    }
}
