/*
 * Builds flat vertex arrays that draw one small shape at each input position, and converts line
 * and indexed mesh draw data for the Direct3D 9 engine. Each shape builder computes one template
 * of 2D vertices around the origin: a star of four triangular arms, an inner and outer ellipse
 * ring, a filled ellipse, a plus sign, or a quad. It rotates the template by the angle and stores
 * it with the colors in a closure object. It then allocates one output array of points times a
 * fixed per-point stride and runs a closure method once per position index, mostly through
 * Parallel.For with the options in dyhvv.kokox. The line methods choose a builder by pattern and
 * width and store its result in a reused or new dyhwb. The conversion methods expand indexed data
 * into plain vertex lists by copying one vertex per index.
 */
namespace Arction.RenderingEngine9 {
    using System;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Diagnostics.CodeAnalysis;
    //DirectX
    using SharpDX;
    using SharpDX.Direct3D9;
    //LC Classes
    using Arction.RenderingEngine;
    using Arction.RenderingDefinitions;
    using System.Security;
    using System.Threading.Tasks;
    using Color = System.Drawing.Color;

    public partial class RenderingEngine9 : RenderingEngine.RenderingEngineBase {

        /// <summary>
        /// Builds a star of four triangular arms for every position, plus an outer border band when
        /// borderWidth is positive. All template vertices, colors and the output array live in the
        /// wnjce closure, so its per-point method vbsbc can read them from parallel iterations.
        /// </summary>
        private dyhwf[] yegxm(PointFloat[] positions, Shape shape, TextureUVBase texture, bool useTexture, float width, float height, float borderWidth, ArgbColorArray borderColor, float angle, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint gradientFill)
        {
            wnjce vertexIndexClosure = new wnjce();
            vertexIndexClosure.xannl = positions;
            vertexIndexClosure.xannr = color1;
            vertexIndexClosure.xanns = color2;
            // With AllSame both color fields refer to color1, so the second color never differs
            // from the first.
            if (gradientFill == GradientFillPoint.AllSame) {
                vertexIndexClosure.xanns = vertexIndexClosure.xannr;
            }
            vertexIndexClosure.xannn = borderColor;

            int points = vertexIndexClosure.xannl.Length;

            // Four arms (xannp) of three vertices each (xannq). The vertex template below and all
            // output sizes are derived from these two counts.
            vertexIndexClosure.xannp = 4;
            vertexIndexClosure.xannq = 3;

            vertexIndexClosure.xannk = null;

            // total rot angle in a row (point diamter width/length)
            float tt = (borderWidth / height) * 2f;
            // The border arrays and their extra output space exist only when borderWidth is above
            // zero; zero or negative means no border.
            vertexIndexClosure.xannj = false;
            if (borderWidth > 0f) {
                vertexIndexClosure.xannj = true;
            }

            // create indexed array
            Vector2[] vVert = new Vector2[vertexIndexClosure.xannq];
            // Unit arm template: apex at the origin and a base 0.7 wide at y = -1. After scaling,
            // the arm reaches height/2 from the center.
            vVert[0].X = 0f;
            vVert[0].Y = 0f;
            vVert[1].X = -0.35f;
            vVert[1].Y = -1f;
            vVert[2].X = 0.35f;
            vVert[2].Y = -1f;

            // The z scale is 0 because only 2D coordinates are transformed.
            Matrix matScale = Matrix.Scaling(width / 2f, height / 2f, 0f);
            Matrix matRotation = Matrix.Identity;

            // The angle is in degrees and is negated before conversion to radians, so it turns the
            // opposite way to RotationZ's positive direction.
            Matrix matRotAxis = Matrix.RotationZ((-angle) * (float)Math.PI / 180f);

            vertexIndexClosure.xanno = new Vector2[vertexIndexClosure.xannp * vertexIndexClosure.xannq];
            // kkk is one quarter turn (2π / 4), the step between arms.
            float kkk = ((float)Math.PI * 2f) / vertexIndexClosure.xannp;
            for (int n = 0; n < vertexIndexClosure.xannp; n++)
            {
                vertexIndexClosure.xanno[n * vertexIndexClosure.xannq] = vVert[0];
                vertexIndexClosure.xanno[(n * vertexIndexClosure.xannq) + 1] = vVert[1];
                vertexIndexClosure.xanno[(n * vertexIndexClosure.xannq) + 2] = vVert[2];
                // Vectors are multiplied as row vectors, so each arm is first turned to its
                // quarter, then scaled, then turned by the angle. With width 10 and height 20, the
                // arm along y reaches 10 from the center, and the one turned onto x reaches 5.
                vertexIndexClosure.xanno[n * vertexIndexClosure.xannq] = Vector2.TransformCoordinate(vertexIndexClosure.xanno[n * vertexIndexClosure.xannq], matRotation * matScale * matRotAxis);
                vertexIndexClosure.xanno[(n * vertexIndexClosure.xannq) + 1] = Vector2.TransformCoordinate(vertexIndexClosure.xanno[(n * vertexIndexClosure.xannq) + 1], matRotation * matScale * matRotAxis);
                vertexIndexClosure.xanno[(n * vertexIndexClosure.xannq) + 2] = Vector2.TransformCoordinate(vertexIndexClosure.xanno[(n * vertexIndexClosure.xannq) + 2], matRotation * matScale * matRotAxis);
                // The rotation is updated after use, so arm 0 keeps the template direction and arm
                // n is turned by n quarter turns.
                matRotation = Matrix.RotationZ((n + 1) * kkk);
            }

            vertexIndexClosure.xannm = null;
            if (vertexIndexClosure.xannj) {
                // The border uses the same arm shape scaled by 1 + tt, where tt = 2 × borderWidth
                // / height. With borderWidth 2 and height 20, tt is 0.2 and the border base
                // corners sit 20% farther out.
                Matrix matScale2 = Matrix.Scaling(width / 2f * (1f + tt), height / 2f * (1f + tt), 0f);
                int overRun = vertexIndexClosure.xannq - 1;
                // Only the two base corners of each arm are kept for the border, giving 4 × 2 = 8
                // vertices. The apex stays at the center.
                vertexIndexClosure.xannm = new Vector2[vertexIndexClosure.xannp * overRun];
                matRotation = Matrix.Identity;
                for (int n = 0; n < vertexIndexClosure.xannp; n++) {
                    vertexIndexClosure.xannm[n * overRun] = vVert[1];
                    vertexIndexClosure.xannm[(n * overRun) + 1] = vVert[2];
                    vertexIndexClosure.xannm[n * overRun] = Vector2.TransformCoordinate(vertexIndexClosure.xannm[n * overRun], matRotation * matScale2 * matRotAxis);
                    vertexIndexClosure.xannm[(n * overRun) + 1] = Vector2.TransformCoordinate(vertexIndexClosure.xannm[(n * overRun) + 1], matRotation * matScale2 * matRotAxis);
                    matRotation = Matrix.RotationZ((n + 1) * kkk);
                }
            }

            // Stride per point: 4 arms × 3 = 12 entries, plus 4 × 2 × 3 = 24 with a border, for 36
            // in all.
            int lengthOut = points * vertexIndexClosure.xannp * 3;
            if (vertexIndexClosure.xannj) {
                lengthOut += points * vertexIndexClosure.xannp * 2 * 3;
            }
            vertexIndexClosure.xannk = new dyhwf[lengthOut];
            // xanni is the per-point stride, for example 36. An empty positions array makes this
            // integer division throw DivideByZeroException.
            vertexIndexClosure.xanni = lengthOut / points;

            // Runs vbsbc once for each position index in parallel. The array is returned only
            // after every iteration has finished.
            Parallel.For(0, points, dyhvv.kokox, vertexIndexClosure.vbsbc);
            return vertexIndexClosure.xannk;
        }


