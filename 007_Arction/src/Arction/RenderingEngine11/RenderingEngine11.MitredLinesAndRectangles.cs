/*
 * Builds 2D triangle-list vertex arrays for wide polylines, rectangle frames and rectangle fills,
 * and sets the blend render states used to draw them. The two polyline builders walk the points
 * one segment at a time. Each segment becomes two triangles offset by half the line width, and
 * open lines get two more triangles at each interior joint. One builder stores a float per vertex
 * taken from values, the other a per-vertex color. The rectangle builders add corner offsets to a
 * center: one makes a textured quad, one makes a frame and hands back its inner corners, and one
 * fills four corners with a two-color quad or a fan from the center.
 */
using System;
using System.ComponentModel.Composition ;
using Arction.RenderingDefinitions ;
using Arction.RenderingEngine ;
using SharpDX.Mathematics.Interop ;
using SharpDX ;
using SharpDX.Direct3D ;
using SharpDX.Direct3D11 ;
using SharpDX.DXGI ;
using Buffer = SharpDX.Direct3D11.Buffer ;
using BlendOperation = SharpDX.Direct3D11.BlendOperation;
using BlendOption = SharpDX.Direct3D11.BlendOption;

namespace Arction.RenderingEngine11
{
    public unsafe partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
 /// <summary>
 /// Returns a triangle list for a polyline of width lineWidth, or null when fewer than two points
 /// are given. With isLoop false the points form one connected line: each segment yields six
 /// vertices and each interior point adds six joint vertices. With isLoop true the points are taken
 /// in pairs (0-1, 2-3, ...) as separate segments without joints. The vertices of segment i, and of
 /// the joint written just before it, carry values[i], so values needs at least count-1 entries.
 /// </summary>
 private tgkxt[ ] drhna ( PointFloat[ ] linePoints , bool isLoop , float lineWidth , float[ ] values ) //MakeRoundLinesMitredJoints()
        {
            int count = linePoints.Length ;

            if ( count < 2 )
            {
                return null ;
            }

            // points is the number of segments, so pass i covers the segment from linePoints[i] to
            // linePoints[i+1].
            int points = count - 1 ;
            int estimatedArraySize ;

            if ( isLoop == true ) //Loop
            {
                // Loop mode steps i by two, so it writes ceil(points/2)*6 vertices and points*6 is
                // at least that. With 5 points (points 4), passes at i=0 and i=2 write 12 of 24
                // entries; this method does not trim, so the rest keep default values.
                estimatedArraySize = points * 6 ;
            }
            else //straight
            {
                // Open line: points segments of six vertices plus points-1 joints of six. With 4
                // points that is 2*12+6 = 30, exactly what the loop writes.
                estimatedArraySize = ( points - 1 ) * 12 + 6 ;
            }

            tgkxt[ ] lines = new tgkxt[ estimatedArraySize ] ;

            //Find the shape

            PointFloat pointA = new PointFloat( ) ;
            // A0/A1 and D1/D0 are the current segment's start and end shifted to either side. E, B
            // and their 0/1 variants hold the same for the next segment. S..X are the six joint
            // vertices queued for the following pass.
            PointFloat pointD = new PointFloat( ) ;

            PointFloat pointA0 = new PointFloat( ) ;
            PointFloat pointA1 = new PointFloat( ) ;

            PointFloat pointE = new PointFloat( ) ;
            PointFloat pointB = new PointFloat( ) ;
            PointFloat pointD0 = new PointFloat( ) ;
            PointFloat pointD1 = new PointFloat( ) ;
            PointFloat pointE0 = new PointFloat( ) ;
            PointFloat pointE1 = new PointFloat( ) ;
            PointFloat pointB0 = new PointFloat( ) ;
            PointFloat pointB1 = new PointFloat( ) ;
            PointFloat pointS = new PointFloat( ) ;
            PointFloat pointT = new PointFloat( ) ;
            PointFloat pointU = new PointFloat( ) ;
            PointFloat pointV = new PointFloat( ) ;
            PointFloat pointW = new PointFloat( ) ;
            PointFloat pointX = new PointFloat( ) ;

            // f1 and f2 are the angles in radians of the current and next segment; starting at
            // zero, a leading zero-length segment is offset as if it were horizontal.
            float f1 = 0f ;
            float f2 = 0f ;
            float f1Half = lineWidth / 2 ;

            // isFirst is true on passes that must not prepare a next segment: the last segment in
            // open mode, and every other pass in loop mode.
            bool isFirst = false ;
            float x , y ;
            // newcount is the write position in lines; newout marks that joint vertices were
            // queued on the previous pass and must be written first.
            int newcount = 0 ;
            bool newout = false ;

            if ( isLoop == true )
            {
                // Starting true makes the toggle at the top of the loop give false on the first
                // loop-mode pass.
                isFirst = true ;
            }
            int pcount1 = points - 1 ;

            for ( int i = 0 ; i < points ; i++ )
            {
                bool isOut ;

                if ( isLoop == false )
                {
                    // Open mode builds edges from scratch only for the first segment; later
                    // segments reuse the edges already computed as E/B on the pass before.
                    isOut = ( i == 0 ) ;
                    isFirst = ( i == pcount1 ) ;
                }
                else
                {
                    // In loop mode isFirst alternates each pass and isOut is always true, so every
                    // pair of points builds its own edges.
                    isFirst = ! isFirst ;
                    isOut = true ;
                }

                // The joint triangles (D1,E0,E) and (E,E1,D0) are written between the previous
                // segment and the current one in the output. They fan from the shared point E to
                // the end edge of one segment and the start edge of the next.
                if ( newout == true )
                {
                    if ( isLoop == false )
                    {
                        lines [ newcount ].gbmhd.X = pointS.X ;
                        lines [ newcount ].gbmhd.Y = pointS.Y ;
                        lines [ newcount ].gbmhe = values [ i ] ;
                        newcount++ ;

                        lines [ newcount ].gbmhd.X = pointT.X ;
                        lines [ newcount ].gbmhd.Y = pointT.Y ;
                        lines [ newcount ].gbmhe = values [ i ] ;
                        newcount++ ;

                        lines [ newcount ].gbmhd.X = pointU.X ;
                        lines [ newcount ].gbmhd.Y = pointU.Y ;
                        lines [ newcount ].gbmhe = values [ i ] ;
                        newcount++ ;

                        lines [ newcount ].gbmhd.X = pointV.X ;
                        lines [ newcount ].gbmhd.Y = pointV.Y ;
                        lines [ newcount ].gbmhe = values [ i ] ;
                        newcount++ ;

                        lines [ newcount ].gbmhd.X = pointW.X ;
                        lines [ newcount ].gbmhd.Y = pointW.Y ;
                        lines [ newcount ].gbmhe = values [ i ] ;
                        newcount++ ;

                        lines [ newcount ].gbmhd.X = pointX.X ;
                        lines [ newcount ].gbmhd.Y = pointX.Y ;
                        lines [ newcount ].gbmhe = values [ i ] ;
                        newcount++ ;
                    }

                    newout = false ;
                }

                if ( isOut == true )
                {
                    pointA = linePoints [ i ] ;
                    pointD = linePoints [ i + 1 ] ;

                    // When both points coincide Atan2 is skipped and f1 keeps the previous angle,
                    // so a zero-length segment is offset like the one before it.
                    if ( ( pointA.X != pointD.X ) || ( pointA.Y != pointD.Y ) )
                    {
                        float dx = pointD.X - pointA.X ;
                        f1 = ( float )Math.Atan2( ( pointD.Y - pointA.Y ) , dx ) ; //set f1
                    }

                    // x is f1Half times sin(f1), and y is minus f1Half times cos(f1). Together they
                    // give the offset perpendicular to the segment, half the line width long.
                    x = f1Half * ( float )Math.Sin( f1 ) ;
                    y = -f1Half * ( float )Math.Cos( f1 ) ;

                    // Example: width 2, segment (0,0) to (10,0): f1 = 0, x = 0, y = -1, so A0 =
                    // (0,-1), D1 = (10,-1), A1 = (0,1), D0 = (10,1).
                    pointA0.X = pointA.X + x ;
                    pointA0.Y = pointA.Y + y ;
                    pointD1.X = pointD.X + x ;
                    pointD1.Y = pointD.Y + y ;

                    pointA1.X = pointA.X - x ;
                    pointA1.Y = pointA.Y - y ;
                    pointD0.X = pointD.X - x ;
                    pointD0.Y = pointD.Y - y ;
                }
                else
                {
                    // Open mode after the first pass: the edges prepared last pass as E/B become
                    // this segment's A/D edges, so shared points are computed once.
                    f1 = f2 ;
                    pointA = pointE ;
                    pointD = pointB ;

                    pointA0 = pointE0 ;
                    pointD1 = pointB1 ;
                    pointA1 = pointE1 ;
                    pointD0 = pointB0 ;
                }

                // A next segment is prepared only when one exists; i < points-1 also keeps
                // linePoints[i+2] in range.
                if ( ( isFirst == false ) && ( i < ( points - 1 ) ) )
                {
                    pointE = pointD ;
                    pointB = linePoints [ i + 2 ] ;

                    if ( ( pointE.X != pointB.X ) || ( pointE.Y != pointB.Y ) )
                    {
                        float dx = pointB.X - pointE.X ;
                        f2 = ( float )Math.Atan2( ( pointB.Y - pointE.Y ) , dx ) ; //set f2
                    }

                    // This is the same sine/cosine offset as for f1, applied to the
                    // direction of the next segment so that its edges E0/E1 and B0/B1 can be built
                    // before that segment is emitted.
                    x = f1Half * ( float )Math.Sin( f2 ) ;
                    y = -f1Half * ( float )Math.Cos( f2 ) ;

                    pointE0.X = pointE.X + x ;
                    pointE0.Y = pointE.Y + y ;
                    pointB1.X = pointB.X + x ;
                    pointB1.Y = pointB.Y + y ;

                    pointE1.X = pointE.X - x ;
                    pointE1.Y = pointE.Y - y ;
                    pointB0.X = pointB.X - x ;
                    pointB0.Y = pointB.Y - y ;

                    // Queue the joint: S,T,U run from this segment's end D1 to the next segment's
                    // start E0 and the shared point E; V,W,X run from E over E1 back to D0.
                    pointS = pointD1 ;
                    pointT = pointE0 ;

                    pointU = pointE ;
                    pointV = pointE ;
                    pointW = pointE1 ;
                    pointX = pointD0 ;

                    // In loop mode the next pass clears this flag without writing anything, so
                    // loop output has no joint triangles.
                    newout = true ;
                }

                // The segment quad is written as triangles (A0,D0,A1) and (A0,D1,D0). In the
                // example above these are (0,-1),(10,1),(0,1) and (0,-1),(10,-1),(10,1), together
                // covering y from -1 to 1.
                lines [ newcount ].gbmhd.X = pointA0.X ;
                lines [ newcount ].gbmhd.Y = pointA0.Y ;
                lines [ newcount ].gbmhe = values [ i ] ;
                newcount++ ;
                lines [ newcount ].gbmhd.X = pointD0.X ;
                lines [ newcount ].gbmhd.Y = pointD0.Y ;
                lines [ newcount ].gbmhe = values [ i ] ;
                newcount++ ;
                lines [ newcount ].gbmhd.X = pointA1.X ;
                lines [ newcount ].gbmhd.Y = pointA1.Y ;
                lines [ newcount ].gbmhe = values [ i ] ;
                newcount++ ;

                lines [ newcount ].gbmhd.X = pointA0.X ;
                lines [ newcount ].gbmhd.Y = pointA0.Y ;
                lines [ newcount ].gbmhe = values [ i ] ;
                newcount++ ;
                lines [ newcount ].gbmhd.X = pointD1.X ;
                lines [ newcount ].gbmhd.Y = pointD1.Y ;
                lines [ newcount ].gbmhe = values [ i ] ;
                newcount++ ;

                lines [ newcount ].gbmhd.X = pointD0.X ;
                lines [ newcount ].gbmhd.Y = pointD0.Y ;
                lines [ newcount ].gbmhe = values [ i ] ;
                newcount++ ;

                if ( isLoop == true )
                {
                    // Together with the for increment this steps i by two in loop mode. With 5
                    // points the passes are i=0 and i=2, so point 4 is not drawn.
                    i++ ;
                }
            }

            return lines ;
        }

