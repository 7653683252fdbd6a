/*
 * Collects integer z indices grouped by ID and writes them back out as keyword lines. When storage
 * is attached, EvaluateContent reads the matched lines in order. Each ID line sets the current
 * group, and later zID or Start/End/Inc lines add indices to that group. AddKeyLine and the range
 * methods can also add indices directly. HandleFile then rebuilds Lines from the shared _zIndices
 * dictionary.
 */
using BRANELOR.Cyrarex.Core;
using System;
using System.Linq;
using System.Collections.Generic;

namespace BRANELOR.Cyrarex.PreKey
{


    sealed class AuxBodyKeyword : Keyword
    {
        /// <summary>
        /// Maps each ID to its set of z indices. Keys compare ignoring case, so "A" and "a" share
        /// one set, and a set keeps each index once however often it is added.
        /// </summary>
        private Dictionary<string, HashSet<int>> _zIndices;

        public AuxBodyKeyword() :
            base("Aux.Body")
        {
            _zIndices = new Dictionary<string, HashSet<int>>(StringComparer.OrdinalIgnoreCase);
        }

		internal override void AttachStorage(KeywordStorage newSource)
		{
			base.AttachStorage (newSource);
			// A null storage skips parsing. Indices already collected are kept because the
			// dictionary is never cleared, so attaching again adds to the existing sets.
			if (newSource!=null)
            {
				EvaluateContent();
            }
		}

		internal override void HandleFile(KeywordFile file)
		{
			// The file argument is not used; the output depends only on _zIndices.
			UpdateFileContent ();
		}

        private void UpdateFileContent()
        {
            // Clearing first makes each call rebuild the whole block instead of appending to
            // earlier output.
            Lines.Clear();
            Lines.Add(GetKeywordText());
            foreach (KeyValuePair<string, HashSet<int>> pair in _zIndices)
            {
                // Each ID opens with a line such as "Part1(\t", followed by one tab-indented line
                // per index, for example "\t5".
                string line = string.Format("{0}(\t", pair.Key);
                Lines.Add(line);
                foreach (int iz in pair.Value)
                {
                    line = string.Format("\t{0}", iz);
                    Lines.Add(line);
                }
            }
        }

        internal void AddKeyLine(string id, int zIndex)
        {
            HashSet<int> zObjectsSet;
            // The set for an ID is created on first use and shared by every later call with an
            // equal ID.
            if (_zIndices.ContainsKey(id))
            {
                zObjectsSet = _zIndices[id];
            }
            else
            {
                zObjectsSet = new HashSet<int>();
                _zIndices.Add(id, zObjectsSet);
            }
            zObjectsSet.Add(zIndex);
        }
        
        internal void AddKeyRange(string id, int zIndexStart, int zIndexEnd)
        {
            AddKeyRangeStep(id, zIndexStart, zIndexEnd, 1);
        }
        
        internal void AddKeyRangeStep(string id, int zIndexStart, int zIndexEnd, int zIndexIncrement)
        {
            // Because && binds tighter than ||, this returns for a zero step, or for a rising step
            // whose end lies below its start. A falling step whose end lies above its start
            // returns through the loop condition instead.
            if (zIndexIncrement == 0 || zIndexEnd < zIndexStart && zIndexIncrement > 0)
            {
                return;
            }

            int temp = zIndexStart;

            // Both bounds are inclusive: start 10, end 4, step -3 adds 10, 7 and 4.
            while (zIndexIncrement > 0 ? temp <= zIndexEnd : temp >= zIndexEnd)
            {
                AddKeyLine(id, temp);
                temp += zIndexIncrement;
            }

        }

        private void EvaluateContent()
        {
            List<KeywordLineStorage> matchedLines = BoundStorage.GetMatchedLineList();

            // Lines that come before the first ID line have no group, so they are ignored.
            string currentId = null;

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
                        // An ID that does not evaluate clears the group, so the zID and range
                        // lines after it are skipped until the next valid ID.
                        currentId = null;
                    }
                    continue;
                }
                else if (currentId != null && line.ContainsEntry("zID"))
                {
					// One line can hold several zID entries; an entry whose value does not
					// evaluate to an integer adds nothing.
					foreach (KeywordEntryStorage entry in line.Content.Where(x => x.EntrySyntax.Name == "zID"))
                    {
						int? eval = entry.EvaluatedValueAsInt;
						if (eval.HasValue)
						{
							AddKeyLine(currentId, eval.Value);
						}
                    }
                    continue;
                }
                else if (currentId != null && line.ContainsEntry("Start"))
                {
                    int start, end, increment;
                    if (line.GetEntryEvaluatedValue("Start", out start) &&
                        line.GetEntryEvaluatedValue("End", out end))
                    {
                        // Inc is optional and defaults to 1. If Start or End does not evaluate,
                        // the line adds nothing.
                        if (!line.GetEntryEvaluatedValue("Inc", out increment))
                            increment = 1;
                        AddKeyRangeStep(currentId, start, end, increment);
                    }
                    continue;
                }
            }
        }

    }
}