        /// <summary>
        /// Builds a ring for every position from an inner ellipse (width, height) and an outer
        /// ellipse (outerWidth, outerHeight), and returns the inner ellipse vertices through
        /// shapeVertices. The segment count grows with the square root of the outer size:
        /// outerWidth 10 and outerHeight 6 give 4 + 2 × 4 = 12 segments.
        /// </summary>
        internal static dyhwf[] yegxn(PointFloat[] positions, float width, float height, float outerWidth, float outerHeight, float angle, ArgbColorArray color, out Vector2[] shapeVertices)
        {
            wnjcf vertexIndexClosure = new wnjcf();
            vertexIndexClosure.glovu = positions;

            vertexIndexClosure.glovv = 4 + (2 * (int)Math.Sqrt(outerHeight + outerWidth));

            vertexIndexClosure.glovy = color;
            vertexIndexClosure.glovw = null;

            // create Vertex array
            Vector2 vert = new Vector2(1, 0);

            Matrix matScale = Matrix.Scaling(width / 2f, height / 2f, 0f);
            Matrix matScale2 = Matrix.Scaling(outerWidth / 2f, outerHeight / 2f, 0f);
            Matrix matRotation = Matrix.Identity;

            Matrix matRotAxis = Matrix.RotationZ((-angle) * (float)Math.PI / 180f);

            vertexIndexClosure.glovz = new Vector2[vertexIndexClosure.glovv];
            vertexIndexClosure.glovx = new Vector2[vertexIndexClosure.glovv];
            for (int n = 0; n < vertexIndexClosure.glovv; n++)
            {
                // Both ellipses start from the unit vector (1, 0), turned by n / glovv of a full
                // circle, so vertex n of the inner and outer rings lie at the same angle.
                vertexIndexClosure.glovx[n] = Vector2.TransformCoordinate(vert, matRotation * matScale * matRotAxis);
                vertexIndexClosure.glovz[n] = Vector2.TransformCoordinate(vert, matRotation * matScale2 * matRotAxis);
                matRotation = Matrix.RotationZ((n + 1) * 2f * (float)Math.PI / vertexIndexClosure.glovv);
            }

            // The caller receives the same array object the closure holds, not a copy.
            shapeVertices = vertexIndexClosure.glovx;

            int points = vertexIndexClosure.glovu.Length;
            // Six entries per segment per point; 12 segments give a stride of 72.
            int lengthOut = points * vertexIndexClosure.glovv * 3 * 2;
            vertexIndexClosure.glovw = new dyhwf[lengthOut];

            vertexIndexClosure.glovt = lengthOut / points;

            // glowa is set to gaatd and used only on the sequential path; the parallel path passes
            // gaate to Parallel.For.
            vertexIndexClosure.glowa =vertexIndexClosure.gaatd;
            const int paralellizationTreshold= 1*1;
            // With a threshold of 1, a single position is handled on the calling thread and two or
            // more go through Parallel.For. With zero positions, the division above has already
            // thrown DivideByZeroException.
            if (paralellizationTreshold < points) {
                Parallel.For(0, points, dyhvv.kokox, vertexIndexClosure.gaate);
            } else {
                for (int n = 0; n < points; n++) {
                    vertexIndexClosure.glowa(n);
                }
            }
            return vertexIndexClosure.glovw;
        }