 /// <summary>
 /// Color variant of the polyline builder above, with the same geometry and vertex order.
 /// Start-edge vertices take colors[i], end-edge vertices colors[i+1], and joint vertices the color
 /// of the shared point. Returns null for fewer than two points; otherwise the array is trimmed to
 /// the vertices written.
 /// </summary>
 private tgkxs[ ] drhnb ( PointFloat[ ] linePoints , bool isLoop , float lineWidth , int defaultColor , int[ ] colors ) // MakeRoundLinesMitredJoints()
        {
            int count = linePoints.Length ;

            if ( count < 2 )
            {
                return null ;
            }

            int colorDefault = defaultColor ;

            // A null or wrong-length colors array is replaced, not patched, by one filled with
            // defaultColor. A colors array one entry short therefore draws the whole line in the
            // default color.
            if ( ( colors == null ) || ( colors.Length != linePoints.Length ) )
            {
                colors = new int[ count ] ;

                for ( int i = 0 ; i < count ; i++ )
                {
                    colors [ i ] = colorDefault ;
                }
            }

            int points = count - 1 ;
            int estimatedArraySize ;

            if ( isLoop == true ) //Loop
            {
                // Loop mode writes six vertices per pair of points: 5 points give passes i=0 and
                // i=2, 12 vertices, which is (5/2)*6 with integer division.
                estimatedArraySize = ( count / 2 ) * 6 ;
            }
            else //straight
            {
                estimatedArraySize = ( points - 1 ) * 12 + 6 ;
            }

            tgkxs[ ] lines = new tgkxs[ estimatedArraySize ] ;

            //Find the shape

            PointFloat pointA = new PointFloat( ) ;
            PointFloat pointD = new PointFloat( ) ;

            PointFloat pointA0 = new PointFloat( ) ;
            PointFloat pointA1 = new PointFloat( ) ;

            PointFloat pointE = new PointFloat( ) ;
            PointFloat pointB = new PointFloat( ) ;
            PointFloat pointD0 = new PointFloat( ) ;
            PointFloat pointD1 = new PointFloat( ) ;
            PointFloat pointE0 = new PointFloat( ) ;
            PointFloat pointE1 = new PointFloat( ) ;
            PointFloat pointB0 = new PointFloat( ) ;
            PointFloat pointB1 = new PointFloat( ) ;
            PointFloat pointS = new PointFloat( ) ;
            PointFloat pointT = new PointFloat( ) ;
            PointFloat pointU = new PointFloat( ) ;
            PointFloat pointV = new PointFloat( ) ;
            PointFloat pointW = new PointFloat( ) ;
            PointFloat pointX = new PointFloat( ) ;

            float f1 = 0f ;
            float f2 = 0f ;
            float f1Half = lineWidth / 2 ;

            bool isFirst = false ;
            float x , y ;
            int newcount = 0 ;
            bool newout = false ;

            // cA and cD hold the colors of the current segment's start and end, and carry over
            // between passes like the edge points.
            int cA , cD ;
            cA = 0 ;
            cD = 0 ;

            if ( isLoop == true )
            {
                isFirst = true ;
            }
            int pcount1 = points - 1 ;

            for ( int i = 0 ; i < points ; i++ )
            {
                bool isOut ;

                if ( isLoop == false )
                {
                    isOut = ( i == 0 ) ;
                    isFirst = ( i == pcount1 ) ;
                }
                else
                {
                    isFirst = ! isFirst ;
                    isOut = true ;
                }

                if ( ( newout == true ) == true )
                {
                    if ( isLoop == false )
                    {
                        lines [ newcount ].ilawj = pointS.X ;
                        lines [ newcount ].ilawk = pointS.Y ;
                        // At this point cD is still the end color of the previous segment, that is
                        // the color of the shared joint point.
                        lines [ newcount ].ilawl = cD ;
                        newcount++ ;

                        lines [ newcount ].ilawj = pointT.X ;
                        lines [ newcount ].ilawk = pointT.Y ;
                        lines [ newcount ].ilawl = cD ;
                        newcount++ ;

                        lines [ newcount ].ilawj = pointU.X ;
                        lines [ newcount ].ilawk = pointU.Y ;
                        lines [ newcount ].ilawl = cD ;
                        newcount++ ;

                        lines [ newcount ].ilawj = pointV.X ;
                        lines [ newcount ].ilawk = pointV.Y ;
                        lines [ newcount ].ilawl = cD ;
                        newcount++ ;

                        lines [ newcount ].ilawj = pointW.X ;
                        lines [ newcount ].ilawk = pointW.Y ;
                        lines [ newcount ].ilawl = cD ;
                        newcount++ ;

                        lines [ newcount ].ilawj = pointX.X ;
                        lines [ newcount ].ilawk = pointX.Y ;
                        lines [ newcount ].ilawl = cD ;
                        newcount++ ;
                    }

                    newout = false ;
                }

                if ( isOut == true )
                {
                    pointA = linePoints [ i ] ;
                    pointD = linePoints [ i + 1 ] ;

                    cA = colors [ i ] ;
                    cD = colors [ i + 1 ] ;

                    if ( ( pointA.X != pointD.X ) || ( pointA.Y != pointD.Y ) )
                    {
                        float dx = pointD.X - pointA.X ;
                        f1 = ( float )Math.Atan2( ( pointD.Y - pointA.Y ) , dx ) ; //set f1
                    }

                    x = f1Half * ( float )Math.Sin( f1 ) ;
                    y = -f1Half * ( float )Math.Cos( f1 ) ;

                    pointA0.X = pointA.X + x ;
                    pointA0.Y = pointA.Y + y ;
                    pointD1.X = pointD.X + x ;
                    pointD1.Y = pointD.Y + y ;

                    pointA1.X = pointA.X - x ;
                    pointA1.Y = pointA.Y - y ;
                    pointD0.X = pointD.X - x ;
                    pointD0.Y = pointD.Y - y ;
                }
                else
                {
                    f1 = f2 ;

                    pointA = pointE ;
                    pointD = pointB ;

                    pointA0 = pointE0 ;
                    pointD1 = pointB1 ;
                    pointA1 = pointE1 ;
                    pointD0 = pointB0 ;

                    // Reused edges: the previous end color becomes the start color, and the new
                    // end color is read from colors.
                    cA = cD ;
                    cD = colors [ i + 1 ] ;
                }

                // Unlike the value-based builder, the isLoop test here keeps loop mode from
                // preparing a next segment at all.
                if ( ( isFirst == false ) && ( isLoop == false ) && ( i < ( points - 1 ) ) )
                {
                    pointE = pointD ;
                    pointB = linePoints [ i + 2 ] ;

                    if ( ( pointE.X != pointB.X ) || ( pointE.Y != pointB.Y ) )
                    {
                        float dx = pointB.X - pointE.X ;
                        f2 = ( float )Math.Atan2( ( pointB.Y - pointE.Y ) , dx ) ; //set f2
                    }

                    x = f1Half * ( float )Math.Sin( f2 ) ;
                    y = -f1Half * ( float )Math.Cos( f2 ) ;

                    pointE0.X = pointE.X + x ;
                    pointE0.Y = pointE.Y + y ;
                    pointB1.X = pointB.X + x ;
                    pointB1.Y = pointB.Y + y ;

                    pointE1.X = pointE.X - x ;
                    pointE1.Y = pointE.Y - y ;
                    pointB0.X = pointB.X - x ;
                    pointB0.Y = pointB.Y - y ;

                    pointS = pointD1 ;
                    pointT = pointE0 ;

                    pointU = pointE ;
                    pointV = pointE ;
                    pointW = pointE1 ;
                    pointX = pointD0 ;

                    newout = true ;
                }

                // A0 and A1 get cA, D0 and D1 get cD, so the color can change along the segment
                // from one point's color to the next.
                lines [ newcount ].ilawj = pointA0.X ;
                lines [ newcount ].ilawk = pointA0.Y ;
                lines [ newcount ].ilawl = cA ;
                newcount++ ;

                lines [ newcount ].ilawj = pointD0.X ;
                lines [ newcount ].ilawk = pointD0.Y ;
                lines [ newcount ].ilawl = cD ;
                newcount++ ;

                lines [ newcount ].ilawj = pointA1.X ;
                lines [ newcount ].ilawk = pointA1.Y ;
                lines [ newcount ].ilawl = cA ;
                newcount++ ;

                lines [ newcount ].ilawj = pointA0.X ;
                lines [ newcount ].ilawk = pointA0.Y ;
                lines [ newcount ].ilawl = cA ;
                newcount++ ;

                lines [ newcount ].ilawj = pointD1.X ;
                lines [ newcount ].ilawk = pointD1.Y ;
                lines [ newcount ].ilawl = cD ;
                newcount++ ;

                lines [ newcount ].ilawj = pointD0.X ;
                lines [ newcount ].ilawk = pointD0.Y ;
                lines [ newcount ].ilawl = cD ;
                newcount++ ;

                if ( isLoop == true )
                {
                    i++ ;
                }
            }
            // Cuts lines down to the newcount entries actually written.
            Array.Resize( ref lines , newcount ) ;

            return lines ;
        }

