// Written from its callers (View3D.3 mouse picking, ViewPolar wheel handling): a control location as a vector and as
// whole pixels.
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
    }
}
