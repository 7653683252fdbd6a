using System;
using System.Collections.Generic;

using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.RKSolver;

/// <summary>
/// Base for keyword sources whose output is sampled between a start and end value; subclasses
/// supply the series through BuildSeries.
/// </summary>
abstract class SampledKeywordBase : KeywordNameSource
{
    // label
    string label = null;
    // variation start (m)
    double start = 0.0;
    // variation end (m)
    double end = 0.0;
    // variation step (m)
    double step = 0.0;
    // offset
    double offset = 0.0;
    // default value
    System.Nullable<double> defaultValue = null;

    // output list of data sets
    List<FragmentedDataSet> dataSets = null;

    /// <summary>
    /// Returns null when there is nothing to report; GetKeywordNames then yields an empty list.
    /// </summary>
    public abstract Dictionary<double, List<Tuple<double, double>>> BuildSeries(KeywordFile keywordFile);

    #region constructor
    public SampledKeywordBase()
    {
        // initialize value
        SetStep(1);       // temporarily set the step, as 1, as it is a required value
        SetDefaultValue(null);        // initialize it to be an empty nullable
        SetDataSets(new List<FragmentedDataSet>());
    }
    #endregion

    #region Property Get/Set

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public double GetStart()
    {
        return start;
    }

    public void SetStart(double value)
    {
        start = value;
    }

    public double GetEnd()
    {
        return end;
    }

    public void SetEnd(double value)
    {
        end = value;
    }

    public double GetStep()
    {
        return step;
    }

    public void SetStep(double value)
    {
        step = value;
    }

    public double GetOffset()
    {
        return offset;
    }

    public void SetOffset(double value)
    {
        offset = value;
    }

    public double? GetDefaultValue()
    {
        return defaultValue;
    }

    public void SetDefaultValue(double? value)
    {
        defaultValue = value;
    }

    //get accessors for interface
    protected List<FragmentedDataSet> GetDataSets()
    {
        return dataSets;
    }

    //set accessors for interface
    protected void SetDataSets(List<FragmentedDataSet> value)
    {
        dataSets = value;
    }

    #endregion  // Property Get/Set

    #region interface methods
    /// <summary>
    /// Produces the report lines from BuildSeries: one heading, then one block per key and one row
    /// per pair; keys with a null list are skipped.
    /// </summary>
    public override List<string> GetKeywordNames(KeywordFile kwdFile)
    {
        Dictionary<double, List<Tuple<double, double>>> output = BuildSeries(kwdFile);
        List<string> strings = new List<string>();

        // No heading is written when there is no series, so callers get an empty list rather than
        // a lone label line.
        if (output == null)
        {
            return strings;
        }
        
        strings.Add(string.Format("- GRID SIZE: {0}", GetLabel()));

        foreach (var item in output)
        {
            if (item.Value != null)
            {
                strings.Add(string.Format("--- Result data for pipe size: {0} (m)", item.Key));
                foreach (var item2 in item.Value)
                {
                    strings.Add(string.Format("                X: {0} (m);                GRID SIZE: {1} (m)", item2.Item1, item2.Item2));
                }
            }
        }

        return strings;
    }
    #endregion

    /// <summary>
    /// calculate the values from start to end, spaced by the step
    /// </summary>
    /// <returns>
    /// values within the range
    /// </returns>
    protected double[] SampleValues()
    {
        List<double> result = new List<double>();

        double counter = GetStart();

        // A reversed range or a non-positive step gives an empty array; without the step check the
        // loop below would never end.
        if (GetEnd() < GetStart() ||
            GetStep() <= 0.0)
        {
            return result.ToArray();
        }

        // keep adding values until it reaches the end
        while (counter < GetEnd())
        {
            result.Add(counter);
            counter += GetStep();
        }
        // When start equals end the loop does not run and the result holds that single value.
        result.Add(GetEnd());

        return result.ToArray();

    }

    /// <summary>
    /// retrieve the gravity value from the input file
    /// </summary>
    /// <param name="keywordFile"></param>
    /// <returns></returns>
    protected double GetGravity(KeywordFile keywordFile)
    {
        double pipeOutD, pipeInnerD, gravity;
        if (keywordFile != null &&
            keywordFile.TryGetCableDimensions(out pipeOutD, out pipeInnerD, out gravity))
        {
            return gravity;
        }

        return 9.81;

    }

}