 /// <summary>
 /// Enables the anti-aliasing render state only when the anti-alias factor is above 1. Records the
 /// matching AntialiasState (EXCLUDING above 1, INCLUDING otherwise), then applies a fixed color
 /// blend setup through drhnd.
 /// </summary>
 private void drhnc ( )
        {
            SetRenderState( RenderState.USE_ANTI_ALIASING , m_uiAntiAliasFactor > 1 ) ;

            m_AntiAliasState = ( m_uiAntiAliasFactor > 1 ? AntialiasState.EXCLUDING : AntialiasState.INCLUDING ) ;

            drhnd(
                  1 ,
                  5 ,
                  6 ) ;
        }

 /// <summary>
 /// Enables color and alpha blending. The color operation and factors come from the integer
 /// arguments, while the alpha channel always uses Add, source factor 8 and destination
 /// SourceAlphaSaturate, each set by its own SetRenderState call.
 /// </summary>
 private void drhnd (
                     int blendOperation ,
                     int sourceBlend ,
                     int destinationBlend )
        {
            SetRenderState(
                           RenderState.BLENDENABLE ,
                           true ) ;

            SetRenderState(
                           RenderState.BLENDOP ,
                           blendOperation ) ;

            SetRenderState(
                           RenderState.SRCBLEND ,
                           sourceBlend ) ;

            SetRenderState(
                           RenderState.DESTBLEND ,
                           destinationBlend ) ;

            SetRenderState(
                           RenderState.BLENDENABLEALPHA ,
                           true ) ;

            SetRenderState( RenderState.BLENDOPALPHA , BlendOperation.Add ) ;

            SetRenderState(
                           RenderState.SRCBLENDALPHA ,
                           8 ) ;

            SetRenderState(
                           RenderState.DESTBLENDALPHA ,
                           ( int )BlendOption.SourceAlphaSaturate ) ;
        }