        /// <summary>
        /// Builds a filled ellipse for every position. It uses one ring of hupjt vertices and three
        /// output entries per segment. The segment count comes from the shape size: width 8 and
        /// height 8 give 4 + 2 × 4 = 12 segments and a stride of 36.
        /// </summary>
        private dyhwf[] yegxo(PointFloat[] positions, Shape shape, TextureUVBase texture, bool useTexture, float width, float height, float borderWidth, float angle, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint gradientFill)
        {
            wnjcg vertexIndexClosure = new wnjcg();
            vertexIndexClosure.hupjp = positions;
            vertexIndexClosure.hupjt = 4 + (2 * (int)(Math.Sqrt(height + width)));
            vertexIndexClosure.hupjq = color1;
            vertexIndexClosure.hupjs = color2;

            // AllSame points the second color at the first, so both colors match.
            if (gradientFill == GradientFillPoint.AllSame)
                vertexIndexClosure.hupjs = vertexIndexClosure.hupjq;

            int points = vertexIndexClosure.hupjp.Length;
            vertexIndexClosure.hupjo = null;

            // create Vertex array
            Vector2 vert = new Vector2(1, 0);

            Matrix matScale = Matrix.Scaling(width / 2f, height / 2f, 0f);
            Matrix matRotation = Matrix.Identity;

            Matrix matRotAxis = Matrix.RotationZ((-angle) * (float)Math.PI / 180f);
            vertexIndexClosure.hupjr = new Vector2[vertexIndexClosure.hupjt];
            // Each vertex is the unit vector turned by n / hupjt of a full circle, scaled to the
            // half sizes and then turned by the negated angle. The rotation is updated after use,
            // so vertex 0 lies on the scaled x axis before the angle turn.
            for (int n = 0; n < vertexIndexClosure.hupjt; n++) {
                vertexIndexClosure.hupjr[n] = Vector2.TransformCoordinate(vert, matRotation * matScale * matRotAxis);
                matRotation = Matrix.RotationZ((n + 1) * 2f * (float)Math.PI / vertexIndexClosure.hupjt);
            }

            int lengthOut = points * vertexIndexClosure.hupjt * 3;
            vertexIndexClosure.hupjo = new dyhwf[lengthOut];

            vertexIndexClosure.hupjn = lengthOut / points;

            // An empty positions array has already thrown DivideByZeroException at the stride
            // division above.
            Parallel.For(0, points, dyhvv.kokox, vertexIndexClosure.neppv);

            return vertexIndexClosure.hupjo;
        }

