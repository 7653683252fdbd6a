/*
 * A plain pair of integers with no layout attribute or behavior.
 */
namespace Arction.RenderingEngine11
{
    internal struct IntPair
    {
        public int First;

        public int Second;
    }
}
