/*
 * Appends geometry records to the keyword's lines from GeometricInfo objects and checks whether a
 * named geometry set is already listed. AddGeometry picks a writer by the runtime type of its
 * input. Each writer first calls the inherited UpdateGeomSetKeywords and then appends three lines:
 * a type marker, a header line with the file path and option flags, and a line of eleven numeric
 * properties. AddGeometrySets sends the sets generated from the bound storage through
 * UpdateGeomSetKeywords only.
 */
using System;
using System.Collections.Generic;

using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.RKSolver;
using BRANELOR.Cyrarex.Util;

/// <summary>
/// The geometry keyword.
/// </summary>
internal sealed class GeometryKeyword : GeometrySectionBase
{
    /// <summary>
    /// Initialisation.
    /// </summary>
    public GeometryKeyword()
        : base(DecodeCache.DecodeString(-1542693517))
    {
    }

    /// <summary>
    /// Method to update GeomSets
    /// </summary>
    /// <param name="fileName">The set name.</param>
    /// <param name="geomSetInfo">GeomSet</param>
    public void AddGeometry(string fileName, GeometricInfo geomSetInfo)
    {
        // Types are tried in this order and the first successful cast wins; a null input, or one
        // of none of the three types, adds nothing.
        RigidElasticGeometricInfo rigidElasticGeomInfo = geomSetInfo as RigidElasticGeometricInfo;
        if (rigidElasticGeomInfo != null)
        {
            this.UpdateRigidElasticGeomSet(fileName, rigidElasticGeomInfo);
            return;
        }

        RigidPlasticGeometricInfo rigidPlasticGeomInfo = geomSetInfo as RigidPlasticGeometricInfo;
        if (rigidPlasticGeomInfo != null)
        {
            this.UpdateRigidPlasticGeomSet(fileName, rigidPlasticGeomInfo);
            return;
        }

        FlexibleGeometricInfo flexibleGeomInfo = geomSetInfo as FlexibleGeometricInfo;
        if (flexibleGeomInfo != null)
        {
            // This resolves to the overload taking FlexibleGeometricInfo because of the static
            // type of flexibleGeomInfo, so an "F" record is written.
            this.UpdateRigidElasticGeomSet(fileName, flexibleGeomInfo);
        }
    }

    /// <summary>
    /// Method to update RigidElasticGeometricInfo
    /// </summary>
    /// <param name="filepath">Filepath.</param>
    /// <param name="geomInfo">Geometric Info.</param>
    private void UpdateRigidElasticGeomSet(string filepath, RigidElasticGeometricInfo geomInfo)
    {
        this.UpdateGeomSetKeywords(filepath, geomInfo);

        string[] geomCmdLineString = new string[3];

        // A non-blank Young's modulus curve name replaces the number: "1 <curve>" goes on the
        // header line and the first field of the data line is left empty.
        bool isCurve = !string.IsNullOrWhiteSpace(geomInfo.YoungsModulusCurve);
        bool isDist = geomInfo.BuoyancyDistributed;

        geomCmdLineString[0] = "R";

        // Unused options leave blank gaps; path "p" with neither DIST nor a curve gives "p  NL 2
        // ".
        geomCmdLineString[1] = string.Format(
            "{0} {1} NL 2 {2}", filepath, isDist ? "DIST" : string.Empty, isCurve ? "1 " + geomInfo.YoungsModulusCurve : string.Empty);

        geomCmdLineString[2] = string.Format(
            "{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10}",
            isCurve ? string.Empty : geomInfo.YoungsModulus.ToStringStandard(),
            geomInfo.ShearModulus.ToStringStandard(),
            geomInfo.OuterDiameter.ToStringStandard(),
            geomInfo.InternalDiameter.ToStringStandard(),
            geomInfo.MassDensity.ToStringStandard(),
            geomInfo.CrossSectionalArea.ToStringStandard(),
            geomInfo.SecondMomentOfArea.ToStringStandard(),
            geomInfo.PolarMomentOfInertia.ToStringStandard(),
            geomInfo.DragDiameter.ToStringStandard(),
            geomInfo.BuoyancyDiameter.ToStringStandard(),
            geomInfo.ContactDiameter.ToStringStandard());

        this.Lines.AddRange(geomCmdLineString);
    }

    /// <summary>
    /// Method to update RigidPlasticGeometricInfo
    /// </summary>
    /// <param name="filepath">Filepath.</param>
    /// <param name="geomInfo">Geometric Info.</param>
    private void UpdateRigidPlasticGeomSet(string filepath, RigidPlasticGeometricInfo geomInfo)
    {
        this.UpdateGeomSetKeywords(filepath, geomInfo);

        string[] geomCmdLineString = new string[3];

        bool isDist = geomInfo.BuoyancyDistributed;

        geomCmdLineString[0] = "R";

        // The plastic record names its hardening curve after YFCUR and always writes the numeric
        // Young's modulus.
        geomCmdLineString[1] = string.Format(
            "{0} {1} YFCUR {2}", filepath, isDist ? "DIST" : string.Empty, geomInfo.PlasticHardeningCurve);

        geomCmdLineString[2] = string.Format(
            "{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10}",
            geomInfo.YoungsModulus.ToStringStandard(),
            geomInfo.ShearModulus.ToStringStandard(),
            geomInfo.OuterDiameter.ToStringStandard(),
            geomInfo.InternalDiameter.ToStringStandard(),
            geomInfo.MassDensity.ToStringStandard(),
            geomInfo.CrossSectionalArea.ToStringStandard(),
            geomInfo.SecondMomentOfArea.ToStringStandard(),
            geomInfo.PolarMomentOfInertia.ToStringStandard(),
            geomInfo.DragDiameter.ToStringStandard(),
            geomInfo.BuoyancyDiameter.ToStringStandard(),
            geomInfo.ContactDiameter.ToStringStandard());

        this.Lines.AddRange(geomCmdLineString);
    }

