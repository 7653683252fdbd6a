/*
 * Defines the sand section's keyword factory and three curve keywords that collect depth-keyed
 * parameter sets and pass them to a soil model's GenerateCurves. Data comes in through AddDataSet,
 * which stores each depth's parameters under resource-named keys. It goes out through BuildSeries,
 * which combines those sets with the file's initial unit system, gravity, offset and sampled
 * values. Ratio and mode are set beforehand and are read only inside BuildSeries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.RKSolver;
using BRANELOR.Cyrarex.Units;
using BRANELOR.Cyrarex.Util;


internal abstract class KeywordNameSource
{
    public abstract List<string> GetKeywordNames(KeywordFile flexFile);
}


internal sealed class PrimaryKeywordSet : KeywordSectionBase
{
    internal PrimaryKeywordSet(string name)
        : base(name)
    {
    }

    public PrimaryKeywordSet() : base(OptimizationResource.GetString("SOILMODEL_SAND"))
    {
    }

    public PrimaryKeywordSet Clone()
    {
        PrimaryKeywordSet clone = new PrimaryKeywordSet();
        clone.sectionName = sectionName;

        foreach (Keyword item in keywords)
            clone.AddKeywordRow(item.GetLines().ToList());

        return clone;
    }
    /// <summary>
    /// Two names are matched against resource strings and get dedicated types; every other name
    /// falls through to the base factory. A new special keyword needs its own branch before that
    /// fallback.
    /// </summary>
    protected override Keyword CreateKeywordInstance(string name)
    {
        Keyword keyword = null;

        if (name == OptimizationResource.GetString("ELEVATION_OFFSET"))
        {
            keyword = new BlankKeyword();
            return keyword;
        }

        else if (name == OptimizationResource.GetString("SOILMODEL_N_SOILDEPTH_SAMPLED"))
        {
            keyword = new PlaceholderKeyword();
            return keyword;
        }
        else
            keyword = base.CreateKeywordInstance(name);

        return keyword;
    }
}


internal sealed class StiffClayCurves : SampledKeywordBase
{
    private double? _ratio;
    private CurveFlag _mode;

    public double? GetRatio()
    {
        return _ratio;
    }

    public void SetRatio(double? ratio)
    {
        _ratio = ratio;
    }

    public CurveFlag GetMode()
    {
        return _mode;
    }

    public void SetMode(CurveFlag mode)
    {
        _mode = mode;
    }

    /// <summary>
    /// With a null file the unit system is default(UnitSystem). The mode becomes a bool that is
    /// true only while _mode equals default(CurveFlag). Here the default value goes before the
    /// ratio, unlike in the sand and soft clay calls.
    /// </summary>
    public override Dictionary<double, List<Tuple<double, double>>> BuildSeries(KeywordFile flexFile)
    {
        UnitSystem system = flexFile == null ? default(UnitSystem) : flexFile.GetInitialUnitSystem();
        double gravity = GetGravity(flexFile);
        double[] samples = SampleValues();
        return BRANELOR.Cyrarex.RKSolver.StiffClaySoilModel.GenerateCurves(system, gravity, GetOffset(), samples, GetDataSets(), GetDefaultValue(), GetRatio(), GetMode() == default(CurveFlag));
    }

    /// <summary>
    /// Parameters 1 and 2 are always stored; 3 and 4 are added only when given, so a missing value
    /// leaves its key absent rather than storing a null.
    /// </summary>
    public void AddDataSet(double depth, double firstValue, double secondValue, double? thirdValue, double? fourthValue)
    {
        FragmentedDataSet fDataSet = new FragmentedDataSet(depth);
        fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_1")] = firstValue;
        fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_2")] = secondValue;
        if (thirdValue.HasValue)
            fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_3")] = thirdValue.Value;
        if (fourthValue.HasValue)
            fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_4")] = fourthValue.Value;
        GetDataSets().Add(fDataSet);
    }
}


internal sealed class SandCurves : SampledKeywordBase
{
    private double? _ratio;

    public double? GetRatio()
    {
        return _ratio;
    }

    public void SetRatio(double? ratio)
    {
        _ratio = ratio;
    }

    public override Dictionary<double, List<Tuple<double, double>>> BuildSeries(KeywordFile flexFile)
    {
        UnitSystem system = flexFile == null ? default(UnitSystem) : flexFile.GetInitialUnitSystem();
        double gravity = GetGravity(flexFile);
        double[] samples = SampleValues();
        // The ratio goes before the default value here, the reverse of the stiff clay call.
        return SandSoilModel.GenerateCurves(system, gravity, GetOffset(), samples, GetDataSets(), GetRatio(), GetDefaultValue());
    }

    /// <summary>
    /// Argument positions do not match key numbers: firstValue goes under CURVE_PARAMETER_2,
    /// secondValue under 5, and the four optional values under 6 to 9, each only when it has a
    /// value.
    /// </summary>
    public void AddDataSet(double depth, double firstValue, double secondValue, double? thirdValue, double? fourthValue, double? fifthValue, double? sixthValue)
    {
        FragmentedDataSet fDataSet = new FragmentedDataSet(depth);
        fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_2")] = firstValue;
        fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_5")] = secondValue;
        if (thirdValue.HasValue)
            fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_6")] = thirdValue.Value;
        if (fourthValue.HasValue)
            fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_7")] = fourthValue.Value;
        if (fifthValue.HasValue)
            fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_8")] = fifthValue.Value;
        if (sixthValue.HasValue)
            fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_9")] = sixthValue.Value;
        GetDataSets().Add(fDataSet);
    }
}


internal sealed class SoftClayCurves : SampledKeywordBase
{
    /// <summary>
    /// Unlike in the other two curve types, the ratio is a plain double, so it reaches
    /// GenerateCurves as 0 until SetRatio is called.
    /// </summary>
    private double _ratio;
    private CurveFlag _mode;

    public double GetRatio()
    {
        return _ratio;
    }

    public void SetRatio(double ratio)
    {
        _ratio = ratio;
    }

    public CurveFlag GetMode()
    {
        return _mode;
    }

    public void SetMode(CurveFlag mode)
    {
        _mode = mode;
    }

    public override Dictionary<double, List<Tuple<double, double>>> BuildSeries(KeywordFile flexFile)
    {
        UnitSystem system = flexFile == null ? default(UnitSystem) : flexFile.GetInitialUnitSystem();
        double gravity = GetGravity(flexFile);
        double[] samples = SampleValues();
        return BRANELOR.Cyrarex.RKSolver.SoftClaySoilModel.GenerateCurves(system, gravity, GetOffset(), samples, GetDataSets(), GetRatio(), GetDefaultValue(), GetMode() == default(CurveFlag));
    }

    /// <summary>
    /// thirdValue is stored under CURVE_PARAMETER_4, not 3, and only when present.
    /// </summary>
    public void AddDataSet(double depth, double firstValue, double secondValue, double? thirdValue)
    {
        FragmentedDataSet fDataSet = new FragmentedDataSet(depth);
        fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_1")] = firstValue;
        fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_2")] = secondValue;
        if (thirdValue.HasValue)
            fDataSet[OptimizationResource.GetString("CURVE_PARAMETER_4")] = thirdValue.Value;
        GetDataSets().Add(fDataSet);
    }
}
