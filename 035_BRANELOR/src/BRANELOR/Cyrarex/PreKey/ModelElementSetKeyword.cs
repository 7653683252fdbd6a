/*
 * Collects named element sets from the model element set keyword and writes them back as compact
 * output lines. When storage is attached, ParseNamedSegmentSets walks every line while tracking
 * the current set name. It adds plain numbers, expressions, ranges and sub-set names to SetDef
 * objects that are looked up or created by name. HandleFile then resolves those definitions
 * against the file's element labels and reports undeclared sub-sets and missing items as analysis
 * errors. It then regenerates Lines with one SET NAME line per set, followed by RANGE or ELEM
 * lines. HandleFile resolves and writes whatever sets were gathered during AttachStorage and
 * through the Add methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRANELOR.Cyrarex.Core;
using BRANELOR.Cyrarex.MathsParser;
using BRANELOR.Cyrarex.RKSolver;
using BRANELOR.Cyrarex.Units;

namespace BRANELOR.Cyrarex.PreKey
{
    internal sealed class ModelElementSetKeyword : Keyword
    {
        /// <summary>
        /// Sets in order of first mention; FindOrCreateSetDef is the only place that adds one and
        /// it matches names ignoring case, so each name occurs once.
        /// </summary>
        private List<SetDef> m_NamedElementSets;

        public ModelElementSetKeyword() : base(ModelKeywordDefinitions.MODEL_ELEMENT_SET)
        {
            m_NamedElementSets = new List<SetDef>();
        }

        internal override void AttachStorage(KeywordStorage inStorage)
        {
            base.AttachStorage(inStorage);
            // A null storage still reaches the base class but skips parsing, leaving earlier sets
            // in place.
            if (inStorage != null)
            {
                ParseNamedSegmentSets();
            }
            return;
        }

        internal override void HandleFile(KeywordFile inFile)
        {
            Dictionary<String, Int32> elementLabels = inFile.GetElementLabels();

            // Resolution runs before output because the generated lines read each set's Elements.
            ResolveSets(elementLabels);
            GenerateOutputFileContent();
            return;
        }

        private void GenerateOutputFileContent()
        {
            // Lines is rebuilt from scratch, so its earlier content is replaced by the keyword
            // text and the generated set lines.
            Lines.Clear();

            Lines.Add(GetKeywordText());

            foreach (SetDef i in m_NamedElementSets)
            {
                String declaration = String.Format("SET NAME {0}", i.SetName);
                Lines.Add(declaration);

                List<Int32> elements = i.Elements.ToList();
                Int32 count = elements.Count(); int index = 0; 

                // Rangify declines to start a range unless at least this many elements remain from
                // the current position.
                int maxElementsAllowedToRangifiedInOnLine = 5;
                
                // Each pass consumes either a whole range, advancing index by the count it covers,
                // or a single element. Example: 1,2,3,4,5,6,9 gives RANGE 1 TO 6 STEP 1, then ELEM
                // I,9 because only one element remains.
                while (index < count)
                {
                    Int32 start = 0;
                    Int32 end = 0;
                    Int32 incr = 0;
                    int subIndex = 0;
                    if (Rangify(elements, index, maxElementsAllowedToRangifiedInOnLine, out start, out end, out incr, out subIndex))
                    {
                        declaration = String.Format("RANGE {0} TO {1} STEP {2};", start, end, incr);
                        Lines.Add(declaration);
                        index = index + subIndex;
                    }
                    else
                    {
                        declaration = String.Format("ELEM I,{0}; I = I + 1", elements[index]);
                        Lines.Add(declaration);
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Measures how many elements from inStart keep the spacing of the first two and returns
        /// false to mean write one element. outQualifiedIndex is the number of elements covered;
        /// end and step are meaningful only when true is returned.
        /// </summary>
        private static Boolean Rangify(List<Int32> inElements, Int32 inStart, Int32 inMaxTolerance, out Int32 outQualifiedStart, out Int32 outQualifiedEnd, out Int32 outQualifiedStep, out Int32 outQualifiedIndex)
        {
            outQualifiedStart = inElements[inStart];
            outQualifiedEnd = outQualifiedStart;
            outQualifiedStep = 1;
            outQualifiedIndex = 1; //QualifiedIndex starts with 1, because at least we have one element
            
            // Too few remaining elements, or a tolerance below 3, means no range is attempted.
            if (inStart + inMaxTolerance > inElements.Count || inMaxTolerance < 3)
            {
                //No need to compress below 3
                return false;
            }
            Int32 step = inElements[inStart + 1] - inElements[inStart];
            Int32 count = inElements.Count - inStart;
            // A break at offset i means i+1 values share the step, so with tolerance 5 a run that
            // stops before the list end needs six values, while a run reaching the end needs only
            // five. Example: 1,2,3,4,10,11 breaks at i=3 and returns false, so 1 is written alone
            // and the check restarts at 2.
            for (Int32 i = 1; i < count - 1; i++)
            {
                if (step != inElements[inStart + i + 1] - inElements[inStart + i]) 
                {
                    if (i >= inMaxTolerance)
                    {
                        outQualifiedIndex = i + 1;
                        outQualifiedEnd = inElements[inStart + outQualifiedIndex - 1];
                        outQualifiedStep = step;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // No break was found, so the range runs to the last element; for example 2,4,6,8,10 at
            // the end gives RANGE 2 TO 10 STEP 2.
            outQualifiedIndex = count;
            outQualifiedEnd = inElements[inStart + outQualifiedIndex - 1];
            outQualifiedStep = step;
            return true;
        }
        
        private SetDef FindOrCreateSetDef(String inSetName)
        {
            // The name is kept as given and only the comparison ignores case, so the first
            // spelling of a set name is the one written out.
            String lowerString = inSetName;
            SetDef sd = m_NamedElementSets.Find(delegate(SetDef x)
             {
                 return x.SetName.Equals(lowerString, StringComparison.OrdinalIgnoreCase);
             });
            if (sd != null)
            {
                return sd;
            }

            SetDef newSd = new SetDef(lowerString);
            m_NamedElementSets.Add(newSd);
            return newSd;
        }

        private void ParseNamedSegmentSets()
        {
            // Walks every line rather than only matched ones, and order matters: each SET NAME
            // line switches the target set for the lines after it.
            List<KeywordLineStorage> allLines = this.BoundStorage.GetLineList();
            String currentSetName = null;

            foreach (KeywordLineStorage i in allLines)
            {
                // A line with a set name entry only changes the target; other entries on that same
                // line are not read.
                if (i.ContainsEntry(ModelKeywordDefinitions.SET_NAME))
                {
                    String entryValue;
                    if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.SET_NAME, out entryValue))
                    {
                        currentSetName = entryValue;
                    }
                    else
                    {
                        // A set name that fails to evaluate clears the target, so following
                        // element, range and set-list lines are ignored until the next valid set
                        // name.
                        currentSetName = null;
                    }
                }
                else 
                {
                    if (currentSetName != null && i.ContainsEntry(ModelKeywordDefinitions.ELEMENT))
                    {
                        //<ELEMENT> I | <numberlist>
                        foreach (KeywordEntryStorage j in from KeywordEntryStorage y in i.Content where y.EntrySyntax.Name == ModelKeywordDefinitions.ELEMENT select y)
                        {
                            // Integer results are stored as values; anything else is kept as
                            // expression text.
                            if (j.EvaluatedValueAsInt != null)
                            {
                                AddValue(currentSetName, j.EvaluatedValueAsInt.Value);
                            }
                            else
                            {
                                AddExpression(currentSetName, j.EvaluatedValue);
                            }

                        }
                    }
                    else if (currentSetName != null && i.ContainsEntry(ModelKeywordDefinitions.RANGE))
                    {
                        KeywordEntryStorage rangeFromEntry = null;
                        KeywordEntryStorage rangeToEntry = null;
                        KeywordEntryStorage rangeStepEntry = null;
                        foreach (KeywordEntryStorage entry in i.Content)
                        {
                            if (entry.EntrySyntax.Name == ModelKeywordDefinitions.RANGE)
                            {
                                rangeFromEntry = entry;
                            }
                            else if (entry.EntrySyntax.Name == ModelKeywordDefinitions.RANGE_TO)
                            {
                                rangeToEntry = entry;
                            }
                            else if (entry.EntrySyntax.Name == ModelKeywordDefinitions.RANGE_STEP)
                            {
                                rangeStepEntry = entry;
                            }
                        }
                        // A range without both a start and an end entry adds nothing.
                        if (rangeFromEntry != null && rangeToEntry != null)
                        {
                            if (rangeFromEntry.EvaluatedValueAsInt != null && rangeToEntry.EvaluatedValueAsInt != null)
                            {
                                // With integer bounds, a step that is missing or not an integer
                                // falls through to a step of 1; for example RANGE 10 TO 20 with a
                                // non-integer step adds 10 to 20 by 1.
                                if (rangeStepEntry != null)
                                {
                                    if (rangeStepEntry.EvaluatedValueAsInt != null)
                                    {
                                        AddSequence(currentSetName, rangeFromEntry.EvaluatedValueAsInt.Value, rangeToEntry.EvaluatedValueAsInt.Value, rangeStepEntry.EvaluatedValueAsInt.Value);
                                        continue;
                                    }
                                }
                                AddSequence(currentSetName, rangeFromEntry.EvaluatedValueAsInt.Value, rangeToEntry.EvaluatedValueAsInt.Value, 1);
                            }
                            else
                            {
                                // If either bound is not an integer, all three parts are passed as
                                // text, with "1" as the step when none is given.
                                if (rangeStepEntry != null)
                                {
                                    AddSequence(currentSetName, rangeFromEntry.EvaluatedValue, rangeToEntry.EvaluatedValue, rangeStepEntry.EvaluatedValue);
                                }
                                else
                                {
                                    AddSequence(currentSetName, rangeFromEntry.EvaluatedValue, rangeToEntry.EvaluatedValue, "1");
                                }
                            }
                        }
                    }
                    else if (currentSetName != null && i.ContainsEntry(ModelKeywordDefinitions.SET_NAME_LIST))
                    {
                        String subSetName;
                        if (i.GetEntryEvaluatedValue(ModelKeywordDefinitions.SET_NAME_LIST, out subSetName))
                        {
                            // A referenced set name is stored like any other expression.
                            AddExpression(currentSetName, subSetName);
                        }
                    }
                }
            }
        }

        internal void AddValue(String setName, Int32 inElement)
        {
            SetDef set = FindOrCreateSetDef(setName);
            set.Add(inElement);
        }

        internal void AddExpression(String setName, String inElement)
        {
            SetDef set = FindOrCreateSetDef(setName);
            set.Add(inElement);
        }

        internal void AddSequence(String inSetName, String inRangeFrom, String inRangeTo, String inRangeStep)
        {
            SetDef set = FindOrCreateSetDef(inSetName);
            set.Add(inRangeFrom, inRangeTo, inRangeStep);
        }

        internal void AddSequence(String inSetName, Int32 inRangeFrom, Int32 inRangeTo, Int32 inRangeStep)
        {
            SetDef set = FindOrCreateSetDef(inSetName);
            set.Add(inRangeFrom, inRangeTo, inRangeStep);
        }

        internal void ResolveSets(IDictionary<String, Int32> inLabels)
        {
            // A true result means nothing is reported; otherwise every set is checked, and one set
            // can produce several messages.
            if (SetDef.ResolveSetDefinitions(m_NamedElementSets, inLabels))
            {
                return;
            }
            else
            {
                foreach (SetDef i in m_NamedElementSets)
                {
                    if (i.HasUnresolvedSubSets)
                    {
                        foreach (String j in i.UnresolvedSubSets)
                        {
                            AnalysisRunner.Analysis.AddMessage(AnalysisMessageTypes.Error, String.Format("The undeclared set {0} is used in {1}, and this set is assumed as empty set.", j, i.SetName), GetKeywordText(), -1);
                        }
                    }

                    if (i.HasSubItemsWithLabels)
                    {
                        // Several missing items are joined into one message; A, B and C give "item
                        // A, B and C do not exist in the model", while a single item uses the
                        // singular message.
                        List<String> unresolved = i.ElementLabels;
                        int size = unresolved.Count;
                        if (size == 1)
                        {
                            AnalysisRunner.Analysis.AddMessage(AnalysisMessageTypes.Error, String.Format("The set \"{0}\" cannot be defined because the item \"{1}\" does not exist in the model.", i.SetName, unresolved[0]), GetKeywordText(), -1);
                        }
                        else if (size > 1)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(String.Format("The set \"{0}\" cannot be defined because the item ", i.SetName));
                            for (int j = 0; j < size; j++)
                            {
                                if (j == size - 1)
                                {
                                    sb.Append(unresolved[j]);
                                }
                                else if (j == size - 2)
                                {
                                    sb.Append(unresolved[j]);
                                    sb.Append(" and ");
                                }
                                else
                                {
                                    sb.Append(unresolved[j]);
                                    sb.Append(", ");
                                }
                            }
                            sb.Append(" do not exist in the model.");
                            AnalysisRunner.Analysis.AddMessage(AnalysisMessageTypes.Error, sb.ToString(), GetKeywordText(), -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the name of each set whose HasSubSet check matches inElement; the result is
        /// empty when none match.
        /// </summary>
        internal HashSet<String> FindSetsContaining(String inElement)
        {
            HashSet<String> ret = new HashSet<string>();
            foreach (SetDef i in m_NamedElementSets)
            {
                if (i.HasSubSet(inElement, null))
                {
                    ret.Add(i.SetName);
                }
            }

            return ret;
        }
    }
}