        //This corrects the blend state that is missing some defaults!!!
        private static BlendStateDescription drhne ( BlendStateDescription description )
        {
            // Each field of render target 0 that is still zero is treated as unset and filled in.
            // Operations become Add, source factors SourceAlpha, destination factors
            // InverseSourceAlpha. Non-zero fields and the other render targets are left unchanged.
            if ( ( description.RenderTarget [ 0 ].BlendOperation ) == 0)
            {
                description.RenderTarget [ 0 ].BlendOperation = BlendOperation.Add ;
            }

            if ( ( description.RenderTarget [ 0 ].AlphaBlendOperation ) == 0)
            {
                description.RenderTarget [ 0 ].AlphaBlendOperation = BlendOperation.Add ;
            }

            if ( ( description.RenderTarget [ 0 ].DestinationAlphaBlend ) == 0)
            {
                description.RenderTarget [ 0 ].DestinationAlphaBlend = BlendOption.InverseSourceAlpha ;
            }

            if ( ( description.RenderTarget [ 0 ].DestinationBlend ) == 0)
            {
                description.RenderTarget [ 0 ].DestinationBlend = BlendOption.InverseSourceAlpha ;
            }

            // The write mask is per-channel bit flags, so zero would write no channel; it becomes
            // All.
            if ( ( description.RenderTarget [ 0 ].RenderTargetWriteMask ) == 0)
            {
                description.RenderTarget [ 0 ].RenderTargetWriteMask = ColorWriteMaskFlags.All ;
            }

            if ( ( description.RenderTarget [ 0 ].SourceAlphaBlend ) == 0)
            {
                description.RenderTarget [ 0 ].SourceAlphaBlend = BlendOption.SourceAlpha ;
            }

            if ( ( description.RenderTarget [ 0 ].SourceBlend ) == 0)
            {
                description.RenderTarget [ 0 ].SourceBlend = BlendOption.SourceAlpha ;
            }

            return description ;
        }

