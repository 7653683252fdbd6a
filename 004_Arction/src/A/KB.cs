/*
 * Manages the Direct3D 9 objects that KB, a SharpDX component, creates on the device SD: eight
 * vertex declarations, a line drawer, a sprite, font buffers and six effects.
 * CreateDeviceResources builds these objects and ReleaseDeviceResources tears them down.
 * ResetDevice runs release, SD.Reset, create and default render states in that order when an
 * in-place reset is allowed, and otherwise hands over to YE(true). GetEffect builds each effect
 * lazily through WE, using macros sized from the caller's counts, and records the capacity it was
 * built for so that it is rebuilt only when a later request exceeds it. DisposeDevice and SF free
 * the effect source streams, the effects, SD and WC.
 */
using System;
using SharpDX;
using SharpDX.Direct3D9;

namespace A
{
	internal partial class KB : SharpDX.Component
	{
        /// <summary>
        /// Each non-null field is first passed to RemoveAndDispose, which takes it off the
        /// component's dispose list and disposes it, so a second call does not leave the earlier
        /// object alive. The new object is then registered with ToDispose so the component's own
        /// Dispose frees it. Effects are the exception: when FE is set they are recompiled from
        /// their stored source streams, otherwise each existing effect is cloned onto SD and the
        /// old one replaced.
        /// </summary>
        private void CreateDeviceResources ( )
        {
            if ( JC != null )
            {
                RemoveAndDispose ( ref JC );
            }
            JC = new VertexDeclaration ( SD, global::A.BB.J );
            ToDispose ( JC );

            if ( KC != null )
            {
                RemoveAndDispose ( ref KC );
            }
            KC = new VertexDeclaration ( SD, global::A.V.H );
            ToDispose ( KC );

            if ( LC != null )
            {
                RemoveAndDispose ( ref LC );
            }
            LC = new VertexDeclaration ( SD, global::A.AB.G );
            ToDispose ( LC );

            if ( MC != null )
            {
                RemoveAndDispose ( ref MC );
            }
            MC = new VertexDeclaration ( SD, global::A.CB.I );
            ToDispose ( MC );

            if ( NC != null )
            {
                RemoveAndDispose ( ref NC );
            }
            NC = new VertexDeclaration ( SD, global::A.RB.H );
            ToDispose ( NC );

            if ( OC != null )
            {
                RemoveAndDispose ( ref OC );
            }
            OC = new VertexDeclaration ( SD, global::A.OB.I );
            ToDispose ( OC );

            if ( PC != null )
            {
                RemoveAndDispose ( ref PC );
            }
            PC = new VertexDeclaration ( SD, global::A.YB.L );
            ToDispose ( PC );

            if ( QC != null )
            {
                RemoveAndDispose ( ref QC );
            }
            QC = new VertexDeclaration ( SD, global::A.SB.G );
            ToDispose ( QC );

            // JC becomes the active declaration right after creation; SetDefaultVertexDeclaration
            // later chooses between JC and KC depending on L.
            SD.VertexDeclaration = JC;

            if ( AD != null )
            {
                RemoveAndDispose ( ref AD );
            }
            // The line drawer is set up without antialiasing, at unit width and scale, and a
            // pattern of -1 sets every bit of its stipple mask so lines draw solid.
            AD = new SharpDX.Direct3D9.Line ( SD );
            AD.Antialias = false;
            AD.Pattern = -1;
            AD.PatternScale = 1f;
            AD.Width = 1f;
            ToDispose ( AD );

            // throw away font buffers
            if ( K != null )
            {
                // The fonts are only taken off the dispose list here, not disposed; K.A() runs
                // before the dictionary is cleared, and K is then replaced with a fresh, empty
                // container.
                foreach ( SharpDX.Direct3D9.Font font in K.FontBuffers.Values )
                {
                    RemoveToDispose ( font );
                }
                K.A ( );
                K.FontBuffers.Clear ( );
            }
            K = new Arction.LightningChartUltimate.DirectX.DirectXFontBuffers ( );

            if ( AB != null )
            {
                RemoveAndDispose ( ref AB );
            }
            AB = new SharpDX.Direct3D9.Sprite ( SD );
            ToDispose ( AB );

            // At most one of these runs, and KD takes precedence over LD.
            if ( KD )
            {
                QE ( );
            }
            else if ( LD )
            {
                RE ( );
            }

            // FE selects recompiling from the source streams; the else branch can only carry over
            // effects that still exist.
            if ( FE )
            {
                ShaderFlags flags = ShaderFlags.EnableBackwardsCompatibility;
                if ( LB != null )
                {
                    // Each stream is rewound to 0 before compiling, because it may still sit at
                    // its end from an earlier read, and FromStream reads from the current
                    // position.
                    LB.Position = 0;
                    ad = Effect.FromStream ( SD, LB, flags );
                    ToDispose ( ad );
                }
                if ( PB != null )
                {
                    PB.Position = 0;
                    OB = Effect.FromStream ( SD, PB, flags );
                    ToDispose ( OB );
                }
                if ( NB != null )
                {
                    NB.Position = 0;
                    MB = Effect.FromStream ( SD, NB, flags );
                    ToDispose ( MB );
                }
                if ( SB != null )
                {
                    SB.Position = 0;
                    RB = Effect.FromStream ( SD, SB, flags );
                    ToDispose ( RB );
                }
                if ( VB != null )
                {
                    VB.Position = 0;
                    UB = Effect.FromStream ( SD, VB, flags );
                    ToDispose ( UB );
                }
                if ( YB != null )
                {
                    YB.Position = 0;
                    XB = Effect.FromStream ( SD, YB, flags );
                    ToDispose ( XB );
                }
            }
            else
            {
                if ( ad != null )
                {
                    // Clone produces a copy of the compiled effect bound to SD. The old instance
                    // is disposed directly, and only the clone is registered with ToDispose.
                    Effect newEffectObject = ad.Clone ( SD );
                    ad.Dispose ( );
                    ad = newEffectObject;
                    ToDispose ( ad );
                }
                if ( OB != null )
                {
                    Effect newEffectObject = OB.Clone ( SD );
                    OB.Dispose ( );
                    OB = newEffectObject;
                    ToDispose ( OB );
                }
                if ( MB != null )
                {
                    Effect newEffectObject = MB.Clone ( SD );
                    MB.Dispose ( );
                    MB = newEffectObject;
                    ToDispose ( MB );
                }
                if ( RB != null )
                {
                    Effect newEffectObject = RB.Clone ( SD );
                    RB.Dispose ( );
                    RB = newEffectObject;
                    ToDispose ( RB );
                }
                if ( UB != null )
                {
                    Effect newEffectObject = UB.Clone ( SD );
                    UB.Dispose ( );
                    UB = newEffectObject;
                    ToDispose ( UB );
                }
                if ( XB != null )
                {
                    Effect newEffectObject = XB.Clone ( SD );
                    XB.Dispose ( );
                    XB = newEffectObject;
                    ToDispose ( XB );
                }
            }
        }

