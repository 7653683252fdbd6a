namespace BRANELOR.Cyrarex.RKSolver
{
    using System;

    /// <summary>
    /// Cross-section properties of an element set (SI units). The strain-dependent values assume the
    /// section keeps its volume when stretched: diameters shrink by 1/sqrt(1 + strain) and the
    /// mass per unit length by 1/(1 + strain).
    /// </summary>
    public abstract class GeometricInfo
    {
        public double OuterDiameter { get; set; }
        public double InternalDiameter { get; set; }
        public double DragDiameter { get; set; }
        public double BuoyancyDiameter { get; set; }
        public double ContactDiameter { get; set; }
        public bool BuoyancyDistributed { get; set; }

        protected abstract double UnstretchedMassPerUnitLength { get; }

        public float GetInternalDiameter(float strain)
        {
            return (float)(InternalDiameter / Math.Sqrt(1 + strain));
        }

        public double GetBuoyancyDiameter(float strain)
        {
            return BuoyancyDiameter / Math.Sqrt(1 + strain);
        }

        public double GetMassPerUnitLength(float strain)
        {
            return UnstretchedMassPerUnitLength / (1 + strain);
        }
    }

    /// <summary>A flexible section given by its stiffnesses, each either a value or a named curve.</summary>
    public class FlexibleGeometricInfo : GeometricInfo
    {
        public double EIyy { get; set; }
        public double EIzz { get; set; }
        public double GJ { get; set; }
        public double EA { get; set; }
        public string EIyyCurve { get; set; }
        public string EIzzCurve { get; set; }
        public string GJCurve { get; set; }
        public string EACurve { get; set; }
        public bool Hysteresis { get; set; }
        public double MassPerUnitLength { get; set; }
        public double PolarInertiaPerUnitLength { get; set; }

        protected override double UnstretchedMassPerUnitLength { get { return MassPerUnitLength; } }
    }

    /// <summary>A rigid section given by its material and section properties.</summary>
    public abstract class RigidGeometricInfo : GeometricInfo
    {
        public double YoungsModulus { get; set; }
        public double ShearModulus { get; set; }
        public double MassDensity { get; set; }
        public double CrossSectionalArea { get; set; }
        public double SecondMomentOfArea { get; set; }
        public double PolarMomentOfInertia { get; set; }

        protected override double UnstretchedMassPerUnitLength { get { return MassDensity * CrossSectionalArea; } }
    }

    /// <summary>A rigid elastic section; its Young's modulus may come from a named curve.</summary>
    public class RigidElasticGeometricInfo : RigidGeometricInfo
    {
        public string YoungsModulusCurve { get; set; }
    }

    /// <summary>A rigid plastic section with its hardening curve.</summary>
    public class RigidPlasticGeometricInfo : RigidGeometricInfo
    {
        public string PlasticHardeningCurve { get; set; }
    }

    /// <summary>The fluid inside a pipe set.</summary>
    public class InternalFluidInfo
    {
        public InternalFluidInfo(double density)
        {
            Density = density;
        }

        public double Density { get; private set; }

        public double GetInternalFluidMassPerUnitLength(double internalDiameter)
        {
            return Density * Math.PI * internalDiameter * internalDiameter / 4;
        }
    }
}
