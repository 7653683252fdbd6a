using System;
using System.Collections.Generic;
using System.IO;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D9;
using Effect = SharpDX.Direct3D9.Effect;
using Font = SharpDX.Direct3D9.Font;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Private members the engine's files call that its files do not define. Several are second names of
    /// methods the class has (other builds of the same source); those only call the method they stand for.
    /// </summary>
    public partial class RenderingEngine9
    {
        #region Device creation and disposal

        // yegxd: InitD3D9; yegyy: DisposeDevice; yegyz: InitializeDevice; yegyv: FreeResources;
        // yegza: GetSupportedAntiAliasFactor; yegyq: GetMultisampleType; yegzb: Create_AllInitialized;
        // yegzd: SetAntiAliasRenderStates; yegyp: Create_textureTargets; yegyr: CreateSaveSurface;
        // yegze: Dispose_SurfaceWPF; yegzf: Dispose_textureTargets; yegzg: Dispose_textureTargetpics;
        // yegxc: MonitorFromWindow; yegzh: CheckForMultisampling (depth-stencil format first).
        private bool yegxd(object renderTarget, EngineInitSettings initSettings, bool deviceRenew) { return InitD3D9(renderTarget, initSettings, deviceRenew); }
        private void yegyy() { DisposeDevice(); }
        private void yegyz(bool recreate) { InitializeDevice(recreate); }
        private void yegyv() { FreeResources(); }
        private uint yegza(Direct3D direct3D, uint requestedFactor, out int qualityLevels) { return GetSupportedAntiAliasFactor(direct3D, requestedFactor, out qualityLevels); }
        private MultisampleType yegyq(uint antiAliasFactor) { return GetMultisampleType(antiAliasFactor); }
        private void yegzb() { Create_AllInitialized(); }
        private void yegzd() { SetAntiAliasRenderStates(); }
        private void yegyp() { Create_textureTargets(); }
        private void yegyr() { CreateSaveSurface(); }
        private void yegze(bool disposeBackBuffer) { Dispose_SurfaceWPF(disposeBackBuffer); }
        private void yegzf() { Dispose_textureTargets(); }
        private void yegzg() { Dispose_textureTargetpics(); }
        private static IntPtr yegxc(IntPtr hwnd, uint flags) { return MonitorFromWindow(hwnd, flags); }
        private bool yegzh(Format depthStencilFormat, Format renderTargetFormat, MultisampleType multisampleType, out int qualityLevels, Direct3D direct3D) { return CheckForMultisampling(renderTargetFormat, depthStencilFormat, multisampleType, out qualityLevels, direct3D); }

        // Names of the readable build for the same steps.
        private void DisposeD3D9Device(bool recreateLater) { DisposeDevice(); }
        private void DisposeDeviceResources() { DisposeDevice(); }
        private void DisposeBackBufferRTAA() { FreeSurfaces(); }
        private void DisposeBackBufferRTAA_WPF() { FreeSurfaces(); }
        private void CreateBackBufferRTAA() { CreateSurfaces(); }
        private void CreateBackBufferRTAA_WPF() { CreateSurfaces(); }
        private void CreateDefaultTextures() { Create_AllInitialized(); }
        private uint NegotiateSupportedAntiAliasAmount(Direct3D direct3D, uint requestedFactor, out int qualityLevels) { return GetSupportedAntiAliasFactor(direct3D, requestedFactor, out qualityLevels); }

        /// <summary>
        /// Multisample quality levels found when the anti-alias factor was last negotiated.
        /// </summary>
        private int m_AntiAliasType;

        /// <summary>
        /// Creates the Direct3D object: Direct3D 9Ex for the WPF control where the system has it (the D3DImage
        /// needs a shareable surface; swukq tells it was created), plain Direct3D 9 otherwise.
        /// </summary>
        private Direct3D yegym(bool wpfControl, RenderingEngine9 engine)
        {
            engine.swukq = false;
            if (wpfControl)
            {
                try
                {
                    var direct3DEx = new Direct3DEx();
                    engine.swukq = true;
                    return direct3DEx;
                }
                catch (SharpDXException)
                {
                }
                catch (DllNotFoundException)
                {
                }
            }
            return new Direct3D();
        }

        /// <summary>
        /// True when the adapter can give the engine a hardware device: there is an adapter and its
        /// capabilities can be read.
        /// </summary>
        private bool yegyn(IntPtr parentHandle, bool wpfControl, Direct3D direct3D)
        {
            if (direct3D == null || direct3D.AdapterCount < 1)
                return false;
            try
            {
                direct3D.GetDeviceCaps(0, DeviceType.Hardware);
                return true;
            }
            catch (SharpDXException)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the render target swukj and the depth-stencil swukk the WPF control draws into when it uses
        /// the auxiliary surface (the size and multisampling of the back buffer).
        /// </summary>
        private void Create_textureTargets()
        {
            if (swukp == null || m_iBackBufferW < 1 || m_iBackBufferH < 1)
                return;
            Dispose_textureTargets();
            var multisampleType = GetMultisampleType(m_uiAntiAliasFactor);
            var multisampleQuality = swukd.MultiSampleQuality;
            swukj = Surface.CreateRenderTarget(swukp, m_iBackBufferW, m_iBackBufferH, Format.A8R8G8B8, multisampleType, multisampleQuality, false);
            swukk = Surface.CreateDepthStencil(swukp, m_iBackBufferW, m_iBackBufferH, Format.D24S8, multisampleType, multisampleQuality, false);
        }

        /// <summary>
        /// Replaces the device's depth-stencil buffer with one of the given size. The stencil masks draw with a
        /// small buffer and then restore the previous size.
        /// </summary>
        private void ResizeDepthStencilBuffer(int count, int width, int height)
        {
            if (swukp == null || width < 1 || height < 1)
                return;
            if (swukk != null && !swukk.IsDisposed && m_iDepthStencilBufferW == width && m_iDepthStencilBufferH == height)
                return;
            if (swukk != null && !swukk.IsDisposed)
                swukk.Dispose();
            swukk = Surface.CreateDepthStencil(swukp, width, height, Format.D24S8, MultisampleType.None, 0, false);
            swukp.DepthStencilSurface = swukk;
            m_iDepthStencilBufferW = width;
            m_iDepthStencilBufferH = height;
        }

        private Dictionary<string, Font> m_ResizedFonts;
        private List<string> m_ResizedFontsKeys;
        private object m_pMonitor;

        #endregion

        #region Effects

        /// <summary>
        /// Effects are used where the device runs shader model 3.
        /// </summary>
        private bool m_bEffectsEnabled { get { return swukc; } }

        /// <summary>
        /// Direct3D 9 has no shader model 4.
        /// </summary>
        private bool m_bCanUseShadersV4 { get { return false; } }

        private bool EffectAllocCountLessThan(int[] allocated, int[] requested) { return Array_of_lowerThanOrEqualTo(allocated, requested); }
        private Macro[] GetEffectAllocCountDefines(int[] tableAllocCounts) { return GetShaderMacros(tableAllocCounts); }
        private Effect LoadEffect(string shaderName, out Stream program, Macro[] defines, out string errors, bool useSinglePass, string singlePassShaderName)
        {
            return CompileAndLoadSharpDXEffectFile(shaderName, out errors, defines, out program, useSinglePass, singlePassShaderName);
        }

        #endregion
    }
}
