/*
 * Builds and compares variants of a structural type, each made of a base name, an optional display
 * name and an ordered list of variation instructions. CreateVariations reads a variation section
 * and sorts its instructions into groups. A Combiner then yields combinations of those groups, and
 * each combination becomes one variant, whose display name is built from the entries whose names
 * repeat. CompareInstructions classifies how two variants' instruction lists relate. ApplyTo runs
 * each instruction against a keyword file in list order, and ShiftLineNumbers forwards a shifted
 * case number to every instruction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.MathsParser;
using BRANELOR.Cyrarex.RKSolver;
using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Cyrarex.PreKey
{
    internal sealed partial class KeywordFileVariation
    {
        /// <summary>
        /// Base name of the variant; CreateVariations stores the structural type name here, and
        /// GetBaseText returns it unchanged.
        /// </summary>
        private String m_FilePath;
        //if not empty, then use this file path instead of the original file path
        private String m_FileNameOverride;
        /// <summary>
        /// Instructions in the order ApplyTo runs them; GetInstructions returns this same list, so
        /// changes made by callers show up here.
        /// </summary>
        private List<VariationInstruction> m_VariationInstructions;

        /// <summary>
        /// Used only by CreateVariations, which fills the fields through the private setters
        /// afterwards.
        /// </summary>
        private KeywordFileVariation()
        {
        }

        /// <summary>
        /// Each tuple becomes one VariationEntry built from Item1 and Item2 in that order; an empty
        /// list gives a variant with no instructions.
        /// </summary>
        internal KeywordFileVariation(String inFilePath, String inOverrideFileName, List<Tuple<String, String>> inBranchNames)
        {
            m_FilePath = inFilePath;
            m_FileNameOverride = inOverrideFileName;
            m_VariationInstructions = new List<VariationInstruction>();
            foreach (Tuple<String, String> i in inBranchNames)
            {
                m_VariationInstructions.Add(new VariationEntry(i.Item1, i.Item2));
            }
        }

        public String GetBaseText()
        {
            return m_FilePath;
        }

        private void SetFilePath(String inFilePath)
        {
            m_FilePath = inFilePath;
        }

        public String GetDisplayText()
        {
            //If no override is supplied, then the original file path is used.
            if (String.IsNullOrEmpty(m_FileNameOverride))
            {
                return m_FilePath;
            }
            else
            {
                return m_FileNameOverride;
            }
        }

        /// <summary>
        /// Passing null or an empty string makes GetDisplayText fall back to the base text.
        /// </summary>
        public void SetVariantText(String inFileName)
        {
            m_FileNameOverride = inFileName;
        }

        public List<VariationInstruction> GetInstructions()
        {
            return m_VariationInstructions;
        }

        private void SetVariationInstructions(List<VariationInstruction> inVariationInstructions)
        {
            m_VariationInstructions = inVariationInstructions;
        }

        // AllInstructionsFlagged checks whether every instruction is flagged.
        public bool AllInstructionsFlagged()
        {
            // Find returns the first unflagged instruction, so a null result means none is
            // unflagged; an empty list therefore counts as all flagged, while a null list returns
            // false.
            if (m_VariationInstructions != null)
            {
                if (m_VariationInstructions.Find(delegate(VariationInstruction i) { return !i.IsFlagged(); }) == null)
                {
                    return true;
                }
            }

            return false;
        }

        //Check whether the input instruction set is the same as this instruction set, resolvable,
        //conflicting or different
        internal VariationOverlap CompareInstructions(KeywordFileVariation inInstruction)
        {
            // Lists of different lengths can only conflict or differ; for example two against
            // three instructions with one related pair give ConflictInstructionSet, and with none
            // the final return gives DifferenceInstructionSet.
            if (this.GetInstructions().Count != inInstruction.GetInstructions().Count)
            {
                foreach (VariationInstruction i in this.GetInstructions())
                {
                    //Any related instruction in a set of another size makes the sets conflict
                    if (inInstruction.GetInstructions().Find(delegate(VariationInstruction x) { return x.RelateTo(i) != VariationInstruction.InstructionRelation.DifferenceInstruction; }) != null)
                    {
                        return VariationOverlap.ConflictInstructionSet;
                    }
                }
            }
            else
            {
                // The three flags record whether any instruction here has a same-kind partner,
                // whether every one does, and whether every one has an identical partner. Two
                // empty lists leave allAreSameInstructions true and return SameInstructionSet.
                Boolean anySameInstruction = false;
                Boolean allHaveSameKindOfInstructions = true;
                Boolean allAreSameInstructions = true;

                foreach (VariationInstruction i in this.GetInstructions())
                {
                    Boolean haveSameKindOfInstruction = false;
                    Boolean haveSameInstruction = false;
                    foreach (VariationInstruction x in inInstruction.GetInstructions())
                    {

                        // A SameInstruction result counts as both same and same-kind; any relation
                        // other than the two listed adds nothing for this pair.
                        switch (i.RelateTo(x))
                        {
                            case VariationInstruction.InstructionRelation.SameInstruction:
                                haveSameKindOfInstruction = true;
                                haveSameInstruction = true;
                                break;
                            case VariationInstruction.InstructionRelation.SameKindOfInstruction:
                                haveSameKindOfInstruction = true;
                                break;

                        }
                    }
                    anySameInstruction |= haveSameKindOfInstruction;
                    allHaveSameKindOfInstructions &= haveSameKindOfInstruction;
                    allAreSameInstructions &= haveSameInstruction;
                }

                if (allAreSameInstructions)
                {
                    return VariationOverlap.SameInstructionSet;
                }
                else if (allHaveSameKindOfInstructions)
                {
                    //If all the instruction in one instruction file has the same kind of instruction
                    //in the other instruction file, then this instruction can be resolved easily.
                    return VariationOverlap.ResolvableDifference;
                }
                else if (anySameInstruction)
                {
                    //In this situation, at least one instruction is the same kind of instruction,
                    //Any more information is definitely a conflict
                    return VariationOverlap.ConflictInstructionSet;
                }
            }

            return VariationOverlap.DifferenceInstructionSet;
        }

        // CreateVariations forms an array of "variations" based on the action defined
        // in the VARIATION keywords.
        public static List<KeywordFileVariation> CreateVariations(KeywordFile inFile, KeywordSectionStorage inVariationPart, Dictionary<String, EqValue> inExtraVariables)
        {
            List<KeywordFileVariation> ret = new List<KeywordFileVariation>();
            // The first matched line must carry the structural type name and the rest carry
            // instructions, so fewer than two lines, or a name that cannot be evaluated, throws
            // InvalidOperationException.
            List<KeywordLineStorage> entries = inVariationPart.GetMatchedLineList();
            //The first line holds the structural type name
            String structuralTypeName = String.Empty;
            String evaultedStructuralTypeName = String.Empty;
            if (entries.Count < 2)
            {
                throw new InvalidOperationException();
            }
            
            if (entries[0].GetEntryEvaluatedValue(ModelKeywordDefinitions.STRUCTURAL_TYPE_NAME, out evaultedStructuralTypeName))
            {
                structuralTypeName = evaultedStructuralTypeName;
            }
            else
            {
                throw new InvalidOperationException();
            }

            List<List<VariationInstruction>> groupedInstructions = new List<List<VariationInstruction>>();

            // Holds the names seen in at least two VariationEntry instructions, compared without
            // regard to case; only these names are written into display names.
            HashSet<String> structuralTypeNamesInBase = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            for (int i = 1; i < entries.Count; i++)
            {
                foreach (VariationInstruction j in VariationInstruction.ReadInstructions(entries[i], inFile, inExtraVariables))
                {
                    // Each VariationRule forms a group of its own, while a VariationEntry joins
                    // the first group whose leading entry has the same name, ignoring case.
                    if (j is VariationRule)
                    {
                        var instructions = new List<VariationInstruction>();
                        instructions.Add(j);
                        groupedInstructions.Add(instructions);
                    }
                    else if (j is VariationEntry)
                    {
                        VariationEntry currentInstruction = (VariationEntry)j;
                        //All instructions with the same name form one group, and collectively
                        //define one variation possibility
                        List<VariationInstruction> thisGroup = groupedInstructions.FirstOrDefault(delegate(List<VariationInstruction> x) { return x.Count > 0 && x[0] is VariationEntry && ((VariationEntry)x[0]).GetName().Equals(currentInstruction.GetName(),StringComparison.OrdinalIgnoreCase); });
                        if (thisGroup == null)
                        {
                            List<VariationInstruction> newGroup = new List<VariationInstruction>();
                            newGroup.Add(j);
                            groupedInstructions.Add(newGroup);
                        }
                        else
                        {
                            // The name already has a group, so it offers a choice of values.
                            // Example: A=1, A=2 and B=5 give groups {A=1, A=2} and {B=5}, and only
                            // A is recorded here.
                            structuralTypeNamesInBase.Add(currentInstruction.GetName());
                            thisGroup.Add(currentInstruction);
                        }

                    }
                }
            }

            // The Combiner hands back combinations one at a time until it returns null; each list
            // returned becomes one variant's instruction list.
            Util.Combiner<VariationInstruction> combiner = new Util.Combiner<VariationInstruction>(groupedInstructions);
            List<VariationInstruction> firstCombination = combiner.GetFirstCombination();
            while (firstCombination != null)
            {
                StringBuilder finalFileName = new StringBuilder();
                // Becomes true once an entry has been written; it picks the separator for the next
                // entry and decides whether the built name is used.
                Boolean firstChange = false;
                finalFileName.Append(structuralTypeName);
                finalFileName.Append('{');
                foreach (VariationInstruction i in firstCombination)
                {
                    if (i is VariationEntry)
                    {
                        VariationEntry x = (VariationEntry)i;
                        //Only names that occur in more than one instruction are added
                        if (structuralTypeNamesInBase.Contains(x.GetName()))
                        {
                            // For type T with repeated names A=2 and then C=7 this gives
                            // T{-A-2--C-7}; with no repeated names the variant text is just T.
                            finalFileName.Append(String.Format("{0}-{1}-{2}", (firstChange) ? "-" : String.Empty, x.GetName(), x.GetValue()));
                            firstChange = true;
                        }
                    }
                }
                finalFileName.Append('}');

                KeywordFileVariation thisInstruction = new KeywordFileVariation();
                thisInstruction.SetFilePath(structuralTypeName);
                thisInstruction.SetVariationInstructions(firstCombination);
                thisInstruction.SetVariantText((firstChange) ? finalFileName.ToString() : structuralTypeName);
                ret.Add(thisInstruction);
                firstCombination = combiner.GetNextCombination();
            }

            return ret;
        }

        internal void ApplyTo(KeywordFile inFile)
        {
            foreach (VariationInstruction i in this.GetInstructions())
            {
                i.Apply(inFile);
            }
        }

        /// <summary>
        /// Every instruction receives inIndex plus one; the base ShiftLine does nothing, so only
        /// overriding subclasses react.
        /// </summary>
        internal void ShiftLineNumbers(int inIndex)
        {
            foreach (VariationInstruction i in this.GetInstructions())
            {
                i.ShiftLine(inIndex + 1);
            }
        }
    }
}
