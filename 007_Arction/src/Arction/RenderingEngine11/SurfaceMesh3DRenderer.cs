using System;

namespace Arction.RenderingEngine11
{
    internal struct ColorBufferConstants
    {
        public SharpDX.Mathematics.Interop.RawColor4 Color1;
        public SharpDX.Mathematics.Interop.RawColor4 Color2;
        public SharpDX.Mathematics.Interop.RawColor4 Color3;
        public SharpDX.Mathematics.Interop.RawColor4 Color4;
        /// <summary>
        /// Four colours take 64 bytes, so this float starts a new 16-byte register and the padding
        /// fills the rest of it. That makes 80 bytes in all, a multiple of 16 as Direct3D 11
        /// requires for constant buffer sizes.
        /// </summary>
        public float Value;
        // We need to add padding floats so that my reading & writing to GPU memory region
        // matches with the cbuffer map, which actually has grouping of 4 values per 4D vector type.
        // This padding is especially important for the case where vector is at the end of the cbuffer map.
        private SharpDX.Vector3 padding_vec;
    }

    /// <summary>
    /// Four floats make 16 bytes, one shader register.
    /// </summary>
    internal struct FloatQuad
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }

    internal struct FrameConstants
    {
        public SharpDX.Matrix Transform;
        public SharpDX.Mathematics.Interop.RawColor4 Color1;
        public SharpDX.Mathematics.Interop.RawColor4 Color2;
        public SharpDX.Mathematics.Interop.RawColor4 Color3;
        public SharpDX.Mathematics.Interop.RawColor4 Color4;
        public SharpDX.Mathematics.Interop.RawColor4 Color5;
        public SharpDX.Mathematics.Interop.RawColor4 Color6;
        public float Param1;
        public float Param2;
        public float Param3;
        public float Param4;
        public float Param5;
        public float Param6;
        public float Param7;
        public float Param8;
        public float Param9;
        public float Param10;
        public float Param11;
        public float Param12;
        /// <summary>
        /// The matrix, six colours and twelve floats come to 208 bytes, a multiple of 16, so the
        /// ints start on a register boundary. Field order must match the shader's cbuffer.
        /// </summary>
        public int IntParam1;
        public int IntParam2;
        public int IntParam3;
        public int IntParam4;
        public int IntParam5;
        public int IntParam6;

        private SharpDX.Vector3 padding_vec;
        private SharpDX.Vector3 padding_vec2;
    }

    internal struct PlaneConstants
    {
        /// <summary>
        /// Six Vector4 fields fill six whole registers, 96 bytes, so no padding is needed.
        /// </summary>
        public SharpDX.Vector4 Plane1;
        public SharpDX.Vector4 Plane2;
        public SharpDX.Vector4 Plane3;
        public SharpDX.Vector4 Plane4;
        public SharpDX.Vector4 Plane5;
        public SharpDX.Vector4 Plane6;
    }

    internal struct ModelConstants
    {
        public int Count;
        public SharpDX.Vector3 Offset;
        /// <summary>
        /// This field holds only an array reference, so the point data lies outside the struct's
        /// own memory.
        /// </summary>
        public SharpDX.Vector2[] Points;
    }

    internal struct ColorArrayConstants
    {
        public SharpDX.Mathematics.Interop.RawColor4[] Colors;
    }

    internal struct VectorArrayConstants
    {
        public SharpDX.Vector4[] Vectors;
    }

    internal interface IValueVertex
    {
        float Value { get; set; }
    }

    internal interface IPositionVertex
    {
        /// <summary>
        /// Position of vertex in world space.
        /// </summary>
        SharpDX.Vector3 Position { get; set; }
    }

    internal interface IDirectionVertex
    {
        SharpDX.Vector3 Direction { get; set; }
    }

    internal struct VectorConstants
    {
        public SharpDX.Vector4 Vector1;
        public SharpDX.Vector4 Vector2;
        public SharpDX.Vector4 Vector3;
        public SharpDX.Vector4 Vector4;
        public SharpDX.Vector4 Vector5;
        public SharpDX.Vector4 Vector6;
    }

    [Flags]
    internal enum ShaderState : int
    {
        Invalid = 0x0,
        /// <summary>
        /// Each state takes its own bit so states can be combined. Invalid, the zero value, means
        /// no bit is set.
        /// </summary>
        PerPointColors = (1 << 0),
    }

    internal interface IShaderModel : IDisposable
    {
        /// <summary>
        /// Tell which sampler slots shader model is using.
        /// </summary>
        int[] GetSamplerSlots();
        /// <summary>
        /// Returns name of shader model to be used in cache locating.
        /// </summary>
        string GetShaderName();
        /// <summary>
        /// Defines shader specific data.
        /// </summary>
        SharpDX.Direct3D.ShaderMacro[] GetShaderMacros(int[] arrMappedSamplerSlots);
    }
    
    internal struct IntPair
    {
        public int First;
        public int Second;
    }
}
