/*
 * Lets hashed collections keyed by TextKey use its own hash and EqualsKey directly, instead of the
 * Equals(object) override with its cast.
 */
namespace Arction.RenderingEngine11
{
    using System.Collections.Generic;

    using Arction.RenderingDefinitions;

    internal class TextKeyComparer: EqualityComparer<TextKey>
    {
        public override int GetHashCode(TextKey key)
        {
            return key.GetHashCode();
        }

        public override bool Equals(TextKey first, TextKey second)
        {
            return first.EqualsKey(second);
        }
    }
}