 /// <summary>
 /// Returns six vertices (two triangles) for a rectangle of width by height, centered on center and
 /// rotated by rotation degrees. Each vertex has the given color, fixed values 0 and 1 after the
 /// position, and texture coordinates spanning 0 to 1.
 /// </summary>
 private tgkxv[ ] drhnf (
                         PointFloat center ,
                         float width ,
                         float height ,
                         float depth ,
                         float rotation ,
                         int color )
        {
            int iColor = color ;
            int polyCount = 4 ;
            // Half the size scales the unit corners (±1,±1) to the rectangle's corners, and the Z
            // scale of 0 flattens depth. Example: width 4, height 2 gives (2,-1), (2,1), (-2,1),
            // (-2,-1).
            Matrix moveAndScaleMatrix = Matrix.Scaling( width / 2 , height / 2 , 0 ) ;
            // The angle is negated and converted from degrees to radians.
            Matrix rotateMatrix = Matrix.RotationZ( - rotation * ( float )Math.PI / 180f ) ;
            Vector2[ ] v = new Vector2[ polyCount ] ;
            v [ 0 ].X = 1f ;
            v [ 0 ].Y = -1f ;

            v [ 1 ].X = 1f ;
            v [ 1 ].Y = 1f ;

            v [ 2 ].X = -1f ;
            v [ 2 ].Y = 1f ;

            v [ 3 ].X = -1f ;
            v [ 3 ].Y = -1f ;

            for ( int i = 0 ; i < polyCount ; i++ )
            {
                // SharpDX multiplies row vectors, so the product scales first and then rotates
                // about the origin. Center is added only afterwards, so the turn is about the
                // rectangle's own center. Example: rotation 90 turns corner (2,-1) into (-1,-2).
                v [ i ] = Vector2.TransformCoordinate( v [ i ] , moveAndScaleMatrix * rotateMatrix ) ;
            }

            // The first triangle uses corners 3, 0, 2 and the second uses 0, 1, 2; both share the
            // diagonal from corner 0 to corner 2.
            float x1 , x2 , x3 , y1 , y2 , y3 ;
            x1 = v [ 3 ].X ;
            x2 = v [ 0 ].X ;
            x3 = v [ 2 ].X ;
            y1 = v [ 3 ].Y ;
            y2 = v [ 0 ].Y ;
            y3 = v [ 2 ].Y ;
            float a1 , a2 , a3 , b1 , b2 , b3 ;
            a1 = v [ 0 ].X ;
            a2 = v [ 1 ].X ;
            a3 = v [ 2 ].X ;
            b1 = v [ 0 ].Y ;
            b2 = v [ 1 ].Y ;
            b3 = v [ 2 ].Y ;
            int triangeCount = 2 ;
            int fpv = 3 ;
            tgkxv[ ] result = new tgkxv[ triangeCount * fpv ] ;
            int count = 0 ;

            // Texture coordinates: corner 3 gets (0,0), corner 0 (1,0), corner 2 (0,1) and corner
            // 1 (1,1), so the texture spans the whole quad.
            float u1Default = 0 ;
            float u2Default = 1 ;
            float v1Default = 0 ;
            float v2Default = 1 ;

            float centerX = center.X ;
            float centerY = center.Y ;
            result [ count ++] = new tgkxv(
                                                  centerX + x1 ,
                                                  centerY + y1 ,
                                                  0 ,
                                                  1 ,
                                                  iColor ,
                                                  u1Default ,
                                                  v1Default ) ;

            result [ count ++] = new tgkxv(
                                                  centerX + x2 ,
                                                  centerY + y2 ,
                                                  0 ,
                                                  1 ,
                                                  iColor ,
                                                  u2Default ,
                                                  v1Default ) ;

            result [ count ++] = new tgkxv(
                                                  centerX + x3 ,
                                                  centerY + y3 ,
                                                  0 ,
                                                  1 ,
                                                  iColor ,
                                                  u1Default ,
                                                  v2Default ) ;

            result [ count ++] = new tgkxv(
                                                  centerX + a1 ,
                                                  centerY + b1 ,
                                                  0 ,
                                                  1 ,
                                                  iColor ,
                                                  u2Default ,
                                                  v1Default ) ;

            result [ count ++] = new tgkxv(
                                                  centerX + a2 ,
                                                  centerY + b2 ,
                                                  0 ,
                                                  1 ,
                                                  iColor ,
                                                  u2Default ,
                                                  v2Default ) ;

            result [ count ++] = new tgkxv(
                                                  centerX + a3 ,
                                                  centerY + b3 ,
                                                  0 ,
                                                  1 ,
                                                  iColor ,
                                                  u1Default ,
                                                  v2Default ) ;

            return result ;
        }

