/*
 * Converts a whole parsed WAMITFile into scaled values. A zero gravity, length scale or density
 * falls back to 9.80665, 1 or 1025. The stiffness terms are rescaled in place, and each period is
 * converted by ConvertWAMITDatabyPeriod and stored under 1/period. Added mass, damping and
 * stiffness change inside the source object while the heading groups are rebuilt as new objects,
 * so converting the same source twice scales those matrices twice.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using System;
using System.Collections.Generic;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT
{
    class WAMITDataConverter
    {
        public WAMITFile WamitDataConverter(WAMITFile sourceWMF)
        {
            WAMITFile xx = new WAMITFile();

            double gravity = sourceWMF.gravity;
            double lengthScale = sourceWMF.lengthscale;
            double waterDensity = sourceWMF.waterdensity;

            if (lengthScale == 0)
                lengthScale = 1;

            if (gravity == 0)
                gravity = 9.80665;

            if (waterDensity == 0)
                waterDensity = 1025;

            // The source's stiffness object is changed and then shared by reference with the
            // result.
            this.ConvertFloatingBodyStiffness(gravity, lengthScale, waterDensity, sourceWMF.FBStiffnessCoefficients);
            xx.FBStiffnessCoefficients = sourceWMF.FBStiffnessCoefficients;


            Dictionary<Double, WAMITDataByPeriod> reversedvalues = new Dictionary<Double, WAMITDataByPeriod>();
            //Add the values so that we may convert them
            foreach (double period in sourceWMF.Wdp.Keys)
            {
                WAMITDataByPeriod wdbyp = sourceWMF.Wdp[period];
                // Keys become 1/period, so period 10 is stored as 0.1.
                reversedvalues[1/period] = this.ConvertWAMITDatabyPeriod(gravity, lengthScale, waterDensity, period, wdbyp);
            }

            xx.Wdp = reversedvalues;
            return xx;
        }

        public void ConvertFloatingBodyStiffness(double gravity, double lengthScale, double waterDensity, WAMITFBStiffness dataFBS)
       {
           // With density 1025, gravity 9.80665 and L 1, all three factors equal 10051.81625; L 2
           // makes them 4, 8 and 16 times that. K33 takes L^2, K34 and K35 take L^3, and K44 to
           // K56 take L^4.
           double factor1 = waterDensity * gravity * Math.Pow(lengthScale, 2);
           double factor2 = waterDensity * gravity * Math.Pow(lengthScale, 3);
           double factor3 = waterDensity * gravity * Math.Pow(lengthScale, 4);
           dataFBS.K33 = dataFBS.K33 * factor1;
           dataFBS.K34 = dataFBS.K34 * factor2;
           dataFBS.K35 = dataFBS.K35 * factor2;
           dataFBS.K44 = dataFBS.K44 * factor3;
           dataFBS.K45 = dataFBS.K45 * factor3;
           dataFBS.K46 = dataFBS.K46 * factor3;
           dataFBS.K55 = dataFBS.K55 * factor3;
           dataFBS.K56 = dataFBS.K56 * factor3;
       }

        public WAMITDataByPeriod ConvertWAMITDatabyPeriod(double gravity, double lengthScale, double waterDensity, double period, WAMITDataByPeriod wdbyp)
        {
            // Damping is scaled with 2 * pi / period, so period 10 gives about 0.628.
            double dpwave = Utility.PeriodToWaveFrequency(period);
            WAMITDataByPeriod RET = new WAMITDataByPeriod();

            wdbyp.AMCoefficients.ConvertAddedMassCoefficients(lengthScale, waterDensity);
            RET.AMCoefficients = wdbyp.AMCoefficients;

            WAMITResponseByHeading wdbyh1 = new WAMITResponseByHeading();
            WAMITResponseByHeading wdbyh2 = new WAMITResponseByHeading();

            wdbyh2 = wdbyp.HaskindForceRAOs;

            int flag = 1;

            // Flag 1 applies the force and moment scaling to the Haskind groups; the diffraction
            // groups below use the same flag.
            wdbyh1 = wdbyh2.ConvertWAMITDataByHeading(gravity, lengthScale, waterDensity, flag, wdbyh2);
            RET.HaskindForceRAOs = wdbyh1;

            flag = 1;

            WAMITResponseByHeading wdbyh3 = new WAMITResponseByHeading();

            WAMITResponseByHeading wdbyh4 = wdbyp.DiffractionFORCERAOs;
            wdbyh3 = wdbyh4.ConvertWAMITDataByHeading(gravity, lengthScale, waterDensity, flag, wdbyh4);
            RET.DiffractionFORCERAOs = wdbyh3;

            WAMITResponseByHeading wdbyh5 = new WAMITResponseByHeading();
            WAMITResponseByHeading wdbyh6 = wdbyp._responceAmplitudes;

            // Flag 3 keeps translations and turns rotations into degrees divided by the length
            // scale.
            wdbyh5 = wdbyh6.ConvertWAMITDataByHeading(gravity, lengthScale, waterDensity, 3, wdbyh6);
            RET._responceAmplitudes = wdbyh5;

            WAMITResponseByHeading wdbyh7 = new WAMITResponseByHeading();

            WAMITResponseByHeading wdbyh8 = new WAMITResponseByHeading();
            wdbyh8 = wdbyp.QTFCoefficients;
            flag = 2;

            // Flag 2 applies the drift scaling and the separate heading mapping used for drift
            // values.
            wdbyh7 = wdbyh8.ConvertWAMITDataByHeading(gravity, lengthScale, waterDensity, flag, wdbyh8);
            RET.QTFCoefficients = wdbyh7;

            // Added mass and damping are scaled inside wdbyp and then shared by reference with
            // RET.
            wdbyp.RDCoefficients.ConvertRadiationDampingCoefficients(lengthScale, waterDensity, dpwave);
            RET.RDCoefficients = wdbyp.RDCoefficients;

            return RET;
        }
    }
}
