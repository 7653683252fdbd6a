namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA
{
    /// <summary>
    /// Everything read for one wave period: added mass, damping, force RAOs, displacement RAOs
    /// and wave drift loads.
    /// </summary>
    public class AQWADataByPeriod
    {
        public AQWAAddedMassCoefficients AMCoefficients;
        public AQWARadiationDampingCoefficients RDCoefficients;
        public AQWAForceRAOs forceRAOs;
        public AQWADisplacementRAOsByHeading _displacementRAOs;
        public AQWAWaveDriftLoadsByHeading _waveDriftLoads;

        public AQWADataByPeriod()
        {
            AMCoefficients = new AQWAAddedMassCoefficients();
            RDCoefficients = new AQWARadiationDampingCoefficients();
            forceRAOs = new AQWAForceRAOs();
            _displacementRAOs = new AQWADisplacementRAOsByHeading();
            _waveDriftLoads = new AQWAWaveDriftLoadsByHeading();
        }
    }
}
