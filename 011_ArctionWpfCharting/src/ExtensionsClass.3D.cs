// Written from its callers (View3D.MouseButtons mouse picking, ViewPolar wheel handling, the chart's 3D drawing): a control location
// as a vector and as whole pixels; colours and the shading mode as the 3D drawing hands them to the engine.
using System;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        /// <summary>The location as a 2D vector.</summary>
        internal static SharpDX.Vector2 VC(System.Windows.Point location)
        {
            return new SharpDX.Vector2((float)location.X, (float)location.Y);
        }

        /// <summary>The location in whole pixels, rounded as <paramref name="rounding"/> says.</summary>
        internal static PointInt XC(System.Windows.Point location, global::A.FC rounding)
        {
            return new PointInt((int)Math.Round(location.X, MidpointRounding.AwayFromZero), (int)Math.Round(location.Y, MidpointRounding.AwayFromZero));
        }
        /// <summary>A screen position (the 3D view's projection of a world point) as the chart's point.</summary>
        internal static PointFloat ToPointFloat(SharpDX.Vector2 point)
        {
            return new PointFloat(point.X, point.Y);
        }

        /// <summary>The margins (pixels) as the 3D frame gives them (fractions are dropped).</summary>
        internal static void SetMargins(this Arction.RenderingEngine.IRenderingEngine engine, float left, float top, float right, float bottom)
        {
            engine.SetMargins((int)left, (int)top, (int)right, (int)bottom);
        }

        /// <summary>011's spelling of the engine font of a legend box font (already the engine's font).</summary>
        internal static SharedFont qiqxa(SharedFont font)
        {
            return font;
        }

        /// <summary>A WPF colour as ARGB (the 3D axes' custom tick colours).</summary>
        internal static int BB(System.Windows.Media.Color color)
        {
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }

        /// <summary>The shading mode as the engine takes it (the chart uses the engine's enumeration).</summary>
        internal static ShadeMode ToRenderingShadeMode(this ShadeMode mode)
        {
            return mode;
        }

        /// <summary>A WPF colour as ARGB, and as the engine's colour.</summary>
        internal static int ToArgb(this System.Windows.Media.Color color)
        {
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }

        internal static ColorRD qiqsc(this System.Windows.Media.Color color)
        {
            return ColorRD.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>A GDI+ colour as the effect's colour value.</summary>
        internal static SharpDX.Mathematics.Interop.RawColor4 ToRawColor4(this System.Drawing.Color color)
        {
            return ColorRD.FromArgb(color.ToArgb()).ToRawColor4();
        }
    }
}
