/*
 * Sets up and tears down the Direct2D and DirectWrite layer over the Direct3D 11 device, draws one
 * kind of model through the Direct3D pipeline, and holds helpers for DPI scaling, multisample
 * counts and triangle normals. Initialization must run after the device exists: it creates the
 * factories and render-target properties, sets the creation flags, and then builds a Direct2D
 * render target on the DXGI surface of the current 2D render texture. Teardown clears those flags
 * first and then releases the target and both factories, so initialization can run again. Several
 * boolean fields are shared state: the first early-return flag gates every Direct2D step, one
 * marks the factory as created, one marks the target as supported, and one marks the layer as
 * ready.
 */
using System;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;
using D3D11Device = SharpDX.Direct3D11.Device;
using DxgiFormat = SharpDX.DXGI.Format;
using D2DDebugLevel = SharpDX.Direct2D1.DebugLevel;
using D2DFactory = SharpDX.Direct2D1.Factory;
using D2DFactoryType = SharpDX.Direct2D1.FactoryType;
using D2DRenderTarget = SharpDX.Direct2D1.RenderTarget;
using D2DRenderTargetProperties = SharpDX.Direct2D1.RenderTargetProperties;
using D2DRenderTargetType = SharpDX.Direct2D1.RenderTargetType;
using D2DRenderTargetUsage = SharpDX.Direct2D1.RenderTargetUsage;
using D2DFeatureLevel = SharpDX.Direct2D1.FeatureLevel;
using D2DPixelFormat = SharpDX.Direct2D1.PixelFormat;
using D2DAlphaMode = SharpDX.Direct2D1.AlphaMode;
using D2DAntialiasMode = SharpDX.Direct2D1.AntialiasMode;
using D2DTextAntialiasMode = SharpDX.Direct2D1.TextAntialiasMode;
using DWriteFactory = SharpDX.DirectWrite.Factory;
using DWriteFactoryType = SharpDX.DirectWrite.FactoryType;
using MessageSeverity = Arction.RenderingDefinitions.MessageSeverity;


namespace Arction.RenderingEngine11
{
    /// <summary>
    /// Rendering engine implementation using Microsoft Direct3D 11 SDK.
    /// </summary>
    public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
        private void drhqn(DrawData drawData)
        {

            // Any draw data that is not this model type is silently ignored.
            tgkww model = drawData as tgkww;

            if (model == null) return;

            // Vertices..
            if (kmkjl != model.xaade)
            {
                // Each pipeline setting is compared with a cached copy of the last value bound, so
                // the device call only happens when the value changes; the cache must be updated
                // with it or later draws would skip needed rebinding.
                kmkbn.InputAssembler.PrimitiveTopology = model.xaade;
                kmkjl = model.xaade;
            }
            // Vertices..
            if (kmkjm != model.xaaca)
            {
                kmkbn.InputAssembler.InputLayout = model.xaaca;
                kmkjm = model.xaaca;
            }

            // Passes the model's vertex count here, and that same count is used for the Draw call
            // below.
            drhjo(0.0f, new PointFloat(), false, model.xaadf, 1f, true);

            // Shader stages
            if (kmkjp != kmkeh)
            {
                kmkbn.VertexShader.Set(kmkeh);
                kmkjp = kmkeh;
            }
            if (kmkjq != kmkkr)
            {
                kmkbn.PixelShader.Set(kmkkr);
                kmkjq = kmkkr;
            }

            if (kmkjs != kmkks)
            {
                kmkbn.PixelShader.SetSampler(0, kmkks);
                kmkjs = kmkks;
            }
            if (kmkjt != kmkkz)
            {
                kmkbn.OutputMerger.SetBlendState(kmkkz, default(RawColor4?), -1);
                kmkjt = kmkkz;
            }

            /* Depthbuffer */
            DepthStencilStateDescription depthDescription = tgkxa.mhvrf(kmkbw);
            // Starts from a description derived from the current depth state and applies the mode
            // that skips depth writes for mesh data.
            drhld(ref depthDescription, ZBufferType.No_Write_in_Meshdata);

            drhlu(ref model, true);

            // Texture options..
            drhjc(model, true);

            // A SHADERRESOURCE ROLE for pixelshader.
            if (model.xaadm == null)
            {
                // The shader resource view is created lazily on first draw and kept on the model,
                // so later draws reuse it.
                model.xaadm = new ShaderResourceView(kmkcn, model.xaacw.wfavo, kmkkx);
            }
            kmkbn.PixelShader.SetShaderResource(1, model.xaadm);

            kmkbn.PixelShader.SetConstantBuffer(2, kmkkt);

            if (kmkjr != null)
            {
                // Any geometry shader left bound by an earlier draw is cleared, because this model
                // is drawn with only vertex and pixel stages.
                kmkbn.GeometryShader.Set(null);
                kmkjr = null;
            }

            kmkbn.Draw(model.xaadf, 0);

            // Sampler slot 0 and resource slot 1 are unbound after drawing, and the sampler cache
            // is reset to null so the next draw binds its sampler again instead of trusting a
            // stale cache.
            kmkbn.PixelShader.SetSampler(0, null);
            kmkbn.PixelShader.SetShaderResource(1, null);
            kmkjs = null;
        }
        private void drhqo()
        {
            if (!kmklt) return;

            // Order matters: the device must exist first, and a second call without uninitializing
            // throws instead of replacing the factory.
            if (kmkcn == null) throw new Exception("The DirectX 11 device should be created before initializing Direct2D library.");
            if (kmklq) throw new Exception("Direct2D Factory object cannot be recreated. You need to call Uninitialize method instead.");
            
            D2DDebugLevel debugLevel = D2DDebugLevel.None;

            kmklm = new D2DFactory(tgkwm.jnhbs ? D2DFactoryType.SingleThreaded : D2DFactoryType.MultiThreaded, debugLevel);
            // DPI setup runs right after the factory is created, because it only computes the text
            // DPI when the factory is present; the properties below then copy that DPI.
            drhqv();
            kmkln = new DWriteFactory(DWriteFactoryType.Shared);

            kmklo = new D2DRenderTargetProperties();
            kmklo.MinLevel = D2DFeatureLevel.Level_DEFAULT;
            kmklo.Type = D2DRenderTargetType.Default;
            kmklo.Usage = D2DRenderTargetUsage.None;
            kmklo.PixelFormat = new D2DPixelFormat(DxgiFormat.Unknown, D2DAlphaMode.Premultiplied);
            kmklo.DpiX = m_sizeTextDPI.Width;
            kmklo.DpiY = m_sizeTextDPI.Height;

            // The created and supported flags must be set before creating the render target, since
            // that method returns early unless the factory flag is set and only builds a target
            // while the supported flag is true.
            kmklq = true;
            kmklu = true;
            drhqr();

            drhpf();

            kmkls = true;
        }