        /// <summary>
        /// Builds a plus-shaped outline for every position. The arm half-thickness ts is a fixed
        /// 1.5 units, and the arms reach width/2 and height/2 from the center. When borderWidth is
        /// positive, it also builds a second outline pushed outward by borderWidth in the same
        /// absolute units.
        /// </summary>
        internal static dyhwf[] yegxp(PointFloat[] positions, float width, float height, float borderWidth, float angle, ArgbColorArray color1, ArgbColorArray color2, ArgbColorArray borderColor, GradientFillPoint gradientFill)
        {
            wnjch vertexIndexClosure = new wnjch();
            vertexIndexClosure.egxhj = positions;

            float ts = 1.5f;
            float tsy = height / 2f;
            float tsx = width / 2f;

            vertexIndexClosure.egxhm = color1;
            vertexIndexClosure.egxhn = color2;
            if (gradientFill == GradientFillPoint.AllSame)
                vertexIndexClosure.egxhn = vertexIndexClosure.egxhm;

            vertexIndexClosure.egxhf = borderWidth > 0f;
            vertexIndexClosure.egxhk = borderColor;

            float tt = borderWidth;
            
            int points = vertexIndexClosure.egxhj.Length;
            vertexIndexClosure.egxhi = null;

            // create vertex array
            // 12 points for middle square quad
            // 24 points for edge square quad
            vertexIndexClosure.egxho = 12;
            // The twelve vertices trace the plus outline in order: up the left edge of the top
            // arm, across and down to the right arm, round the right arm, the bottom arm and the
            // left arm, ending at (-ts, -ts). With width 20 and height 20, the top arm runs from
            // (-1.5, -10) to (1.5, -10).
            vertexIndexClosure.egxhh = new Vector2[vertexIndexClosure.egxho];
            vertexIndexClosure.egxhh[0].X = -ts;
            vertexIndexClosure.egxhh[0].Y = -ts;

            vertexIndexClosure.egxhh[1].X = -ts;
            vertexIndexClosure.egxhh[1].Y = -tsy;

            vertexIndexClosure.egxhh[2].X = ts;
            vertexIndexClosure.egxhh[2].Y = -tsy;

            vertexIndexClosure.egxhh[3].X = ts;
            vertexIndexClosure.egxhh[3].Y = -ts;

            vertexIndexClosure.egxhh[4].X = tsx;
            vertexIndexClosure.egxhh[4].Y = -ts;

            vertexIndexClosure.egxhh[5].X = tsx;
            vertexIndexClosure.egxhh[5].Y = ts;

            vertexIndexClosure.egxhh[6].X = ts;
            vertexIndexClosure.egxhh[6].Y = ts;

            vertexIndexClosure.egxhh[7].X = ts;
            vertexIndexClosure.egxhh[7].Y = tsy;

            vertexIndexClosure.egxhh[8].X = -ts;
            vertexIndexClosure.egxhh[8].Y = tsy;

            vertexIndexClosure.egxhh[9].X = -ts;
            vertexIndexClosure.egxhh[9].Y = ts;

            vertexIndexClosure.egxhh[10].X = -tsx;
            vertexIndexClosure.egxhh[10].Y = ts;

            vertexIndexClosure.egxhh[11].X = -tsx;
            vertexIndexClosure.egxhh[11].Y = -ts;

            // Only the angle turn is applied, because the sizes are already built into the
            // coordinates and no scaling matrix is needed.
            Matrix matRotAxis = Matrix.RotationZ((-angle) * (float)Math.PI / 180f);
            // fix rotation 
            for (int n = 0; n < vertexIndexClosure.egxho; n++) {
                vertexIndexClosure.egxhh[n] = Vector2.TransformCoordinate(vertexIndexClosure.egxhh[n], matRotAxis);
            }

            vertexIndexClosure.egxhg = null;
            int length = vertexIndexClosure.egxho;
            if (vertexIndexClosure.egxhf) {
                // Each border coordinate moves outward by borderWidth in both directions. With ts
                // 1.5 and borderWidth 2, the arm half-thickness becomes 3.5, so the border band is
                // 2 units wide all round.
                float ts2 = ts + tt;
                float tsx2 = tsx + tt;
                float tsy2 = tsy + tt;

                vertexIndexClosure.egxhg = new Vector2[length];
                vertexIndexClosure.egxhg[0].X = -ts2;
                vertexIndexClosure.egxhg[0].Y = -ts2;

                vertexIndexClosure.egxhg[1].X = -ts2;
                vertexIndexClosure.egxhg[1].Y = -tsy2;

                vertexIndexClosure.egxhg[2].X = ts2;
                vertexIndexClosure.egxhg[2].Y = -tsy2;

                vertexIndexClosure.egxhg[3].X = ts2;
                vertexIndexClosure.egxhg[3].Y = -ts2;

                vertexIndexClosure.egxhg[4].X = tsx2;
                vertexIndexClosure.egxhg[4].Y = -ts2;

                vertexIndexClosure.egxhg[5].X = tsx2;
                vertexIndexClosure.egxhg[5].Y = ts2;

                vertexIndexClosure.egxhg[6].X = ts2;
                vertexIndexClosure.egxhg[6].Y = ts2;

                vertexIndexClosure.egxhg[7].X = ts2;
                vertexIndexClosure.egxhg[7].Y = tsy2;

                vertexIndexClosure.egxhg[8].X = -ts2;
                vertexIndexClosure.egxhg[8].Y = tsy2;

                vertexIndexClosure.egxhg[9].X = -ts2;
                vertexIndexClosure.egxhg[9].Y = ts2;

                vertexIndexClosure.egxhg[10].X = -tsx2;
                vertexIndexClosure.egxhg[10].Y = ts2;

                vertexIndexClosure.egxhg[11].X = -tsx2;
                vertexIndexClosure.egxhg[11].Y = -ts2;

                // fix rotation 
                for (int n = 0; n < length; n++)
                {
                    vertexIndexClosure.egxhg[n] = Vector2.TransformCoordinate(vertexIndexClosure.egxhg[n], matRotAxis);
                }
            }

            // Twelve entries for the shape itself (egxhd) and 24 more for the border (egxhe) only
            // when a border exists.
            vertexIndexClosure.egxhd = vertexIndexClosure.egxho;
            vertexIndexClosure.egxhe = 0;
            if (vertexIndexClosure.egxhf)
            {
                vertexIndexClosure.egxhe = 24;
            }
            // Three entries per counted vertex: 36 per point without a border and 108 with one.
            vertexIndexClosure.egxhi = new dyhwf[points * (vertexIndexClosure.egxhd + vertexIndexClosure.egxhe) * 3];

            vertexIndexClosure.egxhl = 72;

            Parallel.For(0, points, dyhvv.kokox, vertexIndexClosure.osiqz);

            return vertexIndexClosure.egxhi;
        }

