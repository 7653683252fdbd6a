using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

namespace Arction.RenderingDefinitions.SharpDX
{
    /// <summary>
    /// The uint base lets this HRESULT keep its high bit without a negative literal.
    /// </summary>
    public enum SDXException : uint
    {
        // This error code is returned by Direct3D when there are insufficient resources for the application to perform the requested operation. 
        OutOfMemory = 0x8007000E
    }
}