 /// <summary>
 /// Returns 24 vertices of one color forming a rectangular frame of thickness borderWidth around
 /// center. It also passes out the inner corners as offsets from center, rotated like the frame.
 /// </summary>
 private tgkxs[ ] drhng (
                         PointFloat center ,
                         Shape shape ,
                         TextureUVBase textureUV ,
                         bool isTextured ,
                         float width ,
                         float height ,
                         float borderWidth ,
                         float rotation ,
                         out Vector2[ ] innerCorners ,
                         int color )
        {
            tgkxs[ ] result = null ;
            int polyCount = 4 ;

            innerCorners = new Vector2[ polyCount ] ;
            Vector2[ ] e = new Vector2[ polyCount ] ;

            e [ 0 ].X = width / 2 ;
            e [ 0 ].Y = - height / 2 ;

            e [ 1 ].X = width / 2 ;
            e [ 1 ].Y = height / 2 ;

            e [ 2 ].X = - width / 2 ;
            e [ 2 ].Y = height / 2 ;

            e [ 3 ].X = - width / 2 ;
            e [ 3 ].Y = - height / 2 ;

            // The inner corners are inset by borderWidth on each side. Width 10, height 6, border
            // 1 gives outer (5,-3), (5,3), (-5,3), (-5,-3) and inner (4,-2), (4,2), (-4,2),
            // (-4,-2). If borderWidth exceeds half the width or height, the inner coordinates
            // change sign and cross the outer ones.
            innerCorners [ 0 ].X = ( width - borderWidth * 2 ) / 2 ;
            innerCorners [ 0 ].Y = - ( height - borderWidth * 2 ) / 2 ;

            innerCorners [ 1 ].X = ( width - borderWidth * 2 ) / 2 ;
            innerCorners [ 1 ].Y = + ( height - borderWidth * 2 ) / 2 ;

            innerCorners [ 2 ].X = - ( width - borderWidth * 2 ) / 2 ;
            innerCorners [ 2 ].Y = + ( height - borderWidth * 2 ) / 2 ;

            innerCorners [ 3 ].X = - ( width - borderWidth * 2 ) / 2 ;
            innerCorners [ 3 ].Y = - ( height - borderWidth * 2 ) / 2 ;

            // Multiples of 360, including 0, skip the trigonometry. Other angles rotate outer and
            // inner corners together about the origin by -rotation degrees, the same turn drhnf
            // applies.
            if ( rotation % 360 != 0 )
            {
                float alpha = ( float )( Math.Cos( - rotation * ( float )Math.PI / 180f ) ) ;
                float beta = ( float )( Math.Sin( - rotation * ( float )Math.PI / 180f ) ) ;
                for ( int i = 0 ; i < 4 ; i ++ )
                {
                    //Rotate
                    float t1 = e [ i ].X * alpha - e [ i ].Y * beta ;
                    float t2 = e [ i ].X * beta + e [ i ].Y * alpha ;
                    e [ i ].X = t1 ;
                    e [ i ].Y = t2 ;

                    t1 = innerCorners [ i ].X * alpha - innerCorners [ i ].Y * beta ;
                    t2 = innerCorners [ i ].X * beta + innerCorners [ i ].Y * alpha ;
                    innerCorners [ i ].X = t1 ;
                    innerCorners [ i ].Y = t2 ;
                }
            }

            // v holds the outer corners at 0-3 and the inner corners at 4-7, matching the indices
            // a1..a4 and b1..b4 below.
            Vector2[ ] v = new Vector2[ polyCount * 2 ] ;

            for ( int i = 0 ; i < 4 ; i++ )
            {
                v [ i ] = e [ i ] ;
            }

            for ( int i = 0 ; i < 4 ; i++ )
            {
                v [ i + 4 ] = innerCorners [ i ] ;
            }

            //group
            int a1 = 0 ;
            int a2 = 1 ;
            int a3 = 2 ;
            int a4 = 3 ;

            int b1 = 4 ;
            int b2 = 5 ;
            int b3 = 6 ;
            int b4 = 7 ;

            // Two triangles per side fill the band between the outer and inner edges. The quads
            // are a1,a2,b2,b1 on +x, a4,a1,b1,b4 on -y, a4,b4,b3,a3 on -x and a3,a2,b2,b3 on +y.
            // The bands meet at the corners, and no triangle covers the inner rectangle.
            int[ ] poly =
            {
                b1 ,
                a2 ,
                b2 ,
                b1 ,
                a1 ,
                a2 ,

                a4 ,
                b1 ,
                b4 ,
                a4 ,
                a1 ,
                b1 ,

                a4 ,
                b4 ,
                b3 ,
                a4 ,
                b3 ,
                a3 ,

                b3 ,
                b2 ,
                a2 ,
                b3 ,
                a2 ,
                a3
            } ;

            int triangeCount = 8 ;
            int fpv = 3 ;
            result = new tgkxs[ triangeCount * fpv ] ;
            int count = 0 ;

            // Each index picks a corner offset, which is shifted by center; 8 triangles times 3
            // gives exactly the 24 entries allocated.
            for ( int j = 0 ; j < poly.Length ; j++ )
            {
                float y1 = v [ poly [ j ] ].Y ;
                float x1 = v [ poly [ j ] ].X ;

                result [ count ].ilawk = center.Y + y1 ;
                result [ count ].ilawj = center.X + x1 ;
                result [ count ].ilawl = color ;
                count ++ ;
            }

            return result ;
        }