        /// <summary>
        /// Builds one quad per position from the four corner offsets in corners. It returns null
        /// when there are no positions. Equal colors or Center/AllSame fills take a four-corner
        /// color path with six entries per point; any other fill takes a second path with twelve
        /// entries per point.
        /// </summary>
        private static dyhwf[] yegxq(PointFloat[] positions, ArgbColorArray color1, ArgbColorArray color2, GradientFillPoint gradientFill, Direction direction, Vector2[] corners)
        {
            wnjci vertexIndexClosure = new wnjci();
            vertexIndexClosure.ivtvm = positions;
            vertexIndexClosure.ivtvn = corners;

            if (vertexIndexClosure.ivtvm == null || vertexIndexClosure.ivtvm.Length < 1) {
                return null;
            }

            ArgbColorArray ia = color1;
            ArgbColorArray ib = color2;

            int points = vertexIndexClosure.ivtvm.Length;

            vertexIndexClosure.ivtvo = 4;
            vertexIndexClosure.ivtvl = null;

            // flat
            if (((gradientFill == GradientFillPoint.Center) && (direction == Direction.Invalid)) || (gradientFill == GradientFillPoint.AllSame))
            {
                ib = ia;
            }

            // This branch is entered for Center, for AllSame, or when color1 == color2; the else
            // branch is therefore only reached when the fill is neither Center nor AllSame, so it
            // can use color1 and color2 directly.
            if (gradientFill == GradientFillPoint.Center || gradientFill == GradientFillPoint.AllSame || color1 == color2) {
                #region gouraud , vertices - using array of points

                // The second closure keeps a reference to the first, so its per-point method
                // reaches the positions, corners and output array through nqiin.
                wnjcj vertexIndexClosureExtender = new wnjcj();
                vertexIndexClosureExtender.nqiin = vertexIndexClosure;
                vertexIndexClosureExtender.nqihz = ia;
                vertexIndexClosureExtender.nqiif = ib;
                vertexIndexClosureExtender.nqiic = ia;
                vertexIndexClosureExtender.nqiik = ib;

                // special cases for double/triple slope
                // Gouraud
                if ((direction == Direction.SW) || (direction == Direction.NE))
                {
                    vertexIndexClosureExtender.nqihz = ia;
                    vertexIndexClosureExtender.nqiif = ib;
                    vertexIndexClosureExtender.nqiic = ia;
                    vertexIndexClosureExtender.nqiik = ib;
                }
                else if (direction == Direction.NW)
                {
                    vertexIndexClosureExtender.nqihz = ib;
                    vertexIndexClosureExtender.nqiif = ia;
                    vertexIndexClosureExtender.nqiic = ib;
                    vertexIndexClosureExtender.nqiik = ia;
                }
                else if ((direction == Direction.Top) || (direction == Direction.SE))
                {
                    vertexIndexClosureExtender.nqihz = ia;
                    vertexIndexClosureExtender.nqiif = ia;
                    vertexIndexClosureExtender.nqiic = ib;
                    vertexIndexClosureExtender.nqiik = ib;
                }
                else if (direction == Direction.Bottom)
                {
                    vertexIndexClosureExtender.nqihz = ib;
                    vertexIndexClosureExtender.nqiif = ib;
                    vertexIndexClosureExtender.nqiic = ia;
                    vertexIndexClosureExtender.nqiik = ia;
                }

                // Corner coordinates are copied into fields before the parallel loop. Indices 0 to
                // 3 are read, so corners must have at least four entries on this path.
                vertexIndexClosureExtender.nqihx = vertexIndexClosureExtender.nqiin.ivtvn[3].X;

                vertexIndexClosureExtender.nqiia = vertexIndexClosureExtender.nqiin.ivtvn[0].X;

                vertexIndexClosureExtender.nqiid = vertexIndexClosureExtender.nqiin.ivtvn[2].X;

                vertexIndexClosureExtender.nqihy = vertexIndexClosureExtender.nqiin.ivtvn[3].Y;

                vertexIndexClosureExtender.nqiib = vertexIndexClosureExtender.nqiin.ivtvn[0].Y;
                vertexIndexClosureExtender.nqiie = vertexIndexClosureExtender.nqiin.ivtvn[2].Y;
                vertexIndexClosureExtender.nqiig = vertexIndexClosureExtender.nqiin.ivtvn[0].X;
                vertexIndexClosureExtender.nqiii = vertexIndexClosureExtender.nqiin.ivtvn[1].X;
                vertexIndexClosureExtender.nqiil = vertexIndexClosureExtender.nqiin.ivtvn[2].X;
                vertexIndexClosureExtender.nqiih = vertexIndexClosureExtender.nqiin.ivtvn[0].Y;
                vertexIndexClosureExtender.nqiij = vertexIndexClosureExtender.nqiin.ivtvn[1].Y;
                vertexIndexClosureExtender.nqiim = vertexIndexClosureExtender.nqiin.ivtvn[2].Y;

                // 2 triangles
                const int quadsPerRect = 2;

                // 3x2 vertexes = 6 per Quad
                const int vertexesPerQuad = 3;

                // Two triangles of three vertices each: six entries per position.
                int v = (vertexIndexClosure.ivtvm.Length * quadsPerRect * vertexesPerQuad);

                vertexIndexClosure.ivtvl = new dyhwf[v];
                vertexIndexClosureExtender.nqihw = v / points;

                Parallel.For(0, points, dyhvv.kokox, vertexIndexClosureExtender.btenw);
                #endregion

            } else {
                wnjck vertexIndexClosureExtender = new wnjck();
                vertexIndexClosureExtender.nwdtj = vertexIndexClosure;
                vertexIndexClosureExtender.nwdth = color1;
                vertexIndexClosureExtender.nwdti = color2;
                // Four times three entries: twelve per position.
                int lengthOut = points * vertexIndexClosureExtender.nwdtj.ivtvo * 3;

                vertexIndexClosureExtender.nwdtj.ivtvl = new dyhwf[lengthOut];
                vertexIndexClosureExtender.nwdtg = lengthOut / points;

                Parallel.For(0, points, dyhvv.kokox, vertexIndexClosureExtender.urjcu);
            }

            return vertexIndexClosure.ivtvl;
        }

