using System.Collections.Generic;
using System.Linq;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// Walks every combination that takes one item from each sequence, the last sequence
    /// changing fastest: for (a, b) and (1, 2) it gives a1, a2, b1, b2.
    /// </summary>
    public sealed class Combiner<T>
    {
        private readonly List<List<T>> _sequences;
        private int[] _positions;

        public Combiner(IEnumerable<IEnumerable<T>> sequences)
        {
            _sequences = sequences.Select(s => s.ToList()).ToList();
        }

        /// <summary>
        /// The first combination; null when there is no sequence or one of them is empty.
        /// </summary>
        public List<T> GetFirstCombination()
        {
            if (_sequences.Count == 0 || _sequences.Any(s => s.Count == 0))
            {
                _positions = null;
                return null;
            }
            _positions = new int[_sequences.Count];
            return Current();
        }

        /// <summary>
        /// The next combination; null after the last.
        /// </summary>
        public List<T> GetNextCombination()
        {
            if (_positions == null)
                return null;
            for (int i = _positions.Length - 1; i >= 0; i--)
            {
                if (++_positions[i] < _sequences[i].Count)
                    return Current();
                _positions[i] = 0;
            }
            _positions = null;
            return null;
        }

        private List<T> Current()
        {
            return _positions.Select((p, i) => _sequences[i][p]).ToList();
        }
    }
}
