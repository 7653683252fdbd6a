namespace BRANELOR.Cyrarex.PreKey
{
    internal abstract partial class VariationInstruction
    {
        /// <summary>
        /// How two instructions relate. Each outcome has three names used by the callers:
        /// unrelated, the same instruction, or the same kind of instruction with another value.
        /// </summary>
        public enum InstructionRelation
        {
            DifferenceInstruction,
            CmpNoRelation = DifferenceInstruction,
            Unrelated = DifferenceInstruction,
            SameInstruction,
            CmpEqual = SameInstruction,
            Identical = SameInstruction,
            SameKindOfInstruction,
            CmpExact = SameKindOfInstruction,
            Conflicting = SameKindOfInstruction,
        }
    }
}