        /// <summary>
        /// Returns null for a null array or one with fewer than two points. Otherwise it passes a
        /// null reference to a ref overload and returns whatever that overload stores in it.
        /// </summary>
        public override DrawData MakeLineDrawData(PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint) {

            if (points == null || points.Length < 2) {
                return null;
            }

            DrawData dd = null;
            MakeLineDrawData(ref dd, points, separateLines,  width,  linePattern,  patternScale, aa, lineColor, lineJointMetering, allowEndJoint, forceBeginJoint);
            return dd;
        }
        /// <summary>
        /// Fills a line draw object from the points, reusing ddRef when it is already a dyhwb and
        /// creating a new one otherwise. A null points array returns at once and leaves ddRef
        /// unchanged.
        /// </summary>
        public override void MakeLineDrawData(ref DrawData ddRef, PointFloat[] points, bool separateLines, float width, LinePattern linePattern, int patternScale, LineAntialias aa, int lineColor, LineJointMitering lineJointMetering, bool allowEndJoint, bool forceBeginJoint, float[] values)
        {
            if (points == null) {
                return;
            }
            dyhwb fromPool = null;
            if (ddRef is dyhwb) {
                fromPool = (dyhwb)ddRef;
            }
            else {
                fromPool = new dyhwb(this);
            }

            fromPool.hdrus = width;
            fromPool.hdrut = linePattern;
            fromPool.hdruu = patternScale;
            fromPool.hdruw = Color.FromArgb(lineColor);
            fromPool.hdrvc = dyhwc.etttv;
            fromPool.hdruv = aa;
      
            // ddRef is assigned before the vertices are built, so the caller holds the object even
            // if a builder below throws.
            ddRef = fromPool;
            dyhwg[] vertsPoints = null;

            fromPool.hdrvc = dyhwc.etttv;

            // A solid pattern of width exactly 1 goes to yegzo. A solid pattern of any other width
            // goes to yegzv, which also takes the joint flags. Every other pattern goes to yegzt.
            if (linePattern == LinePattern.Solid) {
                if (width == 1f) {
                    vertsPoints = yegzo(points, width, linePattern, patternScale, aa, lineJointMetering, values);
                } else {
                    vertsPoints = yegzv(points, width, linePattern, patternScale, aa, lineJointMetering, allowEndJoint, forceBeginJoint, values);
                }
            } else {
                vertsPoints = yegzt(points, false, width, linePattern, patternScale, aa, values);
            }


            // When swuia is set, the built vertices are stored as they are. Otherwise yegzz
            // converts them into hdrve.
            if (swuia) {
                fromPool.hdrvy = vertsPoints;
            } else {
                yegzz(vertsPoints, ref fromPool.hdrve);
            }
        }
        /// <summary>
        /// Creates a texture from the bitmap's pixels and size. When alphaLevel is anything other
        /// than 255, it then passes the stored texture's ndqdz and the level to yehbl.
        /// </summary>
        public override int CreateTexture(IBitmapData source, int alphaLevel)
        {
            SizeFloat size = source.GetSize();
            int tex = CreateTexture(source.GetData(false), (int)size.Width, (int)size.Height);

            if (alphaLevel != 255) {
                yehbl((m_TextureUVContainer.GetItem(tex) as dyhwm).ndqdz, alphaLevel);
            }

            return tex;
        }

