namespace BRANELOR.Cyrarex.RKSolver
{
    using System;
    using System.Collections.Generic;
    using BRANELOR.Cyrarex.Core;

    /// <summary>
    /// Straight profile lines of the model ($MODEL *LINES: Label, X1, Y1, Z1, X2, Y2, Z2, Elements,
    /// Set). Each line is meshed into equal elements; its end nodes are labelled Label_START and
    /// Label_END and its elements form the set (the label when no set is given).
    /// </summary>
    public class LinesDefs
    {
        private readonly KeywordStorage _lines;
        private readonly ModelCountTracker _tracker;
        private readonly List<string> _errors = new List<string>();

        public LinesDefs(KeywordFileStorage storage, ModelCountTracker tracker)
        {
            _lines = storage.FindFirstKeywordStorage("LINES", "MODEL");
            _tracker = tracker;
        }

        public void Generate(IModelDescription model)
        {
            if (_lines == null) { return; }
            foreach (var line in _lines.GetMatchedLineList())
            {
                string label = StorageReader.Text(line, "Label");
                double[] start = { StorageReader.Number(line, "X1") ?? 0, StorageReader.Number(line, "Y1") ?? 0, StorageReader.Number(line, "Z1") ?? 0 };
                double[] end = { StorageReader.Number(line, "X2") ?? 0, StorageReader.Number(line, "Y2") ?? 0, StorageReader.Number(line, "Z2") ?? 0 };
                int count = (int)(StorageReader.Number(line, "Elements") ?? 0);

                if (count < 1) { _errors.Add(string.Format("Line {0}: the number of elements must be at least 1.", label)); continue; }
                if (start[0] == end[0] && start[1] == end[1] && start[2] == end[2]) { _errors.Add(string.Format("Line {0}: its two ends are at the same point.", label)); continue; }

                int firstNode = 0, node = 0, firstElement = 0, element = 0;
                for (int i = 0; i <= count; i++)
                {
                    double t = (double)i / count;
                    int previous = node;
                    node = _tracker.NextNode();
                    model.AddNodeDirect(node, start[0] + t * (end[0] - start[0]), start[1] + t * (end[1] - start[1]), start[2] + t * (end[2] - start[2]), 0);
                    if (i == 0) { firstNode = node; continue; }
                    element = _tracker.NextElement();
                    if (i == 1) { firstElement = element; }
                    model.AddElementDirect(element, previous, node);
                }
                model.AddNodeLabel(label + "_START", firstNode);
                model.AddNodeLabel(label + "_END", node);
                model.AddOrUpdateSetDefinition(StorageReader.Text(line, "Set") ?? label, firstElement, element);
            }
        }

        public IEnumerable<string> GetLineDefErrors()
        {
            return _errors;
        }
    }
}
