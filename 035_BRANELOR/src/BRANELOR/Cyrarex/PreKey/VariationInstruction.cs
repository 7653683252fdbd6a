/*
 * Base type for instructions applied to a keyword file, each carrying a flag that only subclasses
 * can set. ReadInstructions turns one line into entries for END_NODE_VARIATION or
 * END_POINT_VARIATION lines, a single rule for VARIATION_BY_BRANCH_NAME lines, and nothing
 * otherwise.
 */
using System;
using System.Collections.Generic;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.MathsParser;
using BRANELOR.Cyrarex.RKSolver;

namespace BRANELOR.Cyrarex.PreKey
{
    internal abstract partial class VariationInstruction
    {
        private Boolean m_IsFlagged;

        public abstract void Apply(KeywordFile inFile);

        protected VariationInstruction() 
        {
        }

        public Boolean IsFlagged() 
        {
            return m_IsFlagged;
        }

        protected void SetFlagged(Boolean inIsFlagged) 
        {
            m_IsFlagged = inIsFlagged;
        }

        public static List<VariationInstruction> ReadInstructions(KeywordLineStorage inEntry, KeywordFile inFile, Dictionary<String, EqValue> inExtraVariables)
        {
            String lineContent;
            List<VariationInstruction> ret = new List<VariationInstruction>();
            // Both entry forms are tried before the branch-name form, so a line with either gives
            // entries even if it also names a branch.
            if (inEntry.GetEntryEvaluatedValue(ModelKeywordDefinitions.END_NODE_VARIATION, out lineContent) || inEntry.GetEntryEvaluatedValue(ModelKeywordDefinitions.END_POINT_VARIATION, out lineContent))
            {
                ret.AddRange(VariationEntry.CreateInstructions(inEntry, inExtraVariables));
            }
            else if (inEntry.GetEntryEvaluatedValue(ModelKeywordDefinitions.VARIATION_BY_BRANCH_NAME, out lineContent))
            {
                ret.Add(VariationRule.Parse(inEntry, inFile));
            }
            return ret;
        }

        /// <summary>
        /// Subclasses override this to report related pairs; the base treats every pair as
        /// unrelated.
        /// </summary>
        public virtual InstructionRelation RelateTo(VariationInstruction inInstruction)
        {
            return InstructionRelation.DifferenceInstruction;
        }

        internal virtual void ShiftLine(int inCurCaseNumber)
        {
        }
    }
}
