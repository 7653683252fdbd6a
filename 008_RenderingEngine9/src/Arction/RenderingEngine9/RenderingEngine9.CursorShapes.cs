/*
 * Builds cursor geometry by copying a shape's points once per offset, and probes how far
 * multisampling can be raised. Each Translate…Segments wrapper asks its matching Create…Common
 * helper for an offset array and a parallel array of color flags, then hands both to
 * TranslateActiveCursorSegments. That method adds every offset to every point and picks each
 * copy's color from the flag at the same offset index. GetMaxAntiAliasFactor works apart from the
 * cursor code, doubling a sample count until the device check refuses it.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.Mathematics.Interop;
using Color = System.Drawing.Color;
using Matrix = SharpDX.Matrix;
using Point = System.Drawing.Point;
using RawColorBGRA = SharpDX.Mathematics.Interop.RawColorBGRA;
using Rectangle = System.Drawing.Rectangle;
using Surface = SharpDX.Direct3D9.Surface;

/// @cond
namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        private dyhwf[] TranslateTailedCursorSegments( PointFloat[] vPoints, Shape shape, float dx1, float dy1, float dx2, int color )
        {
            Vector2[] deltas;
            bool[] useColor1;
            // deltas and useColor1 come back as parallel arrays: entry i of useColor1 decides the
            // color of the copy shifted by deltas[i].
            CreateTailedCursorCommon( dx1, dy1, dx2, out deltas, out useColor1 );

            return TranslateActiveCursorSegments( vPoints, shape, deltas, useColor1, color );
        }

        private dyhwf[] TranslateTailedActiveCursorSegments( PointFloat[] vPoints, Shape shape, float dx1, float dy1, float dx2, int color )
        {
            Vector2[] deltas;
            bool[] useColor1;
            CreateTailedActiveCursorCommon( dx1, dy1, dx2, out deltas, out useColor1 );

            return TranslateActiveCursorSegments( vPoints, shape, deltas, useColor1, color );
        }

        private dyhwf[] TranslateBasicActiveCursorSegments( PointFloat[] vPoints, Shape shape, float x, float y, float r, int color )
        {
            Vector2[] deltas;
            bool[] useColor1;

            CreateBasicActiveCursorCommon( x, y, r, out deltas, out useColor1 );

            return TranslateActiveCursorSegments( vPoints, shape, deltas, useColor1, color );
        }

        private dyhwf[] TranslateHarmonicCursorSegments( PointFloat[] vPoints, Shape shape, float x, float y, float r, int color )
        {
            Vector2[] deltas;
            bool[] useColor1;

            CreateHarmonicCursorCommon( x, y, r, out deltas, out useColor1 );

            return TranslateActiveCursorSegments( vPoints, shape, deltas, useColor1, color );
        }

        private dyhwf[] TranslateActiveSidebandCursorSegments( PointFloat[] vPoints, Shape shape, float x, float y, float r, int color )
        {
            Vector2[] deltas;
            bool[] useColor1;

            CreateActiveSidebandCursorCommon( x, y, r, out deltas, out useColor1 );

            return TranslateActiveCursorSegments( vPoints, shape, deltas, useColor1, color );
        }

        private dyhwf[] TranslateSidebandCursorSegments( PointFloat[] vPoints, Shape shape, float x, float y, float r, int color )
        {
            Vector2[] deltas;
            bool[] useColor1;

            CreateSidebandCursorCommon( x, y, r, out deltas, out useColor1 );

            return TranslateActiveCursorSegments( vPoints, shape, deltas, useColor1, color );
        }

        /// <summary>
        /// The result holds n*d entries grouped by point; with 2 points and 3 deltas the order is
        /// p0+d0, p0+d1, p0+d2, p1+d0, p1+d1, p1+d2. useColor1 must have at least as many entries
        /// as deltas, or indexing it throws.
        /// </summary>
        private dyhwf[] TranslateActiveCursorSegments( PointFloat[] vPoints, Shape shape, Vector2[] deltas, bool[] useColor1, int color )
        {
            // shape size
            int n = vPoints.Length;

            // deltas
            int d = deltas.Length;

            // color
            int color2 = color; // cursors use only one color

            var vPointsTranslated = new dyhwf[n * d];

            var ptsIndex = 0;
            // The outer loop walks the points (n) and the inner loop walks the offsets (d), so all
            // copies of one point sit together.
            for( int dIndex = 0; dIndex < n; dIndex++ )
            {
                for( int sIndex = 0; sIndex < d; sIndex++ )
                {
                    float x = vPoints[dIndex].X + deltas[sIndex].X;
                    float y = vPoints[dIndex].Y + deltas[sIndex].Y;

                    vPointsTranslated[ptsIndex].ysllo = x;
                    vPointsTranslated[ptsIndex].ysllp = y;

                    // Copies whose flag is false take swulr instead of the caller's color.
                    vPointsTranslated[ptsIndex].ysllq = useColor1[sIndex] ? color2 : swulr;

                    ptsIndex += 1;
                }
            }

            return vPointsTranslated;
        }

        /// <summary>
        /// Get the maximal supported antialias factor
        /// </summary>
        private uint GetMaxAntiAliasFactor()
        {
            const Format DEPTH_FORMAT = Format.D16;
            const Format FORMAT = Format.A8R8G8B8;
            int qualityLevels;

            // The starting value is kept at 1 or more, because doubling 0 would stay 0 and never
            // change the probe.
            uint affinityFactor = Math.Max( m_uiAntiAliasFactor, 1u );
            do
            {
                // The count is doubled before each check, so the first value tested is twice the
                // starting value.
                affinityFactor *= 2;
            }
            while( GetRenderTargetNDepthSupportedInfo( DEPTH_FORMAT, FORMAT, (MultisampleType)(int)affinityFactor, out qualityLevels, swuke ) );

            // The loop stops on the first refused count, so halving it gives the last count before
            // the refusal. Starting from 1, with 2 and 4 accepted and 8 refused, the result is 8/2
            // = 4. If the first doubling is refused, the starting value comes back.
            return affinityFactor / 2;
        }

        private class CursorShapeVertex
        {
            public int Index;
            /// <summary>
            /// A new vertex counts as solid until IsSolid is set to false.
            /// </summary>
            public bool IsSolid = true;
            public float Ratio;
        }
    }
}
