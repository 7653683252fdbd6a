/*
 * Supplies shader source, its permutation keys, and the macros that define one permutation.
 */
using System;
using SharpDX.Direct3D;

namespace Arction.RenderingEngine11
{
    internal interface IShaderSource : IDisposable
    {
        int[] GetPermutationKeys();

        string GetSource();

        ShaderMacro[] GetMacros(int[] permutation);
    }
}
