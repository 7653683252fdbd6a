using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D;

namespace Arction.RenderingEngine11
{
    // Static helpers and small enums of the engine written from their uses.

    internal static class EngineHelpers
    {
        internal static long ToInt64(PointerSize size) => (long)size;

        internal static bool ArraysEqual<T>(T[] first, T[] second)
        {
            if (ReferenceEquals(first, second))
                return true;
            if (first == null || second == null || first.Length != second.Length)
                return false;
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < first.Length; i++)
                if (!comparer.Equals(first[i], second[i]))
                    return false;
            return true;
        }

        /// <summary>Frees the memory of an aligned buffer; null is allowed.</summary>
        internal static void AlignedFree(AlignedBuffer buffer)
        {
            if (buffer == null || buffer.Pointer == IntPtr.Zero)
                return;
            Utilities.FreeMemory(buffer.Pointer);
            buffer.Pointer = IntPtr.Zero;
            buffer.SizeInBytes = 0;
        }
    }

    internal static class DirectXUtility
    {
        /// <summary>COM reference count of a DirectX object (one reference added and released to read it).</summary>
        internal static int GetRefCountComObject(ComObject comObject)
        {
            if (comObject == null || comObject.NativePointer == IntPtr.Zero)
                return 0;
            Marshal.AddRef(comObject.NativePointer);
            return Marshal.Release(comObject.NativePointer);
        }

        internal static SharpDX.Direct2D1.TextAntialiasMode ToTextAntialiasMode(FontsRenderingQuality quality) => quality.ToDX();
    }

    internal static class DrawDataUtil
    {
        internal static void Dispose(DrawData drawData)
        {
            drawData?.Dispose();
        }
    }

    /// <summary>Resources written through a device context, with the context they were last written with.</summary>
    internal static class Partitioner
    {
        private static readonly Dictionary<object, object> s_contexts = new Dictionary<object, object>();

        internal static void Add(object resource, object context)
        {
            lock (s_contexts)
                s_contexts[resource] = context;
        }

        internal static void Remove(object resource)
        {
            if (resource == null)
                return;
            lock (s_contexts)
                s_contexts.Remove(resource);
        }
    }

    /// <summary>Parallel loop options of the engine: all loops run on every core.</summary>
    internal static class ParallelSettings
    {
        internal static readonly ParallelOptions ParallelOptions = new ParallelOptions();
        internal static readonly ParallelOptions Options = ParallelOptions;
    }

    internal static class ParallelHelper
    {
        internal static ParallelOptions Options => ParallelSettings.Options;
    }

    internal static class ParallelUtils
    {
        internal static ParallelOptions Options => ParallelSettings.Options;
    }

    internal static class LibGlobals
    {
        internal static ParallelOptions DefaultParallelOptions => ParallelSettings.Options;
    }

    /// <summary>Parallel options for small loops: at most two threads.</summary>
    internal static class MultiThreadOptions
    {
        internal static readonly ParallelOptions Low = new ParallelOptions { MaxDegreeOfParallelism = 2 };
    }

    /// <summary>Threading choices of the engine: jnhbs single-threaded Direct2D factories, jnhbt its loop options.</summary>
    internal static class tgkwm
    {
        internal static bool jnhbs;
        internal static ParallelOptions jnhbt => ParallelSettings.Options;
    }

    /// <summary>Markers in the value of a line vertex's far end: the line's last point, and the end of a segment.</summary>
    internal static class PointValueTrianglePattern
    {
        internal const float VertexValueEndPos = float.MaxValue;
        internal const float VertexValueEndLineSegment = -float.MaxValue;
    }

    internal enum TextRenderMode
    {
        Disabled,
        Standard,
        HighQuality
    }

    internal enum DepthInfoType
    {
        drawZTestWrite,
        stencilTest
    }

    internal enum DepthStencilFunction
    {
        DepthOnly_NoStencil,
        DepthOnly_StencilSet,
        DepthOnly_StencilTest
    }

    // The shader files of the engine: their names. Their flag sets and the macros the flags become are not in the
    // source (nor are the files): no flags, no macros.
    internal static class FX_Simple_2D
    {
        internal const string filename = "Simple_2D";
        internal static readonly int[] Simple_2D_flags = new int[0];
        internal static ShaderMacro[] GetShaderMacros() => new ShaderMacro[0];
    }

    internal static class FX_Surface
    {
        internal const string filename = "Surface";
        internal static readonly int[] Surface_flags = new int[0];
        internal static ShaderMacro[] ToShaderMacros(int[] flags) => new ShaderMacro[0];
    }

    internal static class FX_Waterfall
    {
        internal const string filename = "Waterfall";
        internal static readonly int[] Waterfall_flags = new int[0];
        internal static ShaderMacro[] ToShaderMacros(int[] flags) => new ShaderMacro[0];
    }

    internal static class FX_Heat
    {
        internal const string filename = "Heat";
        internal static readonly int[] Heat_flags = new int[0];
        internal static ShaderMacro[] ToShaderMacros(int[] flags) => new ShaderMacro[0];
    }

    internal static class FX_LineCursor
    {
        internal const string filename = "LineCursor";
        internal static readonly int[] LineCursor_flags = new int[0];
        internal static ShaderMacro[] ToShaderMacros(int[] flags) => new ShaderMacro[0];
    }

    internal static class FX_ColorPicker
    {
        internal const string filename = "ColorPicker";
        internal static readonly int[] ColorPicker_flags = new int[0];
        internal static ShaderMacro[] ToShaderMacros(int[] flags) => new ShaderMacro[0];
    }

    /// <summary>
    /// Prepares a shader's source text for the compiler. The shader sources, and the form they are stored in, are not
    /// part of the source: the text is passed on as it was read (nothing is decoded).
    /// </summary>
    internal sealed class ShaderSourceProcessor : IDisposable
    {
        internal string Process(string source) => source;

        public void Dispose()
        {
            // It holds nothing: the text passes through unchanged.
        }
    }

    public partial class RenderingEngine11
    {
        /// <summary>The depth-stencil functions under their obfuscated names.</summary>
        internal static class fjtov
        {
            internal const DepthStencilFunction tkpdq = DepthStencilFunction.DepthOnly_NoStencil;
            internal const DepthStencilFunction tkpdr = DepthStencilFunction.DepthOnly_StencilSet;
            internal const DepthStencilFunction tkpds = DepthStencilFunction.DepthOnly_StencilTest;
        }

        internal enum fjtoz
        {
            mtjdu
        }

        internal static readonly SharpDX.Direct3D.FeatureLevel[] FEATURE_LEVELS =
        {
            SharpDX.Direct3D.FeatureLevel.Level_11_0,
            SharpDX.Direct3D.FeatureLevel.Level_10_1,
            SharpDX.Direct3D.FeatureLevel.Level_10_0
        };
    }
}
