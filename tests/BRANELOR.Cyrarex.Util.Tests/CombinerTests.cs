using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace BRANELOR.Cyrarex.Util.Tests
{
    public class CombinerTests
    {
        [Fact]
        public void EveryCombinationComesOnceLastSequenceFastest()
        {
            Combiner<string> combiner = new Combiner<string>(new List<List<string>> { new List<string> { "a", "b" }, new List<string> { "1", "2", "3" } });
            List<string> seen = new List<string>();
            for (List<string> c = combiner.GetFirstCombination(); c != null; c = combiner.GetNextCombination())
                seen.Add(string.Concat(c));

            Assert.Equal(new[] { "a1", "a2", "a3", "b1", "b2", "b3" }, seen);
            Assert.Null(new Combiner<string>(new[] { new[] { "a" }, new string[0] }).GetFirstCombination());
        }
    }
}
