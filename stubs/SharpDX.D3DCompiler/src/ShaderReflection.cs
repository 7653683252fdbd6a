// Stand-in for SharpDX.D3DCompiler (not served): shader reflection belongs to the Direct3D host's compiler, which
// this machine lacks. It reads nothing from the bytecode, so every binding lookup fails as for a name the shader
// does not declare; the engine's callers catch that and bind no buffer.
using System;

namespace SharpDX.D3DCompiler
{
    public struct InputBindingDescription
    {
        public string Name;
        public int BindPoint;
        public int BindCount;
    }

    public class ShaderReflection : IDisposable
    {
        public ShaderReflection(byte[] shaderBytecode)
        {
        }

        public InputBindingDescription GetResourceBindingDescription(string name)
        {
            throw new SharpDXException(Result.InvalidArg, "No reflection data for '" + name + "': no HLSL compiler on this machine.");
        }

        public void Dispose()
        {
        }
    }
}
