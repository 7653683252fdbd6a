namespace BRANELOR.Cyrarex.RKSolver
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BRANELOR.Cyrarex.Units;

    /// <summary>The soil properties of one layer, found at its top depth, by property name.</summary>
    public class FragmentedDataSet
    {
        private readonly Dictionary<string, double> _values = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);

        public FragmentedDataSet(double depth)
        {
            Depth = depth;
        }

        public double Depth { get; private set; }

        public double this[string name]
        {
            get { return _values[name]; }
            set { _values[name] = value; }
        }

        internal double Get(string name, double fallback)
        {
            double value;
            return _values.TryGetValue(name, out value) ? value : fallback;
        }
    }

    /// <summary>
    /// Lateral soil resistance (p-y) curves of a pile at one depth below the seabed, one curve per
    /// pile diameter. The layer is the last data set whose depth is at or above the given depth; its
    /// SubmergedDensity is turned into a unit weight with gravity. Without a layer the curve is the
    /// constant default resistance, or none.
    /// </summary>
    internal static class SoilCurves
    {
        internal static readonly double[] DisplacementsPerDiameter = { 0, 0.001, 0.002, 0.005, 0.01, 0.02, 0.05, 0.1, 0.2 };

        internal static Dictionary<double, List<Tuple<double, double>>> Generate(double depth, double[] diameters, List<FragmentedDataSet> layers, double? defaultValue,
                                                                                   Func<FragmentedDataSet, double, double, double> resistance)
        {
            var layer = layers.Where(l => l.Depth <= depth).OrderBy(l => l.Depth).LastOrDefault();
            var curves = new Dictionary<double, List<Tuple<double, double>>>();
            foreach (double diameter in diameters)
            {
                if (layer == null && defaultValue == null) { curves[diameter] = null; continue; }
                curves[diameter] = DisplacementsPerDiameter
                    .Select(f => new Tuple<double, double>(f * diameter, layer == null ? defaultValue.Value : resistance(layer, diameter, f * diameter)))
                    .ToList();
            }
            return curves;
        }
    }

    /// <summary>
    /// API sand: p = A pu tanh(k z y / (A pu)), pu the smaller of the shallow and deep ultimate
    /// resistances; A is the ratio, else the layer's A, else max(0.9, 3 - 0.8 z / D).
    /// </summary>
    public static class SandSoilModel
    {
        public static Dictionary<double, List<Tuple<double, double>>> GenerateCurves(UnitSystem system, double gravity, double depth, double[] diameters,
                                                                                        List<FragmentedDataSet> layers, double? ratio, double? defaultValue)
        {
            return SoilCurves.Generate(depth, diameters, layers, defaultValue, (layer, d, y) =>
            {
                double gamma = layer.Get("SubmergedDensity", 0) * gravity;
                double k = layer.Get("InitialModulus", 0);
                double c1 = layer.Get("C1", 0), c2 = layer.Get("C2", 0), c3 = layer.Get("C3", 0);
                double pu = Math.Min((c1 * depth + c2 * d) * gamma * depth, c3 * d * gamma * depth);
                double a = ratio ?? layer.Get("A", Math.Max(0.9, 3 - 0.8 * depth / d));
                return pu <= 0 ? 0 : a * pu * Math.Tanh(k * depth * y / (a * pu));
            });
        }
    }

    /// <summary>Matlock soft clay: p = 0.5 pu (y / yc)^(1/3), at most pu (static) or 0.72 pu (intermediate); the ratio is the empirical J.</summary>
    public static class SoftClaySoilModel
    {
        public static Dictionary<double, List<Tuple<double, double>>> GenerateCurves(UnitSystem system, double gravity, double depth, double[] diameters,
                                                                                        List<FragmentedDataSet> layers, double ratio, double? defaultValue, bool staticCurve)
        {
            return SoilCurves.Generate(depth, diameters, layers, defaultValue, (layer, d, y) =>
                ClayCurve.Resistance(layer, gravity, depth, d, y, ratio, 1.0 / 3, staticCurve ? 1 : 0.72));
        }
    }

    /// <summary>Stiff clay: p = 0.5 pu (y / yc)^(1/4), at most pu (static) or 0.72 pu (intermediate); J comes from the layer or the ratio.</summary>
    public static class StiffClaySoilModel
    {
        public static Dictionary<double, List<Tuple<double, double>>> GenerateCurves(UnitSystem system, double gravity, double depth, double[] diameters,
                                                                                        List<FragmentedDataSet> layers, double? defaultValue, double? ratio, bool staticCurve)
        {
            return SoilCurves.Generate(depth, diameters, layers, defaultValue, (layer, d, y) =>
                ClayCurve.Resistance(layer, gravity, depth, d, y, layer.Get("J", ratio ?? 0.5), 0.25, staticCurve ? 1 : 0.72));
        }
    }

    internal static class ClayCurve
    {
        /// <summary>
        /// p = 0.5 pu (y / yc)^exponent, at most cap pu, with pu = min(3 Su + gamma z + J Su z / D, 9 Su) D
        /// and yc = 2.5 eps50 D.
        /// </summary>
        internal static double Resistance(FragmentedDataSet layer, double gravity, double z, double d, double y, double j, double exponent, double cap)
        {
            double su = layer.Get("UndrainedShearStrength", 0);
            double gamma = layer.Get("SubmergedDensity", 0) * gravity;
            double yc = 2.5 * layer.Get("Epsilon50", 0.01) * d;
            double pu = Math.Min(3 * su + gamma * z + j * su * z / d, 9 * su) * d;
            return Math.Min(0.5 * pu * Math.Pow(y / yc, exponent), cap * pu);
        }
    }
}
