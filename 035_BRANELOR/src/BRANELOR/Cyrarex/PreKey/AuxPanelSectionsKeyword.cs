/*
 * Collects integer z indices grouped first by ID and then by section, and writes them back as
 * keyword lines. On attach, EvaluateContent reads the matched lines in order. Each ID line sets
 * both the current ID and the current section, and the zID or Start/End/Inc lines after it add
 * indices under that pair. AddPanelKeyLine and the range methods fill the same nested dictionary.
 * HandleFile regenerates Lines from it.
 */
using BRANELOR.Cyrarex.Core;
using System;
using System.Linq;
using System.Collections.Generic;

namespace BRANELOR.Cyrarex.PreKey
{


    sealed class AuxPanelSectionsKeyword : Keyword
    {
        /// <summary>
        /// Maps ID to section to a set of z indices. Both levels ignore case, so "Top" and "TOP"
        /// share one set, and each set keeps an index only once.
        /// </summary>
        private Dictionary<string, Dictionary<string, HashSet<int>>> _zIndices;

        public AuxPanelSectionsKeyword() :
            base("Aux.Panel.Sections")
        {
            _zIndices = new Dictionary<string, Dictionary<string, HashSet<int>>>(StringComparer.OrdinalIgnoreCase);
        }

		internal override void AttachStorage(KeywordStorage newSource)
		{
			base.AttachStorage (newSource);
			// Null storage skips parsing. Existing entries are kept because nothing here clears
			// _zIndices, so a second attach merges into them.
			if (newSource!=null)
            {
				EvaluateContent();
            }
		}

		internal override void HandleFile(KeywordFile file)
		{
			// The file argument is unused; the output depends only on _zIndices.
			UpdateFileContent ();
		}

        private void UpdateFileContent()
        {
            // Lines is cleared so each call writes the complete block once.
            Lines.Clear();
            Lines.Add(GetKeywordText());
            foreach (KeyValuePair<string, Dictionary<string, HashSet<int>>> pair in _zIndices)
            {
                string sec;
                foreach (KeyValuePair<string, HashSet<int>> pair2 in pair.Value)
                {
                    // Every ID and section pair opens its own header, for example "Body,Top(\t",
                    // followed by one "\t"-prefixed line per index. An ID with two sections
                    // therefore gets two headers.
                    sec = string.Format("{0},{1}(\t", pair.Key, pair2.Key);
                    Lines.Add(sec);
                    foreach (int iz in pair2.Value)
                    {
                        sec = string.Format("\t{0}", iz);
                        Lines.Add(sec);
                    }
                }
            }
        }

        internal void AddPanelKeyLine(string id, string section, int zIndex)
        {
            Dictionary<string, HashSet<int>> secIndices;
            // The inner dictionary is created the first time an ID is seen. Its section keys also
            // compare ignoring case.
            if (_zIndices.ContainsKey(id))
            {
                secIndices = _zIndices[id];
            }
            else
            {
                secIndices = new Dictionary<string, HashSet<int>>(StringComparer.OrdinalIgnoreCase);
                _zIndices.Add(id, secIndices);
            }

            HashSet<int> zObjectsSet;
            if (secIndices.ContainsKey(section))
            {
                zObjectsSet = secIndices[section];
            }
            else
            {
                zObjectsSet = new HashSet<int>();
                secIndices.Add(section, zObjectsSet);
            }

            // Adding an index that is already present leaves the set unchanged.
            zObjectsSet.Add(zIndex);
        }
        
        internal void AddPanelKeyRange(string id, string section, int zIndexStart, int zIndexEnd)
        {
            AddPanelKeyRangeStep(id, section, zIndexStart, zIndexEnd, 1);
        }
        
        internal void AddPanelKeyRangeStep(string id, string section, int zIndexStart, int zIndexEnd, int zIndexIncrement)
        {
            // && binds tighter than ||: this returns for a zero step, or for a rising step with
            // end below start. A falling step with end above start stops at the loop condition
            // instead.
            if (zIndexIncrement == 0 || zIndexEnd < zIndexStart && zIndexIncrement > 0)
            {
                return;
            }

            int temp = zIndexStart;

            // Both bounds are included: start 1, end 7, step 3 adds 1, 4 and 7.
            while (zIndexIncrement > 0 ? temp <= zIndexEnd : temp >= zIndexEnd)
            {
                AddPanelKeyLine(id, section, temp);
                temp += zIndexIncrement;
            }

        }

        private void EvaluateContent()
        {
            List<KeywordLineStorage> matchedLines = BoundStorage.GetMatchedLineList();

            string currentId = null;
            string currentSec = null;

            foreach (KeywordLineStorage line in matchedLines)
            {
                if (line.ContainsEntry("ID"))
                {
                    string id;
                    if (line.GetEntryEvaluatedValue("ID", out id))
                    {
                        currentId = id;
                    }
                    else
                    {
                        // An ID that fails to evaluate clears currentId, so data lines are skipped
                        // until the next valid ID.
                        currentId = null;
                    }
                    string section;
                    if (line.GetEntryEvaluatedValue("Section", out section))
                    {
                        currentSec = section;
                    }
                    else
                    {
                        // Without a Section entry, the section falls back to "Sections". Each ID
                        // line resets the section, so a section never carries over to the next ID.
                        currentSec = "Sections";
                    }
                    continue;
                }
                else if (currentId != null && currentSec != null && line.ContainsEntry("zID"))
				{
					// Several zID entries on one line each add an index; values that are not
					// integers are skipped.
					foreach (KeywordEntryStorage entry in line.Content.Where(x => x.EntrySyntax.Name == "zID"))
                    {
						int? eval = entry.EvaluatedValueAsInt;
						if (eval.HasValue)
						{
							AddPanelKeyLine(currentId, currentSec, eval.Value);
						}
                    }
                    continue;
                }
                else if (currentId != null && currentSec != null && line.ContainsEntry("Start"))
                {
                    int start, end, increment;
                    if (line.GetEntryEvaluatedValue("Start", out start) &&
                        line.GetEntryEvaluatedValue("End", out end))
                    {
                        // Inc defaults to 1 when it is absent. If Start or End fails to evaluate,
                        // the line adds nothing.
                        if (!line.GetEntryEvaluatedValue("Inc", out increment))
                            increment = 1;
                        AddPanelKeyRangeStep(currentId, currentSec, start, end, increment);
                    }
                    continue;
                }
            }
        }
    }
}
