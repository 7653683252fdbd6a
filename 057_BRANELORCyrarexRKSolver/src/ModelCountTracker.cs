namespace BRANELOR.Cyrarex.RKSolver
{
    using System;
    using System.Linq;
    using BRANELOR.Cyrarex.Core;

    /// <summary>
    /// Numbering of the generated model: the highest auxiliary node, element and panel numbers that
    /// the file already uses (entries AuxNode, AuxElement, AuxPanel), after which new numbers follow.
    /// </summary>
    public class ModelCountTracker
    {
        private int _lastNode;
        private int _lastElement;

        public ModelCountTracker(KeywordFileStorage storage)
        {
            var lines = storage.GetLineList().Where(l => l.Type == SyntaxLineType.Matched).ToList();
            Func<string, int> highest = name => lines.Select(l => StorageReader.Number(l, name) ?? 0).DefaultIfEmpty(0).Max(v => (int)v);
            MaxAuxNodeNumber = highest("AuxNode");
            MaxAuxElementNumber = highest("AuxElement");
            MaxAuxPanelNumber = highest("AuxPanel");
            _lastNode = MaxAuxNodeNumber;
            _lastElement = MaxAuxElementNumber;
        }

        public int MaxAuxNodeNumber { get; private set; }

        public int MaxAuxElementNumber { get; private set; }

        public int MaxAuxPanelNumber { get; private set; }

        internal int NextNode() { return ++_lastNode; }

        internal int NextElement() { return ++_lastElement; }
    }
}