    /// <summary>
    /// Method to update flexible GeomSets
    /// </summary>
    /// <param name="filepath">File path</param>
    /// <param name="geomInfo">Flexible geometric Info.</param>
    private void UpdateRigidElasticGeomSet(string filepath, FlexibleGeometricInfo geomInfo)
    {
        this.UpdateGeomSetKeywords(filepath, geomInfo);

        string[] geomCmdLineString = new string[3];



        bool isDist = geomInfo.BuoyancyDistributed;

        bool isEIyyCurve = !string.IsNullOrWhiteSpace(geomInfo.EIyyCurve);

        bool isEIzzCurve = !string.IsNullOrWhiteSpace(geomInfo.EIzzCurve);

        bool isGJCurve = !string.IsNullOrWhiteSpace(geomInfo.GJCurve);

        bool isEACurve = !string.IsNullOrWhiteSpace(geomInfo.EACurve);

        bool isEIyyEqualEIzz = false;

        // hyststr is only used when both bending stiffnesses share one curve.
        string hyststr = geomInfo.Hysteresis ? ",HYSD" : "HYST HYD:OFF";

        // When both bending curves have the same name, they are written once through hyststr
        // instead of as separate EIyyy and EIzzz entries; clearing the two flags keeps them off
        // the header, and isEIyyEqualEIzz still empties both data fields. With Hysteresis true and
        // curve "C", the header ends in ",HYSDC".
        if (isEIyyCurve && isEIzzCurve && geomInfo.EIyyCurve == geomInfo.EIzzCurve)
        {
            isEIyyEqualEIzz = true;
            isEIyyCurve = false;
            isEIzzCurve = false;
        }
        geomCmdLineString[0] = "F";


        geomCmdLineString[1] = string.Format(
            "{0} {1} {2} {3} {4} {5} {6}",
            filepath,
            isDist ? "DIST" : string.Empty,
            isEIyyCurve ? "EIyyy " + geomInfo.EIyyCurve : string.Empty,
            isEIzzCurve ? "EIzzz " + geomInfo.EIzzCurve : string.Empty,
            isGJCurve ? "GJJ " + geomInfo.GJCurve : string.Empty,
            isEACurve ? "EAA "+ geomInfo.EACurve : string.Empty,
            isEIyyEqualEIzz ? hyststr + geomInfo.EIyyCurve : string.Empty);

        // Each stiffness field is left empty when a curve supplies it, so the eleven positions
        // stay fixed; this record starts with stiffnesses and mass, and its field order differs
        // from the rigid records.
        geomCmdLineString[2] = string.Format(
            "{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10}",
            (isEIyyCurve|| isEIyyEqualEIzz) ? string.Empty : geomInfo.EIyy.ToStringStandard(),
            (isEIzzCurve || isEIyyEqualEIzz) ? string.Empty : geomInfo.EIzz.ToStringStandard(),
            isGJCurve ? string.Empty : geomInfo.GJ.ToStringStandard(),
            isEACurve ? string.Empty : geomInfo.EA.ToStringStandard(),
            geomInfo.MassPerUnitLength.ToStringStandard(),
            geomInfo.PolarInertiaPerUnitLength.ToStringStandard(),
            geomInfo.InternalDiameter.ToStringStandard(),
            geomInfo.DragDiameter.ToStringStandard(),
            geomInfo.BuoyancyDiameter.ToStringStandard(),
            geomInfo.OuterDiameter.ToStringStandard(),
            geomInfo.ContactDiameter.ToStringStandard());

        this.Lines.AddRange(geomCmdLineString);
    }

    /// <summary>
    /// Looking for the geomset
    /// </summary>
    /// <param name="lookingForGeomSet">looking for geoset</param>
    /// <returns>true or false</returns>
    internal bool HasSection(string lookingForGeomSet)
    {
        // lookingForGeomSet must not be null, since Trim is called on it.
        string strToMatch = lookingForGeomSet.Trim();
        foreach (string s in this.Lines)
        {
            string theCurrLine = s.Trim();
            // Only lines longer than four characters are checked, so a bare "GEOM" is skipped; the
            // rest of the line after GEOM is trimmed and compared with the name ignoring case, so
            // "  geom Riser1 " matches "riser1".
            if (theCurrLine.Length > 4)
            {
                if (theCurrLine.Substring(0, 4).Equals("GEOM", StringComparison.OrdinalIgnoreCase))
                {
                    string theGeomSetName = theCurrLine.Substring(4).Trim();
                    if (strToMatch.Equals(theGeomSetName, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Method to read GeomSets
    /// </summary>
    public override void AddGeometrySets()
    {
        // With no storage bound there is nothing to generate from.
        if (this.BoundStorage == null)
        {
            return;
        }

        // Generated sets only go through UpdateGeomSetKeywords; the three-line records come from
        // AddGeometry.
        foreach (Tuple<string, GeometricInfo> result in FEMeshDef.GenerateGeomSets(this.BoundStorage))
        {
            this.UpdateGeomSetKeywords(result.Item1, result.Item2);
        }
    }
}