        private Size2F drhqp()
        {
            // With no factory yet, the standard 96 DPI is reported for both axes.
            if(kmklm==null) return new Size2F(96f, 96f);
            return kmklm.DesktopDpi;
        }

        private void drhqq()
        {
            if (!kmklt) return;

            kmkls = false;
            // Marks the layer not ready before disposing the render target, then runs the
            // follow-up release step.
            DisposeItem(ref kmklp);
            drhpi();
        }

        private void drhqr()
        {
            if (!kmklt || !kmklq) return;

            if (kmkcr == null) throw new Exception("CreateRenderTarget started with no RenderTarget2D");
            // The DXGI surface obtained here is always disposed in the finally block, whether or
            // not the render target is created.
            SharpDX.DXGI.Surface surface = kmkcr.QueryInterface<SharpDX.DXGI.Surface>();

            try
            {
                if (kmklu)
                {
                    kmklo.PixelFormat.Format = DxgiFormat.Unknown;
                    kmklo.DpiX = m_sizeTextDPI.Width;
                    kmklo.DpiY = m_sizeTextDPI.Height;

                    Exception error = null;
                    // The counter is post-incremented, so each attempt gets a distinct depth tag;
                    // the supported flag is overwritten by the attempt's result, so a failed
                    // attempt stops later attempts until it is set again.
                    kmklp = drhqt(kmklv++, kmklm, surface, kmklo, out kmklu, out error);

                    if (error != null)
                    {
                        DisposeItem(ref kmklp);
                        EmitEngineMessage(MessageSeverity.Error, EngineMessageType.Delegated_DsI_exception, SharedExtensions.ToString(EngineMessageType.DsI_exception), string.Format("DsI - CreateRenderTarget; DsI cannot create Direct2D RenderTarget. DsI threw exception {0}.", error), this, this, DateTime.Now);
                        // The error is always reported as an engine message; it is rethrown only
                        // when that flag is set, otherwise execution continues without a render
                        // target.
                        if (kmkdh) throw error;
                    }
                }
                if (kmklu && kmklp != null)
                {
                    // Antialias modes are applied only when a target exists and creation reported
                    // support.
                    kmklp.AntialiasMode = D2DAntialiasMode.PerPrimitive;
                    kmklp.TextAntialiasMode = D2DTextAntialiasMode.Cleartype;
                }
                drhpj();
            }
            finally
            {
                DisposeItem(ref surface);
            }

            // The ready flag is set here even when creation failed and the error was not rethrown.
            kmkls = true;
        }

