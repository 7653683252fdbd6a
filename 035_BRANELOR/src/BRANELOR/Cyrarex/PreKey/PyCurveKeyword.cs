/*
 * Parses the body of the PYCURVE keyword into an ordered list of KeywordNameSource blocks and
 * later rewrites the keyword's lines from them. EvaluateExpressions reparses Lines with the
 * keyword header prepended, then walks the matched lines in order. Certain entries start a new
 * block: either one that copies lines verbatim or one of three curve kinds. The lines that follow
 * fill the current block's label, start, end, step, mode, offset, ratio, default value and data
 * sets. HandleFile clears Lines and writes the keyword text followed by each block's output.
 * EvaluateExpressions must run before HandleFile, because HandleFile reads only m_Data and
 * discards the raw lines that parsing needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.MathsParser;
using BRANELOR.Cyrarex.Units;

namespace BRANELOR.Cyrarex.PreKey
{
    internal sealed class PyCurveKeyword : Keyword
    {
        /// <summary>
        /// Blocks in the order their starting lines appear.
        /// </summary>
        private List<KeywordNameSource> m_Data;

        public PyCurveKeyword()
            : base(ModelKeywordDefinitions.PYCURVE)
        {
            m_Data = new List<KeywordNameSource>();
        }

        internal override void EvaluateExpressions(Dictionary<String, EqValue> inExtraVars)
        {
            base.EvaluateExpressions(inExtraVars);
            // Each call clears and rebuilds m_Data from the current Lines; a call after HandleFile
            // would read the generated lines instead of the original body.
            ParsePyCurveData();
        }

        internal override void HandleFile(KeywordFile inFile)
        {
            GenerateOutputFileContent(inFile);
        }

        private void GenerateOutputFileContent(KeywordFile inFile) 
        {
            // After this Lines no longer holds the original body, only the generated output.
            Lines.Clear();
            Lines.Add(GetKeywordText());
            foreach (KeywordNameSource i in m_Data)
            {
                // A block may return null, which adds nothing; otherwise its lines follow the
                // keyword text in block order.
                List<String> pushInto = i.GetKeywordNames(inFile);
                if (pushInto != null)
                {
                    Lines.AddRange(pushInto);
                }
            }
        }

        private void ParsePyCurveData()
        {
            m_Data.Clear();
            // Each body line is paired with false, and the PYCURVE header inserted at index 0 puts
            // the lines under that keyword for the parser.
            List<Tuple<String, Boolean>> lines = (from string j in Lines
                                                  select new Tuple<String, Boolean>(j, false)).ToList();
            lines.Insert(0, new Tuple<String, Boolean>(ModelKeywordDefinitions.PYCURVE, false));

            // Parsing uses the English unit system; if the result holds no PYCURVE storage, the
            // bound storage is read instead.
            KeywordStorage search = KeywordParser.ParseKeywordContent(lines, UnitSystem.English).FindFirstKeywordStorage(GetKeywordText(), ModelKeywordDefinitions.PYCURVE);

            if (search == null)
            {
                search = this.BoundStorage;
            }

            List<KeywordLineStorage> entries = search.GetMatchedLineList();

            // currentIns is the block that non-starting lines feed; succ and succ2 are shared out
            // buffers for text and number entries, read only when the matching call reports
            // success.
            KeywordNameSource currentIns = null;
            String succ;
            Double succ2;

            foreach (KeywordLineStorage i in entries)
            {
                // The header line is skipped; lines before the first starting line match no branch
                // and are dropped.
                if (!i.ContainsEntry(ModelKeywordDefinitions.PYCURVE))
                {
                    // Block-starting checks come first, so such a line inside a curve block starts
                    // a new block instead of being read as curve data.
                    if (i.ContainsEntry(ModelKeywordDefinitions.PROJECTED_DISTANCE) || i.ContainsEntry(ModelKeywordDefinitions.PHASE_ANGLE))
                    {
                        CollectedLinesSource newOne = new CollectedLinesSource();
                        newOne.AddLine(i.OriginalLine);
                        currentIns = newOne;
                        m_Data.Add(currentIns);
                    }
                    else if (i.ContainsEntry(ModelKeywordDefinitions.PYNON))
                    {
                        // Only the lines after the starting line fill the new block; the starting
                        // line's own entries are not read, and the same holds for the other two
                        // curve kinds.
                        currentIns = new SandCurves();
                        m_Data.Add(currentIns);
                    }
                    else if (i.ContainsEntry(ModelKeywordDefinitions.PYPEAK))
                    {
                        currentIns = new SoftClayCurves();
                        m_Data.Add(currentIns);
                    }
                    else if (i.ContainsEntry(ModelKeywordDefinitions.SMALL_GAP_AREA))
                    {
                        currentIns = new StiffClayCurves();
                        m_Data.Add(currentIns);
                    }
                    else if (currentIns is CollectedLinesSource)
                    {
                        ((CollectedLinesSource)currentIns).AddLine(i.OriginalLine);
                    }
                    else if (currentIns is SandCurves)
                    {
                        // Each branch tests one entry in a fixed order, so a line holding both
                        // COHESION and PYFACTOR only sets the label.
                        SandCurves realIns = (SandCurves)currentIns;

                        if (i.ContainsEntry(ModelKeywordDefinitions.COHESION))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.COHESION, out succ))
                            {
                                realIns.SetLabel(succ);
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.PYFACTOR))
                        {
                            // Each value on this line is optional and set independently; a missing
                            // DEPTH leaves the end unchanged while the start is still set.
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.PYFACTOR, out succ2))
                            {
                                realIns.SetStart(succ2);
                            }

                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.DEPTH, out succ2))
                            {
                                realIns.SetEnd(succ2);
                            }

                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.RAMP_FACTOR, out succ2))
                            {
                                realIns.SetStep(succ2);
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.PHI))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.PHI, out succ2))
                            {
                                realIns.SetOffset(succ2);
                            }
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.GAMMA, out succ2))
                            {
                                realIns.SetRatio(succ2);
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.PYNON_DEFAULT))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.PYNON_DEFAULT, out succ2))
                            {
                                realIns.SetDefaultValue(succ2);
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.TANPHI))
                        {
                            Double tanPhi;
                            Double fmpc;
                            Double gammaPrime;
                            Double? tanPhiAtXPeak = null;
                            Double? fmpcAtXPeak = null;
                            Double? dp = null;
                            Double? dr = null;
                            // A data set is added only when TANPHI, FMPC and GAMMA_PRIME all
                            // evaluate; the && chain stops at the first failure and the line is
                            // dropped without a message, while the four optional values stay null
                            // when absent.
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.TANPHI, out tanPhi)
                                && i.GetEntryEvaluatedValue(ModelKeywordDefinitions.FMPC, out fmpc)
                                && i.GetEntryEvaluatedValue(ModelKeywordDefinitions.GAMMA_PRIME, out gammaPrime))
                            {
                                if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.ATXPEAK, out succ2))
                                {
                                    tanPhiAtXPeak = succ2;
                                }

                                if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.TANMUAPPX, out succ2))
                                {
                                    fmpcAtXPeak = succ2;
                                }

                                if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.DP, out succ2))
                                {
                                    dp = succ2;
                                }

                                if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.DR, out succ2))
                                {
                                    dr = succ2;
                                }

                                realIns.AddDataSet(tanPhi, fmpc, gammaPrime, tanPhiAtXPeak, fmpcAtXPeak, dp, dr);
                            }
                        }
                    }
                    else if (currentIns is SoftClayCurves)
                    {
                        // SoftClayCurves lines follow the same pattern, with LAMBDA, MU and TANPSI
                        // filling start, end and step.
                        SoftClayCurves realIns = (SoftClayCurves)currentIns;
                        if (i.ContainsEntry(ModelKeywordDefinitions.PEAK))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.PEAK, out succ))
                            {
                                realIns.SetLabel(succ);
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.LAMBDA))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.LAMBDA, out succ2))
                            {
                                realIns.SetStart(succ2);
                            }
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.MU, out succ2))
                            {
                                realIns.SetEnd(succ2);
                            }
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.TANPSI, out succ2))
                            {
                                realIns.SetStep(succ2);
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.TZPEAK))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.TZPEAK, out succ))
                            {
                                // Only INTERMEDIATE, in any letter case, changes the mode; any
                                // other value leaves it as it was.
                                if (succ.Equals(ModelKeywordDefinitions.INTERMEDIATE, StringComparison.OrdinalIgnoreCase))
                                {
                                    realIns.SetMode(CurveFlag.Intermediate);
                                }
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.UCLU))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.UCLU, out succ2))
                            {
                                realIns.SetOffset(succ2);
                            }
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.RATIOPULT, out succ2))
                            {
                                realIns.SetRatio(succ2);
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.PYPEAK_DEFAULT))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.PYPEAK_DEFAULT, out succ2))
                            {
                                realIns.SetDefaultValue(succ2);
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.DCDU))
                        {
                            Double dcdu;
                            Double yult;
                            Double baseValue;
                            Double? dy = null;
                            // Requires DCDU, YULT and BASE; DY is optional and passed as null when
                            // absent.
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.DCDU, out dcdu)
                                && i.GetEntryEvaluatedValue(ModelKeywordDefinitions.YULT, out yult)
                                && i.GetEntryEvaluatedValue(ModelKeywordDefinitions.BASE, out baseValue))
                            {
                                if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.DY, out succ2))
                                {
                                    dy = succ2;
                                }

                                realIns.AddDataSet(dcdu, yult, baseValue, dy);
                            }
                        }
                    }
                    else if (currentIns is StiffClayCurves)
                    {
                        // StiffClayCurves uses the same label, start, end, step, mode, offset,
                        // ratio, default and data-set steps, keyed on its own entries.
                        StiffClayCurves realIns = (StiffClayCurves)currentIns;
                        if (i.ContainsEntry(ModelKeywordDefinitions.PU))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.PU, out succ))
                            {
                                realIns.SetLabel(succ);
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.PSGAP))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.PSGAP, out succ2))
                            {
                                realIns.SetStart(succ2);
                            }
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.YSGAP, out succ2))
                            {
                                realIns.SetEnd(succ2);
                            }
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.ZSGAP, out succ2))
                            {
                                realIns.SetStep(succ2);
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.SGAP_MODE))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.SGAP_MODE, out succ))
                            {
                                // As with TZPEAK, only INTERMEDIATE in any letter case changes the
                                // mode.
                                if (succ.Equals(ModelKeywordDefinitions.INTERMEDIATE, StringComparison.OrdinalIgnoreCase))
                                {
                                    realIns.SetMode(CurveFlag.Intermediate);
                                }
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.SGAP_OFFSET))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.SGAP_OFFSET, out succ2))
                            {
                                realIns.SetOffset(succ2);
                            }
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.RATIOTULT, out succ2))
                            {
                                realIns.SetRatio(succ2);
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.SGAP_DEFAULT))
                        {
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.SGAP_DEFAULT, out succ2))
                            {
                                realIns.SetDefaultValue(succ2);
                            }
                        }
                        else if (i.ContainsEntry(ModelKeywordDefinitions.SGAP_P))
                        {
                            Double pValue;
                            Double yValue;
                            Double zValue;
                            Double? pLimit = null;
                            Double? yLimit = null;
                            // Requires SGAP_P, SGAP_Y and SGAP_Z; the two limits are optional and
                            // null when absent, and a line missing a required value adds nothing.
                            if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.SGAP_P, out pValue)
                                && i.GetEntryEvaluatedValue(ModelKeywordDefinitions.SGAP_Y, out yValue)
                                && i.GetEntryEvaluatedValue(ModelKeywordDefinitions.SGAP_Z, out zValue))
                            {
                                if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.SGAP_P_LIMIT, out succ2))
                                {
                                    pLimit = succ2;
                                }

                                if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.SGAP_Y_LIMIT, out succ2))
                                {
                                    yLimit = succ2;
                                }

                                realIns.AddDataSet(pValue, yValue, zValue, pLimit, yLimit);
                            }
                        }
                    }
                }
            }
        }
    }
}