        /// <summary>
        /// Compares the arrays element by element over required's length and returns true only when
        /// both arrays are non-null and each required[i] is at most capacity[i]. For example,
        /// capacity {4,2,3} with required {3,2,1} gives true, and required {5,1,1} fails at index
        /// 0. An empty required array gives true.
        /// </summary>
        private bool IsCapacitySufficient ( int[] capacity, int[] required )
        {
            if ( capacity == null || required == null )
            {
                return false;
            }
            int count = required.Length;
            for ( int i = 0; i < count; i++ )
            {
                if ( required [ i ] > capacity [ i ] )
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds 12 macros from three counts: counts[0] for lines, counts[1] for min/max and
        /// counts[2] for dots, so counts needs at least three elements. Each texture macro gets
        /// "0." plus a running counter that starts at 29 and advances by its group's count after
        /// each macro. With counts {2,1,3} this gives TextureLineX 0.29, TextureLineA 0.31, min/max
        /// Y, X and A 0.33, 0.34 and 0.35, dots X, Y and A 0.36, 0.39 and 0.42, and
        /// TextureDotsScale 0.45.
        /// </summary>
        private Macro[] CreateEffectMacros ( int[] counts )
        {
            Macro[] macros = new Macro[ 12 ];
            int register = 29;
            int lineCount = counts [ 0 ];
            // The clamp to 1 keeps a zero or negative count out of the definitions; otherwise
            // register would not advance and two texture macros would share the same number.
            if ( lineCount < 1 )
            {
                lineCount = 1;
            }
            macros [ 0 ].Name = "NumberOfEnhancedLines";
            macros [ 0 ].Definition = lineCount.ToString ( );
            macros [ 1 ].Name = "TextureLineX";
            macros [ 1 ].Definition = "0." + register.ToString ( );
            register += lineCount;
            macros [ 2 ].Name = "TextureLineA";
            macros [ 2 ].Definition = "0." + register.ToString ( );
            register += lineCount;
            int minMaxCount = counts [ 1 ];
            if ( minMaxCount < 1 )
            {
                minMaxCount = 1;
            }
            macros [ 3 ].Name = "NumberOfShowMinMax";
            macros [ 3 ].Definition = minMaxCount.ToString ( );
            macros [ 4 ].Name = "TextureMinMaxLineY";
            macros [ 4 ].Definition = "0." + register.ToString ( );
            register += minMaxCount;
            macros [ 5 ].Name = "TextureMinMaxLineX";
            macros [ 5 ].Definition = "0." + register.ToString ( );
            register += minMaxCount;
            macros [ 6 ].Name = "TextureMinMaxLineA";
            macros [ 6 ].Definition = "0." + register.ToString ( );
            register += minMaxCount;
            int dotsCount = counts [ 2 ];
            if ( dotsCount < 1 )
            {
                dotsCount = 1;
            }
            macros [ 7 ].Name = "dotsLineCount";
            macros [ 7 ].Definition = dotsCount.ToString ( );
            macros [ 8 ].Name = "TextureDotsX";
            macros [ 8 ].Definition = "0." + register.ToString ( );
            register += dotsCount;
            macros [ 9 ].Name = "TextureDotsY";
            macros [ 9 ].Definition = "0." + register.ToString ( );
            register += dotsCount;
            macros [ 10 ].Name = "TextureDotsA";
            macros [ 10 ].Definition = "0." + register.ToString ( );
            register += dotsCount;
            macros [ 11 ].Name = "TextureDotsScale";
            macros [ 11 ].Definition = "0." + register.ToString ( );
            return macros;
        }

        /// <summary>
        /// Returns null when UC is false. The flags are tested in a fixed order (A, B, F, C, H, G)
        /// and the first match returns, so a kind that combines flags gets only the first. A cached
        /// effect is rebuilt when it is null, disposed, or, for every kind except F, when its
        /// recorded capacity is below the request. Kinds A and B read three counts, C, H and G read
        /// only counts[0], and F ignores counts.
        /// </summary>
        internal Effect GetEffect ( KB.JB kind, params int[] counts )
        {
            Macro[] macros = null;
            if ( !UC )
            {
                return null;
            }
            if ( ( kind & KB.JB.A ) == KB.JB.A )
            {
                bool create = false;
                if ( ad == null )
                {
                    create = true;
                }
                else if ( ad != null && ad.IsDisposed )
                {
                    create = true;
                }
                else if ( !IsCapacitySufficient ( ae, counts ) )
                {
                    ad.Dispose ( );
                    ad = null;
                    create = true;
                }
                if ( create )
                {
                    macros = CreateEffectMacros ( counts );
                    // When the preset maximum AE covers the request, WE is told to use it and ae
                    // records AE. Otherwise ae records the caller's array itself, and later
                    // requests that fit within it reuse the effect.
                    bool useMaximum = IsCapacitySufficient ( AE, counts );
                    // WE fills HC and LB through out parameters; the stream left in LB is what
                    // CreateDeviceResources rewinds and recompiles when FE is set.
                    ad = WE ( "Effect file is not found at startup path.. \n'LightningChart\\Examples\\DirectX\\C#\\'", out HC, macros, out LB, useMaximum, "Rendering effect" );
                    ae = counts;
                    if ( useMaximum )
                    {
                        ae = AE;
                    }
                }
                // The tag is set on every successful call, not only after a rebuild.
                if ( ad != null )
                {
                    ad.Tag = "Effect";
                }
                return ad;
            }
            if ( ( kind & KB.JB.B ) == KB.JB.B )
            {
                bool create = false;
                if ( OB == null )
                {
                    create = true;
                }
                else if ( OB != null && OB.IsDisposed )
                {
                    create = true;
                }
                else if ( !IsCapacitySufficient ( QB, counts ) )
                {
                    OB.Dispose ( );
                    OB = null;
                    create = true;
                }
                if ( create )
                {
                    macros = CreateEffectMacros ( counts );
                    bool useMaximum = IsCapacitySufficient ( BE, counts );
                    OB = WE ( "PreparePixels Effect file is not found at startup path.. \n'LightningChart\\Examples\\DirectX\\C#\\'", out HC, macros, out PB, useMaximum, "Rendering Prepare Line effect" );
                    QB = counts;
                    if ( useMaximum )
                    {
                        QB = BE;
                    }
                }
                if ( OB != null )
                {
                    OB.Tag = "PrepareEffect";
                }
                return OB;
            }
            // This kind has no capacity check and macros is still null here, so WE always receives
            // no macros and useMaximum true.
            if ( ( kind & KB.JB.F ) == KB.JB.F )
            {
                bool create = false;
                if ( MB == null )
                {
                    create = true;
                }
                else if ( MB != null && MB.IsDisposed )
                {
                    create = true;
                }
                if ( create )
                {
                    MB = WE ( "Arithmetic Effect file is not found at startup path.. \n'LightningChart\\Examples\\DirectX\\C#\\'", out HC, macros, out NB, true, "Arithmetic Effect" );
                }
                if ( MB != null )
                {
                    MB.Tag = "ArithmeticEffect";
                }
                return MB;
            }
            // Capacity is a single int, TB, compared with counts[0]. The TextureLineX offset is
            // 14, so a count of 3 yields "0.17".
            if ( ( kind & KB.JB.C ) == KB.JB.C )
            {
                int count = counts [ 0 ];
                bool create = false;
                if ( RB == null )
                {
                    create = true;
                }
                else if ( RB != null && RB.IsDisposed )
                {
                    create = true;
                }
                else if ( TB < count )
                {
                    RB.Dispose ( );
                    RB = null;
                    create = true;
                }
                if ( create )
                {
                    macros = new Macro[ 2 ];
                    macros [ 0 ].Name = "NumberOfEnhancedLines";
                    macros [ 0 ].Definition = count.ToString ( );
                    macros [ 1 ].Name = "TextureLineX";
                    macros [ 1 ].Definition = "0." + ( 14 + count ).ToString ( );
                    // For example, with CE 8 a request of 3 builds with the maximum and sets TB to
                    // 8, so requests up to 8 reuse the effect. A request of 9 triggers a rebuild
                    // and sets TB to 9.
                    bool useMaximum = CE >= count;
                    RB = WE ( "PrepareMinMaxEffect Effect file is not found at startup path.. \n'LightningChart\\Examples\\DirectX\\C#\\'", out HC, macros, out SB, useMaximum, "Prepare MinMax Line Effect" );
                    TB = count;
                    if ( useMaximum )
                    {
                        TB = CE;
                    }
                }
                if ( RB != null )
                {
                    RB.Tag = "PrepareMinMaxEffect";
                }
                return RB;
            }
            // Same scheme with WB, DE and an offset of 7, so a count of 2 yields TextureLineX
            // "0.9".
            if ( ( kind & KB.JB.H ) == KB.JB.H )
            {
                int count = counts [ 0 ];
                bool create = false;
                if ( UB == null )
                {
                    create = true;
                }
                else if ( UB != null && UB.IsDisposed )
                {
                    create = true;
                }
                else if ( WB < count )
                {
                    UB.Dispose ( );
                    UB = null;
                    create = true;
                }
                if ( create )
                {
                    macros = new Macro[ 2 ];
                    macros [ 0 ].Name = "NumberOfEnhancedLines";
                    macros [ 0 ].Definition = count.ToString ( );
                    macros [ 1 ].Name = "TextureLineX";
                    macros [ 1 ].Definition = "0." + ( 7 + count ).ToString ( );
                    bool useMaximum = DE >= count;
                    UB = WE ( "PreparePointsEffect Effect file is not found at startup path.. \n'LightningChart\\Examples\\DirectX\\C#\\'", out HC, macros, out VB, useMaximum, "Prepare Points Effect" );
                    WB = count;
                    if ( useMaximum )
                    {
                        WB = DE;
                    }
                }
                if ( UB != null )
                {
                    UB.Tag = "PreparePointsEffect";
                }
                return UB;
            }
            // Same scheme with ZB, EE and an offset of 5, so a count of 3 yields TextureLineX
            // "0.8".
            if ( ( kind & KB.JB.G ) == KB.JB.G )
            {
                int count = counts [ 0 ];
                bool create = false;
                if ( XB == null )
                {
                    create = true;
                }
                else if ( XB != null && XB.IsDisposed )
                {
                    create = true;
                }
                else if ( ZB < count )
                {
                    XB.Dispose ( );
                    XB = null;
                    create = true;
                }
                if ( create )
                {
                    macros = new Macro[ 2 ];
                    macros [ 0 ].Name = "NumberOfEnhancedLines";
                    macros [ 0 ].Definition = count.ToString ( );
                    macros [ 1 ].Name = "TextureLineX";
                    macros [ 1 ].Definition = "0." + ( 5 + count ).ToString ( );
                    bool useMaximum = EE >= count;
                    XB = WE ( "PrepareEnhancedLines Effect file is not found at startup path.. \n'LightningChart\\Examples\\DirectX\\C#\\'", out HC, macros, out YB, useMaximum, "Prepare Enhanced Lines Effect" );
                    ZB = count;
                    if ( useMaximum )
                    {
                        ZB = EE;
                    }
                }
                if ( XB != null )
                {
                    XB.Tag = "PrepareEnhancedLinesEffect";
                }
                return XB;
            }
            // No recognised flag in kind.
            return null;
        }

        /// <summary>
        /// EC caches the last value applied, so repeated calls with the same value skip
        /// SetRenderState. When SD is null, neither the device nor EC changes.
        /// </summary>
        internal void SetMultisampleAntialias ( bool enabled )
        {
            if ( SD != null && enabled != EC )
            {
                SD.SetRenderState ( RenderState.MultisampleAntialias, enabled );
                EC = enabled;
            }
        }

        /// <summary>
        /// Returns the cached EC rather than querying SD.
        /// </summary>
        internal bool GetMultisampleAntialias ( )
        {
            return EC;
        }

        /// <summary>
        /// Restores counter-clockwise culling and reselects the default declaration, KC when L is
        /// set and JC otherwise.
        /// </summary>
        internal void SetDefaultVertexDeclaration ( )
        {
            SD.SetRenderState ( RenderState.CullMode, Cull.Counterclockwise );
            if ( L )
            {
                SD.VertexDeclaration = KC;
            }
            else
            {
                SD.VertexDeclaration = JC;
            }
        }

        /// <summary>
        /// Sets both the fixed-function vertex format (position, normal, diffuse) and declaration
        /// NC. flatShading selects flat shading, otherwise Gouraud shading is used.
        /// </summary>
        internal void SetMeshRenderStates ( System.Drawing.Color color, bool flatShading )
        {
            SD.VertexFormat = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;
            SD.VertexDeclaration = NC;
            SD.SetRenderState ( RenderState.CullMode, Cull.Counterclockwise );
            if ( flatShading )
            {
                SD.SetRenderState ( RenderState.ShadeMode, ShadeMode.Flat );
            }
            else
            {
                SD.SetRenderState ( RenderState.ShadeMode, ShadeMode.Gouraud );
            }
        }

        /// <summary>
        /// J.IIC and GB.G run before any reset test, so they happen even when the in-place reset is
        /// skipped. The in-place path requires that GE is not set, that this is not a reference
        /// device used under J.ZN, and that either FE is set or no effect exists yet. In every
        /// other case YE(true) is called.
        /// </summary>
        internal void ResetDevice ( int width, int height )
        {
            if ( J != null )
            {
                J.IIC ( );
            }
            if ( GB != null )
            {
                GB.G ( );
                GB = null;
            }
            if ( SD != null )
            {
                bool hasEffects = ad != null || OB != null || RB != null || UB != null || XB != null;
                bool referenceDevice = J.ZN && M == DeviceType.Reference;
                // Without FE the effects could only be cloned in CreateDeviceResources, so when
                // any effect exists the reset is routed to YE(true) instead.
                if ( !GE && !referenceDevice && ( FE || !hasEffects ) )
                {
                    // A lost device cannot be reset, so the method returns early and leaves DD, ED
                    // and the back buffer size unchanged.
                    if ( SD.TestCooperativeLevel ( ) == SharpDX.Direct3D9.ResultCode.DeviceLost.Result )
                    {
                        return;
                    }
                    // DD and ED are the sizes SetScissorRect clamps against, so they are updated
                    // together with the presentation parameters in VC.
                    DD = width;
                    ED = height;
                    VC.BackBufferWidth = width;
                    VC.BackBufferHeight = height;
                    // Direct3D 9 Reset fails while default-pool resources are still alive, so
                    // everything is released first and rebuilt only after Reset succeeds.
                    ReleaseDeviceResources ( );
                    try
                    {
                        SD.Reset ( VC );
                        CreateDeviceResources ( );
                        SetDefaultRenderStates ( );
                    }
                    catch ( Exception )
                    {
                        // Once GE is set, later calls skip the in-place path and go to YE(true).
                        // The same value is copied into the render options flag
                        // m_bForceDeviceCreateOnResize.
                        GE = true;
                        if ( J != null && J.m_renderOptions != null )
                        {
                            J.m_renderOptions.m_bForceDeviceCreateOnResize = GE;
                        }
                        YE ( true );
                    }
                }
                else
                {
                    YE ( true );
                }
            }
        }

        /// <summary>
        /// Multisample antialiasing is enabled only when BD, the sample count stored by
        /// SetAntialiasSamples, is above 1. The blend values are raw integers passed straight to
        /// the render states.
        /// </summary>
        private void SetDefaultRenderStates ( )
        {
            if ( BD > 1 )
            {
                SD.SetRenderState ( RenderState.MultisampleAntialias, true );
            }
            else
            {
                SD.SetRenderState ( RenderState.MultisampleAntialias, false );
            }
            SetBlendStates ( 1, 5, 6 );
        }

        /// <summary>
        /// Enables alpha blending with the given operation and factors. When T is set, alpha gets
        /// its own blend: Add with InverseDestinationAlpha as source and SourceAlphaSaturated as
        /// destination. Otherwise separate alpha blending is turned off. The source and destination
        /// factors are kept in ME and NE.
        /// </summary>
        private void SetBlendStates ( int blendOperation, int sourceBlend, int destinationBlend )
        {
            SD.SetRenderState ( RenderState.AlphaBlendEnable, true );
            SD.SetRenderState ( RenderState.BlendOperation, blendOperation );
            SD.SetRenderState ( RenderState.SourceBlend, sourceBlend );
            SD.SetRenderState ( RenderState.DestinationBlend, destinationBlend );
            if ( T )
            {
                SD.SetRenderState ( RenderState.SeparateAlphaBlendEnable, true );
                SD.SetRenderState ( RenderState.BlendOperationAlpha, SharpDX.Direct3D9.BlendOperation.Add );
                SD.SetRenderState ( RenderState.SourceBlendAlpha, ( int ) Blend.InverseDestinationAlpha );
                SD.SetRenderState ( RenderState.DestinationBlendAlpha, ( int ) Blend.SourceAlphaSaturated );
            }
            else
            {
                SD.SetRenderState ( RenderState.SeparateAlphaBlendEnable, false );
            }
            ME = sourceBlend;
            NE = destinationBlend;
        }

        /// <summary>
        /// Looks up the adapter entry matching CD and tests the multisample type for the back
        /// buffer format and then the depth format, in windowed mode on device type M. It returns
        /// true only if both tests pass, and qualityLevels ends with the value from the last test
        /// run.
        /// </summary>
        private bool CheckMultisampleSupport ( Format depthFormat, Format backBufferFormat, MultisampleType multisampleType, out int qualityLevels, Direct3D direct3D )
        {
            AdapterInformation adapterInformation = null;
            foreach ( AdapterInformation item in direct3D.Adapters )
            {
                if ( item.Adapter == CD )
                {
                    adapterInformation = item;
                    break;
                }
            }
            qualityLevels = 1;
            Result result;
            if ( direct3D.CheckDeviceMultisampleType ( adapterInformation.Adapter, M, backBufferFormat, true, multisampleType, out qualityLevels, out result )
                && direct3D.CheckDeviceMultisampleType ( adapterInformation.Adapter, M, depthFormat, true, multisampleType, out qualityLevels, out result ) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// When direct3D is null, requested is returned unchanged. Requests of 0 or 1 give 0.
        /// Otherwise the loop walks down from requested to 2 and returns the first supported count,
        /// or 0 if none is supported. For example, a request of 8 on a device that supports 4 tries
        /// 8, 7, 6 and 5, then returns 4.
        /// </summary>
        private uint GetSupportedMultisampleType ( Direct3D direct3D, uint requested, out int qualityLevels )
        {
            qualityLevels = 1;
            uint samples = 0u;
            if ( direct3D != null )
            {
                Format depthFormat = Format.D16;
                Format backBufferFormat = Format.A8R8G8B8;
                bool found = false;
                if ( requested <= 1 )
                {
                    samples = 0u;
                    found = true;
                }
                else
                {
                    for ( uint candidate = requested; candidate >= 2; candidate-- )
                    {
                        if ( CheckMultisampleSupport ( depthFormat, backBufferFormat, ( MultisampleType ) ( int ) candidate, out qualityLevels, direct3D ) )
                        {
                            samples = candidate;
                            found = true;
                            // When the accepted type reports more than one quality level and af is
                            // set, an Information entry carrying qualityLevels is passed to af.
                            if ( qualityLevels > 1 && af != null )
                            {
                                af ( Arction.LightningChartUltimate.ErrorType.Information, Arction.LightningChartUltimate.ChartTools.ErrorTypeToString ( Arction.LightningChartUltimate.ErrorType.Information ), string.Format ( "Error type has changed - z mode might not be working.\r\nError type: {0}\r\n", qualityLevels ), this, null, DateTime.Now );
                            }
                            break;
                        }
                    }
                }
                if ( found )
                {
                    return samples;
                }
                return 0u;
            }
            return requested;
        }

        /// <summary>
        /// Writes the supported count back to the caller through ref and stores it in BD for
        /// SetDefaultRenderStates. IB receives the quality levels, and YE(true) is then called.
        /// </summary>
        internal void SetAntialiasSamples ( ref uint samples )
        {
            samples = GetSupportedMultisampleType ( WC, samples, out IB );
            BD = samples;
            YE ( true );
        }

        /// <summary>
        /// Stores FC, then calls YE(true).
        /// </summary>
        internal void SetDeviceFlag ( bool value )
        {
            FC = value;
            YE ( true );
        }

        /// <summary>
        /// GB.G runs only on a change from High to another quality. The fonts are always dropped
        /// from the dispose list and K is cleared, but K is kept; ReleaseDeviceResources sets it to
        /// null instead.
        /// </summary>
        internal void SetFontsRenderingQuality ( Arction.LightningChartUltimate.FontsRenderingQuality quality )
        {
            Arction.LightningChartUltimate.FontsRenderingQuality previousQuality = FD;
            FD = quality;
            if ( previousQuality == Arction.LightningChartUltimate.FontsRenderingQuality.High && quality != Arction.LightningChartUltimate.FontsRenderingQuality.High && GB != null )
            {
                GB.G ( );
                GB = null;
            }
            if ( K != null )
            {
                foreach ( SharpDX.Direct3D9.Font font in K.FontBuffers.Values )
                {
                    RemoveToDispose ( font );
                }
                K.A ( );
                K.FontBuffers.Clear ( );
            }
        }

        /// <summary>
        /// ReleaseDeviceResources runs first. The effect source streams and any remaining effects
        /// are disposed next, then SD after the objects created on it, and WC last.
        /// </summary>
        private void DisposeDevice ( )
        {
            ReleaseDeviceResources ( );
            if ( LB != null )
            {
                LB.Dispose ( );
                LB = null;
            }
            if ( NB != null )
            {
                NB.Dispose ( );
                NB = null;
            }
            if ( PB != null )
            {
                PB.Dispose ( );
                PB = null;
            }
            if ( SB != null )
            {
                SB.Dispose ( );
                SB = null;
            }
            if ( VB != null )
            {
                VB.Dispose ( );
                VB = null;
            }
            if ( YB != null )
            {
                YB.Dispose ( );
                YB = null;
            }
            if ( ad != null )
            {
                ad.Dispose ( );
                ad = null;
            }
            if ( MB != null )
            {
                MB.Dispose ( );
                MB = null;
            }
            if ( OB != null )
            {
                OB.Dispose ( );
                OB = null;
            }
            if ( RB != null )
            {
                RB.Dispose ( );
                RB = null;
            }
            if ( UB != null )
            {
                UB.Dispose ( );
                UB = null;
            }
            if ( XB != null )
            {
                XB.Dispose ( );
                XB = null;
            }
            if ( SD != null )
            {
                SD.Dispose ( );
                SD = null;
            }
            if ( WC != null )
            {
                WC.Dispose ( );
                WC = null;
            }
        }

        /// <summary>
        /// Tears down the device objects and ZD, then base.Dispose frees whatever is still
        /// registered through ToDispose.
        /// </summary>
        public void SF ( )
        {
            DisposeDevice ( );
            if ( ZD != null )
            {
                ZD.Dispose ( );
                ZD = null;
            }
            base.Dispose ( );
        }

        /// <summary>
        /// DB is drained under the lock UD. The loop moves on only when DB[0] leaves the list: null
        /// or I-flagged entries are removed here, while for a live entry it sets H and calls
        /// Dispose, which has to take that entry out of DB for the loop to end. EB and FB have B()
        /// called on each live item under the locks WD and VD and are then cleared. The
        /// device-bound objects follow, with UE and VE called last.
        /// </summary>
        private void ReleaseDeviceResources ( )
        {
            if ( DB != null )
            {
                lock ( UD )
                {
                    while ( DB.Count > 0 )
                    {
                        if ( DB [ 0 ] != null && !DB [ 0 ].I )
                        {
                            DB [ 0 ].H = this;
                            DB [ 0 ].Dispose ( );
                        }
                        else
                        {
                            DB.RemoveAt ( 0 );
                        }
                    }
                    DB.Clear ( );
                }
            }
            if ( EB != null )
            {
                lock ( WD )
                {
                    int count = EB.Count;
                    for ( int i = 0; i < count; i++ )
                    {
                        if ( EB [ i ] != null && !EB [ i ].IsDisposed )
                        {
                            EB [ i ].B ( );
                        }
                    }
                    EB.Clear ( );
                }
            }
            if ( FB != null )
            {
                lock ( VD )
                {
                    int count = FB.Count;
                    for ( int i = 0; i < count; i++ )
                    {
                        if ( FB [ i ] != null && !FB [ i ].IsDisposed )
                        {
                            FB [ i ].B ( );
                        }
                    }
                    FB.Clear ( );
                }
            }
            if ( AD != null )
            {
                RemoveAndDispose ( ref AD );
            }
            if ( GB != null )
            {
                GB.G ( );
                GB = null;
            }
            if ( AB != null )
            {
                RemoveAndDispose ( ref AB );
            }
            if ( CB != null )
            {
                RemoveAndDispose ( ref CB );
            }
            // throw away font buffers
            if ( K != null )
            {
                foreach ( SharpDX.Direct3D9.Font font in K.FontBuffers.Values )
                {
                    RemoveToDispose ( font );
                }
                K.A ( );
                K.FontBuffers.Clear ( );
                // Unlike CreateDeviceResources and SetFontsRenderingQuality, this sets K to null,
                // so font buffers exist again only after CreateDeviceResources runs.
                K = null;
            }
            if ( JC != null )
            {
                RemoveAndDispose ( ref JC );
            }
            if ( KC != null )
            {
                RemoveAndDispose ( ref KC );
            }
            if ( LC != null )
            {
                RemoveAndDispose ( ref LC );
            }
            if ( MC != null )
            {
                RemoveAndDispose ( ref MC );
            }
            if ( OC != null )
            {
                RemoveAndDispose ( ref OC );
            }
            if ( NC != null )
            {
                RemoveAndDispose ( ref NC );
            }
            if ( PC != null )
            {
                RemoveAndDispose ( ref PC );
            }
            if ( QC != null )
            {
                RemoveAndDispose ( ref QC );
            }
            if ( ad != null )
            {
                RemoveAndDispose ( ref ad );
            }
            if ( OB != null )
            {
                RemoveAndDispose ( ref OB );
            }
            if ( MB != null )
            {
                RemoveAndDispose ( ref MB );
            }
            if ( RB != null )
            {
                RemoveAndDispose ( ref RB );
            }
            if ( UB != null )
            {
                RemoveAndDispose ( ref UB );
            }
            if ( XB != null )
            {
                RemoveAndDispose ( ref XB );
            }
            UE ( );
            VE ( );
        }

        /// <summary>
        /// Rounds each value by adding 0.5 and truncating, clamps x and y to at least 0, and trims
        /// width and height to fit within DD by ED. For example, with DD 40, the rect (-3.2, 10.6,
        /// 50.4, 20) gives x = (int)(-2.7) = -2, clamped to 0, y = 11, width 50 trimmed to 40, and
        /// height 20.
        /// </summary>
        internal void SetScissorRect ( System.Drawing.RectangleF rect )
        {
            int x = ( int ) ( rect.X + 0.5f );
            if ( x < 0 )
            {
                x = 0;
            }
            int y = ( int ) ( rect.Y + 0.5f );
            if ( y < 0 )
            {
                y = 0;
            }
            int width = ( int ) ( rect.Width + 0.5f );
            if ( width + x > DD )
            {
                width = DD - x;
            }
            int height = ( int ) ( rect.Height + 0.5f );
            if ( height + y > ED )
            {
                height = ED - y;
            }
            if ( SD != null )
            {
                SD.ScissorRect = new Rectangle ( x, y, width, height );
                // The rectangle is stored in any case, but the scissor test is turned off only
                // when both the input width and height are 0 or less.
                if ( rect.Width <= 0f && rect.Height <= 0f )
                {
                    SD.SetRenderState ( RenderState.ScissorTestEnable, false );
                }
                else
                {
                    SD.SetRenderState ( RenderState.ScissorTestEnable, true );
                }
            }
        }

        /// <summary>
        /// Returns the rectangle last stored on SD, or RectangleF.Empty when there is no device.
        /// </summary>
        internal System.Drawing.RectangleF GetScissorRect ( )
        {
            if ( SD != null )
            {
                Rectangle scissorRect = SD.ScissorRect;
                return new System.Drawing.RectangleF ( scissorRect.X, SD.ScissorRect.Y, SD.ScissorRect.Width, SD.ScissorRect.Height );
            }
            return System.Drawing.RectangleF.Empty;
        }
    }
}