 /// <summary>
 /// Fills the area spanned by four corner offsets around center with two colors, either as a quad
 /// whose corner colors follow direction or as a fan of four triangles from center. corners needs
 /// at least four entries in the layout drhng gives its inner corners: 0 (+x,-y), 1 (+x,+y), 2
 /// (-x,+y), 3 (-x,-y) before rotation.
 /// </summary>
 private tgkxs[ ] drhnh (
                         PointFloat center ,
                         int colorFrom ,
                         int colorTo ,
                         GradientFillPoint fillPoint ,
                         Direction direction ,
                         Vector2[ ] corners )
        {
            int cf = colorFrom ,
                ct = colorTo ;
            int polyCount = 4 ;
            tgkxs[ ] result = null ;

            // For Center, and for BottomCenter with no direction, the target color is replaced by
            // the start color, so the quad below is solid colorFrom.
            if ( ( ( fillPoint == GradientFillPoint.BottomCenter ) && ( direction == Direction.None ) ) || ( fillPoint == GradientFillPoint.Center ) )
            {
                ct = cf ;
            }

            // The quad path takes both fill points above plus any call where the two colors are
            // equal; every other fill point goes to the center fan in the else branch.
            if ( ( fillPoint == GradientFillPoint.BottomCenter ) || ( fillPoint == GradientFillPoint.Center ) || ( colorFrom == colorTo ) )
            {
                //radial
                int c11 = cf , c12 = ct ;
                int c21 = cf , c22 = ct ;

                // The vertical directions keep the initial assignment, which unmatched directions
                // also keep. Corners 0 and 3 (negative y) get colorFrom and corners 1 and 2
                // (positive y) the target color, so Bottom2Top and Top2Bottom color the quad
                // alike.
                if ( ( direction == Direction.Bottom2Top ) || ( direction == Direction.Top2Bottom ) )
                {
                    c11 = cf ;
                    c12 = ct ;
                    c21 = cf ;
                    c22 = ct ;
                }
                else if ( direction == Direction.ForwardHorizontal )
                {
                    // ForwardHorizontal puts the gradient on x: corners 2 and 3 (negative x) get
                    // colorFrom and corners 0 and 1 the target color. BackDiagonal and Square
                    // below assign the same way.
                    c11 = cf ;
                    c12 = cf ;
                    c21 = ct ;
                    c22 = ct ;
                }
                else if ( ( direction == Direction.BackDiagonal ) || ( direction == Direction.Square ) )
                {
                    c11 = cf ;
                    c12 = cf ;
                    c21 = ct ;
                    c22 = ct ;
                }
                else if ( direction == Direction.ForwardDiagonal )
                {
                    // ForwardDiagonal reverses the x gradient: the negative-x corners get the
                    // target color and the positive-x corners colorFrom.
                    c11 = ct ;
                    c12 = ct ;
                    c21 = cf ;
                    c22 = cf ;
                }

                int triangleCount = 2 ;
                int pointsPerTriangle = 3 ;

                result = new tgkxs[ triangleCount * pointsPerTriangle ] ;

                float x1 , x2 , x3 , y1 , y2 , y3 ;
                // Same diagonal split as drhnf, triangle (3,0,2) then (0,1,2). So c11 lands on
                // corner 3, c21 on corner 0, c12 on corner 2 and c22 on corner 1.
                x1 = corners [ 3 ].X ;
                x2 = corners [ 0 ].X ;
                x3 = corners [ 2 ].X ;
                y1 = corners [ 3 ].Y ;
                y2 = corners [ 0 ].Y ;
                y3 = corners [ 2 ].Y ;

                float a1 , a2 , a3 , b1 , b2 , b3 ;
                a1 = corners [ 0 ].X ;
                a2 = corners [ 1 ].X ;
                a3 = corners [ 2 ].X ;
                b1 = corners [ 0 ].Y ;
                b2 = corners [ 1 ].Y ;
                b3 = corners [ 2 ].Y ;

                int count = 0 ;

                result [ count ].ilawj = center.X + x1 ;
                result [ count ].ilawk = center.Y + y1 ;
                result [ count ].ilawl = c11 ;
                count ++ ;

                result [ count ].ilawj = center.X + x2 ;
                result [ count ].ilawk = center.Y + y2 ;
                result [ count ].ilawl = c21 ;
                count ++ ;

                result [ count ].ilawj = center.X + x3 ;
                result [ count ].ilawk = center.Y + y3 ;
                result [ count ].ilawl = c12 ;
                count ++ ;

                result [ count ].ilawj = center.X + a1 ;
                result [ count ].ilawk = center.Y + b1 ;
                result [ count ].ilawl = c21 ;
                count ++ ;

                result [ count ].ilawj = center.X + a2 ;
                result [ count ].ilawk = center.Y + b2 ;
                result [ count ].ilawl = c22 ;
                count ++ ;

                result [ count ].ilawj = center.X + a3 ;
                result [ count ].ilawk = center.Y + b3 ;
                result [ count ].ilawl = c12 ;
                count ++ ;
            }
            else
            {
                // Center fan: one triangle per edge, with center in colorFrom and both edge
                // corners in colorTo, so the color changes from center outward; 4 triangles, 12
                // vertices.
                int c1 = colorFrom ;
                int c2 = colorTo ;

                int triangeCount = polyCount ;
                int fpv = 3 ;
                result = new tgkxs[ triangeCount * fpv ] ;

                int count = 0 ;

                for ( int j = 0 ; j < polyCount ;  j++ )
                {
                    result [ count ].ilawj = center.X ;
                    result [ count ].ilawk = center.Y ;
                    result [ count ].ilawl = c1 ;
                    count ++ ;

                    {
                        float c = corners [ j ].X ;
                        float d = corners [ j ].Y ;
                        result [ count ].ilawj = center.X + c ;
                        result [ count ].ilawk = center.Y + d ;
                        result [ count ].ilawl = c2 ;
                        count ++ ;
                    }

                    int n = j + 1 ;

                    // The last edge wraps from corner 3 back to corner 0 to close the fan.
                    if ( j == polyCount - 1 )
                    {
                        n = 0 ;
                    }

                    {
                        float c = corners [ n ].X ;
                        float d = corners [ n ].Y ;
                        result [ count ].ilawj = center.X + c ;
                        result [ count ].ilawk = center.Y + d ;
                        result [ count ].ilawl = c2 ;
                        count ++ ;
                    }
                }
            }

            return result ;
        }

    }
}
