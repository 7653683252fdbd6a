/*
 * Represents one variation step that sets a named keyword line to a text value, and builds the
 * list of such steps for a soil-curve variation. CreateInstructions reads the curve number from
 * the variation's keyword lines. It takes either the Ql values or a lower limit, upper limit and
 * step from those lines, checks the curve number against the known curve coordinates, and returns
 * one flagged entry per value. Apply writes an entry to a keyword file, and RelateTo compares
 * entries by name and value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.Core.Converters;
using BRANELOR.Cyrarex.MathsParser;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Util;

internal sealed class VariationEntry : VariationInstruction
{
    string _variableName;
    private string _valueToUse;

    #region Construction

    /// <summary>
    /// Used only by CreateInstructions, which fills the name and value through the private setters.
    /// </summary>
    private VariationEntry()
    {
    }

    internal VariationEntry(string variableName, string valueToUse)
    {
        _variableName = variableName;
        _valueToUse = valueToUse;
    }

    #endregion Construction

    #region Accessors
    public string GetName()
    {
        return _variableName;
    }

    private void SetName(string value)
    {
        _variableName = value;
    }

    public string GetValue()
    {
        return _valueToUse;
    }

    private void SetValue(string value)
    {
        _valueToUse = value;
    }

    #endregion Accessors

    #region IVariationInstruction
    /// <summary>
    /// Names and values are compared ignoring case. ("A","1") against ("a","1") gives CmpEqual and
    /// against ("A","2") gives CmpExact. Any other name, or anything that is not a VariationEntry,
    /// gives CmpNoRelation.
    /// </summary>
    public override VariationInstruction.InstructionRelation RelateTo(
        VariationInstruction varInstruction)
    {
        VariationEntry inst = varInstruction as VariationEntry;

        if (inst == null)
            return InstructionRelation.CmpNoRelation;

        if (GetName().Equals(inst.GetName(), StringComparison.OrdinalIgnoreCase))
        {
            if (GetValue().Equals(inst.GetValue(), StringComparison.OrdinalIgnoreCase))
                return InstructionRelation.CmpEqual;

            return InstructionRelation.CmpExact;
        }

        return InstructionRelation.CmpNoRelation;
    }

    public override void Apply(KeywordFile flexFile)
    {
        flexFile.SetKeywordLine(GetName(), GetValue());
    }
    #endregion IVariationInstruction

    internal override void ShiftLine(int resultId)
    {
    }

    internal static List<VariationInstruction> CreateInstructions(KeywordLineStorage analysisVariations, Dictionary<string, EqValue> curveCoordinates) 
    {
        string moduleNumberValue = String.Empty;
        bool responseOk = false;
        // The presence of a Ql entry decides two things for the whole call: which tag holds the
        // curve number, and whether values come from Ql entries or from a sampled range.
        bool isSoilCurveUsingQ = analysisVariations.ContainsEntry(OptimizationResource.GetString("Ql"));

        string chosenSoilCurveTagName = isSoilCurveUsingQ ? OptimizationResource.GetString("TZ_CURVE_NUMBER_TAG") : OptimizationResource.GetString("SOILMODEL_VARIATION_COMPLETE_CURVE_NUMBER_TAG");

        List<VariationInstruction> instrucionsList = new List<VariationInstruction>();
        // Both the lookup result and responseOk must be true; otherwise an empty list is returned
        // and no message is reported.
        if (analysisVariations.GetEntryEvaluatedValue(chosenSoilCurveTagName, out moduleNumberValue, out responseOk) == false || responseOk == false)
            return instrucionsList;

        // The curve number must match a key of curveCoordinates, ignoring case. FirstOrDefault
        // yields null when none matches, which reports an error and returns an empty list.
        if (curveCoordinates.Keys.FirstOrDefault(key => key.Equals(moduleNumberValue, StringComparison.OrdinalIgnoreCase)) == null)
        {
            AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error,
                String.Format(OptimizationResource.GetString("SOILMODEL_VARIATION_COMPLETETBCURVE_MESSAGE_ERROR"), moduleNumberValue), 
                OptimizationResource.GetString("ERROR_CATEGORY_GENERAL"), -1);
            return instrucionsList;
        }

        if (isSoilCurveUsingQ)
        {
            IEnumerable<Tuple<string, bool>> qlValues = analysisVariations.GetAllEntryEvaluatedValue(OptimizationResource.GetString("Ql"));
            // Each Ql value that evaluated successfully becomes its own entry for the curve
            // number. A failed value reports an error, and the remaining values are still
            // processed.
            foreach (var qlValue in qlValues)
                if (qlValue.Item2 != false)
                {
                    VariationEntry instruction = new VariationEntry();
                    instruction.SetName(moduleNumberValue);
                    instruction.SetValue(qlValue.Item1);
                    instruction.SetFlagged(true);
                    instrucionsList.Add(instruction);
                }
                else
                    AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error, String.Format(OptimizationResource.GetString("SOILMODEL_VARIATION_COMPLETETBCURVE_MESSAGE_ERROR_QL"), qlValue.Item1), OptimizationResource.GetString("ERROR_CATEGORY_GENERAL"), -1);
        } else {
            double sampleLowerLimit = 0, sampleUpperLimit = 0;
            if (analysisVariations.GetEntryEvaluatedValue(OptimizationResource.GetString("SAMPLE_LOWER_LIMIT"), out sampleLowerLimit) && 
                analysisVariations.GetEntryEvaluatedValue(OptimizationResource.GetString("SAMPLE_UPPER_LIMIT"), out sampleUpperLimit)) {
                  
                double sampleStep;
                if (!analysisVariations.GetEntryEvaluatedValue(OptimizationResource.GetString("SAMPLE_STEP"), out sampleStep))
                    sampleStep = 1;

                // The step must move from the lower limit toward the upper one. A negative step is
                // rejected when the upper limit is above the lower one or within 0.001 of it, and
                // a positive step when the upper limit is below it. A zero step is always
                // rejected, since it could not advance the loop.
                if (((sampleUpperLimit > sampleLowerLimit || BRANELOR.Cyrarex.Util.DoubleComparer.AlmostEquals(sampleLowerLimit, sampleUpperLimit, 0.001)) && sampleStep < 0) ||
                    (sampleUpperLimit < sampleLowerLimit && sampleStep > 0) ||
                    sampleStep == 0)
                {
                    {
                        string errorKeywordMessage =
                                KeywordToTextConverter.ConvertToText(analysisVariations, true);
                        AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error,
                            String.Format(OptimizationResource.GetString("SOILMODEL_VARIATION_COMPLETETBCURVE_MESSAGE_ERROR_SAMPLESTEP"), errorKeywordMessage), OptimizationResource.GetString("ERROR_CATEGORY_GENERAL"), -1);
                        return instrucionsList;
                    }
                    
                }

                double stepValue = sampleLowerLimit;

                // Values run up from the lower limit; the AlmostEquals test admits an end value
                // that floating-point addition leaves just off the upper limit. With lower 1,
                // upper 2 and step 0.5 this yields entries 1, 1.5 and 2.
                while (stepValue < sampleUpperLimit || BRANELOR.Cyrarex.Util.DoubleComparer.AlmostEquals(stepValue, sampleUpperLimit, 0.001))
                {
                    VariationEntry instruction = new VariationEntry();
                    instruction.SetName(moduleNumberValue);
                    // The value is stored as text from double.ToString, and Apply later writes
                    // that text into the keyword line.
                    instruction.SetValue(stepValue.ToString());
                    instruction.SetFlagged(true);
                    instrucionsList.Add(instruction);
                    stepValue += sampleStep;
                }
            }
            else
            {
                {
                    // Reached when either limit is missing or fails to evaluate. The message
                    // embeds the variation's keywords as text, and the empty list is returned
                    // below.
                    string errorKeywordMessage =
                            KeywordToTextConverter.ConvertToText(analysisVariations, true);
                    AnalysisRunner.reporter.AddMessage(AnalysisMessageTypes.Error,
                        String.Format(OptimizationResource.GetString("SOILMODEL_VARIATION_COMPLETETBCURVE_MESSAGE_ERROR_SAMPLELIMIT"), errorKeywordMessage), OptimizationResource.GetString("ERROR_CATEGORY_GENERAL"), -1);
                    
                }
               
            }
           
        }
        return instrucionsList;
    }
}
