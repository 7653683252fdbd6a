namespace BRANELOR.Cyrarex.PreKey
{
    internal sealed partial class KeywordFileVariation
    {
        /// <summary>
        /// How the instruction sets of two variations overlap. Each outcome has two names used by
        /// the callers: identical sets; the same instructions with other values (one or the other
        /// goes in a file); instructions that conflict (never in one file); unrelated sets.
        /// </summary>
        internal enum VariationOverlap
        {
            SameInstructionSet,
            Identical = SameInstructionSet,
            ResolvableDifference,
            MutallyExclusive = ResolvableDifference,
            ConflictInstructionSet,
            Same = ConflictInstructionSet,
            DifferenceInstructionSet,
            AlwaysDifferent = DifferenceInstructionSet,
        }
    }
}