        /// <summary>
        /// Probes whether Direct2D can draw on this device by building a throwaway 200x200 shared
        /// BGRA texture, wrapping its surface and trying to create a render target at 96 DPI. It
        /// returns true only when every step succeeds with no error; any exception yields false,
        /// and all four temporary objects are disposed in the finally block on every path.
        /// </summary>
        private static bool drhqs(D3D11Device device)
        {
            D2DFactory factory = null;
            SharpDX.DXGI.Surface surface = null;
            Texture2D texture = null;
            D2DRenderTarget renderTarget = null;
            try
            {
                D2DDebugLevel debugLevel = D2DDebugLevel.None;
                factory = new D2DFactory(tgkwm.jnhbs ? D2DFactoryType.SingleThreaded : D2DFactoryType.MultiThreaded, debugLevel);
                if (factory == null) return false;

                Texture2DDescription description = new Texture2DDescription()
                {
                    ArraySize = 1,
                    BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
                    CpuAccessFlags = CpuAccessFlags.None,
                    Format = DxgiFormat.B8G8R8A8_UNorm,
                    Height = 200,
                    MipLevels = 1,
                    OptionFlags = ResourceOptionFlags.Shared,
                    Usage = ResourceUsage.Default,
                    Width = 200,
                    SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0)
                };
                texture = new Texture2D(device, description);

                surface = texture.QueryInterface<SharpDX.DXGI.Surface>();
                if (surface == null) return false;

                D2DRenderTargetProperties properties = new D2DRenderTargetProperties
                {
                    MinLevel = D2DFeatureLevel.Level_DEFAULT,
                    Type = D2DRenderTargetType.Default,
                    Usage = D2DRenderTargetUsage.None,
                    PixelFormat = new D2DPixelFormat(DxgiFormat.Unknown, D2DAlphaMode.Premultiplied),
                    DpiX = 96f,
                    DpiY = 96f
                };
                bool supported = false;
                Exception error = null;
                renderTarget = drhqt(-1, factory, surface, properties, out supported, out error);

                if (!supported) return false;
                if (renderTarget == null) return false;
                if (texture == null) return false;
                if (error != null) return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                DisposeItem(ref factory);
                DisposeItem(ref surface);
                DisposeItem(ref texture);
                DisposeItem(ref renderTarget);
            }
            return true;
        }

        /// <summary>
        /// Creates a Direct2D render target over the surface and tags it with the given depth
        /// number, for example "Depth 3", or "Depth -1" from the probe. On a SharpDX exception the
        /// error is returned and the supported flag is cleared only for one specific result code;
        /// any other exception always clears it. The caller must check the error output, since a
        /// failed call returns null.
        /// </summary>
        private static D2DRenderTarget drhqt(int depth, D2DFactory factory, SharpDX.DXGI.Surface surface, D2DRenderTargetProperties properties, out bool supported, out Exception error)
        {
            D2DRenderTarget renderTarget = null;
            supported = true;
            error = null;
            try
            {
                renderTarget = new D2DRenderTarget(factory, surface, properties);
                renderTarget.Tag = "Depth " + depth;

            }
            catch (SharpDXException sde)
            {
                if (sde.ResultCode.Code == unchecked((int)0x80004002))
                {
                    supported = false;
                }

                DisposeItem(ref renderTarget);
                error = sde;
            }
            catch (Exception e)
            {
                DisposeItem(ref renderTarget);
                supported = false;
                error = e;
                renderTarget = null;
            }
            return renderTarget;
        }

        private void drhqu()
        {
            if (!kmklt) return;

            // Flags are cleared first so that the release steps below, and any DPI update, treat
            // the layer as not ready.
            kmklq = false;
            kmkls = false;
            drhqq();

            drhph();
            // The DirectWrite factory is released before the Direct2D factory, the reverse of
            // creation order.
            DisposeItem(ref kmkln);

            DisposeItem(ref kmklm);
        }

        /// <summary>
        /// Ascertain if DPI is available... and if so.. give it!
        /// </summary>
        public PointFloat D2DDesktopDpi
        {
            get
            {
                if (kmklm != null)
                {
                    // The DPI is first taken from the graphics context; an X of 0 means that
                    // lookup failed, and the factory's desktop DPI is used instead. Without a
                    // factory, (0, 0) is returned.
                    PointFloat dpi = GetDPI(kmkdc);
                    // returns "0" if failed
                    if (dpi.X == 0) dpi = new PointFloat(kmklm.DesktopDpi.Width, kmklm.DesktopDpi.Height);
                    return new PointFloat(dpi.X, dpi.Y);
                }
                else return new PointFloat(0, 0);
            }
        }

        /// <summary>Ascertain - and configure - DPI settings for text rendering.</summary>
        private void drhqv()
        {
            if (kmklm != null)
            {
                // Both axes use the horizontal DPI factor. For example, a factor of 1.5 gives 144
                // DPI on both axes and a text scale factor of (1.5, 1.5); when not DPI aware, the
                // factor stays (1, 1).
                m_sizeTextDPI = m_bDpiAware ? new Size2F(DpiHelper.DpiXFactor * 96f, DpiHelper.DpiXFactor * 96f) : new Size2F(96f, 96f);
                m_sizeTextDpiFactor = new PointFloat(m_sizeTextDPI.Width, m_sizeTextDPI.Height) / 96f;
            }
            // Runs only when the layer is ready and the factory was created: it pushes the new DPI
            // into the existing render target and then triggers the text refresh step.
            if (kmkls && kmklq)
            {
                if (kmklm == null)
                {
                    // If no factory... ask it from graphics object.
                    m_sizeTextDPI = GetDPI(kmkdc).ToSize2F();
                }
                if (kmklp != null)
                {
                    // push new DPI into the rendertarget...
                    kmklp.DotsPerInch = m_sizeTextDPI;
                }
                drhpm(true);
            }
        }

        /// <summary>Text stuff DPI conversion</summary>
        private RectangleRD drhqw(RectangleRD rectangle)
        {
            // Converts a rectangle using the current text DPI factor; the paired method below uses
            // the other conversion with the same factor.
            return tgkxa.mhvqn(rectangle, m_sizeTextDpiFactor);
        }
        private RectangleRD drhqx(RectangleRD rectangle)
        {
            return tgkxa.mhvqo(rectangle, m_sizeTextDpiFactor);
        }

        /// <summary>Text stuff DPI conversion</summary>
        private float drhqy(float value, bool horizontal)
        {
            // Scales one coordinate by the DPI factor component chosen by the horizontal flag.
            return tgkxa.mhvqp(value, m_sizeTextDpiFactor, horizontal);
        }
        /// <summary>Text stuff DPI conversion</summary>
        private float drhqz(float value, bool horizontal)
        {
            return tgkxa.mhvqr(value, m_sizeTextDpiFactor, horizontal);
        }

        private uint drhra()
        {
            // Starts from the antialias factor and keeps doubling while the device reports quality
            // levels for that count; the loop exits on the first count with none. The result is
            // half that count. For example, with a factor of 1, if 2 and 4 are supported but 8 is
            // not, it returns 4.
            int sampleCount = (int)m_uiAntiAliasFactor;
            while (kmkcn != null)
            {
                sampleCount *= 2;
                if (kmkcn.CheckMultisampleQualityLevels(kmkcp, sampleCount) <= 0) break;
            }
            return (uint)(sampleCount / 2);
        }

        /// <summary>
        /// Adds a face vector for the triangle at the three indices into the running normal sums.
        /// The cross product of the two edges is scaled by -1 over its squared length. For example,
        /// a cross of (0, 0, 2) has a squared length of 4 and adds (0, 0, -0.5). A zero-area
        /// triangle adds zero, and a triangle whose edge Y is negative infinity is skipped.
        /// </summary>
        private static void drhrb<T>(int index0, int index1, int index2, ref float normalX, ref float normalY, ref float normalZ, ref fjtqn<T> mesh) where T : tgkxo, tgkxp
        {
            Vector3 origin = mesh.eknry[index0].qfoyr;

            Vector3 first = mesh.eknry[index1].qfoyr;

            float edge1X = first.X - origin.X;

            float edge1Y = first.Y - origin.Y;

            float edge1Z = first.Z - origin.Z;

            Vector3 second = mesh.eknry[index2].qfoyr;

            float edge2X = second.X - origin.X;

            float edge2Y = second.Y - origin.Y;

            float edge2Z = second.Z - origin.Z;

            // Triangles are skipped when either edge's Y component is negative infinity, so such
            // vertices leave the sums unchanged.
            if (edge1Y != float.NegativeInfinity && edge2Y != float.NegativeInfinity)

            {
                float crossX = (edge1Y * edge2Z - edge1Z * edge2Y);

                float crossY = (edge1Z * edge2X - edge1X * edge2Z);

                float crossZ = (edge1X * edge2Y - edge1Y * edge2X);

                float lengthSquared = crossX * crossX + crossY * crossY + crossZ * crossZ;

                // The zero check prevents division by zero for degenerate triangles, whose cross
                // product stays zero.
                if (lengthSquared != 0f)
                {
                    float scale = -1f / lengthSquared;

                    crossX *= scale;

                    crossY *= scale;

                    crossZ *= scale;
                }

                normalX = normalX + crossX;

                normalY = normalY + crossY;

                normalZ = normalZ + crossZ;
            }
        }

        /// <summary>
        /// A small holder with three public fields that start at 0, 0f and true.
        /// </summary>
        private class fjtow
        {
            public int ecxdz = 0;

            public float ecxeb = 0f;

            public bool ecxea = true;

            public fjtow()
            {
            }
        }
    }
}
