/*
 * Plain data holders for intensity points and for pairs of values, indices and points, with no
 * logic beyond copying fields in constructors.
 */
using Arction.RenderingDefinitions;

namespace Arction.Wpf.SemibindableCharting.Internal {
    /// <summary>
    /// Each constructor copies X, Y and Value unchanged, whether from raw numbers, a public
    /// IntensityPoint or an IntensityRenderingPoint.
    /// </summary>
    internal class IntensityPointData {
        internal double X;
        internal double Y;
        internal double Value;

        internal IntensityPointData(double x, double y, double value) {
            X = x;
            Y = y;
            Value = value;
        }

        internal IntensityPointData(Arction.Wpf.SemibindableCharting.IntensityPoint point) {
            X = point.X;
            Y = point.Y;
            Value = point.Value;
        }

        internal IntensityPointData(IntensityRenderingPoint point) {
            X = point.X;
            Y = point.Y;
            Value = point.Value;
        }
    }

    /// <summary>
    /// Fields start at their defaults (null, zero, false) until a caller sets them, since the
    /// constructor assigns nothing.
    /// </summary>
    internal class IntensityPointPairInfo {
        internal DoublePair Pair;
        internal int FirstIndex;
        internal int SecondIndex;
        internal IntensityPointData FirstPoint;
        internal IntensityPointData SecondPoint;
        internal bool Flag;

        public IntensityPointPairInfo() {
        }
    }

    internal class DoublePair {
        internal double First;
        internal double Second;

        public DoublePair() {
        }
    }

    internal class IntPair {
        internal int First;
        internal int Second;

        public IntPair() {
        }
    }
}
