namespace BRANELOR.Cyrarex.Core
{
    using System;
    using System.Globalization;
    using BRANELOR.Cyrarex.Units;

    /// <summary>
    /// Converts entry values to SI. Each dimension is a product of powers of length, mass and force;
    /// the other unit systems measure these in their own units (see LengthMassForce).
    /// </summary>
    internal static class UnitConversion
    {
        internal static string ToBase(string value, KeywordEntrySyntaxDimension dimension, UnitSystem from)
        {
            double number;
            if (from == UnitSystem.SI || string.IsNullOrWhiteSpace(value)
                || !double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) { return value; }

            int length, mass, force;
            Exponents(dimension, out length, out mass, out force);
            if (length == 0 && mass == 0 && force == 0) { return value; }

            double metre, kilogram, newton;
            LengthMassForce(from, out metre, out kilogram, out newton);
            double factor = Math.Pow(metre, length) * Math.Pow(kilogram, mass) * Math.Pow(newton, force);
            return (number * factor).ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>SI value of the unit of length, mass and force of a unit system.</summary>
        private static void LengthMassForce(UnitSystem system, out double metre, out double kilogram, out double newton)
        {
            switch (system)
            {
                case UnitSystem.Metric:         // m, tonne, kN
                    metre = 1; kilogram = 1000; newton = 1000;
                    break;
                case UnitSystem.Imperial:       // ft, slug, lbf
                case UnitSystem.English:
                    metre = 0.3048; kilogram = 14.593902937206364; newton = 4.4482216152605;
                    break;
                default:
                    metre = 1; kilogram = 1; newton = 1;
                    break;
            }
        }

        private static void Exponents(KeywordEntrySyntaxDimension dimension, out int length, out int mass, out int force)
        {
            length = mass = force = 0;
            switch (dimension)
            {
                case KeywordEntrySyntaxDimension.Length: length = 1; break;
                case KeywordEntrySyntaxDimension.Area: length = 2; break;
                case KeywordEntrySyntaxDimension.Volume: length = 3; break;
                case KeywordEntrySyntaxDimension.SecondMomentofArea: length = 4; break;
                case KeywordEntrySyntaxDimension.DragMomentofArea: length = 4; break;
                case KeywordEntrySyntaxDimension.Velocity: length = 1; break;
                case KeywordEntrySyntaxDimension.Acceleration: length = 1; break;
                case KeywordEntrySyntaxDimension.Curvature: length = -1; break;
                case KeywordEntrySyntaxDimension.Mass: mass = 1; break;
                case KeywordEntrySyntaxDimension.MassLength: mass = 1; length = -1; break;
                case KeywordEntrySyntaxDimension.MassDensity: mass = 1; length = -3; break;
                case KeywordEntrySyntaxDimension.Inertia: mass = 1; length = 2; break;
                case KeywordEntrySyntaxDimension.InertiaLength: mass = 1; length = 1; break;
                case KeywordEntrySyntaxDimension.Force: force = 1; break;
                case KeywordEntrySyntaxDimension.Impulse: force = 1; break;
                case KeywordEntrySyntaxDimension.Moment: force = 1; length = 1; break;
                case KeywordEntrySyntaxDimension.Power: force = 1; length = 1; break;
                case KeywordEntrySyntaxDimension.Stiffness: force = 1; length = -1; break;
                case KeywordEntrySyntaxDimension.StiffnessLength: force = 1; length = -2; break;
                case KeywordEntrySyntaxDimension.WeightLength: force = 1; length = -1; break;
                case KeywordEntrySyntaxDimension.Damping: force = 1; length = -1; break;
                case KeywordEntrySyntaxDimension.QuadraticDamping: force = 1; length = -2; break;
                case KeywordEntrySyntaxDimension.StressPressure: force = 1; length = -2; break;
                case KeywordEntrySyntaxDimension.StressRange: force = 1; length = -2; break;
                case KeywordEntrySyntaxDimension.BendingStiffness: force = 1; length = 2; break;
                case KeywordEntrySyntaxDimension.TorsionalStiffness: force = 1; length = 2; break;
                case KeywordEntrySyntaxDimension.RollandPitchStiffness: force = 1; length = 1; break;
                case KeywordEntrySyntaxDimension.TranslationRotationCouplingStiffness: force = 1; break;
                case KeywordEntrySyntaxDimension.PitchDamping: force = 1; length = 1; break;
                case KeywordEntrySyntaxDimension.CoupledDamping: force = 1; break;
                case KeywordEntrySyntaxDimension.MomentRAO: force = 1; break;
            }
        }
    }
}
