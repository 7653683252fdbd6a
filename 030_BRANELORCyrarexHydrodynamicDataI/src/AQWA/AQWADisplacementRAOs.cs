/*
 * Stores one heading's six displacement RAO amplitudes and phases. It maps AQWA's 1-based
 * degree-of-freedom numbers onto the inherited per-axis properties, and each SetValueAndPhase call
 * writes one amplitude and phase pair.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using System;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA
{
    public class AQWADisplacementRAOs : DisplacementRAOs
    {
        /// <summary>
        /// Numbered 1 to 6 in AQWA column order, so a zero-based loop index i maps to DOF i + 1.
        /// </summary>
        public enum AqwaDOFs
        {
            Surge = 1,
            Sway = 2,
            Heave = 3,
            Roll = 4,
            Pitch = 5,
            Yaw = 6
        }

        public void SetValueAndPhase(int dofAqwa, double value, double phase)
        {
            // Numbers outside 1 to 6, such as 0 or 7, throw here, so the switch below always
            // matches one of its cases.
            if (!(Enum.IsDefined(typeof(AqwaDOFs), dofAqwa)))
                throw new NotSupportedException($"DOF '{dofAqwa}' not supported!");

            switch ((AqwaDOFs)dofAqwa)
            {
                case AqwaDOFs.Heave:
                    Heave = value;
                    HeavePhase = phase;
                    break;
                case AqwaDOFs.Surge:
                    Surge = value;
                    SurgePhase = phase;
                    break;
                case AqwaDOFs.Sway:
                    Sway = value;
                    SwayPhase = phase;
                    break;
                case AqwaDOFs.Yaw: //YAW
                    Yaw = value;
                    YawPhase = phase;
                    break;
                case AqwaDOFs.Roll: //Roll
                    Roll = value;
                    RollPhase = phase;
                    break;
                case AqwaDOFs.Pitch: //Pitch
                    Pitch = value;
                    PitchPhase = phase;
                    break;
            }
        }
    }
}
