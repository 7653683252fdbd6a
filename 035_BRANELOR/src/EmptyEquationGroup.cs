/*
 * Assembly header keyword with a fixed decoded name whose expression evaluation override does
 * nothing with the given parameters.
 */
using System.Collections.Generic;

using BRANELOR.Cyrarex.MathsParser;

sealed class EmptyEquationGroup : AssemblyHeaderKeyword
{
    public EmptyEquationGroup()
        : base(DecodeCache.DecodeString(-1542692897)) { }

    internal override void EvaluateExpressions(Dictionary<string, EqValue> parameters)
    {
    }
}
