/*
 * Supplies shader effect objects to the Direct3D 11 engine and builds vertex data for chart bar
 * shapes and beveled boxes. LoadEffect maps effect flags to one of five effect families. It
 * creates that family's effects lazily (Color, Texture and Combined keep a pair, Alpha and
 * AttribAlpha keep one), registers new ones in kmkbc and records the family in kmkhs. It then
 * re-applies constant-buffer use and table allocation before returning one of them.
 * Make3DBarShape2DDrawData turns a center, size, shape kind and color into flat-colored 2D
 * triangle lists, or hands curved shapes to Get3DBarShapeDrawData, then generates the index buffer
 * and bounds. MakeBeveledBoxDrawData3D clamps a bevel size and emits a fixed 132-vertex triangle
 * list for a box with chamfered edges and corners.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX.Direct3D;

using SD = SharpDX;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
        /// <summary>
        /// Loads effects.
        /// </summary>
        /// <param name="flags">Effect flags.</param>
        /// <param name="tableAllocCounts">Table allocation hints. If their count does not match
        /// the effect flags, the default counts for the flags are used.</param>
        public override object LoadEffect(EffectFlags flags, params int[] tableAllocCounts)
        {
            // Default table counts for these flags. A non-null hint array whose length differs
            // from this is replaced by it. A null hint array is left null and is passed on as null
            // to AllocateTableEntries and to the Alpha, AttribAlpha, Texture and Combined
            // constructors.
            int[] allocsCount = GetTableTypesCountFromEffectFlags(flags);
            if (tableAllocCounts != null && tableAllocCounts.Length != allocsCount.Length)
            {
                tableAllocCounts = allocsCount;
            }

            // The Color effects are constructed with the default counts, with element 3
            // overwritten by kmkid. The other families receive tableAllocCounts in their
            // constructors instead.
            int[] actualAllocsCount = CompiledEffect11.DefaultTableAllocCounts;
            actualAllocsCount[3] = kmkid;

            // Only the exact SolidColor value is folded into Color, so it is served by the Color
            // pair. A value that combines SolidColor with other bits goes through the tests below
            // unchanged.
            if (flags == EffectFlags.SolidColor) flags = EffectFlags.Color;

            // Families are tested in a fixed order: Color, Alpha, AttribAlpha, Texture, Combined.
            // Each test needs all bits of that family, so when several families match, the first
            // wins and the rest are ignored. When none match, the method returns null without
            // touching kmkhs or creating anything.
            if ((flags & EffectFlags.Color) == EffectFlags.Color)
            {
                // kmkhs records which family was most recently loaded. It is set before any effect
                // is created or reused.
                kmkhs = EffectFlags.Color;

                // Each color effect is created only on the first call that needs it and is reused
                // afterwards. The two differ in the last constructor argument (false for kmkhk,
                // true for kmkhl), and only kmkhl gets a name from the string resources.
                if (kmkhk == null)
                {
                    // New effects are added to kmkbc only in the branch that creates them. A
                    // reused effect is not added again by this method.
                    kmkbc.Add((kmkhk = new CompiledEffect11(this, flags, actualAllocsCount, false)));
                }

                if (kmkhl == null)
                {
                    kmkbc.Add((kmkhl = new CompiledEffect11(this, flags, actualAllocsCount, true)
                    { Name = StringResources.Get(25122) }));
                }
                // These four calls run on every load, for new and reused effects alike. Table
                // allocation therefore follows the latest hints even when both objects already
                // existed.
                kmkhk.UseConstantBuffers();
                kmkhl.UseConstantBuffers();
                kmkhk.AllocateTableEntries(tableAllocCounts);
                kmkhl.AllocateTableEntries(tableAllocCounts);

                // The variant built with false is returned. kmkhl is prepared in the same way but
                // stays only in its field.
                return kmkhk;
            }
            else if ((flags & EffectFlags.Alpha) == EffectFlags.Alpha)
            {
                kmkhs = EffectFlags.Alpha;

                // Alpha keeps a single effect. A reused one gets UseConstantBuffers and
                // AllocateTableEntries again. A new one receives the counts through its
                // constructor and is returned without those two calls.
                if (kmkhm != null)
                {
                    kmkhm.UseConstantBuffers();
                    kmkhm.AllocateTableEntries(tableAllocCounts);

                    return kmkhm;
                }

                kmkbc.Add((kmkhm = new Alpha11(this, flags, tableAllocCounts)));
                return kmkhm;
            }
            else if ((flags & EffectFlags.AttribAlpha) == EffectFlags.AttribAlpha)
            {
                // AttribAlpha follows the same single-effect pattern as Alpha, with kmkhn as its
                // field and AttribAlpha11 as its type.
                kmkhs = EffectFlags.AttribAlpha;

                if (kmkhn != null)
                {
                    kmkhn.UseConstantBuffers();
                    kmkhn.AllocateTableEntries(tableAllocCounts);

                    return kmkhn;
                }

                kmkbc.Add((kmkhn = new AttribAlpha11(this, flags, tableAllocCounts)));
                return kmkhn;
            }
            else if ((flags & EffectFlags.Texture) == EffectFlags.Texture)
            {
                kmkhs = EffectFlags.Texture;

                // Texture keeps a pair that differs in the last constructor argument. kmkho, built
                // with true, is returned. kmkhp, built with false and named from the string
                // resources, is created and prepared alongside it.
                if (kmkho == null)
                {
                    kmkbc.Add((kmkho = new Texture11(this, flags, tableAllocCounts, true)));
                }

                if (kmkhp == null)
                {
                    kmkbc.Add((kmkhp = new Texture11(this, flags, tableAllocCounts, false)
                    { Name = StringResources.Get(25030) }));
                }
                kmkho.UseConstantBuffers();
                kmkho.AllocateTableEntries(tableAllocCounts);
                kmkhp.UseConstantBuffers();
                kmkhp.AllocateTableEntries(tableAllocCounts);

                return kmkho;
            }
            else if ((flags & EffectFlags.Combined) == EffectFlags.Combined)
            {
                kmkhs = EffectFlags.Combined;

                // Combined also keeps a pair, with the flag as the third constructor argument.
                // Here the false variant kmkhr is the one returned, and both effects of this pair
                // carry a resource name.
                if (kmkhq == null)
                {
                    kmkbc.Add((kmkhq = new Combined11(this, flags, true, tableAllocCounts)
                    { Name = StringResources.Get(25078) }));
                }

                if (kmkhr == null)
                {
                    kmkbc.Add((kmkhr = new Combined11(this, flags, false, tableAllocCounts)
                    { Name = StringResources.Get(25069) }));
                }
                kmkhq.UseConstantBuffers();
                kmkhq.AllocateTableEntries(tableAllocCounts);
                kmkhr.UseConstantBuffers();
                kmkhr.AllocateTableEntries(tableAllocCounts);

                return kmkhr;
            }
            else
                return null;
        }

        /// <summary>
        /// Creates "DrawData" to draw a "bar" shape(2-dimensional).
        /// </summary>
        /// <param name="centerPoint">Rectangle center point.</param>
        /// <param name="size">Width and height of bar shape.</param>
        /// <param name="shape">Type of a 3D bar shape.</param>
        /// <param name="color">Color.</param>
        public override DrawData Make3DBarShape2DDrawData(PointFloat centerPoint,
            SizeFloat size,
            BarShape3D shape,
            ColorRD color)
        {
            // A new DrawData11 is built on each call. Every shape uses a triangle list, so each
            // three consecutive vertices form one triangle.
            DrawData11 barData = new DrawData11(this);
            barData.PrimitiveTopology = PrimitiveTopology.TriangleList;

            // The polygon cases fill positionedPoints, while Cylinder and Ellipse fill
            // colorFillData instead. A shape value the switch does not handle leaves both arrays
            // null.
            VertexPositionColor[] positionedPoints = null;
            ColorFillData[] colorFillData = null;

            // Packed once as ARGB. Bar and HollowBar reassign it halfway through for their darker
            // lower part; the other cases use it unchanged.
            int colorValue = color.ToArgb();
            int index = 0;

            // The box spans size around centerPoint. For example, center (10,20) and size 8x10
            // give right 14, left 6, top 25 and bottom 15. Cube and Bar recompute the same values,
            // and HollowBar replaces left and right with a narrower frame.
            float right = centerPoint.X + size.Width / 2;
            float left = right - size.Width;
            float top = centerPoint.Y + size.Height / 2;
            float bottom = top - size.Height;

            switch (shape)
            {
                // Cube draws an octagon: the box with each corner cut by a quarter of the width
                // and a fifth of the height, filled by six triangles (18 vertices). With the
                // example box both offsets are 2, and the outline runs (14,17), (14,23), (12,25),
                // (8,25), (6,23), (6,17), (8,15), (12,15).
                case BarShape3D.Cube:
                    {
                        positionedPoints = new VertexPositionColor[18];

                        right = centerPoint.X + size.Width / 2;
                        left = right - size.Width;
                        top = centerPoint.Y + size.Height / 2;
                        bottom = top - size.Height;

                        float offsetX = size.Width / 4;
                        float offsetY = size.Height / 5;

                        float tempright = right - offsetX;
                        float templeft = left + offsetX;

                        float temptop = top - offsetY;
                        float tempbottom = bottom + offsetY;

                        // Two triangles cover the band between right and tempright, including the
                        // right cut corners. Two cover the central rectangle between tempright and
                        // templeft, and two cover the band between templeft and left. The array
                        // size of 18 must match these six triangles, or index++ runs past the end.
                        positionedPoints[index++] = new VertexPositionColor(right, tempbottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(right, temptop, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, top, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(right, tempbottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(tempright, top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(templeft, bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, top, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(templeft, top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temptop, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(left, temptop, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, tempbottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, bottom, colorValue, 0, 0, 0);
                    }
                    break;
                // Triangle puts its apex on the smaller-Y edge of the box and its base on the
                // larger-Y edge. The base is half as wide as the box (center ± width/4). For
                // example, center (0,0) and size 8x10 give (0,-5), (2,5) and (-2,5).
                case BarShape3D.Triangle:
                    {
                        //upper triangle
                        positionedPoints = new VertexPositionColor[3];

                        positionedPoints[index++] = new VertexPositionColor(
                            centerPoint.X,
                            centerPoint.Y - size.Height / 2,
                            colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(
                            centerPoint.X + size.Width / 4,
                            centerPoint.Y + size.Height / 2,
                            colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(
                            centerPoint.X - size.Width / 4,
                            centerPoint.Y + size.Height / 2,
                            colorValue, 0, 0, 0);
                    }

                    break;
                // Bar uses 20 triangles (60 vertices). The first ten, in the given color, form a
                // body with rounded-off upper corners; the next ten, in a darker shade, form the
                // lower band. Horizontal steps are width/7 and vertical steps height/20.
                case BarShape3D.Bar:
                    {
                        positionedPoints = new VertexPositionColor[60];

                        float offsetX = size.Width / 7;
                        float offsetY = size.Height / 20;

                        right = centerPoint.X + size.Width / 2;
                        left = right - size.Width;
                        top = centerPoint.Y + size.Height / 2;
                        bottom = top - size.Height;

                        // Worked example: center (0,0) and size 14x20 give right 7, left -7, top
                        // 10, bottom -10 and offsets 2 and 1. That makes tempright 5, temp2right
                        // 3, templeft -5, temp2left -3, temptop 9, temp2top 8, and bottom steps
                        // -9, -8, -7, -6, -5.
                        float tempright = right - offsetX;
                        float temp2right = right - 2 * offsetX;

                        float templeft = left + offsetX;
                        float temp2left = left + 2 * offsetX;

                        float temptop = top - offsetY;
                        float temp2top = top - 2 * offsetY;

                        float tempbottom = bottom + offsetY;
                        float temp2bottom = bottom + 2 * offsetY;
                        float temp3bottom = bottom + 3 * offsetY;
                        float temp4bottom = bottom + 4 * offsetY;
                        float temp5bottom = bottom + 5 * offsetY;

                        // Upper part: pairs of triangles step from the right edge to the left
                        // edge. Its lower boundary runs right,temp3bottom → tempright,temp4bottom
                        // → temp2right,temp5bottom and mirrors on the left. The top rises through
                        // temp2top and temptop to top, which bevels the upper corners.
                        positionedPoints[index++] = new VertexPositionColor(right, temp3bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(right, temp2top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, temp4bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(tempright, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(right, temp2top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, temptop, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(tempright, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, temptop, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2right, temp5bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(temp2right, temp5bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, temptop, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2right, top, colorValue, 0, 0, 0);

                        // The central pair, between temp2right and temp2left, is the tallest
                        // section of the upper part: it reaches from temp5bottom to top.
                        positionedPoints[index++] = new VertexPositionColor(temp2right, temp5bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2right, top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, temp5bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(temp2left, temp5bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2right, top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, top, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(temp2left, temp5bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temp4bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(templeft, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temptop, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(templeft, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temptop, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp3bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(left, temp3bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temptop, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp2top, colorValue, 0, 0, 0);

                        //darker part
                        colorValue = new ColorRD(255, (byte)(3 * color.R / 4), (byte)(3 * color.G / 4), (byte)(3 * color.B / 4)).ToArgb();

                        // colorValue is now opaque, with each channel scaled to three quarters by
                        // integer division. For example, R 200 becomes 150 and 255 becomes 191.
                        // These first two triangles fill the notch under the upper part's central
                        // section, between temp4bottom and temp5bottom.
                        positionedPoints[index++] = new VertexPositionColor(tempright, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2right, temp5bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, temp5bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(tempright, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, temp5bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temp4bottom, colorValue, 0, 0, 0);

                        // This pair fills the sloped strip between the temp3bottom corners and the
                        // temp4bottom points, so the darker part meets the upper part's lower
                        // boundary with no gap.
                        positionedPoints[index++] = new VertexPositionColor(right, temp3bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temp4bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(right, temp3bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp3bottom, colorValue, 0, 0, 0);

                        // This pair forms a full-width rectangle from temp2bottom to temp3bottom
                        // (y -8 to -7 in the example).
                        positionedPoints[index++] = new VertexPositionColor(right, temp2bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(right, temp3bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp3bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(right, temp2bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp3bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp2bottom, colorValue, 0, 0, 0);

                        // The last four triangles taper the band downward. It narrows from the
                        // full width at temp2bottom to tempright..templeft at tempbottom, then to
                        // temp2right..temp2left at bottom, which chamfers the lower corners.
                        positionedPoints[index++] = new VertexPositionColor(right, temp2bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp2bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, tempbottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(tempright, tempbottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp2bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, tempbottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(tempright, tempbottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, tempbottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2right, bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(temp2right, bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, tempbottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, bottom, colorValue, 0, 0, 0);
                    }
                    break;
                // Cylinder is not built from vertices here. Get3DBarShapeDrawData returns fill
                // data for the bar, with colorValue passed for both color arguments and
                // GradientFillPoint.Corners as the fill point.
                case BarShape3D.Cylinder:
                    {
                        colorFillData = Get3DBarShapeDrawData(
                            centerPoint, null, true, size.Width, size.Height, 0, 0, colorValue,
                            colorValue, GradientFillPoint.Corners);
                        barData.PrimitiveTopology = PrimitiveTopology.TriangleList;
                    }
                    break;
                // HollowTriangle has the same vertex order as Triangle, but its base spans the
                // full width (center ± width/2). It is filled as one solid triangle.
                case BarShape3D.HollowTriangle:
                    //upper triangle
                    positionedPoints = new VertexPositionColor[3];


                    positionedPoints[index++] = new VertexPositionColor(
                        centerPoint.X,
                        centerPoint.Y - size.Height / 2,
                        colorValue, 0, 0, 0);

                    positionedPoints[index++] = new VertexPositionColor(
                        centerPoint.X + size.Width / 2,
                        centerPoint.Y + size.Height / 2,
                        colorValue, 0, 0, 0);

                    positionedPoints[index++] = new VertexPositionColor(
                        centerPoint.X - size.Width / 2,
                        centerPoint.Y + size.Height / 2,
                        colorValue, 0, 0, 0);


                    break;
                // ReverseTriangle mirrors Triangle vertically: apex on the larger-Y edge, and a
                // base half the box width on the smaller-Y edge. For example, center (0,0) and
                // size 8x10 give (0,5), (-2,-5) and (2,-5).
                case BarShape3D.ReverseTriangle:
                    positionedPoints = new VertexPositionColor[3];

                    positionedPoints[index++] = new VertexPositionColor(
                        centerPoint.X,
                        centerPoint.Y + size.Height / 2,
                        colorValue, 0, 0, 0);

                    positionedPoints[index++] = new VertexPositionColor(
                        centerPoint.X - size.Width / 4,
                        centerPoint.Y - size.Height / 2,
                        colorValue, 0, 0, 0);

                    positionedPoints[index++] = new VertexPositionColor(
                        centerPoint.X + size.Width / 4,
                        centerPoint.Y - size.Height / 2,
                        colorValue, 0, 0, 0);

                    break;
                // HollowReverseTriangle is ReverseTriangle with the base widened to the full width
                // of the box.
                case BarShape3D.HollowReverseTriangle:
                    positionedPoints = new VertexPositionColor[3];

                    positionedPoints[index++] = new VertexPositionColor(
                        centerPoint.X,
                        centerPoint.Y + size.Height / 2,
                        colorValue, 0, 0, 0);

                    positionedPoints[index++] = new VertexPositionColor(
                        centerPoint.X - size.Width / 2,
                        centerPoint.Y - size.Height / 2,
                        colorValue, 0, 0, 0);

                    positionedPoints[index++] = new VertexPositionColor(
                        centerPoint.X + size.Width / 2,
                        centerPoint.Y - size.Height / 2,
                        colorValue, 0, 0, 0);
                    break;
                // HollowBar repeats Bar's 60-vertex layout and triangle order on a narrower frame.
                // Left and right sit at center ± width/3, so it spans two thirds of the width, and
                // the horizontal step is width/15.
                case BarShape3D.HollowBar:
                    {

                        positionedPoints = new VertexPositionColor[60];

                        float offsetX = size.Width / 15;
                        float offsetY = size.Height / 20;

                        // For example, center (0,0) and size 30x20 give right 10, left -10, top
                        // 10, bottom -10, offsetX 2 and offsetY 1. That makes tempright 8,
                        // temp2right 6, templeft -8 and temp2left -6.
                        right = centerPoint.X + size.Width / 3;
                        left = centerPoint.X - size.Width / 3;
                        top = centerPoint.Y + size.Height / 2;
                        bottom = top - size.Height;

                        float tempright = right - offsetX;
                        float temp2right = right - 2 * offsetX;


                        float templeft = left + offsetX;
                        float temp2left = left + 2 * offsetX;

                        float temptop = top - offsetY;
                        // Unlike in Bar, the outer upper vertices drop by one extra unit. With top
                        // 10 and offsetY 1, temp2top is 7 rather than 8.
                        float temp2top = top - 2 * offsetY - 1;

                        float tempbottom = bottom + offsetY;
                        float temp2bottom = bottom + 2 * offsetY;
                        float temp3bottom = bottom + 3 * offsetY;
                        float temp4bottom = bottom + 4 * offsetY;
                        float temp5bottom = bottom + 5 * offsetY;

                        positionedPoints[index++] = new VertexPositionColor(right, temp3bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(right, temp2top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, temp4bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(tempright, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(right, temp2top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, temptop, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(tempright, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, temptop, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2right, temp5bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(temp2right, temp5bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, temptop, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2right, top, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(temp2right, temp5bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2right, top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, temp5bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(temp2left, temp5bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2right, top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, top, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(temp2left, temp5bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temp4bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(templeft, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, top, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temptop, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(templeft, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temptop, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp3bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(left, temp3bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temptop, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp2top, colorValue, 0, 0, 0);

                        //darker part
                        colorValue = new ColorRD(
                            255, (byte)(3 * color.R / 4), (byte)(3 * color.G / 4), (byte)(3 * color.B / 4)).ToArgb();

                        // Pulls the darker part's outer x in by one unit on each side (10 to 9 and
                        // -10 to -9 in the example). Only vertices that use right or left directly
                        // move; the temp values were computed earlier from the unshifted edges and
                        // keep their positions.
                        right--;
                        left++;

                        // The darker triangles follow the same order as in Bar: the notch under
                        // the center, the sloped strip, the full-width rectangle, then the taper
                        // to bottom.
                        positionedPoints[index++] = new VertexPositionColor(tempright, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2right, temp5bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, temp5bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(tempright, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, temp5bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temp4bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(right, temp3bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temp4bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(right, temp3bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, temp4bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp3bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(right, temp2bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(right, temp3bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp3bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(right, temp2bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp3bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp2bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(right, temp2bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp2bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(tempright, tempbottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(tempright, tempbottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(left, temp2bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, tempbottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(tempright, tempbottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, tempbottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2right, bottom, colorValue, 0, 0, 0);

                        positionedPoints[index++] = new VertexPositionColor(temp2right, bottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(templeft, tempbottom, colorValue, 0, 0, 0);
                        positionedPoints[index++] = new VertexPositionColor(temp2left, bottom, colorValue, 0, 0, 0);
                    }
                    break;
                // Ellipse is also delegated to Get3DBarShapeDrawData, with the same color for both
                // color arguments, GradientFillPoint.Center and Direction.Left.
                case BarShape3D.Ellipse:
                    colorFillData = Get3DBarShapeDrawData(
                            centerPoint, null, true, size.Width, size.Height, 0, 0, color.ToArgb(),
                            color.ToArgb(), GradientFillPoint.Center, Direction.Left);
                    break;
            }

            // Both assignments run for every shape. One of the two arrays is null for the handled
            // cases, and both are null for an unhandled shape.
            barData.positionedPoints = positionedPoints;
            barData.ColorFillData = colorFillData;

            // The index buffer is built from the data just attached, so the assignments above must
            // come first. Bounds are then computed on the finished data, with barData passed by
            // ref.
            barData.GenerateIndexBuffer();
            DoCalculateBoundsProxy(ref barData, false);

            return barData;
        }

        /// <summary>
        /// Builds a solid box of the given size around center. Each of its twelve edges becomes a
        /// flat bevel strip and each of its eight corners a cut triangle. Everything is drawn in
        /// one color as a 132-vertex triangle list with a generated index buffer.
        /// </summary>
        public override DrawData MakeBeveledBoxDrawData3D(
            float width, float height, float depth, float bevelSize, SD.Vector3 center,
            ColorRD color)
        {
            // One packed color is shared by every vertex and is passed by ref to each constructor.
            int intColor = color.ToArgb();

            // A negative bevel is treated as no bevel.
            if (bevelSize < 0)
            {
                bevelSize = 0;
            }

            float left = center.X - width / 2;
            float right = center.X + width / 2;
            float lower = center.Y - height / 2;
            float upper = center.Y + height / 2;
            float front = center.Z - depth / 2;
            float back = center.Z + depth / 2;

            // The bevel is clamped to half of the smallest extent so the inner coordinates below
            // never cross. For example, width 4, height 2, depth 6 with bevel 3 clamps first to 2
            // (half the width), then to 1 (half the height).
            if ((right - left) / 2 < bevelSize)
            {
                bevelSize = (right - left) / 2;
            }
            if ((upper - lower) / 2 < bevelSize)
            {
                bevelSize = (upper - lower) / 2;
            }
            if ((back - front) / 2 < bevelSize)
            {
                bevelSize = (back - front) / 2;
            }

            // Inner coordinates where each face stops and the bevel begins: i along X, j along Y,
            // k along Z. With center (0,0,0), size 4x2x6 and bevel 1 they are i0 -1, i1 1, j0 0,
            // j1 0, k0 -2, k1 2. Since j0 equals j1 there, the four side faces collapse to zero
            // height.
            float i0 = left + bevelSize;
            float i1 = right - bevelSize;
            float j0 = lower + bevelSize;
            float j1 = upper - bevelSize;
            float k0 = front + bevelSize;
            float k1 = back - bevelSize;

            // 22 groups of 6 vertices: the 6 faces and the 12 edge strips (each a quad of two
            // triangles), plus 4 groups holding two corner triangles each for the 8 corners. The
            // array is sized exactly, so adding or removing a group means changing this count.
            int numPoints = 6 * 22;

            int index = 0;
            VertexPosition3DColor[] vertices = new VertexPosition3DColor[numPoints];

            // Bottom face at Y = lower, covering the inner rectangle i0..i1 by k0..k1.
            vertices[index++] = new VertexPosition3DColor(i1, lower, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, lower, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, lower, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, lower, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, lower, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, lower, k1, ref intColor);

            // Corner triangles for the two back-bottom corners. Each joins the bottom face corner,
            // the back face corner at j0 and the side face corner at k1.
            vertices[index++] = new VertexPosition3DColor(i0, lower, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j0, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j0, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, lower, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j0, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j0, back, ref intColor);

            // Corner triangles for the two front-bottom corners, built like the back ones but at
            // front and k0.
            vertices[index++] = new VertexPosition3DColor(i1, lower, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j0, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j0, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, lower, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j0, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j0, front, ref intColor);

            // Bevel strips along the bottom edges: left, then back, right and front. Each links
            // the bottom face edge at lower to the matching side face edge at j0.
            vertices[index++] = new VertexPosition3DColor(left, j0, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, lower, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j0, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, lower, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j0, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, lower, k0, ref intColor);

            vertices[index++] = new VertexPosition3DColor(i0, j0, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, lower, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j0, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, lower, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j0, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, lower, k1, ref intColor);

            vertices[index++] = new VertexPosition3DColor(right, j0, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, lower, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j0, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, lower, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j0, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, lower, k1, ref intColor);

            vertices[index++] = new VertexPosition3DColor(i1, j0, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, lower, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j0, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, lower, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j0, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, lower, k0, ref intColor);

            // Side faces: left at X = left, then back at Z = back, right at X = right and front at
            // Z = front. Each spans j0..j1 in Y and the inner range along its other axis.
            vertices[index++] = new VertexPosition3DColor(left, j1, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j1, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j0, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j0, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j0, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j1, k0, ref intColor);

            vertices[index++] = new VertexPosition3DColor(i1, j1, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j1, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j0, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j0, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j0, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j1, back, ref intColor);

            vertices[index++] = new VertexPosition3DColor(right, j1, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j1, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j0, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j0, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j0, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j1, k1, ref intColor);

            vertices[index++] = new VertexPosition3DColor(i0, j1, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j1, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j0, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j0, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j0, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j1, front, ref intColor);

            // Vertical bevel strips at the four upright edges, in the order left-front, back-left,
            // right-back and front-right. Each spans j0..j1 between two adjacent side faces.
            vertices[index++] = new VertexPosition3DColor(left, j1, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j1, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j0, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j0, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j0, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j1, front, ref intColor);

            vertices[index++] = new VertexPosition3DColor(i0, j1, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j1, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j0, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j0, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j0, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j1, k1, ref intColor);

            vertices[index++] = new VertexPosition3DColor(right, j1, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j1, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j0, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j0, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j0, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j1, back, ref intColor);

            vertices[index++] = new VertexPosition3DColor(i1, j1, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j1, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j0, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j0, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j0, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j1, k0, ref intColor);

            // Corner triangles at the top: right-back and right-front here, left-front and
            // left-back in the next group. Each joins the top face corner at upper with two side
            // face corners at j1.
            vertices[index++] = new VertexPosition3DColor(i1, upper, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j1, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j1, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, upper, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j1, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j1, front, ref intColor);

            vertices[index++] = new VertexPosition3DColor(i0, upper, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j1, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j1, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, upper, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j1, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j1, back, ref intColor);

            // Bevel strips along the top edges, in the order right, front, left and back. Each
            // links a side face edge at j1 to the top face edge at upper.
            vertices[index++] = new VertexPosition3DColor(i1, upper, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, upper, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j1, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j1, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(right, j1, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, upper, k1, ref intColor);

            vertices[index++] = new VertexPosition3DColor(i0, upper, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, upper, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j1, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j1, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, j1, front, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, upper, k0, ref intColor);

            vertices[index++] = new VertexPosition3DColor(left, j1, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j1, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, upper, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, upper, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, upper, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(left, j1, k1, ref intColor);

            vertices[index++] = new VertexPosition3DColor(i0, j1, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j1, back, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, upper, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, upper, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, upper, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, j1, back, ref intColor);

            // Top face at Y = upper, the last of the 22 groups.
            vertices[index++] = new VertexPosition3DColor(i0, upper, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, upper, k1, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, upper, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, upper, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i0, upper, k0, ref intColor);
            vertices[index++] = new VertexPosition3DColor(i1, upper, k1, ref intColor);

            // vertexCount comes from index, which equals numPoints after all 22 groups. With a
            // zero bevel the strips and corners become zero-area triangles but are still emitted,
            // so the count stays 132.
            DrawData11 dd = new DrawData11(this)
            {
                PrimitiveTopology = PrimitiveTopology.TriangleList,
                positioned3DPoints = vertices,
                vertexCount = index,
                indexBufferOffset = 0,
                IndexBufferType = DrawData11.IndexBufferSize.Long,
            };
            // Builds indices for the 3D vertex array. The last argument is true here because the
            // topology was set to TriangleList just above.
            GenerateIndexBuffer<VertexPosition3DColor>(dd.positioned3DPoints,
                true, dd.PrimitiveTopology == PrimitiveTopology.TriangleList);

            return dd;
        }
    }
}
