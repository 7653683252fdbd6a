/*
 * Manages the Direct3D9 rendering state behind the engine's abstract rendering interface, using
 * SharpDX. LoadEffect compiles one cached effect per kind of drawing and recompiles it only when
 * it is missing, disposed, or too small for the requested table sizes. The CurrentEffect* methods
 * forward parameters to whichever effect is current, and copy a few values (viewport size,
 * view-projection matrix) into fields other code can read. Device-level settings (anti-aliasing,
 * VSync, back-buffer size) either reset the device in place or dispose it. The rest covers
 * materials, textures, scissor clipping, stencil masks and building vertex data for points and
 * textured rectangles, while Dispose releases resources and clears every cached reference.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using System.Windows.Forms;

using SharpDX.Mathematics.Interop;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using System.Windows;
using PrimitiveType = Arction.RenderingEngine9.dyhwc;

namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        #region Public methods

        /// <summary>
        /// Returns the cached effect for the first kind in flags that matches, tested in the order
        /// Lines, Crossplane, Border, Surfaces, SurfacesWireframe, Volume, so a combined flag value
        /// gets only the first match. Returns null when effects are disabled or no kind matches.
        /// The Surfaces, SurfacesWireframe and Volume kinds read tableAllocCounts[0], so they need
        /// at least one count.
        /// </summary>
        public override object LoadEffect(EffectFlags flags, params int[] tableAllocCounts)
        {
            // Stays null for the Border kind, which is compiled without any size macros.
            SharpDX.Direct3D9.Macro[] defines = null;

            // Checked before any cache is touched, so disabling effects leaves existing effects in
            // place but stops handing them out.
            if (!m_bEffectsEnabled)
                return null;

            if ((flags & EffectFlags.Lines) == EffectFlags.Lines)
            {
                // The effect is rebuilt when it was never created, was disposed elsewhere, or when
                // EffectAllocCountLessThan reports that the stored counts no longer cover the
                // requested ones.
                bool bRecreate = false;
                if (m_pEffect2D == null)
                    bRecreate = true;
                else if (m_pEffect2D != null && m_pEffect2D.IsDisposed)
                    bRecreate = true;
                else if (!EffectAllocCountLessThan(m_iEffect2DAllocCouns, tableAllocCounts))
                {
                    // Released before recompiling because the new effect replaces it in the same
                    // field.
                    m_pEffect2D.Dispose();
                    m_pEffect2D = null;
                    bRecreate = true;
                }

                if (bRecreate)
                {
                    // The requested counts are turned into preprocessor macros, so the compiled
                    // shader is sized for exactly these tables.
                    defines = GetEffectAllocCountDefines(tableAllocCounts);
                    // When this is true the compile is told to use the maximum sizes, and the
                    // stored counts become the maximum array. Later requests within that maximum
                    // then keep reusing this effect instead of recompiling.
                    bool recreateAsMax = EffectAllocCountLessThan(m_iEffect2DAllocCounsMax, tableAllocCounts);

                    m_pEffect2D?.Dispose();
                    // The compiled bytecode lands in the shared m_lastCompiledShader, so it always
                    // reflects the most recently compiled effect of any kind. Compile messages go
                    // to this kind's own error field.
                    m_pEffect2D = LoadEffect(StringTable.Get(7127), out m_lastCompiledShader, defines, out m_effect2DErrors, recreateAsMax, StringTable.Get(7155));

                    // The stored counts are what the next call compares against when it decides
                    // whether to recompile.
                    m_iEffect2DAllocCouns = tableAllocCounts;
                    if (recreateAsMax)
                        m_iEffect2DAllocCouns = m_iEffect2DAllocCounsMax;
                }

                // The tag is set on every call, including when the cached effect is returned
                // unchanged, and only when compilation produced an effect.
                if (m_pEffect2D != null)
                    m_pEffect2D.Tag = StringTable.Get(7192);
                return m_pEffect2D;
            }
            else if ((flags & EffectFlags.Crossplane) == EffectFlags.Crossplane)
            {
                // Same recompile rule as the Lines kind, kept in its own fields so the two effects
                // are cached independently.
                bool bRecreate = false;
                if (m_pEffectCrossSlice2D == null)
                    bRecreate = true;
                else if (m_pEffectCrossSlice2D != null && m_pEffectCrossSlice2D.IsDisposed)
                    bRecreate = true;
                else if (!EffectAllocCountLessThan(m_iEffectCrossSlice2DAllocCounts, tableAllocCounts))
                {
                    m_pEffectCrossSlice2D.Dispose();
                    m_pEffectCrossSlice2D = null;
                    bRecreate = true;
                }

                if (bRecreate)
                {
                    defines = GetEffectAllocCountDefines(tableAllocCounts);
                    bool recreateAsMax = EffectAllocCountLessThan(m_iEffectCrossSlice2DAllocCounsMax, tableAllocCounts);

                    m_pEffectCrossSlice2D?.Dispose();
                    m_pEffectCrossSlice2D = LoadEffect(StringTable.Get(7209), out m_lastCompiledShader, defines, out m_effectCrossSlice2DErrors, recreateAsMax, StringTable.Get(7240));

                    m_iEffectCrossSlice2DAllocCounts = tableAllocCounts;
                    if (recreateAsMax)
                        m_iEffectCrossSlice2DAllocCounts = m_iEffectCrossSlice2DAllocCounsMax;
                }

                if (m_pEffectCrossSlice2D != null)
                    m_pEffectCrossSlice2D.Tag = StringTable.Get(7288);
                return m_pEffectCrossSlice2D;
            }
            else if ((flags & EffectFlags.Border) == EffectFlags.Border)
            {
                // The border effect has no size parameters, so it is rebuilt only when missing or
                // disposed, never because of the requested counts.
                bool bRecreate = false;
                if (m_pEffectIrregularGridBorder == null)
                    bRecreate = true;
                else if (m_pEffectIrregularGridBorder != null && m_pEffectIrregularGridBorder.IsDisposed)
                    bRecreate = true;

                if (bRecreate)
                {
                    m_pEffectIrregularGridBorder?.Dispose();
                    // Always compiled with the flag set to true and with null defines.
                    m_pEffectIrregularGridBorder = LoadEffect(StringTable.Get(7308), out m_lastCompiledShader, defines, out m_effectIrregularGridBorderErrors, true, StringTable.Get(7337));
                }

                if (m_pEffectIrregularGridBorder != null)
                    m_pEffectIrregularGridBorder.Tag = StringTable.Get(7383);
                return m_pEffectIrregularGridBorder;
            }
            else if ((flags & EffectFlags.Surfaces) == EffectFlags.Surfaces)
            {
                // Only the first count matters for this kind; any further entries are ignored.
                int alloctableentrycount = tableAllocCounts[0];

                // The effect is rebuilt when it is missing or disposed, or when more table entries
                // are requested than it was compiled for. A smaller request reuses the larger
                // effect.
                bool bRecreate = false;
                if (m_pEffectSurface == null)
                    bRecreate = true;
                else if (m_pEffectSurface != null && m_pEffectSurface.IsDisposed)
                    bRecreate = true;
                else if (alloctableentrycount > m_iEffectSurfaceTableAllocCounts)
                {
                    m_pEffectSurface.Dispose();
                    m_pEffectSurface = null;
                    bRecreate = true;
                }

                if (bRecreate)
                {
                    // Two macros: the entry count itself and a size that adds a fixed 14 to it.
                    // For 10 entries the second definition is StringTable.Get(7447) followed by
                    // "24".
                    defines = new SharpDX.Direct3D9.Macro[2];
                    defines[0].Name = StringTable.Get(7393);
                    defines[0].Definition = alloctableentrycount.ToString();
                    defines[1].Name = StringTable.Get(7413);
                    defines[1].Definition = StringTable.Get(7447) + (14 + alloctableentrycount).ToString();

                    // When the maximum already covers the request, the effect is compiled at the
                    // maximum. For a maximum of 64 and a request of 10, the stored count becomes
                    // 64, so requests up to 64 never recompile. A request of 100 stores 100
                    // instead.
                    bool bRestore = m_iEffectSurfaceTableAllocCounts_Max >= alloctableentrycount;
                    m_pEffectSurface?.Dispose();
                    m_pEffectSurface = LoadEffect(StringTable.Get(7445), out m_lastCompiledShader, defines, out m_effectSurfaceErrors, bRestore, StringTable.Get(7483));

                    m_iEffectSurfaceTableAllocCounts = alloctableentrycount;
                    if (bRestore)
                        m_iEffectSurfaceTableAllocCounts = m_iEffectSurfaceTableAllocCounts_Max;
                }
                if (m_pEffectSurface != null)
                    m_pEffectSurface.Tag = StringTable.Get(7530);
                return m_pEffectSurface;
            }
            else if ((flags & EffectFlags.SurfacesWireframe) == EffectFlags.SurfacesWireframe)
            {
                // Same scheme as the Surfaces kind, with its own fields and a fixed offset of 7 in
                // the second macro. For 10 entries the second definition ends in "17".
                int alloctableentrycount = tableAllocCounts[0];

                bool bRecreate = false;
                if (m_pEffectSurfaceWireframe == null)
                    bRecreate = true;
                else if (m_pEffectSurfaceWireframe != null && m_pEffectSurfaceWireframe.IsDisposed)
                    bRecreate = true;
                else if (alloctableentrycount > m_iEffectWireframeSurfaceTableAllocCounts)
                {
                    m_pEffectSurfaceWireframe.Dispose();
                    m_pEffectSurfaceWireframe = null;
                    bRecreate = true;
                }

                if (bRecreate)
                {
                    defines = new SharpDX.Direct3D9.Macro[2];
                    defines[0].Name = StringTable.Get(7393);
                    defines[0].Definition = alloctableentrycount.ToString();
                    defines[1].Name = StringTable.Get(7413);
                    defines[1].Definition = StringTable.Get(7447) + (7 + alloctableentrycount).ToString();

                    bool bRestore = m_iEffectWireframeSurfaceTableAllocCounts_Max >= alloctableentrycount;
                    m_pEffectSurfaceWireframe?.Dispose();
                    m_pEffectSurfaceWireframe = LoadEffect(StringTable.Get(7549), out m_lastCompiledShader, defines, out m_effectSurfaceWireframeErrors, bRestore, StringTable.Get(7595));

                    m_iEffectWireframeSurfaceTableAllocCounts = alloctableentrycount;
                    if (bRestore)
                        m_iEffectWireframeSurfaceTableAllocCounts = m_iEffectWireframeSurfaceTableAllocCounts_Max;
                }

                if (m_pEffectSurfaceWireframe != null)
                    m_pEffectSurfaceWireframe.Tag = StringTable.Get(7650);
                return m_pEffectSurfaceWireframe;
            }
            else if ((flags & EffectFlags.Volume) == EffectFlags.Volume)
            {
                // Same scheme again, using different macro names and a fixed offset of 5. For 10
                // entries the second definition ends in "15".
                int alloctableentrycount = tableAllocCounts[0];

                bool bRecreate = false;
                if (m_pEffectVolume == null)
                    bRecreate = true;
                else if (m_pEffectVolume != null && m_pEffectVolume.IsDisposed)
                    bRecreate = true;
                else if (alloctableentrycount > m_iEffectVolumeTableAllocCounts)
                {
                    m_pEffectVolume.Dispose();
                    m_pEffectVolume = null;
                    bRecreate = true;
                }

                if (bRecreate)
                {
                    defines = new SharpDX.Direct3D9.Macro[2];
                    defines[0].Name = StringTable.Get(7677);
                    defines[0].Definition = alloctableentrycount.ToString();
                    defines[1].Name = StringTable.Get(7697);
                    defines[1].Definition = StringTable.Get(7447) + (5 + alloctableentrycount).ToString();

                    bool bRestore = m_iEffectVolumeTableAllocCounts_Max >= alloctableentrycount;
                    m_pEffectVolume?.Dispose();
                    m_pEffectVolume = LoadEffect(StringTable.Get(7731), out m_lastCompiledShader, defines, out m_effectVolumeErrors, bRestore, StringTable.Get(7766));

                    m_iEffectVolumeTableAllocCounts = alloctableentrycount;
                    if (bRestore)
                        m_iEffectVolumeTableAllocCounts = m_iEffectVolumeTableAllocCounts_Max;
                }
                if (m_pEffectVolume != null)
                    m_pEffectVolume.Tag = StringTable.Get(7818);
                return m_pEffectVolume;
            }
            else
                return null;
        }
        /// <summary>
        /// The CurrentEffect* calls below act on m_pCurrentEffect and do nothing when it is null,
        /// except where a value is also copied into a field.
        /// </summary>
        public override void CurrentEffectBegin()
        {
            m_pCurrentEffect?.Begin();
        }

        public override void CurrentEffectEnd()
        {
            m_pCurrentEffect?.End();
        }

        public override void CurrentEffectBeginPass(int pass)
        {
            m_pCurrentEffect?.BeginPass(pass);
        }
        public override void CurrentEffectEndPass()
        {
            m_pCurrentEffect?.EndPass();
        }
        public override void CurrentEffectSetTechnique(string technique)
        {
            if (m_pCurrentEffect != null)
                m_pCurrentEffect.Technique = technique;
        }
        /// <summary>
        /// The view-projection matrix is stored even when no effect is current, so the field always
        /// holds the last matrix set under that name.
        /// </summary>
        public override void CurrentEffectSetValue(string valueDescription, SharpDX.Matrix value)
        {
            if (m_pCurrentEffect != null)
                m_pCurrentEffect.SetValue(valueDescription, value);

            if (valueDescription == StringTable.Get(7842))
                m_viewAndProjectionMatrix = value;
        }
        public override void CurrentEffectSetValue(string valueDescription, SharpDX.Vector3 value)
        {
            if (m_pCurrentEffect != null)
                m_pCurrentEffect.SetValue(valueDescription, value);
        }
        public override void CurrentEffectSetValue(string valueDescription, float value)
        {
            if (m_pCurrentEffect != null)
                m_pCurrentEffect.SetValue(valueDescription, value);
        }
        /// <summary>
        /// One name is handled specially. Instead of being passed to the shader as a bool, it sets
        /// two int parameters to the viewport width and height when true, or to 0 when false. The
        /// int overload is used for this so those values pass through its name checks as well.
        /// </summary>
        public override void CurrentEffectSetValue(string valueDescription, bool value)
        {
            if (valueDescription == StringTable.Get(7862))
            {
                if (value)
                {
                    CurrentEffectSetValue(StringTable.Get(7878), m_iViewPortWidth);
                    CurrentEffectSetValue(StringTable.Get(7896), m_iViewPortHeight);
                }
                else
                {
                    CurrentEffectSetValue(StringTable.Get(7878), 0);
                    CurrentEffectSetValue(StringTable.Get(7896), 0);
                }
            }
            else
            {
                if (m_pCurrentEffect != null)
                    m_pCurrentEffect.SetValue(valueDescription, value);
            }
        }
        /// <summary>
        /// Width and height sent under these two names are kept in fields before forwarding, even
        /// with no current effect. The bool overload above reads those fields.
        /// </summary>
        public override void CurrentEffectSetValue(string valueDescription, int value)
        {
            if (valueDescription == StringTable.Get(7912))
                m_iViewPortWidth = value;
            else if (valueDescription == StringTable.Get(7938))
                m_iViewPortHeight = value;

            if (m_pCurrentEffect != null)
                m_pCurrentEffect.SetValue(valueDescription, value);
        }
        public override void CurrentEffectSetValue(string valueDescription, SharpDX.Color4 value)
        {
            if (m_pCurrentEffect != null)
                m_pCurrentEffect.SetValue(valueDescription, value);
        }
        public override void CurrentEffectSetValue<T>(string valueDescription, T value)
        {
            m_pCurrentEffect?.SetValue(valueDescription, value);
        }
        
        
        /// <summary>
        /// A negative index unbinds the texture. Any other index is expected to resolve to a
        /// TextureAndUVs in the container, whose TextureMap is bound.
        /// </summary>
        public override void CurrentEffectSetTexture(string valueDescription, int texture)
        {
            if (m_pCurrentEffect != null)
            {
                if (texture < 0)
                    m_pCurrentEffect.SetTexture(valueDescription, null);
                else
                    m_pCurrentEffect.SetTexture(valueDescription, (m_TextureUVContainer.GetItem(texture) as TextureAndUVs).TextureMap);
            }
        }
        public override void CurrentEffectCommitChanges()
        {
            m_pCurrentEffect?.CommitChanges();
        }
        /// <summary>
        /// Does nothing without a device. The render state is sent only when the requested value
        /// differs from the tracked one or the state has never been set, which avoids redundant
        /// device calls.
        /// </summary>
        public override void EnableAntiAlias(bool enable)
        {
            if (m_engine != null)
            {
                bool e = (m_AntiAliasState == AntialiasState.Enabled);

                if ((enable != e) ||
                    (m_AntiAliasState == AntialiasState.Uninitialized))
                    m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.MultisampleAntialias, enable);

                m_AntiAliasState = (enable ? AntialiasState.Enabled : AntialiasState.Disabled);
            }
        }
        public override void SetTransform(TransformState transformstate, SharpDX.Matrix matrix)
        {
            // The engine's TransformState is cast straight to the SharpDX enum, so the two enums
            // must use the same numeric values.
            SharpDX.Direct3D9.TransformState transformState = ((SharpDX.Direct3D9.TransformState)transformstate);
            m_engine.SetTransform(transformState, matrix);

            // Only the world matrix is cached. Other transform states go to the device without
            // being recorded.
            if (transformState == SharpDX.Direct3D9.TransformState.World)
                m_worldMatrix = matrix;
        }
        /// <summary>
        /// Sets fixed vertex input and rasterizer state for 3D drawing. Flat shading uses one
        /// colour per triangle, while Gouraud interpolates across it.
        /// </summary>
        public override void PrepareFor3D(bool flatShading)
        {
            m_engine.VertexFormat = SharpDX.Direct3D9.VertexFormat.Position | SharpDX.Direct3D9.VertexFormat.Normal | SharpDX.Direct3D9.VertexFormat.Diffuse;
            // Set after VertexFormat, so the vertex declaration is the layout that ends up in
            // effect.
            m_engine.VertexDeclaration = m_dxVertexDeclaration;
            // Triangles wound counter-clockwise on screen are culled, so visible faces must be
            // wound clockwise.
            m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.CullMode, SharpDX.Direct3D9.Cull.Counterclockwise);
            if (flatShading)
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.ShadeMode, SharpDX.Direct3D9.ShadeMode.Flat);
            else
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.ShadeMode, SharpDX.Direct3D9.ShadeMode.Gouraud);
        }
        /// <summary>
        /// Returns true when the device was reset in place or is temporarily lost. Returns false
        /// when the device has been or must be recreated. Once m_bForceRecreateDeviceOnResize is
        /// set, every later call disposes the device and returns false, since nothing here clears
        /// that flag.
        /// </summary>
        public override bool ResetDevice(int iWidth, int iHeight, bool isXP)
        {
            // The font drawer is dropped on every resize, before the device is touched.
            if (m_FontSystemDrawer != null)
            {
                m_FontSystemDrawer.Dispose();
                m_FontSystemDrawer = null;
            }

            if (m_engine != null)
            {
                // On XP with a reference device the device is always disposed rather than reset.
                bool bResetDevice = isXP && (m_eDeviceType == SharpDX.Direct3D9.DeviceType.Reference);

                // A lost device cannot be reset yet. The method then returns true with the size
                // unchanged, because the force flag is known to be false on this path.
                if (!m_bForceRecreateDeviceOnResize &&
                    !bResetDevice)
                {
                    // WPF hosts with a DeviceEx query the device state for the target window.
                    // Every other case uses TestCooperativeLevel.
                    if (m_bIsWPFControl)
                    {
                        if (m_isDeviceEx)
                        {
                            var xx = (m_engine as SharpDX.Direct3D9.DeviceEx).CheckDeviceState(hTargetWindow);
                            if (xx == SharpDX.Direct3D9.DeviceState.DeviceLost)
                                return (!m_bForceRecreateDeviceOnResize);
                        }
                        else
                        {
                            if (m_engine.TestCooperativeLevel() == SharpDX.Direct3D9.ResultCode.DeviceLost)
                                return (!m_bForceRecreateDeviceOnResize);
                        }
                    }
                    else
                    {
                        if (m_engine.TestCooperativeLevel() == SharpDX.Direct3D9.ResultCode.DeviceLost)
                            return (!m_bForceRecreateDeviceOnResize);
                    }

                    // The new size is written both to the fields and to the present parameters
                    // that Reset reads.
                    m_iBackBufferW = iWidth;
                    m_iBackBufferH = iHeight;
                    m_pPresentParams.BackBufferWidth = iWidth;
                    m_pPresentParams.BackBufferHeight = iHeight;

                    // Direct3D9 refuses to reset while default-pool resources are alive, so the
                    // anti-aliased back-buffer render targets are released first, using the
                    // variant that matches the host.
                    if (m_bIsWPFControl)
                        DisposeBackBufferRTAA_WPF();
                    else
                        DisposeBackBufferRTAA();

                    try
                    {
                        // After a successful reset, the render targets and default textures are
                        // recreated, because the reset invalidated them.
                        m_engine.Reset(m_pPresentParams);

                        if (m_bIsWPFControl)
                            CreateBackBufferRTAA_WPF();
                        else
                            CreateBackBufferRTAA();

                        CreateDefaultTextures();
                    }
                    catch (Exception)
                    {
                        // Any failure during reset switches to recreating the device. The device
                        // is disposed, and this call and every later one return false.
                        m_bForceRecreateDeviceOnResize = true;
                        DisposeBackBufferRTAA();
                        DisposeD3D9Device(true);
                    }
                }
                else
                    DisposeD3D9Device(true);
            }
            // Also reached with no device at all, returning the current inverse of the force flag.
            return !m_bForceRecreateDeviceOnResize;
        }

        
        /// <summary>
        /// The factor is lowered to what the device supports and written back to the caller through
        /// ref. The device is then disposed, so the new factor applies only to a device created
        /// afterwards.
        /// </summary>
        public override void SetAntiAliasFactor(ref uint factor)
        {
            factor = NegotiateSupportedAntiAliasAmount(m_d3d9, factor, out m_AntiAliasType);
            m_uiAntiAliasFactor = factor;
            DisposeD3D9Device(true);
        }
        /// <summary>
        /// Like the anti-alias factor, the setting is only stored and the device disposed. It takes
        /// effect on the next device creation.
        /// </summary>
        public override void SetVSync(bool vSync)
        {
            m_bVSync = vSync;
            DisposeD3D9Device(true);
        }


        public override void SetFontsQuality(FontsRenderingQuality quality)
        {
            FontsRenderingQuality oldQ = m_fontsQuality;
            m_fontsQuality = quality;

            // The drawer is disposed only when leaving HighQuality. It may already be null in that
            // state.
            if (oldQ == FontsRenderingQuality.HighQuality && quality != FontsRenderingQuality.HighQuality)
            {
                m_FontSystemDrawer?.Dispose();
                m_FontSystemDrawer = null;
            }

            // Text caches and runtime fonts are cleared on every call, even when the quality is
            // unchanged, so text is rebuilt at the new quality.
            if (m_FontSystem != null)
            {
                m_FontSystem.ClearTextCaches();
                m_FontSystem.m_RuntimeFonts.Clear();
            }
        }
        /// <summary>
        /// Negative indices and indices that are not TextureAndUVs items both unbind the stage,
        /// rather than failing.
        /// </summary>
        public override void SetTexture(int stage, int texture)
        {
            if (m_engine != null)
            {
                if (texture < 0)
                    m_engine.SetTexture(stage, null);
                else
                {
                    TextureAndUVs item = m_TextureUVContainer.GetItem(texture) as TextureAndUVs;
                    if (item != null)
                        m_engine.SetTexture(stage, item.TextureMap);
                    else
                        m_engine.SetTexture(stage, null);
                }
            }
        }
        /// <summary>
        /// Converts the engine material's 0–255 byte channels to the 0–1 floats Direct3D9 expects.
        /// A channel of 255 becomes 1.0 and one of 128 becomes about 0.502. Power is copied
        /// unchanged.
        /// </summary>
        public override void SetMaterial(Material material)
        {
            SharpDX.Direct3D9.Material matDX9 = new SharpDX.Direct3D9.Material();
            matDX9.Ambient = new SharpDX.Mathematics.Interop.RawColor4(material.Ambient.R / 255.0f, material.Ambient.G / 255.0f, material.Ambient.B / 255.0f, material.Ambient.A / 255.0f);
            matDX9.Diffuse = new SharpDX.Mathematics.Interop.RawColor4(material.Diffuse.R / 255.0f, material.Diffuse.G / 255.0f, material.Diffuse.B / 255.0f, material.Diffuse.A / 255.0f);
            matDX9.Emissive = new SharpDX.Mathematics.Interop.RawColor4(material.Emissive.R / 255.0f, material.Emissive.G / 255.0f, material.Emissive.B / 255.0f, material.Emissive.A / 255.0f);
            matDX9.Specular = new SharpDX.Mathematics.Interop.RawColor4(material.Specular.R / 255.0f, material.Specular.G / 255.0f, material.Specular.B / 255.0f, material.Specular.A / 255.0f);
            matDX9.Power = material.Power;

            m_engine.Material = matDX9;
        }


        /// <summary>
        /// Managed resources are released only when Disposing is true. The fields are nulled in
        /// both cases, after the base class has disposed.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                DisposeDeviceResources();

                if (m_pCurrentEffect != null)
                {
                    if (!m_pCurrentEffect.IsDisposed)
                    {
                        // The effect's two texture slots and its technique are cleared before
                        // disposal. Any exception from this is ignored so that disposal still goes
                        // ahead.
                        try
                        {
                            m_pCurrentEffect.SetTexture(StringTable.Get(7954), null);
                            m_pCurrentEffect.SetTexture(StringTable.Get(7965), null);
                            m_pCurrentEffect.Technique = null;
                        }
                        catch
                        {
                            ;
                        }
                        m_pCurrentEffect.Dispose();
                    }
                }

                if (m_currentVolumeTexture != null)
                    m_currentVolumeTexture.Dispose();
            }

            base.Dispose(Disposing);

            // Clearing the references lets a later call see null and skip disposal, and stops the
            // objects being reached through this engine.
            m_uiFrameCount = 0;
            m_pCurrentEffect = null;
            m_currentVolumeTexture = null;

            m_pEmptyTexture = null;
            m_pEmptyTexture3D = null;
            m_pHiLightTexture = null;
            m_pLowlightTexture = null;

            m_FontSystemDrawer = null;
            m_pColorTableTexture = null;
            m_FontSystemDrawerPart = null;
            m_FontSystem = null;

            m_Surface_anti = null;
            m_Surface_depth_anti = null;
            m_pEmptyDepthSurface = null;
            m_pEmptySurface = null;
            m_pEmptyEffect = null;

            m_pEffectBox = null;
            m_pEffectBoxOpaque = null;
            m_dxVertexDeclaration = null;
            m_dxVertexDeclarationColored = null;

            m_compiledShader2D = null;
            m_compiledShaderIGBorder = null;
            m_compiledShader3DTable = null;
            m_compiledShader3DWireframeTable = null;
            m_compiledShader3DVolumeTable = null;

            m_pEffect2D = null;
            m_pEffectCrossSlice2D = null;
            m_pEffectIrregularGridBorder = null;
            m_pEffectSurface = null;
            m_pEffectSurfaceWireframe = null;
            m_pEffectVolume = null;

            m_ResizedFonts = null;
            m_ResizedFontsKeys = null;
            m_pMonitor = null;
            m_currentEffect = null;
            m_previousEffect = null;
        }
        /// <summary>
        /// Converts the rectangle to a device scissor rectangle. Each value is rounded by adding
        /// 0.5 and truncating, so 10.4 becomes 10 and 10.6 becomes 11. The left and top are clamped
        /// at 0.
        /// </summary>
        public override void SetClipRect(RectangleRD rect)
        {
            int x = (int)(rect.X + 0.5f);
            if (x < 0)
                x = 0;

            int y = (int)(rect.Y + 0.5f);
            if (y < 0)
                y = 0;

            // The width and height are shortened so the rectangle ends at the back-buffer edge.
            // With an 800-pixel buffer, x 700 and width 200, the width becomes 100 and the right
            // edge 800.
            int width = (int)(rect.Width + 0.5f);
            if (width + x > m_iBackBufferW)
                width = m_iBackBufferW - x;

            int height = (int)(rect.Height + 0.5f);
            if (height + y > m_iBackBufferH)
                height = m_iBackBufferH - y;

            if (m_engine != null)
            {
                m_engine.ScissorRect = new SharpDX.Mathematics.Interop.RawRectangle(x, y, x + width, y + height);

                // The test uses the caller's unclamped size. Scissoring is turned off only when
                // both width and height are zero or less, and the scissor rectangle is still
                // stored in that case.
                if (rect.Width <= 0 && rect.Height <= 0)
                    m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.ScissorTestEnable, false);
                else
                    m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.ScissorTestEnable, true);
            }
        }

        /// <summary>
        /// Rebuilds position and size from the device's left, top, right and bottom edges. Returns
        /// an empty rectangle when there is no device.
        /// </summary>
        public override RectangleRD GetClipRect()
        {
            if (m_engine != null)
            {
                var rect = m_engine.ScissorRect;
                return new RectangleRD(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
            }

            return RectangleRD.Empty;
        }

        /// <summary>
        /// Draws dd only into the stencil buffer, writing 1 wherever it covers pixels, then sets
        /// the stencil test that later draws use. Does nothing when dd is null. Stencil stays
        /// enabled until DisableStencil is called.
        /// </summary>
        public override void DrawDataAsStencil(DrawData dd)
        {
            if (dd != null)
            {
                // The test always passes and both masks cover all bits, so every covered pixel
                // gets the reference value 1.
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, true);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFunc, SharpDX.Direct3D9.Compare.Always);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilRef, 1);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilMask, -1);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilWriteMask, -1);

                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFail, SharpDX.Direct3D9.StencilOperation.Keep);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilZFail, SharpDX.Direct3D9.StencilOperation.Keep);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilPass, SharpDX.Direct3D9.StencilOperation.Replace);

                // Depth testing is turned off so the mask covers the whole shape, regardless of
                // what is already in the depth buffer.
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, false);

                int prevDepthStencilBufferW = m_iDepthStencilBufferW;
                int prevDepthStencilBufferH = m_iDepthStencilBufferH;

                // The depth-stencil buffer is resized for this draw, and its earlier width and
                // height, saved above, are restored right after it.
                ResizeDepthStencilBuffer(1, 1, 2);

                // Separate alpha blending is turned off for the mask draw and is not restored
                // here.
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.SeparateAlphaBlendEnable, false);
                DrawWithDrawData(dd);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, true);
                ResizeDepthStencilBuffer(1, prevDepthStencilBufferW, prevDepthStencilBufferH);

                // From now on, only pixels whose stencil value equals 1 pass. Pixels that fail
                // have their stencil value zeroed, and passing pixels keep theirs.
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFunc, SharpDX.Direct3D9.Compare.Equal);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilZFail, SharpDX.Direct3D9.StencilOperation.Keep);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFail, SharpDX.Direct3D9.StencilOperation.Zero);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilPass, SharpDX.Direct3D9.StencilOperation.Keep);
            }
        }

        /// <summary>
        /// Uses the same setup as DrawDataAsStencil, except that covered pixels are set to 0. This
        /// removes dd's area from the mask, so later draws using the Equal-to-1 test no longer draw
        /// there.
        /// </summary>
        public override void ClearDataFromStencil(DrawData dd)
        {
            if (dd != null)
            {
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, true);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFunc, SharpDX.Direct3D9.Compare.Always);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilRef, 1);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilMask, -1);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilWriteMask, -1);

                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilPass, SharpDX.Direct3D9.StencilOperation.Zero);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, false);

                int prevDepthStencilBufferW = m_iDepthStencilBufferW;
                int prevDepthStencilBufferH = m_iDepthStencilBufferH;

                ResizeDepthStencilBuffer(1, 1, 2);

                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.SeparateAlphaBlendEnable, false);
                DrawWithDrawData(dd);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, true);
                ResizeDepthStencilBuffer(1, prevDepthStencilBufferW, prevDepthStencilBufferH);

                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFunc, SharpDX.Direct3D9.Compare.Equal);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilZFail, SharpDX.Direct3D9.StencilOperation.Keep);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFail, SharpDX.Direct3D9.StencilOperation.Zero);
                m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilPass, SharpDX.Direct3D9.StencilOperation.Keep);
            }
        }
        public override void UpdatePaletteBuffers(float[] values, int[] color)
        {
            SharpDX.Mathematics.Interop.RawVector4[] vecColors = new SharpDX.Mathematics.Interop.RawVector4[values.Length];
            for (int t = 0; t < values.Length; t++)
                vecColors[t].X = values[t];

            SharpDX.Mathematics.Interop.RawColor4[] lightningColors = new SharpDX.Mathematics.Interop.RawColor4[color.Length];
        }

        /// <summary>
        /// Turns off the stencil test set up by DrawDataAsStencil or ClearDataFromStencil. The
        /// other stencil states are left as they are.
        /// </summary>
        public override void DisableStencil()
        {
            m_engine.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);
        }

        /// <summary>
        /// Builds point-list draw data. Null points give draw data with no vertices.
        /// </summary>
        public override DrawData MakePointDrawData(PointFloat[] points, ColorRD[] color)
        {
            HDrawData hDrawData = new HDrawData(this);
            hDrawData.m_ePrimitiveType = PrimitiveType.Point;

            if (points != null)
            {
                PointVertexBuilder builder = new PointVertexBuilder();
                builder.Points = points;
                builder.Colors = color;
                int y = builder.Points.Length;
                builder.Vertexes = new Vertex_XYZColor2[y];
                // One BuildVertex call runs for each point index, in parallel, and each call fills
                // its own slot in builder.Vertexes.
                Parallel.For(0, y, EngineSettings.ParallelOptions, builder.BuildVertex);

                // Devices that can use version-4 shaders keep the Vertex_XYZColor2 layout. Other
                // devices get the vertices converted to the Vertex_XYZColor layout.
                if (m_bCanUseShadersV4)
                    hDrawData.m_Vertexes2 = builder.Vertexes;
                else
                    hDrawData.m_Vertexes1 = gVertex_XYZColor_FromVertex_XYZColor2(builder.Vertexes);
            }
            return hDrawData;
        }
        /// <summary>
        /// Builds a two-triangle textured rectangle between the given corners and clips it to the
        /// back-buffer margins. drawData is reused when it is already an HDrawData; otherwise a new
        /// one is created and handed back through ref. The texture's reference count follows the
        /// draw data, which keeps the texture id in m_iPrimitiveCount.
        /// </summary>
        public override DrawData MakeRectangleTextureDrawData(ref DrawData drawData, int tex, float xMin, float xMax, float yMin, float yMax, bool xAxisReversed, bool yAxisReversed, bool transponedTexture = false)
        {
            TextureAndUVs texContainer = m_TextureUVContainer.GetItem(tex) as TextureAndUVs;

            HDrawData hDrawData = drawData as HDrawData;
            if (hDrawData == null)
            {
                hDrawData = new HDrawData(this);
                drawData = hDrawData;

                if (texContainer != null)
                    m_TextureUVContainer.AddRef(tex, 1);
                // A fresh draw data takes one reference on the texture when the texture exists.
                // m_iPrimitiveCount records which id it holds.
                hDrawData.m_iPrimitiveCount = tex;
                hDrawData.m_TextureMap = texContainer;
                hDrawData.m_TextureMap.ID = tex;
            }
            else if (hDrawData.m_TextureMap != null && hDrawData.m_iPrimitiveCount != tex)
            {
                // When the draw data switches to a different texture id, the old id is released
                // through DisposeItem and the new one gains a reference.
                m_TextureUVContainer.DisposeItem(hDrawData.m_iPrimitiveCount);
                if (texContainer != null)
                    m_TextureUVContainer.AddRef(tex, 1);
                hDrawData.m_iPrimitiveCount = tex;
                hDrawData.m_TextureMap = texContainer;
            }


            hDrawData.m_ePrimitiveType = PrimitiveType.TriangleList;

            Vertex_XYZTex1[] vert = new Vertex_XYZTex1[6];
            int color = ColorRD.White.ToArgb();

            float startTextureU = 0.0f;
            float startTextureV = 0.0f;
            float endTextureU = 1.0f;
            float endTextureV = 1.0f;

            // m_fU and m_fV give the used extent of the texture in UV units, so the full image
            // maps to 0..m_fU by 0..m_fV, not necessarily to 0..1.
            float imgWidth = texContainer.m_fU;
            float imgHeight = texContainer.m_fV;


            startTextureU = 0.0f;
            startTextureV = 0.0f;
            endTextureU = imgWidth;
            endTextureV = imgHeight;

            // The corners may be given in either order. The sorted originals drive the clipping
            // below, and width and height are always non-negative.
            float width = Math.Abs(xMax - xMin);
            float height = Math.Abs(yMax - yMin);
            float xMinOriginal = (float)Math.Min(xMin, xMax);
            float xMaxOriginal = (float)Math.Max(xMin, xMax);
            float yMinOriginal = (float)Math.Min(yMin, yMax);
            float yMaxOriginal = (float)Math.Max(yMin, yMax);

            // The right and bottom clip limits are the back-buffer size minus the right and bottom
            // margins.
            float nMaxValue_x = m_iBackBufferW - m_iMarginRight;
            float nMaxValue_y = m_iBackBufferH - m_iMarginBottom;

            // For a transposed texture the helper computes all four corner UVs for a 90° clockwise
            // rotation and may adjust the bounds through ref. This method does no margin clipping
            // of its own in this branch.
            if (transponedTexture)
            {
                float tx1 = 0.0f, ty1 = 0.0f, tx2 = 1.0f, ty2 = 0.0f, tx3 = 0.0f, ty3 = 1.0f, tx4 = 1.0f, ty4 = 1.0f;
                Apply90CWTransformationToTextureCoordinates(ref xMin, ref xMax, ref yMin, ref yMax, xAxisReversed, yAxisReversed, imgWidth, imgHeight, startTextureU, startTextureV, xMinOriginal, xMaxOriginal, yMinOriginal, yMaxOriginal, out tx1, out ty1, out tx2, out ty2, out tx3, out ty3, out tx4, out ty4);

                vert[0] = new Vertex_XYZTex1(xMin, yMin, 0.0f, 1.0f, color, tx1, ty1);
                vert[1] = new Vertex_XYZTex1(xMax, yMin, 0.0f, 1.0f, color, tx2, ty2);
                vert[2] = new Vertex_XYZTex1(xMax, yMax, 0.0f, 1.0f, color, tx4, ty4);
                vert[3] = new Vertex_XYZTex1(xMin, yMin, 0.0f, 1.0f, color, tx1, ty1);
                vert[4] = new Vertex_XYZTex1(xMax, yMax, 0.0f, 1.0f, color, tx4, ty4);
                vert[5] = new Vertex_XYZTex1(xMin, yMax, 0.0f, 1.0f, color, tx3, ty3);
            }
            else
            {
                // Any part that extends past a margin is cut off, and the starting UV moves by the
                // same fraction. With xMin 50, xMax 250, left margin 100 and m_fU 1, startU is
                // (100−50)/200 = 0.25 and xMin becomes 100.
                if (xMinOriginal < m_iMarginLeft)
                {
                    startTextureU = ((m_iMarginLeft - xMinOriginal) / width) * endTextureU;
                    xMin = m_iMarginLeft;
                }
                else
                {
                    startTextureU = 0.0f;
                    xMin = xMinOriginal;
                }

                if (yMinOriginal < m_iMarginTop)
                {
                    startTextureV = ((m_iMarginTop - yMinOriginal) / height) * endTextureV;
                    yMin = m_iMarginTop;
                }
                else
                {
                    startTextureV = 0.0f;
                    yMin = yMinOriginal;
                }

                // The far edges are handled the same way. endTextureU still equals imgWidth when
                // it is used in the formula. With a limit of 780, xMin 700, xMax 900 and m_fU 1,
                // endU is (780−700)/200 = 0.4 and xMax becomes 780.
                if (xMaxOriginal < nMaxValue_x)
                {
                    endTextureU = imgWidth;
                    xMax = xMaxOriginal;
                }
                else
                {
                    endTextureU = ((nMaxValue_x - xMinOriginal) / width) * endTextureU;
                    xMax = nMaxValue_x;
                }

                if (yMaxOriginal < nMaxValue_y)
                {
                    endTextureV = imgHeight;
                    yMax = yMaxOriginal;
                }
                else
                {
                    endTextureV = ((nMaxValue_y - yMinOriginal) / height) * endTextureV;
                    yMax = nMaxValue_y;
                }

                // A reversed X axis mirrors U within the image width, so a start of 0.25 becomes
                // 0.75 when m_fU is 1.
                if (xAxisReversed)
                {
                    startTextureU = imgWidth - startTextureU;
                    endTextureU = imgWidth - endTextureU;
                }

                // V is mirrored when the Y axis is not reversed, so in the default case the
                // image's rows run opposite to the screen's Y direction.
                if (!yAxisReversed)
                {
                    startTextureV = imgHeight - startTextureV;
                    endTextureV = imgHeight - endTextureV;
                }

                // Clipping can invert the rectangle when it lies wholly outside the margins. For
                // example, xMin 10 and xMax 50 with a left margin of 100 give xMin 100 and xMax
                // 50. The corners are then swapped and the U values exchanged, so each corner
                // keeps its texture coordinate.
                if (xMax < xMin)
                {
                    float tempValue = xMin;
                    xMin = xMax;
                    xMax = tempValue;

                    vert[0] = new Vertex_XYZTex1(xMin, yMin, 0.0f, 1.0f, color, endTextureU, startTextureV);
                    vert[1] = new Vertex_XYZTex1(xMax, yMin, 0.0f, 1.0f, color, startTextureU, startTextureV);
                    vert[2] = new Vertex_XYZTex1(xMax, yMax, 0.0f, 1.0f, color, startTextureU, endTextureV);
                    vert[3] = new Vertex_XYZTex1(xMin, yMin, 0.0f, 1.0f, color, endTextureU, startTextureV);
                    vert[4] = new Vertex_XYZTex1(xMax, yMax, 0.0f, 1.0f, color, startTextureU, endTextureV);
                    vert[5] = new Vertex_XYZTex1(xMin, yMax, 0.0f, 1.0f, color, endTextureU, endTextureV);
                }
                else
                {
                    // Two triangles with a constant white vertex colour: top-left, top-right,
                    // bottom-right, then top-left, bottom-right, bottom-left.
                    vert[0] = new Vertex_XYZTex1(xMin, yMin, 0.0f, 1.0f, color, startTextureU, startTextureV);
                    vert[1] = new Vertex_XYZTex1(xMax, yMin, 0.0f, 1.0f, color, endTextureU, startTextureV);
                    vert[2] = new Vertex_XYZTex1(xMax, yMax, 0.0f, 1.0f, color, endTextureU, endTextureV);
                    vert[3] = new Vertex_XYZTex1(xMin, yMin, 0.0f, 1.0f, color, startTextureU, startTextureV);
                    vert[4] = new Vertex_XYZTex1(xMax, yMax, 0.0f, 1.0f, color, endTextureU, endTextureV);
                    vert[5] = new Vertex_XYZTex1(xMin, yMax, 0.0f, 1.0f, color, startTextureU, endTextureV);
                }
            }
            hDrawData.m_Vertexes = vert;
            return hDrawData;
        }
        #endregion
    }
}
