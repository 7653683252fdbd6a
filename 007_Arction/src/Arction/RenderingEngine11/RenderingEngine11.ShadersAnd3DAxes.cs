/*
 * Loads and compiles the engine's HLSL shaders from embedded assembly resources, and builds and
 * updates the vertex data that 3D axes, point series and scrolling surface grids draw from. A
 * shader request first tries a precompiled .fxo resource whose name encodes the file, entry point
 * and macro set. If that fails, it reads the .fx source, runs it through ShaderSourceProcessor and
 * compiles it, retrying once with SkipOptimization. The 3D methods accept the base DrawData type
 * and act only when it is a DrawDataLocal. Initialize methods size the vertex arrays, and Update
 * or Insert methods then fill them through a caller-advanced vertex index.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;
using SharpDX.D3DCompiler;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

using EffectFlags = Arction.RenderingDefinitions.EffectFlags;
using MessageSeverity = Arction.RenderingDefinitions.MessageSeverity;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
        #region Helper methods

        /// <summary>
        /// Builds the layout only when there is none or the old one was disposed, so repeated calls
        /// keep one live object. The input signature is taken from the compiled shader bytecode and
        /// disposed once the layout exists; kmkcn is passed as the device.
        /// </summary>
        void CreateInputLayout(ref InputLayout inputLayout, CompilationResult compilationResult, InputElement[] elements, string shaderName)
        {
	        if (inputLayout != null && inputLayout.IsDisposed == false)
	        { return; }

            using (var signature = ShaderSignature.GetInputSignature(compilationResult))
	            inputLayout = new InputLayout(kmkcn, signature, elements);
        }

        /// <summary>
        /// Orders adapters by dedicated video memory, ascending, in the form a Comparison delegate
        /// expects: 2 GB against 4 GB gives -1, equal sizes give 0, and 4 GB against 2 GB gives 1.
        /// </summary>
        int CompareAdapterMemory(SharpDX.DXGI.Adapter first, SharpDX.DXGI.Adapter second)
	    {
		    // Both sizes go through EngineHelpers.ToInt64 before comparing, so each branch
		    // compares plain 64-bit integers.
		    if (EngineHelpers.ToInt64(first.Description.DedicatedVideoMemory) < EngineHelpers.ToInt64(second.Description.DedicatedVideoMemory))
		    { return (-1); }
		    else if (EngineHelpers.ToInt64(first.Description.DedicatedVideoMemory) == EngineHelpers.ToInt64(second.Description.DedicatedVideoMemory))
		    { return (0); }

		    return (1);
	    }

        void InitializeRenderStateDefaults()
	    {
		    // The values below are written into kmkcl on every call; only the texture description
		    // further down depends on earlier state.
		    kmkcl.ClearRed               = 1;
		    kmkcl.ClearGreen             = 1;
		    kmkcl.ClearBlue              = 0.5f;

		    kmkcl.AmbientColor           = new RawColor4(1, 1, 1, 1);
		    kmkcl.DiffuseColor           = new RawColor4(1, 1, 1, 1);
		    kmkcl.SpecularPower          = 16;
		    kmkcl.SpecularIntensity      = 0;
		    kmkcl.SpecularColor          = new RawColor4(0, 0, 0, 1);
		    kmkcl.FogNear                = 0.5f;
		    kmkcl.FogFar                 = 1;

		    kmkcl.Alpha                  = 1;
		    kmkcl.ColorScale             = 1;
		    kmkcl.Reserved_for_Win7_Bug1 = 0; 
		    kmkcl.Reserved_for_Win7_Bug2 = 0; 

		    // The texture description is rebuilt only when its size differs from the back buffer,
		    // so repeated calls at the same size keep the existing description.
		    if (kmkba.Width != this.m_iBackBufferW || kmkba.Height != this.m_iBackBufferH)
		    {
			    kmkba = new SharpDX.Direct3D11.Texture2DDescription();
			    kmkba.ArraySize        = 1;
                // Binding as both render target and shader resource lets a pass render into this
                // texture and a later pass sample it.
                kmkba.BindFlags        = SharpDX.Direct3D11.BindFlags.RenderTarget | SharpDX.Direct3D11.BindFlags.ShaderResource;
                kmkba.CpuAccessFlags   = SharpDX.Direct3D11.CpuAccessFlags.None;
			    kmkba.MipLevels        = 1;
			    kmkba.OptionFlags      = SharpDX.Direct3D11.ResourceOptionFlags.None;
			    kmkba.SampleDescription.Count = 1;
			    kmkba.SampleDescription.Quality = 0;
                kmkba.Usage            = SharpDX.Direct3D11.ResourceUsage.Default;
                kmkba.Width            = this.m_iBackBufferW;
			    kmkba.Height           = this.m_iBackBufferH;
			    // Each texel stores four 32-bit floats, which is 16 bytes per pixel at back-buffer
			    // size.
			    kmkba.Format = Format.R32G32B32A32_Float;
		    }	

		    kmkaz = new ShaderResourceViewDescription();
            // In SharpDX this description is a union, and the Buffer element count shares its slot
            // with the Texture2D mip level count, so this sets one mip level for the Texture2D
            // view chosen next.
            kmkaz.Buffer.ElementCount = 1;
            kmkaz.Dimension = SharpDX.Direct3D.ShaderResourceViewDimension.Texture2D;

            // The sampler is created once and kept; later calls reuse it.
            if (kmkbb == null)
            {
                var sampleState = new SharpDX.Direct3D11.SamplerStateDescription();
                // With Border addressing on all three axes, lookups outside the 0 to 1 range
                // return the opaque black border color set below instead of wrapping or clamping.
                sampleState.AddressU = SharpDX.Direct3D11.TextureAddressMode.Border;
                sampleState.AddressV = SharpDX.Direct3D11.TextureAddressMode.Border;
                sampleState.AddressW = SharpDX.Direct3D11.TextureAddressMode.Border;
                sampleState.Filter = SharpDX.Direct3D11.Filter.Anisotropic;
                sampleState.BorderColor = new RawColor4(0f, 0f, 0f, 1f);
                kmkbb = new SharpDX.Direct3D11.SamplerState(kmkcn, sampleState);
            }
	    }

        #endregion

        #region Public definitions

        /// <summary>
        /// Sets the dpi factor
        /// </summary>
        /// <param name="dpixf"></param>
        /// <param name="dpiyf"></param>
        /// <param name="DpiAware"></param>
        public override void SetDpiFactor(float dpixf, float dpiyf, bool DpiAware)
        {
            // The base class gets the factors first; the engine's DpiHelper is then updated before
            // resources are rebuilt, so any read of DpiHelper inside UpdateResourcesForDpi sees
            // the new values.
            base.SetDpiFactor(dpixf, dpiyf, DpiAware);

            DpiHelper.DpiFactor = new PointFloat(dpixf, dpiyf);
            DpiHelper.DpiAware = DpiAware;

            UpdateResourcesForDpi();
        }

	    #endregion

	    #region Read from files

        #region Helpers

	    /// <summary>
	    /// Maps an effect to the integer flag table of its shader class. Simple_3D shares the
	    /// Simple_2D table, and any other effect, RuntimeCompiler included, gets an empty array.
	    /// </summary>
	    private static int[] GetShaderFlagValues(EffectFlags whichShader)
	    {
		    switch (whichShader)
		    {
		    case EffectFlags.Simple_2D:
		    case EffectFlags.Simple_3D: return FX_Simple_2D.Simple_2D_flags;
		    case EffectFlags.Surface: return FX_Surface.Surface_flags;
		    case EffectFlags.Waterfall: return FX_Waterfall.Waterfall_flags;
		    case EffectFlags.Heat: return FX_Heat.Heat_flags;
		    case EffectFlags.LineCursor: return FX_LineCursor.LineCursor_flags;
		    case EffectFlags.ColorPicker: return FX_ColorPicker.ColorPicker_flags;
		    default: break;
		    }

		    return new int[0];
	    }

	    /// <summary>
	    /// Starts from an empty macro array so unlisted effects compile with no macros. Simple_2D
	    /// and Simple_3D use that class's own macro list, while the other effects convert their
	    /// flag tables into macros.
	    /// </summary>
	    private static ShaderMacro[] GetShaderMacros(EffectFlags whichShader)
	    {
		    ShaderMacro[] macros = new ShaderMacro[0];

		    switch (whichShader)
		    {
		    case EffectFlags.Simple_2D:
		    case EffectFlags.Simple_3D: macros = FX_Simple_2D.GetShaderMacros(); break;
		    case EffectFlags.Surface: macros = FX_Surface.ToShaderMacros(FX_Surface.Surface_flags); break;
		    case EffectFlags.Waterfall: macros = FX_Waterfall.ToShaderMacros(FX_Waterfall.Waterfall_flags); break;
		    case EffectFlags.Heat: macros = FX_Heat.ToShaderMacros(FX_Heat.Heat_flags); break;
		    case EffectFlags.LineCursor: macros = FX_LineCursor.ToShaderMacros(FX_LineCursor.LineCursor_flags); break;
		    case EffectFlags.ColorPicker: macros = FX_ColorPicker.ToShaderMacros(FX_ColorPicker.ColorPicker_flags); break;
		    }

		    return macros;
	    }

	    /// <summary>
	    /// A filename that matches no known shader resolves to RuntimeCompiler, which
	    /// GetShaderMacros answers with an empty array, so such files default to no macros.
	    /// </summary>
	    private static ShaderMacro[] GetDefaultShaderMacros(string filename)
	    {
		    return GetShaderMacros(GetEffectFromFilename(filename));
	    }

	    /// <summary>
	    /// Switches on the shader classes' filename constants, so the incoming name must match one
	    /// of them exactly.
	    /// </summary>
	    private static EffectFlags GetEffectFromFilename(string filename)
	    {
		    switch(filename)
		    {
		    // Defined shaders in Shader files are here
            case FX_Simple_2D.filename: return EffectFlags.Simple_2D;
		    case FX_Surface.filename: return EffectFlags.Surface;
		    case FX_Waterfall.filename: return EffectFlags.Waterfall;
		    case FX_Heat.filename: return EffectFlags.Heat;
		    case FX_LineCursor.filename: return EffectFlags.LineCursor;
		    case FX_ColorPicker.filename: return EffectFlags.ColorPicker;
		    default: break;
		    }

		    return EffectFlags.RuntimeCompiler;
	    }

	    #endregion

	    /// <summary>
	    /// Compiles with the default macro set for the file and permits the precompiled-resource
	    /// shortcut. Its defines therefore render as "(default)" in the precompiled resource name.
	    /// </summary>
	    internal CompilationResult LoadShader(string filename, string entryPoint, string shaderModel)
	    {
            SharpDX.D3DCompiler.ShaderFlags compilerFlags = SharpDX.D3DCompiler.ShaderFlags.None;
            ShaderMacro[] defines = GetDefaultShaderMacros(filename);
            return CompileShader(filename, entryPoint, shaderModel, compilerFlags, false, defines, SharpDX.D3DCompiler.EffectFlags.None);
	    }

	    /// <summary>
	    /// Unlike LoadShader, passes the caller's macros unchanged and lets the caller force
	    /// compiling from source by skipping the precompiled lookup.
	    /// </summary>
	    internal CompilationResult LoadShaderWithDefines(string filename, string entryPoint, string shaderModel, [Optional] ShaderMacro[] defines, [Optional] bool forceNonPrecompiledRead)
	    {
            SharpDX.D3DCompiler.ShaderFlags compilerFlags = SharpDX.D3DCompiler.ShaderFlags.None;
            return CompileShader(filename, entryPoint, shaderModel, compilerFlags, forceNonPrecompiledRead, defines, SharpDX.D3DCompiler.EffectFlags.None);
	    }

	    /// <summary>
	    /// Produces the macro part of a precompiled resource name. Defines equal to the file's
	    /// defaults give "(default)", an empty or null array gives "(none)", and anything else
	    /// joins name and definition pairs with underscores.
	    /// </summary>
	    private static string ShaderDefinesToString(ShaderMacro[] defines, string filename)
	    {
		    if (EngineHelpers.ArraysEqual(GetDefaultShaderMacros(filename), defines))
		    { return "(default)"; }
		    else if (defines == null || defines.Length == 0)
		    { return "(none)"; }

		    string sColJ = "";
		    // Example: macros {A = "1"} and {B = "0"} give "A1_B0". Name and definition are
		    // concatenated with no separator between them.
		    for (int i = 0; i < defines.Length; i++)
		    {
			    var sm = defines[i];

			    if (i != 0)
			    { sColJ += "_"; }

			    sColJ = sColJ + sm.Name + sm.Definition;
		    }

		    return sColJ;
	    }

	    internal CompilationResult CompileShader(string filename, string entryPoint, string shaderModel, SharpDX.D3DCompiler.ShaderFlags compilerFlags, [Optional] bool forceNonPrecompiledRead, [Optional] ShaderMacro[] defines, SharpDX.D3DCompiler.EffectFlags effects = SharpDX.D3DCompiler.EffectFlags.None)
	    {
		    string resourceName = "";
		    bool getCompiledShader = true;

		    // The source resource is the file's .fx under the Shaders namespace; the precompiled
		    // name below adds entry point and defines, for example
		    // "...Shaders.X_VS_(default).fxo".
		    resourceName = "Arction.RenderingEngine11.Shaders." + filename + ".fx";

		    string shaderDefines = ShaderDefinesToString(defines, filename);

		    string resourceNamePc = "Arction.RenderingEngine11.Shaders." + filename + "_" + entryPoint + "_" + shaderDefines + ".fxo";

		    string resultNOps;
		    CompilationResult reCode = null;

		    bool noPrecompiledShader = false;

		    // When forced, the precompiled lookup is skipped and the flag stays false, so control
		    // goes straight to compiling from source.
		    if (forceNonPrecompiledRead == false)
		    {
			    ShaderBytecode code = null;
			    try
			    {
				    // Any exception here, including Single finding zero or several matching
				    // resource names, is caught below and treated as no precompiled shader.
				    noPrecompiledShader = this.TryLoadPrecompiledShader(resourceNamePc, out code);
				    if (noPrecompiledShader != false)
				    { reCode = new SharpDX.D3DCompiler.CompilationResult(code, Result.Ok, "Warnings from precompiled shader"); }
			    }
			    catch (System.Exception)
			    { noPrecompiledShader = false; }
			    finally
			    {
				    code?.Dispose();
			    }
		    }

		    // Reached when the precompiled lookup was skipped, returned false or threw. A
		    // precompiled result skips this block and is returned without the HasErrors check
		    // below.
		    if (noPrecompiledShader == false)
		    {
			    this.EmitEngineMessage(MessageSeverity.Significant, EngineMessageType.Initialization, "No precompiled shader, compiling from source.", string.Format("Shader {0} is not precompiled. Consider compiling to decrease startup.", resourceNamePc), this, this, DateTime.Now);

			    try
			    {
				    // Exceptions while reading the source are wrapped in an EngineException, and a
				    // false return throws a separate one just below. Either way the method has no
				    // source to compile.
				    noPrecompiledShader = this.TryLoadShaderSource(resourceName, out resultNOps);
			    }
			    catch (System.Exception ex)
			    { throw new EngineException(EngineMessageType.Initialization, "Trial to load shader from file: " + filename + " resource failed.", DateTime.Now, ex); }

			    if (noPrecompiledShader == false)
			    { throw new EngineException(EngineMessageType.Initialization, "Trial to load shader from file: " + filename + ". Ensure Windows support is up to date, particularly Windows DirectX support, to allow displaying content with various video cards and different video card vendors.", DateTime.Now, null); }

			    // getCompiledShader is set true above and never changed, so the source always
			    // passes through ShaderSourceProcessor before compiling.
			    if (getCompiledShader)
			    {
				    ShaderSourceProcessor notCompiledShader = new ShaderSourceProcessor();
				    resultNOps = notCompiledShader.Process(resultNOps);
				    notCompiledShader.Dispose();
			    }

			    // First attempt uses the caller's flags. The filename is passed as the source
			    // name, so compiler messages refer to it.
			    try
			    { reCode = SharpDX.D3DCompiler.ShaderBytecode.Compile(resultNOps, entryPoint, shaderModel, compilerFlags, SharpDX.D3DCompiler.EffectFlags.None, defines, null, filename); }
			    catch (System.Exception ex1)
			    {
				    // This is Win7 specific: Failure to compile shader with expected level of features, try just some basic level features. Might not be able to compile all the best version shaders then!
				    // This check will remain to be sure older video cards can also display.
				    string details = "";
				    // Details of the first failure are collected before the retry, so the message
				    // emitted afterwards describes both attempts.
				    AppendExceptionDetails(ex1, ref details);
				    // Retries once with SkipOptimization; if this also throws, the flag is cleared
				    // and ex1 takes the second exception for the message below.
				    try
				    { reCode = SharpDX.D3DCompiler.ShaderBytecode.Compile(resultNOps, entryPoint, shaderModel, SharpDX.D3DCompiler.ShaderFlags.SkipOptimization, SharpDX.D3DCompiler.EffectFlags.None, defines, null, filename); }
				    catch (System.Exception ex2)
				    {
					    details += "  Trying to use only guaranteed features.";
					    AppendExceptionDetails(ex2, ref details);
					    noPrecompiledShader = false;
					    ex1 = ex2;
				    }

				    // The flag is still true only when the retry did not throw, and with a
				    // non-null, error-free result the failure is reported as Significant.
				    // Otherwise it is reported as Serious.
				    if (noPrecompiledShader != false && reCode != null && reCode.HasErrors == false)
				    { EmitEngineMessage(MessageSeverity.Significant, EngineMessageType.Initialization, details, string.Format("Shader compilation failed. Probable cause: running software on older computer. Verify program execution on target machines. Shader {0}.{1} flags: {2}. Message: {3}", shaderModel, entryPoint, compilerFlags, ex1), this, this, DateTime.Now); }
				    else
				    { EmitEngineMessage(MessageSeverity.Serious, EngineMessageType.Initialization, details, string.Format("Shader compilation failed. Possible cause: running software on old computer. Verify program execution on target machines. Shader {0}.{1} flags: {2}. Message: {3}", shaderModel, entryPoint, SharpDX.D3DCompiler.ShaderFlags.SkipOptimization, ex1), this, this, DateTime.Now); }
			    }

			    // A null result here means both compile attempts threw, so the method throws
			    // instead of returning nothing.
			    if (reCode == null)
			    { throw new EngineException(EngineMessageType.Initialization, "Shader read failed. Name: " + filename + " Precompiled versions valid name could not be created: ", DateTime.Now, null); }

                if (reCode.HasErrors)
                { throw new EngineException(EngineMessageType.Initialization, "Shader read failed. Name: " + filename + " Precompiled versions valid: Go to try read non predefined shaders. Message: " + reCode.Message + ". Ensure Windows support is up to date, particularly Windows DirectX support, to allow displaying content with various video cards and different video card vendors.", DateTime.Now, null); }
            }

            return reCode;
	    }

	    /// <summary>
	    /// Appends a formatted description of the exception to txt. The checks run in order, so
	    /// subclasses such as ArgumentNullException fall into the ArgumentException branch and
	    /// CompilationException into the SharpDXException branch.
	    /// </summary>
	    private void AppendExceptionDetails(System.Exception ex, ref string txt)
	    {
		    if (ex is NullReferenceException)
		    { txt += string.Format("   Line-17: NullReferenceException, more info in exceptions .ToString() : {0}.", ex.ToString()); }
		    else if (ex is OutOfMemoryException)
		    { txt += string.Format("   Line-19: OutOfMemoryException, more info in exceptions .ToString() : {0}", ex.ToString()); }
		    else if (ex is NotImplementedException)
		    { txt += string.Format("   Line-22: NotImplementedException, more info in exceptions .ToString() : {0}", ex.ToString()); }
		    else if (ex is ArgumentException)
		    {
			    ArgumentException ex2 = ex as ArgumentException;
			    txt += string.Format("   Line-25: ArgumentException. ParamName: {0}, more info in exceptions .ToString() : {1}", ex2.ParamName, ex.ToString());
		    }
		    else if (ex is SharpDXException)
		    {
			    SharpDXException ex3 = ex as SharpDXException;
                // CompilationException derives from SharpDXException, so this branch prints "true"
                // for compiler errors and "false" for other DirectX errors, followed by the result
                // descriptor fields.
                txt += string.Format("   Line-28: SharpDXException or compilationException: {0}, exceptions Descriptor.ApiCode: {1}, exceptions Descriptor.Code: {2}, exceptions Descriptor.Description: {3}, exceptions Descriptor.Module: {4}, exceptions Descriptor.NativeApiCode: {5}, exceptions Descriptor.Result.ToString: {6}, more info in exceptions .ToString() : {7}", ex is CompilationException ? "true" : "false", ex3.Descriptor.ApiCode, ex3.Descriptor.Code, ex3.Descriptor.Description, ex3.Descriptor.Module, ex3.Descriptor.NativeApiCode, ex3.Descriptor.Result.ToString(), ex.ToString());
		    }
		    else
		    { txt += string.Format("   Line-34: General exception: {0}", ex.ToString()); }
	    }

	    #region Shader files reading

	    /// <summary>
	    /// Loads a precompiled shader from an embedded assembly resource whose name ends with the given name.
	    /// </summary>
	    /// <param name="resName"></param>
	    /// <param name="shader"></param>
	    /// <returns></returns>
	    private bool TryLoadPrecompiledShader(string resName, out ShaderBytecode shader)
	    {
		    Stream stream = null;
		    shader = null;

		    try
		    {
                // Matches by suffix against every manifest resource in this assembly; Single
                // throws when none or more than one match, and the exception passes to the caller.
                string shaderResourcePath = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames().Single(str => str.EndsWith(resName) == true);
                stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(shaderResourcePath);

			    if (stream == null)
			    { return false; }

			    // ShaderBytecode.Load reads the stream here, before the finally block disposes it.
			    shader = ShaderBytecode.Load(stream);
		    }
		    finally
		    {
			    DisposeItem(ref stream);
		    }

		    // Reached only when a stream was found and loaded; a missing stream returns false
		    // above, and errors propagate as exceptions.
		    return true;
	    }

	    /// <summary>
	    /// Loads shader source text from an embedded assembly resource whose name ends with the given name.
	    /// </summary>
	    /// <param name="resName"></param>
	    /// <param name="str"></param>
	    private bool TryLoadShaderSource(string resName, out string str)
	    {
		    // Assigned first so the out parameter holds an empty string when the method returns
		    // false or throws.
		    str = ""; 

		    Stream stream = null;
		    StreamReader streamReader = null;

		    try
		    {
                string shaderResourcePath = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames().Single(str2 => str2.EndsWith(resName) == true);
			    stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(shaderResourcePath);

			    if (stream == null)
			    { return false; }

			    streamReader = new StreamReader(stream);
			    str = streamReader.ReadToEnd();
		    }
		    finally
		    {
                // The reader is disposed before the stream it wraps; both are disposed even when
                // reading throws.
                DisposeItem(ref streamReader);
			    DisposeItem(ref stream);
		    }

		    return true;
	    }
	    #endregion
	    #endregion

        #region Public interface

        /// <summary>
        /// Pre-initializes data property, given as out reference, for 3D axis drawing.
        /// </summary>
        /// <param name="axisColor"></param>
        /// <param name="nibColorBegin"></param>
        /// <param name="nibColorEnd"></param>
        /// <param name="axisVertexCount"></param>
        /// <param name="ddAxis"></param>
        /// <param name="ddNibBegin"></param>
        /// <param name="ddNibEnd"></param>
        /// <param name="reversed"></param>
        public override void Initialize3DAxisDrawData(int axisColor, int nibColorBegin, int nibColorEnd, int axisVertexCount, bool reversed, out Arction.RenderingEngine.DrawData ddAxis, out Arction.RenderingEngine.DrawData ddNibBegin, out Arction.RenderingEngine.DrawData ddNibEnd)
        {
	        // Creates three draw data objects of equal size, one for the axis body and one for
	        // each end nib. Colors are filled now, and positions are written later by
	        // Update3DAxisPosition and Update3DAxisNibPosition.
	        DrawDataLocal ddAxisC = new DrawDataLocal(this);
	        DrawDataLocal ddNibBeginC = new DrawDataLocal(this);
	        DrawDataLocal ddNibEndC = new DrawDataLocal(this);

	        ddAxisC.InputTopology = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
	        ddNibBeginC.InputTopology = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
	        ddNibEndC.InputTopology = SharpDX.Direct3D.PrimitiveTopology.TriangleList;

	        ddAxisC.colorVertices = new Vector3ColorInt[axisVertexCount];
	        ddNibBeginC.colorVertices = new Vector3ColorInt[axisVertexCount];
	        ddNibEndC.colorVertices = new Vector3ColorInt[axisVertexCount];

	        // Every vertex in an object gets the same color. When reversed is true, the begin and
	        // end nib colors are swapped so each nib takes the other end's color.
	        for (int i = 0; i < axisVertexCount; ++i)
	        {
		        ddAxisC.colorVertices[i].Color = axisColor;

		        if (reversed)
		        {
			        ddNibBeginC.colorVertices[i].Color = nibColorEnd;
			        ddNibEndC.colorVertices[i].Color = nibColorBegin;
		        }
		        else
		        {
			        ddNibBeginC.colorVertices[i].Color = nibColorBegin;
			        ddNibEndC.colorVertices[i].Color = nibColorEnd;
		        }
	        }

	        ddAxisC.vertexCount = axisVertexCount;
	        ddNibBeginC.vertexCount = axisVertexCount;
	        ddNibEndC.vertexCount = axisVertexCount;

	        // 16 bytes per vertex fits a Vector3 position (12 bytes) plus a 4-byte integer color,
	        // matching the fvfVertexColorInt build flag.
	        ddAxisC.vertexStride = 16;
	        ddAxisC.buildFlags = DrawDataLocal.BuildFlags.fvfVertexColorInt;

	        ddNibBeginC.vertexStride = 16;
	        ddNibBeginC.buildFlags = DrawDataLocal.BuildFlags.fvfVertexColorInt;

	        ddNibEndC.vertexStride = 16;
	        ddNibEndC.buildFlags = DrawDataLocal.BuildFlags.fvfVertexColorInt;

            ddAxis = ddAxisC;
	        ddNibBegin = ddNibBeginC;
	        ddNibEnd = ddNibEndC;
        }

        /// <summary>
        /// Pre-initializes draw data and vertex data for 3d drawing.
        /// </summary>
        /// <param name="pointCount">Count of points in the series or similar.</param>
        /// <param name="ddType">DrawDataType3D typoe of draw data used for this 3d drawing data.</param>
        /// <param name="drawData">Place where resulted draw data are populated to, original draw data can be given as this argument too.</param>
        public override void Initialize3DVertices(int pointCount, DrawDataType3D ddType, ref Arction.RenderingEngine.DrawData drawData)
        {
	        // An existing DrawDataLocal is reused. Any other object, or null, is replaced by a new
	        // one written back through drawData.
	        DrawDataLocal ddC = drawData as DrawDataLocal;

	        if (ddC == null)
	        {
		        ddC = new DrawDataLocal(this);
	        }
	        else
	        {
		        // The aligned buffer is detached from the draw data before it is freed, so the
		        // field never refers to released memory.
		        AlignedBuffer oldData = ddC.alignedBuffer;
		        ddC.alignedBuffer = null;
		        EngineHelpers.AlignedFree(oldData);
	        }

	        // Allocates position-only storage for pointCount points. The 12-byte stride below is
	        // one Vector3 per vertex with no color.
	        ddC.pointPositions = new Vector3[pointCount];
	        ddC.vertexCount = pointCount;

	        ddC.vertexStride = 12;
	        ddC.buildFlags = DrawDataLocal.BuildFlags.fvfVertex;

	        // Line types are drawn as line lists. Triangle, volume texture and point-sprite types
	        // use triangle lists, and all remaining types use triangle strips.
	        if (ddType == DrawDataType3D.LineStrip
		        || ddType == DrawDataType3D.LineList)
	        {
		        ddC.InputTopology = SharpDX.Direct3D.PrimitiveTopology.LineList;
	        }
	        else if (ddType == DrawDataType3D.TriangleStrip
		        || ddType == DrawDataType3D.TriangleList)
	        {
		        ddC.InputTopology = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
	        }
	        else if (ddType == DrawDataType3D.VolumeTexture
		        || ddType == DrawDataType3D.LineListPointSprites)
	        {
		        ddC.InputTopology = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
	        }
	        else
	        {
		        ddC.InputTopology = SharpDX.Direct3D.PrimitiveTopology.TriangleStrip;
	        }

	        drawData = ddC;
        }

        /// <summary>
        /// Updates the given dd with a positional quaad values.
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="iVertex"></param>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="v3"></param>
        /// <param name="v4"></param>
        /// <param name="cameraLoc"></param>
        public override void Update3DAxisPosition(ref Arction.RenderingEngine.DrawData dd, ref int iVertex, ref Vector3 v1, ref Vector3 v2, ref Vector3 v3, ref Vector3 v4, ref Vector3 cameraLoc, bool oppositeNormals)
        {
	        DrawDataLocal ddC = dd as DrawDataLocal;
	        if (ddC == null)
		        return;

	        // Writes one quad as two triangles, (v1, v2, v4) and (v4, v3, v1), sharing the v1 to
	        // v4 edge. iVertex moves forward by 6, so the caller can write quads back to back into
	        // the array sized by Initialize3DAxisDrawData.
	        ddC.colorVertices[iVertex++].Position = v1;
	        ddC.colorVertices[iVertex++].Position = v2;
	        ddC.colorVertices[iVertex++].Position = v4;
	        ddC.colorVertices[iVertex++].Position = v4;
	        ddC.colorVertices[iVertex++].Position = v3;
	        ddC.colorVertices[iVertex++].Position = v1;
        }

        /// <summary>
        /// Updates the given dd with a positional quad values with swapped normal directions so both sides of the quad look the same way as one. 
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="iVertex"></param>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="v3"></param>
        /// <param name="v4"></param>
        /// <param name="cameraLoc"></param>
        public override void Update3DAxisNibPosition(ref Arction.RenderingEngine.DrawData dd, ref int iVertex, ref Vector3 v1, ref Vector3 v2, ref Vector3 v3, ref Vector3 v4, ref Vector3 cameraLoc, bool oppositeNormals)
        {
	        DrawDataLocal ddC = dd as DrawDataLocal;
	        if (ddC == null)
		        return;

	        // Writes the quad as (v1, v4, v2) and (v2, v4, v3), which share the v2 to v4 edge. The
	        // first triangle winds opposite to the axis version, and iVertex still moves forward
	        // by 6.
	        ddC.colorVertices[iVertex++].Position = v1;
	        ddC.colorVertices[iVertex++].Position = v4;
	        ddC.colorVertices[iVertex++].Position = v2;
	        ddC.colorVertices[iVertex++].Position = v2;
	        ddC.colorVertices[iVertex++].Position = v4;
	        ddC.colorVertices[iVertex++].Position = v3;
        }

        /// <summary>
        /// Updates the given dd with a positional point and value data.
        /// </summary>
        /// <param name="drawData"></param>
        /// <param name="vertex"></param>
        /// <param name="position"></param>
        /// <param name="color"></param>
        public override void Update3DDrawDataPoint(ref Arction.RenderingEngine.DrawData drawData, ref int vertex, ref Vector3 position, int color)
        {
	        DrawDataLocal ddC = drawData as DrawDataLocal;
	        if (ddC == null)
		        return;

	        // Stores the position and moves vertex forward by one. The draw data holds a single
	        // point color, so each call overwrites it and the last call's color applies.
	        ddC.pointPositions[vertex++] = position;
	        ddC.colorPointSprite = color;
        }

        /// <summary>
        /// Takes the current data array and does following operations as quick as possible (inserts a line in the back with given y values and moves other lines one step forward copying their y-values one step front):
        // 1. Adding new position entries of the last new line at position array end.
        // 2. Adding new lighting entries of the last lines at lighting array end.
        // 3. Copies positions of lines one lines since last positon of the batch.
        // 4. Copies lighting entries of the lines one lines since last lightinfg entry of the batch.
        // 5. Copies index values of positions and adds coordinatesWY to end of the array.
        // 6. Copies index valuesl of lighting and adds spatialY to end of the array.
        /// </summary>
        /// <param name="drawData">iedpoint draw data</param>
        /// <param name="colCount">number of columns</param>
        /// <param name="rowCount">number of rows</param>
        /// <param name="newDataCopyCount">number of queded new rows that needs to be copied for positions</param>
        /// <param name="suppressLighting">true -> not perform lighting operations</param>
        /// <param name="coordsWY">new spatialY coordinates</param>
        public override void InsertRowBackAndScrollToSurfaceGrid3DIndexedDrawData(Arction.RenderingEngine.DrawData drawData, int colCount, int rowCount, int newDataCopyCount, bool suppressLighting, bool oppositeNormals, ref float[] coordsWY)
        {
	        // Collects the grid sizes, target draw data and new Y values in one context object,
	        // whose ProcessColumn method then handles each column.
	        SurfaceRowScrollContext renv = new SurfaceRowScrollContext();
	        renv.colCount = colCount;
	        renv.rowCount = rowCount;
	        renv.newDataCopyCount = newDataCopyCount;

	        renv.drawDataC = drawData as DrawDataLocal;
	        if (renv.drawDataC == null)
		        return;
	        // Returns without changes when neither the standard nor the extended vertex array
	        // exists.
	        if (renv.drawDataC.verticesStd == null && renv.drawDataC.verticesEx == null)
		        return;

	        renv.coordsWY = coordsWY;

	        // Columns are processed in parallel. Parallel.For returns only after every column
	        // finishes, so the normals below are computed from the fully updated grid.
	        Parallel.For(0, renv.colCount, renv.ProcessColumn);

	        if (!suppressLighting)
	        {
		        // When both vertex arrays exist, the extended one is used, and normals are rebuilt
		        // through the index buffer.
		        if (renv.drawDataC.verticesEx != null) { ComputeFacetNormalsAndWeightToVertices<VertexBufferExtended>(renv.drawDataC.verticesEx, renv.drawDataC.indices, oppositeNormals); }
		        else { ComputeFacetNormalsAndWeightToVertices<VertexBuffer>(renv.drawDataC.verticesStd, renv.drawDataC.indices, oppositeNormals); }
	        }
        }

	    /// <summary>
	    /// This method is for iedtriangle type
	    /// </summary>
	    /// <param name="drawData"></param>
	    /// <param name="colCount"></param>
	    /// <param name="rowCount"></param>
	    /// <param name="newDataCopyCount"></param>
	    /// <param name="suppressLighting"></param>
	    /// <param name="oppositeNormals"></param>
	    /// <param name="coordsWY">New add coordinates at Y</param>
	    public override void InsertRowBackAndScrollToSurfaceGrid3DTriangleDrawData(Arction.RenderingEngine.DrawData drawData, int colCount, int rowCount, int newDataCopyCount, bool suppressLighting, bool oppositeNormals,
							    int cellRow, float[] coordsAtRow, ref float[] coordsWY)
	    {
	        // Each grid cell takes six consecutive vertices (two triangles), with colCount - 1
	        // cells per row, so cell (r, c) starts at (r * (colCount - 1) + c) * 6.
	        DrawDataLocal renv = drawData as DrawDataLocal;
	        if (renv == null)
                return;

	        int indexTo = 0;
	        int indexFrom = 0;

	        // Copies the Y values of cell row r into row r - 1 for r from 1 to rowCount - 2, which
	        // shifts the surface one row toward row 0. Example: colCount 4 gives 3 cells per row,
	        // so r = 2, c = 1 copies vertices 42 to 47 into 24 to 29.
	        for (int r = 1; r < rowCount - 1; r++)
	        {
                for (int c = 0; c < colCount - 1; c++)
		        {
			        indexTo = (r * (colCount - 1) + c) * 6;
			        indexFrom = ((r - 1) * (colCount - 1) + c) * 6;

			        for (int i = 0; i < 6; i++)
			        {
				        if (renv.verticesEx != null)
                            renv.verticesEx[indexFrom+i].Position.Y = renv.verticesEx[indexTo+i].Position.Y;
				        else
                            renv.verticesStd[indexFrom+i].Position.Y = renv.verticesStd[indexTo+i].Position.Y;
                    }
		        }
	        }

	        // Rewrites cell row cellRow from the new data. coordsAtRow and coordsWY are read at
	        // indices c and c + 1, so each needs at least colCount entries.
	        for (int c = 0; c < colCount - 1; c++)
	        {
		        indexFrom = (cellRow * (colCount - 1) + c) * 6;

		        if (renv.verticesEx != null)
		        {
			        // Vertices 0 and 1 take coordsAtRow at c and c + 1, vertices 2 and 3 take
			        // coordsWY at c, vertex 4 repeats vertex 1, and vertex 5 takes coordsWY at c +
			        // 1.
			        renv.verticesEx[indexFrom].Position.Y = coordsAtRow[c+0];
			        renv.verticesEx[indexFrom+1].Position.Y = coordsAtRow[c+1];

			        renv.verticesEx[indexFrom+2].Position.Y = coordsWY[c+0];
			        renv.verticesEx[indexFrom+3].Position.Y = coordsWY[c+0];

			        renv.verticesEx[indexFrom+4].Position.Y = renv.verticesEx[indexFrom+1].Position.Y;

			        renv.verticesEx[indexFrom+5].Position.Y = coordsWY[c+1];
		        }
		        else
		        {
			        renv.verticesStd[indexFrom].Position.Y = coordsAtRow[c+0];
			        renv.verticesStd[indexFrom+1].Position.Y = coordsAtRow[c+1];

			        renv.verticesStd[indexFrom+2].Position.Y = coordsWY[c+0];
			        renv.verticesStd[indexFrom+3].Position.Y = coordsWY[c+0];

			        renv.verticesStd[indexFrom+4].Position.Y = renv.verticesStd[indexFrom+1].Position.Y;

			        renv.verticesStd[indexFrom+5].Position.Y = coordsWY[c+1];
		        }
	        }

	        // Normals are recomputed per facet from the flat vertex array, and the last argument
	        // tells ComputeFacetNormals whether the draw data is a triangle list.
	        if (!suppressLighting)
	        {
		        if (renv.verticesEx != null)
			        { ComputeFacetNormals<VertexBufferExtended>(renv.verticesEx, oppositeNormals, renv.InputTopology == PrimitiveTopology.TriangleList); }
		        else
			        { ComputeFacetNormals<VertexBuffer>(renv.verticesStd, oppositeNormals, renv.InputTopology == PrimitiveTopology.TriangleList); }
	        }
        }

	    /// <summary>
	    /// Return whether Anti-aliasing is supported or not.
	    /// </summary>
	    /// <returns></returns>
        public override bool IsAntiAliasSupported()
	    {
		    return kmkdo;
	    }

	    /// <summary>
	    /// Check if given dd is 3d indexed type so various optimizations could be chosen accordingly.
	    /// </summary>
	    /// <param name="drawData"></param>
	    /// <returns></returns>
	    public override bool IsDrawData3DIndexed(Arction.RenderingEngine.DrawData drawData)
	    {
		    DrawDataLocal ddC = drawData as DrawDataLocal;

		    // Reports true only for a DrawDataLocal that holds an index array.
		    return(ddC != null && ddC.indices != null);
	    }

	    /// <summary>
	    /// Optimization. If this function return true, RenderingEngine will call other optimized functions with furhter calls.
	    /// </summary>
	    /// <param name="drawData"></param>
	    /// <returns></returns>
	    public override bool IsDrawDataTooBigForVertexBuffer(Arction.RenderingEngine.DrawData drawData)
	    {
		    // Always false, so callers of this engine never take the oversized-buffer path.
		    return false;
	    }

	    /// <summary>
	    /// Optimization. If this function return true, RenderingEngine will call other simple functions for numeric resolution limitation handling.
	    /// </summary>
	    /// <returns></returns>
	    public override bool IsFpuPrecisionPreserved()
	    {
		    // Always false, so callers never take the handling for preserved FPU precision.
		    return false;
	    }

	    #endregion
    }
}
