/*
 * Defines three Direct3D 11 surface effects derived from dsurz, plus a static class of check
 * helpers. Each effect reports a shader source name and a default SampleCount, and raises the
 * SampleCount define to a minimum before shaders are compiled. In wvwwj, each effect copies named
 * parameters into a small fixed constant buffer and into two arrays, alphas and colors. Those
 * arrays go into buffers that grow but never shrink, with one 16-byte element per entry. wvwwl
 * selects the shaders onto qgtsx, and wvwwk then binds whichever buffers wvwwj has created to
 * pixel-shader slots 12, 5 and 6, either fixed or found through shader reflection. dsuse also
 * exposes a texture and a buffer as shader resources at slots 0 and 1, and twalt clears those
 * slots again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;
using Buffer = SharpDX.Direct3D11.Buffer;
using EffectFlags = Arction.RenderingDefinitions.EffectFlags;

namespace Arction.RenderingEngine11
{
    /// <summary>SurfaceEffect for generic color mapping.</summary>
    internal class dsusc : dsurz
    {
        /// <summary>Binds required shader resources to the color mapping surface effect. Also the constant buffers must be set to idx:
        /// 12 phpwr,
        /// 5 PrshConstants,
        /// 6 PfshConstants</summary>
        [NonSerialized]
        internal Buffer qgtub;

        /// <summary>
        /// Sized to the alpha array and replaced only when a larger array arrives, so its byte size
        /// can exceed what was last written.
        /// </summary>
        [NonSerialized]
        internal Buffer qgtud; // alpha array buffer

        /// <summary>
        /// Holds one 16-byte RawColor4 per color entry; for example, 10 colors need 160 bytes.
        /// </summary>
        [NonSerialized]
        internal Buffer qgtue; // color array buffer

        /// <summary>Constructor.</summary>
        /// <param name="_forEngine"></param>
        /// <param name="_supportedFlags"></param>
        /// <param name="_sampleCount"></param>
        public dsusc( RenderingEngine11 _forEngine, EffectFlags _supportedFlags, int[] _sampleCount)
            : base( _forEngine, _supportedFlags, _sampleCount)
        {
            // Entry-point names for this effect; qgttx, the key that wvwwk and wvwwl use in the
            // per-set shader dictionaries, is picked from such a list (dsuse picks it from
            // surfaceTypeIndex).
            qgttz = new[] {"ColorMap", "ColorMap2", "ColorMap1C", "ColorMap2C", "ColorMap3C", "ColorMap4C",
                dsusk.ayblu( 7910), dsusk.ayblu( 7871), dsusk.ayblu( 7827), dsusk.ayblu( 7782), dsusk.ayblu( 7732), dsusk.ayblu( 7685),
                dsusk.ayblu( 8158), dsusk.ayblu( 8114), dsusk.ayblu( 8065), dsusk.ayblu( 8021), dsusk.ayblu( 7972), dsusk.ayblu( 246),
                dsusk.ayblu( 192), dsusk.ayblu( 141), dsusk.ayblu( 85), dsusk.ayblu( 57), dsusk.ayblu( 27), dsusk.ayblu( 10)};

            // vertex shaders
            qgtua = new[] { "MapQuad" };
        }

        /// <summary>Dispose resources.</summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first; the three buffers are released only when disposing is
            // true, while the finalizer path just drops the references below.
            base.Dispose(disposing);
            if ( disposing)
            {
                var tmpObj = qgtub;
                if (tmpObj != null)
                    tmpObj.Dispose();
                tmpObj = qgtud;
                if (tmpObj != null)
                    tmpObj.Dispose();
                tmpObj = qgtue;
                if (tmpObj != null)
                    tmpObj.Dispose();
            }
            // Fields are cleared on both paths, so a second Dispose finds null and releases
            // nothing twice.
            qgtub = null;// resources
            qgtud = null;
            qgtue = null;
        }

        /// <summary>
        /// The name is reachable both through this override and through the static lrdxp, which
        /// needs no instance.
        /// </summary>
        protected override string wvwwe()
        {
            return lrdxp;
        }
        /// <summary>Source file name (no extension) for the shader opcode(s).</summary>
        internal static string lrdxp
        {
            get
            {
                return @"phxfa";
            }
        }

        /// <summary>
        /// The default list handed to the base; kjume raises anything below 6 up to 6, so this
        /// default equals that floor.
        /// </summary>
        public override int[] wvwwf()
        {
            return lrdxq;
        }
        internal static int[] lrdxq
        {
            get
            {
                // A new array on every read, so a caller that edits it cannot change the default.
                return new[] {6}; // default sample count
            }
        }

        protected override ShaderMacro[] wvwwg( int[] sampleCounts)
        {
            return kjume( sampleCounts);
        }
        internal static ShaderMacro[] kjume( int[] sampleCounts)
        {
            // Only the first entry is read; an empty array throws IndexOutOfRangeException and
            // null throws NullReferenceException.
            int sampleCount = sampleCounts[0];
            // Clamp to the floor: {4} yields SampleCount=6, while {10} stays SampleCount=10.
            if ( sampleCount < 6)
                sampleCount = 6;

            // The clamped count reaches the shader compiler as the preprocessor define
            // SampleCount.
            return new[] {new ShaderMacro( @"SampleCount", sampleCount.ToString())
            };
        }

        /// <summary>
        /// Ignores index and gives the same value for every shader of this effect.
        /// </summary>
        protected override wskcc wvwwh( int index)
        {
            return wskcc.blany;
        }

        /// <summary>Reserved...</summary>
        internal override int wvwwi( int iStageNum)
        {
            // Maps the selected shader set qgtst to a pixel-shader stage number. Set 0 passes
            // iStageNum through, sets 1 to 3 give 21 to 23, and any other set gives -1. For
            // example, qgtst 2 returns 22 whatever iStageNum is.
            if ( qgtst == 0)
                return iStageNum; // ColorMap
            if ( qgtst == 1)
                return 21; // ColorMap2
            if ( qgtst == 2)
                return 22; // ColorMap1C
            if ( qgtst == 3)
                return 23; // ColorMap2C
            return -1; // Not applicable
        }

        /// <summary>Is called without context locking.</summary>
        internal override void wvwwj()
        {
            // A fresh zeroed struct on each call, so nothing from an earlier call carries over
            // into the upload.
            ColorMapConstants constants = new ColorMapConstants();

            // Each field is passed by ref to jyrpt under its parameter name, and these names
            // differ from the field names.
            jyrpt(@"nRgbaColor1", ref constants.color1);
            jyrpt(@"fRgbaColor2", ref constants.color2);
            jyrpt(@"fRgbaColor3", ref constants.color3);
            jyrpt(@"fOpacityOffs", ref constants.opacityOffset);
            jyrpt(@"fHeightOffs", ref constants.heightOffset);
            jyrpt(@"fHeightScaleInv", ref constants.heightScaleInv);
            jyrpt(@"fDummyX", ref constants.dummyX);
            jyrpt(@"nHmModeFlags", ref constants.modeFlags);

            // 80 bytes is three RawColor4 (48), four floats (16), and modeFlags with three pads
            // (16). That is the size of ColorMapConstants and a multiple of 16, as Direct3D 11
            // requires for constant buffers.
            int ncount = 80;
            if ( 0 < ncount)
            {
                // Created once with Default usage and no CPU access, which is why it is filled
                // with UpdateSubresource; later calls reuse it.
                if ( qgtub == null)
                    qgtub = new Buffer( qgtsx.wmqga, ncount, ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, ncount);
                qgtsx.wmqey.UpdateSubresource( ref constants, qgtub);
            }

            // ---------------------------------------------------------------
            // alpha array constant buffer
            float[] alphas = jyrpu<float>( @"fAlphaArray0");
            int alphaCount = alphas.Length;
            // Each alpha takes a full 16-byte register because HLSL constant-buffer array elements
            // are aligned to 16 bytes; 3 alphas need 48 bytes.
            ncount = 16*alphaCount;
            // ncount/16 equals alphaCount, so there is one vector per alpha, with the value in X
            // and Y, Z and W left at zero.
            RawVector4[] alphaVectors = new RawVector4[ncount/16];
            for ( int i = 0; i < alphaCount; i++) // transfer from float to raw_float4
                alphaVectors[i].X = alphas[i];


            // An empty array skips creation and update, leaving any earlier buffer and its old
            // contents in place. It also avoids a zero-byte buffer, which Direct3D rejects.
            if ( 0 < ncount) // needed for update
            {
                // Grow-only reuse: a buffer sized for 8 alphas (128 bytes) serves a later 5-alpha
                // update, and only a 9th alpha forces a new 144-byte buffer.
                if ( qgtud == null || qgtud.Description.SizeInBytes < ncount)
                {
                    if( qgtud != null)
                        qgtud.Dispose(); // dispose the old one
                    // Dynamic usage with CPU write access, unlike qgtub, lets the contents be
                    // rewritten from the CPU on every call.
                    qgtud = new Buffer( qgtsx.wmqga, ncount, ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None, ncount);
                }
                qgtsx.UpdateCpuWritableBuffer( qgtud, alphaVectors);
            }


            // ---------------------------------------------------------------
            // color array constant buffer
            RawColor4[] colors = jyrpu<RawColor4>( @"fRgbaColorArray0");
            // RawColor4 is already four floats, 16 bytes, so colors are uploaded without
            // repacking.
            ncount = 16*colors.Length;

            if ( 0 < ncount) // needed for update
            {
                // Same grow-only rule as the alpha buffer: the old buffer is disposed only when
                // more bytes are needed.
                if ( qgtue == null || qgtue.Description.SizeInBytes < ncount)
                {
                    if ( qgtue != null)
                        qgtue.Dispose(); // dispose the old one
                    qgtue = new Buffer( qgtsx.wmqga, ncount, ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None, ncount);
                }
                qgtsx.UpdateCpuWritableBuffer( qgtue, colors);
            }
        }

        /// <summary>
        /// Pack = 1 keeps the fields back to back, so the struct is exactly the 80 bytes allocated
        /// in wvwwj; the field order must follow the shader's cbuffer declaration.
        /// </summary>
        [StructLayout( LayoutKind.Sequential, Pack = 1)]
        struct ColorMapConstants
        {
            public RawColor4 color1;
            public RawColor4 color2;
            public RawColor4 color3;
            public float opacityOffset;
            public float heightOffset;
            public float heightScaleInv;
            public float dummyX;

            public int modeFlags;
            /// <summary>
            /// The three pads fill out modeFlags' 16-byte row.
            /// </summary>
            public int pad0; // pad
            public int pad1; // pad
            public int pad2; // pad
        };

        /// <summary>Set essential render states. Passes buffers to the active pixel shader opcodes.</summary>
        internal override void wvwwk()
        {
            Dictionary<string, PixelShader> pixelShaders;
            // Binding happens only when the current set qgtst has a non-empty pixel shader
            // dictionary; otherwise the method does nothing. The qgttx indexer throws
            // KeyNotFoundException if that name is not in the set.
            if ( qgtsp.TryGetValue( qgtst, out pixelShaders) && pixelShaders != null && 0 < pixelShaders.Count)
            {
                PixelShader pixelShader = pixelShaders[qgttx];
                _ = qgtso[qgttx];

                // A name present with a null shader counts as an error and throws.
                if ( pixelShader != null)
                {
                    int slot;
                    // Slots are fixed in this effect. Each buffer is bound only if wvwwj has
                    // created it, so a slot whose buffer was never created keeps whatever was
                    // bound there before.
                    if ( qgtub != null)
                    {
                        slot = 12; // see "cbuffer phpwr : register(b12)"
                        qgtsx.wmqey.PixelShader.SetConstantBuffer( slot, qgtub);
                    }
                    if ( qgtud != null)
                    {
                        slot = 5; // see "cbuffer PrshConstants : register(b5)"
                        qgtsx.wmqey.PixelShader.SetConstantBuffer( slot, qgtud);
                    }
                    if ( qgtue != null)
                    {
                        slot = 6; // see "cbuffer PfshConstants : register(b6)"
                        qgtsx.wmqey.PixelShader.SetConstantBuffer( slot, qgtue);
                    }
                }
                else throw new Exception( dsusk.ayblu( 739));
            }
        }

        /// <summary>Select pixel and vertex shader opcode.</summary>
        internal override void wvwwl()
        {
            // Vertex shader set 0 is compiled through jyrqj the first time it is missing.
            if ( !qgtsq.ContainsKey( 0)) // Vertex shaders
                jyrqj( 0); // make it

            Dictionary<string, VertexShader> vertexShaders;
            // Vertex shaders are looked up for the current set qgtst under the name qgtty. If that
            // set is absent, nothing is assigned and wmqht and wmqhm keep their previous shaders.
            if ( qgtsq.TryGetValue( qgtst, out vertexShaders) && vertexShaders != null && 0 < vertexShaders.Count)
            {
                VertexShader vertexShader = vertexShaders[qgtty];
                qgtsx.wmqht = vertexShader;
                qgtsx.wmqhm = vertexShader;
            }

            // For example, qgtst 1 makes sure stage 21 exists in qgtsp before the lookup.
            int stage = wvwwi( qgtst);

            if ( !qgtsp.ContainsKey( stage)) // Pixel shaders
                jyrqi( stage);

            Dictionary<string, PixelShader> pixelShaders;
            // The pixel shader found for qgtst under the name qgttx is written to both wmqig and
            // wmqid.
            if ( qgtsp.TryGetValue( qgtst, out pixelShaders) && pixelShaders != null && 0 < pixelShaders.Count)
            {
                PixelShader pixelShader = pixelShaders[qgttx];
                qgtsx.wmqig = pixelShader;
                qgtsx.wmqid = pixelShader;
            }
        }

        /// <summary>Determine shader compilation flags for the given source file name.</summary>
        /// <param name="_filename">This filename can be used to distinguish source file and/or shader opcode.</param>
        /// <returns>List of ShaderFlags to be combined with an OR operator.</returns>
        internal override SharpDX.D3DCompiler.ShaderFlags wpoti( string _filename)
        {
            // Every shader of this effect is compiled without optimization, whatever the file
            // name.
            return SharpDX.D3DCompiler.ShaderFlags.SkipOptimization;
        }
    }


    /// <summary>SurfaceEffect for generic color mapping that uses constant buffer instead of color map texture array.</summary>
    internal class dsusd : dsurz
    {
        /// <summary>Binds required shader resources to the color mapping surface effect. Also the constant buffers must be set to idx:
        /// 12 phpwr,
        /// 5 PrshConstants,
        /// 6 PfshConstants</summary>

        [NonSerialized]
        internal Buffer qgtub;

        /// <summary>
        /// Same grow-only reuse as in dsusc: replaced only when the alpha count needs more bytes
        /// than it holds.
        /// </summary>
        [NonSerialized]
        internal Buffer qgtuk; // alpha array buffer

        [NonSerialized]
        internal Buffer qgtul; // color array buffer


        /// <summary>Constructor.</summary>
        /// <param name="_forEngine"></param>
        /// <param name="_supportedFlags"></param>
        /// <param name="_sampleCount"></param>
        public dsusd( RenderingEngine11 _forEngine, EffectFlags _supportedFlags, int[] _sampleCount)
            : base( _forEngine, _supportedFlags, _sampleCount)
        {
            // Four readable names plus four more entries; this constructor sets no vertex shader
            // list, and wvwwl here assigns only a pixel shader.
            qgttz = new[] {"ColorMap3D", "ColorMap3D2C", "ColorMap3D3C", "ColorMap3D4C",
                dsusk.ayblu( 531), dsusk.ayblu( 1006), dsusk.ayblu( 974), dsusk.ayblu( 944)};
        }

        /// <summary>Dispose resources.</summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Same order as dsusc: base first, buffers disposed only when disposing, references
            // cleared on both paths.
            base.Dispose(disposing);
            if (disposing)
            {
                var tmpObj = qgtub;
                if (tmpObj != null)
                    tmpObj.Dispose();
                tmpObj = qgtuk;
                if (tmpObj != null)
                    tmpObj.Dispose();
                tmpObj = qgtul;
                if (tmpObj != null)
                    tmpObj.Dispose();
            }
            qgtub = null; // resources
            qgtuk = null;
            qgtul = null;
        }

        protected override string wvwwe()
        {
            return dphkd;
        }
        /// <summary>Source file name (no extension) for the shader opcode(s).</summary>
        internal static string dphkd
        {
            get
            {
                return @"phxfb";
            }
        }

        /// <summary>
        /// The default of 21 equals the floor that wpotd enforces.
        /// </summary>
        public override int[] wvwwf()
        {
            return dphke;
        }
        internal static int[] dphke
        {
            get
            {
                return new[] {21}; // default sample count
            }
        }

        protected override ShaderMacro[] wvwwg( int[] sampleCounts)
        {
            return wpotd( sampleCounts);
        }
        internal static ShaderMacro[] wpotd( int[] sampleCounts)
        {
            // Only sampleCounts[0] is read; an empty array throws.
            int sampleCount = sampleCounts[0];
            // {16} becomes SampleCount=21, while {24} stays 24.
            if ( sampleCount < 21)
                sampleCount = 21;

            return new[] {new ShaderMacro( @"SampleCount", sampleCount.ToString())
            };
        }

        protected override wskcc wvwwh( int index)
        {
            return wskcc.blany;
        }

        /// <summary>Is called without context locking.</summary>
        internal override void wvwwj()
        {
            // RampConstants is 16 bytes, two floats, one int and a pad, matching the 16-byte
            // buffer created below.
            RampConstants constants = new RampConstants();

            jyrpt(@"nRampStart", ref constants.rampStart);
            jyrpt(@"nRampEnd", ref constants.rampEnd);
            jyrpt(@"nSourceWidth", ref constants.sourceWidth);

            // Created once at 16 bytes with Default usage, then refreshed on every call with
            // UpdateSubresource.
            int ncount = 16;
            if ( qgtub == null)
                qgtub = new Buffer( qgtsx.wmqga, ncount, ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, ncount);
            qgtsx.wmqey.UpdateSubresource( ref constants, qgtub);

            // ---------------------------------------------------------------
            // alpha array constant buffer
            float[] alphas = jyrpu<float>( @"fAlphaArray0");
            int alphaCount = alphas.Length;
            // One RawVector4 per alpha, with the value in X and the other components zero, because
            // each constant-buffer array element occupies 16 bytes.
            RawVector4[] alphaVectors = new RawVector4[alphaCount];
            for ( int i = 0; i < alphaCount; i++) // transfer from float to raw_float4
                alphaVectors[i].X = alphas[i];


            // For example, 4 alphas give 64 bytes; zero alphas give 0 and skip the block.
            ncount = 16*alphaVectors.Length;
            if ( 0 < ncount) // needed for update
            {
                // An existing buffer of at least ncount bytes is reused; otherwise the old one is
                // disposed before a larger one replaces it.
                if ( qgtuk == null || qgtuk.Description.SizeInBytes < ncount)
                {
                    if( qgtuk != null)
                        qgtuk.Dispose(); // dispose the old one
                    qgtuk = new Buffer( qgtsx.wmqga, ncount, ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None, ncount);
                }
                qgtsx.UpdateCpuWritableBuffer( qgtuk, alphaVectors);
            }


            // ---------------------------------------------------------------
            // color array constant buffer
            RawColor4[] colors = jyrpu<RawColor4>( @"fRgbaColorArray0");
            // Zero colors skip creation and update, so any earlier color buffer stays bound in
            // wvwwk with its old contents.
            ncount = 16*colors.Length;

            if ( 0 < ncount) // needed for update
            {
                if ( qgtul == null || qgtul.Description.SizeInBytes < ncount)
                {
                    if( qgtul != null)
                        qgtul.Dispose(); // dispose the old one
                    qgtul = new Buffer( qgtsx.wmqga, ncount, ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None, ncount);
                }
                qgtsx.UpdateCpuWritableBuffer( qgtul, colors);
            }
        }

        /// <summary>
        /// Pack = 1 with exactly 16 bytes keeps the struct the same size as qgtub.
        /// </summary>
        [StructLayout( LayoutKind.Sequential, Pack = 1)]
        struct RampConstants
        {
            public float rampStart; // float
            public float rampEnd; // float
            public int sourceWidth; // int
            public int pad; // pad
        };

        /// <summary>Set essential render states. Passes buffers to the active pixel shader opcodes.</summary>
        internal override void wvwwk()
        {
            Dictionary<string, PixelShader> pixelShaders;
            if ( qgtsp.TryGetValue( qgtst, out pixelShaders) && pixelShaders != null && 0 < pixelShaders.Count)
            {
                PixelShader pixelShader = pixelShaders[qgttx];
                // Reflection of the selected shader gives the actual register of each cbuffer, so
                // bindings follow the compiled shader rather than the fixed numbers.
                ShaderReflection reflection = qgtso[qgttx];

                if ( pixelShader != null)
                {
                    int slot;
                    if ( qgtub != null)
                    {
                        // The fixed slot 12 applies only when no reflection is available.
                        slot = 12; // default 12 see "cbuffer phpwr : register(b12)"
                        if ( reflection != null)
                        {
                            try
                            {
                                // If the shader does not declare phpwr, the lookup throws and slot
                                // becomes -1, so the buffer is skipped rather than bound to a
                                // guessed register.
                                slot = reflection.GetResourceBindingDescription( @"phpwr").BindPoint;
                            }
                            catch
                            {
                                slot = -1;
                            }
                        }
                        // This check is what skips binding after a failed lookup.
                        if ( 0 <= slot)
                            qgtsx.wmqey.PixelShader.SetConstantBuffer( slot, qgtub);
                    }

                    if ( qgtuk != null)
                    {
                        // Same lookup-or-skip rule for the alpha buffer, with 5 as the default
                        // when there is no reflection.
                        slot = 5; // default 5 see "cbuffer PrshConstants : register(b5)"
                        if ( reflection != null)
                        {
                            try
                            {
                                slot = reflection.GetResourceBindingDescription( @"PrshConstants").BindPoint;
                            }
                            catch
                            {
                                slot = -1;
                            }
                        }
                        if ( 0 <= slot)
                            qgtsx.wmqey.PixelShader.SetConstantBuffer( slot, qgtuk);
                    }
                    if ( qgtul != null)
                    {
                        // Same lookup-or-skip rule for the color buffer, with 6 as the default.
                        slot = 6; // default 6 see "cbuffer PfshConstants : register(b6)"
                        if ( reflection != null)
                        {
                            try
                            {
                                slot = reflection.GetResourceBindingDescription( @"PfshConstants").BindPoint;
                            }
                            catch
                            {
                                slot = -1;
                            }
                        }
                        if ( 0 <= slot)
                            qgtsx.wmqey.PixelShader.SetConstantBuffer( slot, qgtul);
                    }
                }
                else throw new Exception( dsusk.ayblu( 1200));
            }
        }

        /// <summary>Select pixel shader opcode.</summary>
        internal override void wvwwl()
        {
            // Only sets wmqid. Nothing is compiled here, no vertex shader or wmqig is assigned,
            // and a missing set leaves wmqid unchanged.
            Dictionary<string, PixelShader> pixelShaders;
            if ( qgtsp.TryGetValue( qgtst, out pixelShaders) && pixelShaders != null && 0 < pixelShaders.Count)
            {
                qgtsx.wmqid = pixelShaders[qgttx];
            }
        }

        /// <summary>Determine shader compilation flags for the given source file name.</summary>
        /// <param name="_filename">This filename can be used to distinguish source file and/or shader opcode.</param>
        /// <returns>List of ShaderFlags to be combined with an OR operator.</returns>
        internal override SharpDX.D3DCompiler.ShaderFlags wpoti( string _filename)
        {
            // Exact, case-sensitive match: only Fxx and Fxy compile without optimization, and
            // every other file uses optimization level 3.
            if ( _filename == @"Fxx" || _filename == @"Fxy")
            {
                return SharpDX.D3DCompiler.ShaderFlags.SkipOptimization;
            }

            return SharpDX.D3DCompiler.ShaderFlags.OptimizationLevel3;
        }
    }


    /// <summary>SurfaceEffect for temporal base color mapping that uses constant buffer instead of base color map (=no image buffers).</summary>
    internal class dsuse : dsurz
    {
        [NonSerialized]
        internal Buffer qgtub; // Binds required shader resources to the color mapping surface effect. Also the constant buffers must be set to idx: 12 phpwr, 5 PrshConstants, 6 PfshConstants

        [NonSerialized]
        internal Buffer qgtuk; // alpha array buffer

        [NonSerialized]
        internal Buffer qgtul; // color array buffer

        /// <summary>
        /// Texture parameter read in wvwwj; while it is not disposed, wvwwk exposes it to the pixel
        /// shader at baseColorMapSlot.
        /// </summary>
        [NonSerialized]
        dsurv baseColorMap;

        /// <summary>
        /// Read in wvwwj and exposed at baseColorBufferSlot under the same not-disposed condition.
        /// </summary>
        [NonSerialized]
        dsurv baseColorBuffer; // buffer

        /// <summary>
        /// A view owned by this effect: rebuilt on every wvwwk and disposed in Dispose, whereas
        /// baseColorMap itself is only dereferenced.
        /// </summary>
        [NonSerialized]
        ShaderResourceView baseColorMapView;

        [NonSerialized]
        ShaderResourceView baseColorBufferView;

        /// <summary>
        /// Pixel-shader resource slots 0 and 1; twalt uses the same numbers to unbind.
        /// </summary>
        int baseColorMapSlot = 0;
        int baseColorBufferSlot = 1;
        /// <summary>
        /// Index into qgttz taken from the nSourceWidth parameter; the default -1 leaves qgttx as
        /// it is.
        /// </summary>
        int surfaceTypeIndex = -1; // surface type index


        /// <summary>Constructor.</summary>
        /// <param name="_forEngine"></param>
        /// <param name="_supportedFlags"></param>
        /// <param name="_hw_only"></param>
        /// <param name="_sampleCount"></param>
        public dsuse( RenderingEngine11 _forEngine, EffectFlags _supportedFlags, bool _hw_only, int[] _sampleCount)
            : base( _forEngine, _supportedFlags, _sampleCount)
        {
            // Hardware-only construction adds TimeBaseColorMap3D1CH. wvwwl then compiles it as a
            // second set, and surfaceTypeIndex 1 can select it.
            if ( _hw_only)
            {
                qgttz = new[] {@"TimeBaseColorMap3D", "TimeBaseColorMap3D1CH"};
            }
            else
            {
                qgttz = new[] {@"TimeBaseColorMap3D"};
            }
        }

        /// <summary>Dispose resources.</summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The two views are disposed here, while baseColorMap and baseColorBuffer are only set
            // to null below, not disposed.
            base.Dispose(disposing);
            if (disposing)
            {
                var tmpObj = qgtub;
                if (tmpObj != null)
                    tmpObj.Dispose();
                tmpObj = qgtuk;
                if (tmpObj != null)
                    tmpObj.Dispose();
                tmpObj = qgtul;
                if (tmpObj != null)
                    tmpObj.Dispose();
                if (baseColorMapView != null)
                    baseColorMapView.Dispose();
                if (baseColorBufferView != null)
                    baseColorBufferView.Dispose();
            }
            qgtub = null;
            qgtuk = null;
            qgtul = null;
            baseColorMapView = null;
            baseColorBufferView = null;
            baseColorMap = null;
            baseColorBuffer = null;
        }

        /// <summary>Reserved...</summary>
        internal override int wvwwi( int iStageNum)
        {
            // The stage number passes through unchanged for every shader set.
            return iStageNum;
        }

        protected override string wvwwe()
        {
            return dfipm;
        }
        /// <summary>Source file name (no extension) for the shader opcode(s).</summary>
        internal static string dfipm
        {
            get
            {
                return @"phxfd";
            }
        }

        public override int[] wvwwf()
        {
            return dfipn;
        }
        internal static int[] dfipn
        {
            get
            {
                return new[] {6}; // default sample count
            }
        }

        protected override ShaderMacro[] wvwwg( int[] sampleCounts)
        {
            return twalk( sampleCounts);
        }
        internal static ShaderMacro[] twalk( int[] sampleCounts)
        {
            // The floor is the first value of dfipn, 6.
            int[] minimum = dfipn; // minimum SAMPLE_COUNT accepted by shader
            // Writes the clamped value back into the caller's array, so {3} becomes {6} for the
            // caller as well as in the macro.
            if ( sampleCounts[0] < minimum[0])
                sampleCounts[0] = minimum[0];

            return new[] {new ShaderMacro( @"SampleCount", sampleCounts[0].ToString())
            };
        }

        protected override wskcc wvwwh( int index)
        {
            return wskcc.blany;
        }

        /// <summary>Is called without context locking.</summary>
        internal override void wvwwj()
        {
            // ImageConstants holds 20 bytes of fields: two floats, an int and two more floats.
            ImageConstants constants = new ImageConstants();

            jyrpt(@"nImageWidth", ref constants.imageWidth);
            jyrpt(@"nImageHeight", ref constants.imageHeight);
            jyrpt(@"nImageMode", ref constants.imageMode);
            jyrpt(@"nOffsetX", ref constants.offsetX);
            jyrpt(@"nOffsetY", ref constants.offsetY);
            // The texture and the buffer arrive through the same parameter calls and are kept in
            // fields for wvwwk and twalt.
            jyrpt(@"RenderingEngineTexture_baseColorMap", ref baseColorMap); // RenderingEngineTexture
            jyrpt(@"RenderingEngineBuffer_baseColorMap", ref baseColorBuffer); // RenderingEngineBuffer
            // surfaceTypeIndex later indexes qgttz in wvwwl, so a value of 1 is valid only when
            // the effect was built with _hw_only.
            jyrpt(@"nSourceWidth", ref surfaceTypeIndex);

            // 32 bytes is the next multiple of 16 above the 20-byte ImageConstants, since constant
            // buffer sizes must be multiples of 16.
            int ncount = 32;
            if ( qgtub == null)
                qgtub = new Buffer( qgtsx.wmqga, ncount, ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, ncount);
            qgtsx.wmqey.UpdateSubresource( ref constants, qgtub);

            // ---------------------------------------------------------------
            // alpha array constant buffer
            float[] alphas = jyrpu<float>( @"fAlphaArray0");
            int alphaCount = alphas.Length;
            // One 16-byte RawVector4 per alpha, with the value in X.
            RawVector4[] alphaVectors = new RawVector4[alphaCount];
            for ( int i = 0; i < alphaCount; i++) // transfer from float to raw_float4
                alphaVectors[i].X = alphas[i];


            ncount = 16*alphaVectors.Length;
            if ( 0 < ncount) // needed for update
            {
                // Grow-only: reused while large enough, and otherwise disposed and replaced by a
                // larger buffer.
                if ( qgtuk == null || qgtuk.Description.SizeInBytes < ncount)
                {
                    if( qgtuk != null)
                        qgtuk.Dispose(); // dispose the old one
                    qgtuk = new Buffer( qgtsx.wmqga, ncount, ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None, ncount);
                }
                qgtsx.UpdateCpuWritableBuffer( qgtuk, alphaVectors);
            }


            // ---------------------------------------------------------------
            // color array constant buffer
            RawColor4[] colors = jyrpu<RawColor4>( @"fRgbaColorArray0");
            // Colors are already 16 bytes each, so the byte count is simply 16 per color.
            ncount = 16*colors.Length;

            if ( 0 < ncount) // needed for update
            {
                if ( qgtul == null || qgtul.Description.SizeInBytes < ncount)
                {
                    if( qgtul != null)
                        qgtul.Dispose(); // dispose the old one
                    qgtul = new Buffer( qgtsx.wmqga, ncount, ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None, ncount);
                }
                qgtsx.UpdateCpuWritableBuffer( qgtul, colors);
            }
        }

        /// <summary>
        /// There is no StructLayout attribute, but C# structs default to sequential layout, so the
        /// fields keep this order.
        /// </summary>
        struct ImageConstants
        {
            public float imageWidth;
            public float imageHeight;
            public int imageMode;
            public float offsetX;
            public float offsetY;
        };

        /// <summary>Set essential render states. Passes buffers to the active pixel shader opcodes.</summary>
        internal override void wvwwk()
        {
            Dictionary<string, PixelShader> pixelShaders;
            // Nothing is bound when qgtst has no compiled pixel shaders; a qgttx name missing from
            // the set throws KeyNotFoundException.
            if ( qgtsp.TryGetValue( qgtst, out pixelShaders) && pixelShaders != null && 0 < pixelShaders.Count)
            {
                PixelShader pixelShader = pixelShaders[qgttx];
                ShaderReflection reflection = qgtso[qgttx];

                if ( pixelShader != null)
                {
                    int slot;
                    if ( qgtub != null)
                    {
                        slot = 12; // see "cbuffer phpwr : register(b12)"
                        if ( reflection != null)
                        {
                            try
                            {
                                slot = reflection.GetResourceBindingDescription( @"phpwr").BindPoint;
                            }
                            catch
                            {
                                // Unlike dsusd, a failed reflection lookup falls back to the
                                // default register, so the buffer is always bound.
                                slot = 12;
                            }
                        }

                        if ( 0 <= slot)
                            qgtsx.wmqey.PixelShader.SetConstantBuffer( slot, qgtub);
                    }

                    if ( qgtuk != null)
                    {
                        slot = 5; // default 5 see "cbuffer PrshConstants : register(b5)"
                        if ( reflection != null)
                        {
                            try
                            {
                                slot = reflection.GetResourceBindingDescription( @"PrshConstants").BindPoint;
                            }
                            catch
                            {
                                // Falls back to register 5 when the lookup fails.
                                slot = 5;
                            }
                        }
                        if ( 0 <= slot)
                            qgtsx.wmqey.PixelShader.SetConstantBuffer( slot, qgtuk);
                    }
                    if ( qgtul != null)
                    {
                        slot = 6; // default 6 see "cbuffer PfshConstants : register(b6)"
                        if ( reflection != null)
                        {
                            try
                            {
                                slot = reflection.GetResourceBindingDescription( @"PfshConstants").BindPoint;
                            }
                            catch
                            {
                                // Falls back to register 6 when the lookup fails.
                                slot = 6;
                            }
                        }
                        if ( 0 <= slot)
                            qgtsx.wmqey.PixelShader.SetConstantBuffer( slot, qgtul);
                    }


                    // ------------       --------------
                    // set the active render target resource as a shader resource
                    // "RenderingEngineTexture_baseColorMap" texture image
                    if ( baseColorMap != null && !baseColorMap.IsDisposed)
                    {
                        // A new view is built on every call, replacing the previous one, so a
                        // texture swapped in through the parameter takes effect the next time
                        // states are set.
                        CreateShaderResourceView( baseColorMap, ref baseColorMapView);
                        qgtsx.wmqey.PixelShader.SetShaderResource( baseColorMapSlot, baseColorMapView);
                    }

                    // "RenderingEngineBuffer color map"
                    if ( baseColorBuffer != null && !baseColorBuffer.IsDisposed)
                    {
                        // The same per-call view rebuild for the base color buffer, bound at slot
                        // 1.
                        CreateShaderResourceView( baseColorBuffer, ref baseColorBufferView);
                        qgtsx.wmqey.PixelShader.SetShaderResource( baseColorBufferSlot, baseColorBufferView);
                    }
                }
                else throw new Exception( dsusk.ayblu( 1687));
            }
        }

        /// <summary>Create a Texture2D shader resource view for the given render target.</summary>
        /// <param name="texture"></param>
        /// <param name="view"></param>
        private void CreateShaderResourceView( dsurv texture, ref ShaderResourceView view)
        {
            // get a desciption
            ShaderResourceViewDescription desc = new ShaderResourceViewDescription(); // struct

            desc.Buffer.ElementCount = 1;
            desc.Buffer.ElementOffset = 0;
            desc.Buffer.ElementWidth = 4;
            desc.Buffer.FirstElement = 0;

            var rsv = view;
            // mwjol supplies the texture resource whose description decides the sample count and
            // format of the view.
            var txr = texture.mwjol;
            // A multisampled texture, with a sample count above 1, is first passed through
            // qgtsx.bjupy, which can replace txr. The result is stored back into texture.mwjol, so
            // the object and the view refer to the same resource.
            if ( 1 < txr.Description.SampleDescription.Count)
            {
                qgtsx.bjupy( ref txr);

                desc.Dimension = ShaderResourceViewDimension.Texture2D;
                texture.mwjol = txr;
            }
            else desc.Dimension = ShaderResourceViewDimension.Texture2D;

            // The format is read after the possible replacement, from the texture actually viewed.
            desc.Format = txr.Description.Format;

            // A single mip level starting at level 0.
            desc.Texture2D.MipLevels = 1;
            desc.Texture2D.MostDetailedMip = 0;

            // Disposes the caller's previous view before creating its replacement, so repeated
            // calls do not pile up live views.
            if ( rsv != null)
                rsv.Dispose();
            rsv = new ShaderResourceView( qgtsx.wmqga, txr, desc);
            view = rsv;
        }

        /// <summary>Select pixel and vertex shader opcode.</summary>
        internal override void wvwwl()
        {
            // Pixel shaders are compiled only while no set exists yet: set 0 always, and set 1
            // only when the constructor added the second name.
            if ( qgtsp.Keys.Count < 1) // Pixel shaders
            {
                jyrqi( 0);
                if ( qgttz.Length == 2)
                    jyrqi( 1);
            }

            // A negative surfaceTypeIndex keeps the current qgttx; for example, 1 selects
            // TimeBaseColorMap3D1CH.
            if ( 0 <= surfaceTypeIndex)
                qgttx = qgttz[surfaceTypeIndex];

            Dictionary<string, PixelShader> pixelShaders;
            // The chosen pixel shader goes into both wmqid and wmqig.
            if ( qgtsp.TryGetValue( qgtst, out pixelShaders) && pixelShaders != null && 0 < pixelShaders.Count)
            {
                PixelShader pixelShader = pixelShaders[qgttx];
                qgtsx.wmqid = pixelShader;
                qgtsx.wmqig = pixelShader;
            }
        }

        /// <summary>Reset. Detach buffers, reset to undefined state.</summary>
        internal override void twalt()
        {
            // The base reset runs first. The two resource slots are then cleared only when the
            // resources are not disposed, the same condition under which wvwwk bound them.
            base.twalt();

            if ( baseColorMap != null && !baseColorMap.IsDisposed)
                qgtsx.wmqey.PixelShader.SetShaderResource( baseColorMapSlot, null); // base color map texture

            if ( baseColorBuffer != null && !baseColorBuffer.IsDisposed)
                qgtsx.wmqey.PixelShader.SetShaderResource( baseColorBufferSlot, null); // base color buffer
        }
    }

    /// <summary>
    /// Check helpers: some always throw on failure, while the ones marked Conditional are dropped
    /// at the call site unless the symbol is defined there.
    /// </summary>
    internal static class dsusf
    {
        /// <summary>
        /// Throws a plain Exception with the message placed into a fixed format when the condition
        /// is false; a true condition does nothing.
        /// </summary>
        internal static void rnijs( bool condition_OK, string message)
        {
            if ( !condition_OK)
            {
                throw new Exception( string.Format( dsusk.ayblu( 1673), message));
            }
        }

        /// <summary>
        /// Conditional on ARCTION_DEBUG and with an empty body, so calls do nothing even when
        /// compiled in, and their arguments are not evaluated when the symbol is undefined.
        /// </summary>
        [System.Diagnostics.Conditional( "ARCTION_DEBUG")]
        internal static void rnijt( bool condition, string message)
        {
        }

        /// <summary>
        /// An exact double comparison with no tolerance: 0.1 + 0.2 against 0.3 fails. A null or
        /// empty message is replaced with one that formats both values.
        /// </summary>
        internal static void rniju( double dOne, double dTwo, string message = "")
        {
            if ( message == null || message.Length == 0)
                message = string.Format( dsusk.ayblu( 1562), dOne, dTwo);

            rnijs( dOne == dTwo, message);
        }

        /// <summary>
        /// Also conditional and empty, so calls to it never check anything.
        /// </summary>
        [System.Diagnostics.Conditional( "ARCTION_DEBUG")]
        internal static void rnijv( double actual, double expected, string message)
        {
        }

        [System.Diagnostics.Conditional( "ARCTION_DEBUG")]
        internal static void rnijw( double actual, double expected, double tolerance, string message)
        {
        }

        /// <summary>
        /// Always compiled in, unlike rnijy below; compares the longs exactly and throws through
        /// rnijs.
        /// </summary>
        internal static void rnijx( long actual, long expected, string message)
        {
            rnijs( actual == expected, message);
        }

        [System.Diagnostics.Conditional( "ARCTION_DEBUG")]
        internal static void rnijy( long actual, long expected, string message)
        {
        }

        /// <summary>
        /// No attribute and an empty body: calls stay in the build but ignore the message.
        /// </summary>
        internal static void rnijz( string message)
        {
        }

        /// <summary>
        /// Calls to it exist only in builds with QA_CHECKS defined.
        /// </summary>
        [System.Diagnostics.Conditional( "QA_CHECKS")]
        internal static void rnika
        (
        DeviceChild first, DeviceChild second)
        {
            // A null first object ends the check silently, while a null second object throws.
            if ( first == null)
                return; // well one cannot always know that the second object is initialized
            if ( second == null)
                throw new NullReferenceException( dsusk.ayblu( 2000));

            try
            {
                // A device mismatch is found by comparing the native pointers of the two objects'
                // devices; equal pointers pass.
                if ( first.Device.NativePointer != second.Device.NativePointer)
                {
                    // The null checks here only shape the message, since a null Device would
                    // already have thrown in the comparison above.
                    string firstDevice = first.Device != null ? first.Device.NativePointer.ToString() : dsusk.ayblu( 1958);
                    string secondDevice = second.Device != null ? second.Device.NativePointer.ToString() : dsusk.ayblu( 1958);
                    throw new EngineException( EngineMessageType.GraphicsCardFailure, string.Format( dsusk.ayblu( 1955), first.GetType().Name, second.GetType().Name, firstDevice, secondDevice), DateTime.Now, null);
                }
            }
            catch ( NullReferenceException ex)
            {
                // A NullReferenceException from the comparison, such as one from a null Device, is
                // rethrown as EngineException with the original as inner exception. The mismatch
                // EngineException above is not caught here and passes through unchanged.
                throw new EngineException( EngineMessageType.GraphicsCardFailure, string.Format( dsusk.ayblu( 1803)), DateTime.Now, ex);
            }
        }
    }
}