        /// <summary>
        /// For a dyhwm, disposes ndqea when present; otherwise disposes ndqdz and then ndqeb. It
        /// sets the caller's reference to null. Any other texture type is left untouched and the
        /// reference is kept.
        /// </summary>
        public override void DisposeTexture(ref TextureUVBase texture) {
            dyhwm dxTexture = texture as dyhwm;
            if (dxTexture != null) {
                if (dxTexture.ndqea != null) {
                    dxTexture.ndqea.Dispose();
                    dxTexture.ndqea = null;
                }
                else if (dxTexture.ndqdz != null) {
                    dxTexture.ndqdz.Dispose();
                    dxTexture.ndqdz = null;
                    if (dxTexture.ndqeb != null) {
                        dxTexture.ndqeb.Dispose();
                        dxTexture.ndqeb = null;
                    }
                }
                texture = null;
            }
        }

        /// <summary>
        /// Negative ids count as disposed. For a stored dyhwm, the answer comes from ndqea when
        /// set, else from ndqdz. A texture with neither, or of another type, also counts as
        /// disposed.
        /// </summary>
        public override bool IsTextureDisposed(int texture) {
            if (texture < 0) {
                return true;
            }

            dyhwm dxTexture = m_TextureUVContainer.GetItem(texture) as dyhwm;
            if (dxTexture != null) {
                if (dxTexture.ndqea != null) {
                    return dxTexture.ndqea.IsDisposed;
                }
                else if (dxTexture.ndqdz != null) {
                    return dxTexture.ndqdz.IsDisposed;
                }
            }

            return true;
        }
        /// <summary>
        /// Expands an indexed dyhwa into a plain list by copying the vertex at each index in turn,
        /// so the result has one vertex per index. For example, indices 0, 1, 2, 2, 1, 3 over four
        /// vertices give six copies. Sources of another type return null.
        /// </summary>
        public override DrawData ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData source) {

            dyhwa ddr_IDL = source as dyhwa;
            if (ddr_IDL == null) {
                return null;
            }

            dyhwa ddr_DL = new dyhwa(this);
            ddr_DL.hdrvc = DrawDataType3D.TriangleList;

            // Data in hdrvg makes the result a LineList; otherwise hdrvd is expanded and the type
            // stays TriangleList. In both cases hdruy is used when present, and hdrux only when
            // hdruy is null.
            if (ddr_IDL.hdrvg != null) {
                // set the draw mode
                ddr_DL.hdrvc = DrawDataType3D.LineList;
                if (ddr_IDL.hdruy != null) {
                    int Count = ddr_IDL.hdruy.Length;
                    ddr_DL.hdrvg = new dyhwt[Count];

                    for (int i = 0; i < Count; i++) {
                        ddr_DL.hdrvg[i] = ddr_IDL.hdrvg[ddr_IDL.hdruy[i]];
                    }
                } else if (ddr_IDL.hdrux != null) {
                    int Count = ddr_IDL.hdrux.Length;
                    ddr_DL.hdrvg = new dyhwt[Count];

                    for (int i = 0; i < Count; i++) {
                        ddr_DL.hdrvg[i] = ddr_IDL.hdrvg[ddr_IDL.hdrux[i]];
                    }
                }

            } else if (ddr_IDL.hdrvd != null) {
                if (ddr_IDL.hdruy != null) {
                    int Count = ddr_IDL.hdruy.Length;
                    ddr_DL.hdrvd = new dyhwr[Count];

                    for (int i = 0; i < Count; i++) {
                        ddr_DL.hdrvd[i] = ddr_IDL.hdrvd[ddr_IDL.hdruy[i]];
                    }
                } else if (ddr_IDL.hdrux != null) {
                    int Count = ddr_IDL.hdrux.Length;
                    ddr_DL.hdrvd = new dyhwr[Count];

                    for (int i = 0; i < Count; i++) {
                        ddr_DL.hdrvd[i] = ddr_IDL.hdrvd[ddr_IDL.hdrux[i]];
                    }
                }
            }
            // When the source has no index array, or no vertex array of either kind, the result
            // carries the draw type but no vertices.
            return ddr_DL;
        }

        /// <summary>
        /// Expands an indexed dyhwb into a plain list, choosing the vertex array by the source's
        /// hdrvc kind. For the etttv kind, fastVertexFormat chooses between hdrvx and hdrve.
        /// Sources of another type return null.
        /// </summary>
        public override DrawData ConvertIndexedTriangleListToNonIndexedTriangleList(DrawData source, bool fastVertexFormat)
        {
            dyhwb ddr_IDL = source as dyhwb;
            if (ddr_IDL == null) {
                return null;
            }

            dyhwb ddr_DL = new dyhwb(this);

            if (ddr_IDL.hdrvc == dyhwc.etttv) {
                ddr_DL.hdrvc = dyhwc.etttv;
                if (ddr_IDL.hdruy != null) {
                    int Count = ddr_IDL.hdruy.Length;
                    if (fastVertexFormat) {
                        // If the first allocation runs out of memory, one garbage collection is
                        // forced and the allocation tried again. A second failure propagates to
                        // the caller. The same retry guards every allocation below.
                        try {
                            ddr_DL.hdrvx = new dyhwf[Count];
                        } catch (OutOfMemoryException) {
                            GC.Collect();
                            ddr_DL.hdrvx = new dyhwf[Count];
                        }
                        for (int i = 0; i < Count; i++) {
                            ddr_DL.hdrvx[i] = ddr_IDL.hdrvx[ddr_IDL.hdruy[i]];
                        }
                    } else {
                        try {
                            ddr_DL.hdrve = new dyhwi[Count];
                        } catch (OutOfMemoryException) {
                            GC.Collect();
                            ddr_DL.hdrve = new dyhwi[Count];
                        }
                        for (int i = 0; i < Count; i++) {
                            ddr_DL.hdrve[i] = ddr_IDL.hdrve[ddr_IDL.hdruy[i]];
                        }
                    }
                } else if (ddr_IDL.hdrux != null) {
                    int Count = ddr_IDL.hdrux.Length;
                    if (fastVertexFormat) {
                        try {
                            ddr_DL.hdrvx = new dyhwf[Count];
                        } catch (OutOfMemoryException) {
                            GC.Collect();
                            ddr_DL.hdrvx = new dyhwf[Count];
                        }
                        for (int i = 0; i < Count; i++) {
                            ddr_DL.hdrvx[i] = ddr_IDL.hdrvx[ddr_IDL.hdrux[i]];
                        }
                    } else {
                        try {
                            ddr_DL.hdrve = new dyhwi[Count];
                        } catch (OutOfMemoryException) {
                            GC.Collect();
                            ddr_DL.hdrve = new dyhwi[Count];
                        }
                        for (int i = 0; i < Count; i++) {
                            ddr_DL.hdrve[i] = ddr_IDL.hdrve[ddr_IDL.hdrux[i]];
                        }
                    }
                }
            } else if (ddr_IDL.hdrvc == dyhwc.etttx) {
                ddr_DL.hdrvc = dyhwc.etttx;
                if (ddr_IDL.hdruy != null) {
                    int Count = ddr_IDL.hdruy.Length;
                    try {
                        ddr_DL.hdrwb = new dyhxa[Count];
                    } catch (OutOfMemoryException) {
                        GC.Collect();
                        ddr_DL.hdrwb = new dyhxa[Count];
                    }
                    for (int i = 0; i < Count; i++) {
                        ddr_DL.hdrwb[i] = ddr_IDL.hdrwb[ddr_IDL.hdruy[i]];
                    }
                } else if (ddr_IDL.hdrux != null) {
                    int Count = ddr_IDL.hdrux.Length;
                    try {
                        ddr_DL.hdrwb = new dyhxa[Count];
                    } catch (OutOfMemoryException) {
                        GC.Collect();
                        ddr_DL.hdrwb = new dyhxa[Count];
                    }
                    for (int i = 0; i < Count; i++) {
                        ddr_DL.hdrwb[i] = ddr_IDL.hdrwb[ddr_IDL.hdrux[i]];
                    }
                }
            }

            return ddr_DL;
        }
    }
}
