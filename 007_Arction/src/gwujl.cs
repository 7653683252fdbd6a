/*
 * Manages Direct3D 11 vertex and pixel shaders for one effect, along with a list of named, typed
 * constant values. Subclasses turn macro values into preprocessor macros, and CompileShader passes
 * them to the engine's compiler and records them in compiledMacros. udkcg and udkch compile a
 * shader the first time a group and entry-point name is requested, cache it with its
 * ShaderReflection, and make it current. udkbp discards every cached shader when new macro values
 * no longer agree with the compiled ones. udkcp snapshots the engine's shader slots and udkcq
 * writes them back, while udkcl and udkcm push and pop the group and the pixel shader name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine11;
using SharpDX;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;
using Buffer = SharpDX.Direct3D11.Buffer;
using EffectFlags = Arction.RenderingDefinitions.EffectFlags;
using ShaderFlags = SharpDX.D3DCompiler.ShaderFlags;

internal abstract class gwujl : gwujk, IDisposable
{
    #region Constructors
    /// <summary>
    /// The three caches start empty and are filled lazily by udkcg and udkch. values is stored as
    /// given, so a null array leaves macroValues null, and the first non-null udkbp call then
    /// always flushes.
    /// </summary>
    public gwujl(RenderingEngine11 renderingEngine, EffectFlags flags, int[] values)
    {
        engine = renderingEngine;
        effectFlags = flags;
        effectName = flags.ToString();
        macroValues = values;
        constHandle = new System.Collections.Generic.Dictionary<string, ShaderReflection>(10);
        pixelShaderCache = new Dictionary<int, Dictionary<string, PixelShader>>();
        vertexShaderCache = new Dictionary<int, Dictionary<string, VertexShader>>();
        groupStack = new Stack<int>();
    }

    /// <summary>
    /// Chains through the main constructor with an empty array, then replaces it with the subclass
    /// default from wguwv(). That override runs before the derived constructor body, so it cannot
    /// rely on fields the derived constructor sets.
    /// </summary>
    public gwujl(RenderingEngine11 renderingEngine, EffectFlags flags) : this(renderingEngine, flags, new int[] { })
    {
        macroValues = wguwv();
    }
    #endregion

    #region Properties

    /// <summary>
    /// True only when effectName is neither null nor empty.
    /// </summary>
    public bool rdgim
    {
        get { return !string.IsNullOrEmpty(effectName); }
    }
    #endregion

    #region Fields
    internal string effectName = null;
    internal EffectFlags effectFlags = 0;
    [NonSerialized]
    protected Dictionary<string, ShaderReflection> constHandle = null;
    [NonSerialized]
    internal Dictionary<int, Dictionary<string, PixelShader>> pixelShaderCache = null;
    [NonSerialized]
    internal Dictionary<int, Dictionary<string, VertexShader>> vertexShaderCache = null;
    /// <summary>
    /// Holds con_param&lt;T&gt; objects of mixed T. Lookups match both the type and the name, so
    /// one name stored under float and under int gives two separate entries.
    /// </summary>
    internal List<object> constParams = new List<object>();
    internal int currentGroup = 0;
    internal Stack<int> groupStack = new Stack<int>();
    internal Stack<string> pixelShaderNameStack = new Stack<string>();
    internal int[] macroValues = null;
    [NonSerialized]
    internal ShaderMacro[] compiledMacros = null;
    internal int auxValue = 0;
    internal RenderingEngine11 engine = null;

    /// <summary>
    /// Snapshot slots filled by udkcp and written back by udkcq. They hold references only and
    /// never dispose what they point to.
    /// </summary>
    [NonSerialized]
    internal VertexShader savedVertexShader1 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader2 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader3 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader4 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader5 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader6 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader7 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader8 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader9 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader10 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader11 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader12 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader13 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader14 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader15 = null;
    [NonSerialized]
    internal VertexShader savedVertexShader16 = null;
    [NonSerialized]
    internal PixelShader savedPixelShader1 = null;
    [NonSerialized]
    internal PixelShader savedPixelShader2 = null;
    [NonSerialized]
    internal PixelShader savedPixelShader3 = null;
    [NonSerialized]
    internal PixelShader savedPixelShader4 = null;
    [NonSerialized]
    internal PixelShader savedPixelShader5 = null;
    [NonSerialized]
    internal PixelShader savedPixelShader6 = null;
    [NonSerialized]
    internal PixelShader savedPixelShader7 = null;
    [NonSerialized]
    internal PixelShader savedPixelShader8 = null;
    [NonSerialized]
    internal PixelShader savedPixelShader9 = null;
    internal string currentPixelShaderName = null;
    internal string currentVertexShaderName = null;
    internal string[] pixelShaderNames = null;
    internal string[] vertexShaderNames = null;
    #endregion

    #region Methods

    #region member for IDisposable
    public void Dispose()
    {
        GC.SuppressFinalize(this);
        Dispose(true);
    }

    /// <summary>
    /// Shader and reflection objects are released only on the disposing path.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            ReleaseShaders();
        }
    }
    #endregion

    /// <summary>
    /// Searches linearly for an entry with the same T and name and overwrites its value; otherwise
    /// it appends a new entry. Returns true for an update and false for an add. Example: udkbn("a",
    /// 1f) followed by udkbn("a", 2) adds a second entry, because the int type differs.
    /// </summary>
    public bool udkbn<TYPE>(string name, TYPE value)
    {
        bool bre = false;
        foreach (object v in constParams)
        {
            if (v is con_param<TYPE>)
            {
                con_param<TYPE> gcon = v as con_param<TYPE>;
                if (gcon.varName == name)
                {
                    gcon.varValue = value;
                    bre = true;
                    break;
                }
            }
        }
        if (!bre)
        {
            constParams.Add(new con_param<TYPE>(name, value));
        }
        return bre;
    }
    protected abstract con_param_type udkcc(int index);
    public abstract int[] wguwv();
    protected abstract string wguwu();
    protected abstract ShaderMacro[] udkcb(int[] values);
    /// <summary>
    /// Disposes every cached pixel shader, vertex shader and reflection, then empties the caches.
    /// The next udkcg or udkch call recompiles with the current macros. currentPixelShaderName and
    /// currentVertexShaderName are left as they were.
    /// </summary>
    private void ReleaseShaders()
    {
        foreach (Dictionary<string, PixelShader> r in pixelShaderCache.Values)
        {
            foreach (PixelShader pix in r.Values)
            {
                pix.Dispose();
            }
            r.Clear();
        }
        pixelShaderCache.Clear();
        foreach (Dictionary<string, VertexShader> vs in vertexShaderCache.Values)
        {
            foreach (VertexShader vex in vs.Values)
            {
                vex.Dispose();
            }
            vs.Clear();
        }
        vertexShaderCache.Clear();
        foreach (ShaderReflection sr in constHandle.Values)
        {
            sr.Dispose();
        }
        constHandle.Clear();
        return;
    }
    /// <summary>
    /// Forwards an untyped parameter to udkbn with its concrete T, so it lands in the same typed
    /// entry. Only the eight listed types are handled; null or any other type is ignored without
    /// error.
    /// </summary>
    internal void udkbo(object parameter)
    {
        if (parameter is con_param<float>)
        {
            con_param<float> r = parameter as con_param<float>;
            udkbn<float>(r.varName, r.varValue);
            return;
        }
        if (parameter is con_param<int>)
        {
            con_param<int> r = parameter as con_param<int>;
            udkbn<int>(r.varName, r.varValue);
            return;
        }
        if (parameter is con_param<Matrix>)
        {
            con_param<Matrix> r = parameter as con_param<Matrix>;
            udkbn<Matrix>(r.varName, r.varValue);
            return;
        }
        if (parameter is con_param<RawVector2>)
        {
            con_param<RawVector2> r = parameter as con_param<RawVector2>;
            udkbn<RawVector2>(r.varName, r.varValue);
            return;
        }
        if (parameter is con_param<Vector3>)
        {
            con_param<Vector3> r = parameter as con_param<Vector3>;
            udkbn<Vector3>(r.varName, r.varValue);
            return;
        }
        if (parameter is con_param<Vector4>)
        {
            con_param<Vector4> r = parameter as con_param<Vector4>;
            udkbn<Vector4>(r.varName, r.varValue);
            return;
        }
        if (parameter is con_param<RawColor4>)
        {
            con_param<RawColor4> r = parameter as con_param<RawColor4>;
            udkbn<RawColor4>(r.varName, r.varValue);
            return;
        }
        if (parameter is con_param<gwujh>)
        {
            con_param<gwujh> r = parameter as con_param<gwujh>;
            udkbn<gwujh>(r.varName, r.varValue);
            return;
        }
    }

    /// <summary>
    /// A null array is ignored and keeps the current macros. macroValues is replaced before the
    /// release, so any shader compiled afterwards sees the new values.
    /// </summary>
    internal void udkbp(params int[] values)
    {
        if (values == null)
        {
            return;
        }
        bool flush = false;
        if (macroValues == null)
        {
            flush = true;
        }
        else if (!MacrosMatch(values))
        {
            flush = true;
        }
        macroValues = values;
        if (flush)
        {
            ReleaseShaders();
        }
    }

    /// <summary>
    /// src comes from wguww(), so it reflects macroValues before udkbp replaces them, while values
    /// holds the new set. For each index, udkcc picks the rule. Int32 requires exact text equality.
    /// MaxInt only requires the new value to be at most the compiled one: with definition "8", a
    /// new value of 5 keeps the cache and 9 forces a flush. Any other kind counts as a mismatch.
    /// </summary>
    private bool MacrosMatch(int[] values)
    {
        ShaderMacro[] src = wguww();
        if (compiledMacros == null || values.Length != compiledMacros.Length)
        {
            return false;
        }
        try
        {
            for (int bru = 0; bru < compiledMacros.Length; bru++)
            {
                switch (udkcc(bru))
                {
                    case con_param_type.Int32:
                        if (values[bru].ToString() != src[bru].Definition)
                        {
                            return false;
                        }
                        break;
                    case con_param_type.MaxInt:
                        if (values[bru] > int.Parse(src[bru].Definition))
                        {
                            return false;
                        }
                        break;
                    default:
                        return false;
                }
            }
        }
        catch (FormatException)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Copies the first entry matching both type and name into value. When nothing matches, value
    /// is left untouched and the method returns false.
    /// </summary>
    internal bool udkbr<TYPE>(string name, ref TYPE value)
    {
        foreach (object v in constParams)
        {
            if (v is con_param<TYPE>)
            {
                con_param<TYPE> r = v as con_param<TYPE>;
                if (r.varName == name)
                {
                    value = r.varValue;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Gathers entries named name[i] into slot i of the result. Example: for "w[2]" with name "w",
    /// '[' is at 1, ']' is at 3, and the text between them is "2", so the value goes to buff[2].
    /// The result is cut to the number of matches, so indices must run from 0 to count-1. Higher
    /// indices are dropped and gaps stay default.
    /// </summary>
    internal TYPE[] udkbs<TYPE>(string name)
    {
        TYPE[] buff = new TYPE[constParams.Count];
        int llen = 0;
        foreach (object v in constParams)
        {
            if (v is con_param<TYPE>)
            {
                con_param<TYPE> r = v as con_param<TYPE>;
                string s = r.varName;
                int num = s.LastIndexOf('[');
                if (0 <= num)
                {
                    // The search starts two characters past '[' so at least one index digit is
                    // required. "w[]" is skipped.
                    int num2 = s.IndexOf(']', num + 2);
                    if (0 <= num2 && s.Substring(0, num) == name)
                    {
                        string t = s.Substring(name.Length + 1, num2 - num - 1);
                        buff[int.Parse(t)] = r.varValue;
                        llen++;
                    }
                }
            }
        }
        // Pads with default elements until the byte size is a multiple of 16. Example: three
        // floats give 12 bytes, so (16-12)/4 = 1 element is added. With a 12-byte Vector3,
        // (16-12)/12 = 0, so nothing is added.
        int sz = Marshal.SizeOf((object)default(TYPE));
        int tsz = sz * llen;
        if (tsz % 16 != 0)
        {
            int tc = (16 - tsz % 16) / sz;
            int sidx = llen;
            llen += tc;
            if (buff.Length < llen)
            {
                Array.Resize(ref buff, llen);
            }
            for (int t = 0; t < tc; t++)
            {
                buff[sidx + t] = default(TYPE);
            }
        }
        // Trims the array, which was sized to the whole constParams count, down to the matched and
        // padded length.
        if (buff.Length != llen)
        {
            Array.Resize(ref buff, llen);
        }
        return buff;
    }

    /// <summary>
    /// Gives the interface the macros for an explicit value set rather than the stored macroValues.
    /// </summary>
    ShaderMacro[] gwujk.wguww(int[] values)
    {
        return udkcb(values);
    }

    string gwujk.wguwu()
    {
        return wguwu();
    }

    #region shader compilation templates
    /// <summary>
    /// udkcc returns one of these per macro index, and MacrosMatch uses it to choose between exact
    /// and upper-bound comparison.
    /// </summary>
    protected enum con_param_type
    {
        Int32, MaxInt
    }
    protected enum shader_type
    {
        Vertex, Pixel, Geometry
    }
    /// <summary>
    /// Holds one named constant. Its value is changed in place by udkbn.
    /// </summary>
    internal class con_param<T>
    {
        public string varName = null;
        public T varValue = default(T);
        public con_param(string name, T value)
        {
            varName = name;
            varValue = value;
        }
    }

    /// <summary>
    /// Rebuilds the macros from the current macroValues on every call; nothing is cached here.
    /// </summary>
    internal virtual ShaderMacro[] wguww()
    {
        return udkcb(macroValues);
    }
    /// <summary>
    /// By default every entry point compiles with optimization skipped. Subclasses can override per
    /// entry point.
    /// </summary>
    internal virtual ShaderFlags udkcd(string entryPoint)
    {
        return ShaderFlags.SkipOptimization;
    }
    /// <summary>
    /// Returns null when there is no engine. compiledMacros is set only after the engine's compile
    /// call returns, so a failed compile keeps the previous record for MacrosMatch. The profile
    /// string comes from udkbx.
    /// </summary>
    private ShaderBytecode CompileShader(string entryPoint, shader_type shaderType)
    {
        if (engine == null)
        {
            return null;
        }
        var ksq = wguww();
        var usw = udkcd(entryPoint);
        string nur = udkbx(shaderType);
        ShaderBytecode byc = (ShaderBytecode)engine.iovxh(wguwu(), entryPoint, nur, usw, false, ksq, SharpDX.D3DCompiler.EffectFlags.None);
        compiledMacros = ksq;
        return byc;
    }
    /// <summary>
    /// Compiles the entry point and creates the pixel shader on the engine's nfsqc. It then stores
    /// the shader under the entry-point name, and the bytecode goes back to the caller for
    /// reflection. udkcg calls this only after finding the name absent from the group.
    /// </summary>
    internal void udkbu(Dictionary<string, PixelShader> shaders, string entryPoint, out ShaderBytecode bytecode)
    {
        bytecode = CompileShader(entryPoint, shader_type.Pixel);
        var gpixelShader = new PixelShader(engine.nfsqc, bytecode.Data);
        gpixelShader.DebugName = entryPoint;
        PixelShader pp; if (shaders.ContainsKey(entryPoint) && shaders.TryGetValue(entryPoint, out pp)) { pp.Dispose(); }
        shaders.Add(entryPoint, gpixelShader);
    }
    private void CreateVertexShader(Dictionary<string, VertexShader> shaders, string entryPoint, out ShaderBytecode bytecode)
    {
        bytecode = CompileShader(entryPoint, shader_type.Vertex);
        var gvertexShader = new VertexShader(engine.nfsqc, bytecode.Data);
        gvertexShader.DebugName = entryPoint;
        VertexShader rs; if (shaders.ContainsKey(entryPoint) && shaders.TryGetValue(entryPoint, out rs)) { rs.Dispose(); }
        shaders.Add(entryPoint, gvertexShader);
    }

    /// <summary>
    /// Maps index through udkci, which returns it unchanged by default, to a name in
    /// pixelShaderNames. On a cache hit it only selects the name. On a miss it compiles, stores the
    /// shader, and rebuilds the reflection. The bytecode is disposed only after the
    /// ShaderReflection has been built from it.
    /// </summary>
    internal virtual void udkcg(int index)
    {
        Dictionary<string, PixelShader> groupPixelShaders = null;
        if (pixelShaderCache.ContainsKey(currentGroup))
        {
            groupPixelShaders = pixelShaderCache[currentGroup];
        }
        else
        {
            pixelShaderCache.Add(currentGroup, new Dictionary<string, PixelShader>());
            groupPixelShaders = pixelShaderCache[currentGroup];
        }
        int equa = udkci(index);
        if (groupPixelShaders.ContainsKey(pixelShaderNames[equa]))
        {
            currentPixelShaderName = pixelShaderNames[equa];
            return;
        }

        ShaderBytecode byc;
        string s = pixelShaderNames[equa];
        udkbu(groupPixelShaders, s, out byc);
        if (constHandle.ContainsKey(s))
        {
            constHandle[s].Dispose();
            constHandle[s] = new ShaderReflection(byc);
        }
        else
        {
            constHandle.Add(s, new ShaderReflection(byc));
        }

        currentPixelShaderName = s;
        byc.Dispose();
    }

    /// <summary>
    /// Works like udkcg for vertex shaders, except that index is used directly, with no udkci
    /// mapping.
    /// </summary>
    internal virtual void udkch(int index)
    {
        Dictionary<string, VertexShader> groupVertexShaders = null;
        if (vertexShaderCache.ContainsKey(currentGroup))
        {
            groupVertexShaders = vertexShaderCache[currentGroup];
        }
        else
        {
            vertexShaderCache.Add(currentGroup, new Dictionary<string, VertexShader>());
            groupVertexShaders = vertexShaderCache[currentGroup];
        }

        if (groupVertexShaders.ContainsKey(vertexShaderNames[index]))
        {
            currentVertexShaderName = vertexShaderNames[index];
            return;
        }

        ShaderBytecode byc;
        string s = vertexShaderNames[index];
        CreateVertexShader(groupVertexShaders, s, out byc);
        if (constHandle.ContainsKey(s))
        {
            constHandle[s].Dispose();
            constHandle[s] = new ShaderReflection(byc);
        }
        else
        {
            constHandle.Add(s, new ShaderReflection(byc));
        }

        currentVertexShaderName = s;
        byc.Dispose();
    }

    /// <summary>
    /// Identity by default, so pixel shader index and name index coincide unless a subclass remaps
    /// them.
    /// </summary>
    internal virtual int udkci(int index)
    {
        return index;
    }
    internal virtual void udkcj()
    {
    }
    internal virtual void udkck()
    {
    }
    /// <summary>
    /// Must be paired with udkcm, which pops both stacks; an unmatched udkcm throws because the
    /// stacks are empty. The vertex shader name is not saved.
    /// </summary>
    internal virtual void udkcl(int group)
    {
        groupStack.Push(currentGroup);
        currentGroup = group;
        pixelShaderNameStack.Push(currentPixelShaderName);
        udkcr();
    }
    internal virtual void udkcm()
    {
        currentGroup = groupStack.Pop();
        currentPixelShaderName = pixelShaderNameStack.Pop();
        udkcr();
    }
    /// <summary>
    /// The engine slots are snapshotted before the group is reset to 0, so udkco can later restore
    /// them. The udkcr and udkck hooks then run.
    /// </summary>
    internal virtual void udkcn()
    {
        udkcp();
        currentGroup = 0;
        udkcr();
        udkck();
    }
    /// <summary>
    /// Restores the snapshot and returns to group 0. The udkcj hook is not called here.
    /// </summary>
    internal virtual void udkco()
    {
        udkcq();
        currentGroup = 0;
    }
    /// <summary>
    /// Copies 16 vertex and 9 pixel shader references from the engine into the saved fields.
    /// </summary>
    internal virtual void udkcp()
    {
        savedVertexShader1 = engine.nfsrj;
        savedVertexShader2 = engine.nfsrk;
        savedVertexShader3 = engine.nfsrl;
        savedVertexShader4 = engine.nfsrm;
        savedVertexShader5 = engine.nfsrn;
        savedVertexShader6 = engine.nfsro;
        savedVertexShader7 = engine.nfsrp;
        savedVertexShader8 = engine.nfsrq;
        savedVertexShader9 = engine.nfsrr;
        savedVertexShader10 = engine.nfsrs;
        savedVertexShader11 = engine.nfsru;
        savedVertexShader12 = engine.nfsrv;
        savedVertexShader13 = engine.nfsrw;
        savedVertexShader14 = engine.nfsxg;
        savedVertexShader15 = engine.nfsrt;
        savedVertexShader16 = engine.nfsrx;
        savedPixelShader1 = engine.nfssa;
        savedPixelShader2 = engine.nfssb;
        savedPixelShader3 = engine.nfssf;
        savedPixelShader4 = engine.nfssg;
        savedPixelShader5 = engine.nfssh;
        savedPixelShader6 = engine.nfssi;
        savedPixelShader7 = engine.nfssj;
        savedPixelShader8 = engine.nfsxh;
        savedPixelShader9 = engine.nfssk;
    }
    /// <summary>
    /// Only non-null snapshots are written back, so a slot that was null at snapshot time keeps
    /// whatever was assigned since. Slots nfsxg and nfsxh are not restored from their snapshots;
    /// they are set to null at the end instead.
    /// </summary>
    internal virtual void udkcq()
    {
        if (savedVertexShader1 != null)
        {
            engine.nfsrj = savedVertexShader1;
        }
        if (savedVertexShader2 != null)
        {
            engine.nfsrk = savedVertexShader2;
        }
        if (savedVertexShader3 != null)
        {
            engine.nfsrl = savedVertexShader3;
        }
        if (savedVertexShader4 != null)
        {
            engine.nfsrm = savedVertexShader4;
        }
        if (savedVertexShader5 != null)
        {
            engine.nfsrn = savedVertexShader5;
        }
        if (savedVertexShader6 != null)
        {
            engine.nfsro = savedVertexShader6;
        }
        if (savedVertexShader7 != null)
        {
            engine.nfsrp = savedVertexShader7;
        }
        if (savedVertexShader8 != null)
        {
            engine.nfsrq = savedVertexShader8;
        }
        if (savedVertexShader9 != null)
        {
            engine.nfsrr = savedVertexShader9;
        }
        if (savedVertexShader10 != null)
        {
            engine.nfsrs = savedVertexShader10;
        }
        if (savedVertexShader11 != null)
        {
            engine.nfsru = savedVertexShader11;
        }
        if (savedVertexShader12 != null)
        {
            engine.nfsrv = savedVertexShader12;
        }
        if (savedVertexShader13 != null)
        {
            engine.nfsrw = savedVertexShader13;
        }
        if (savedVertexShader15 != null)
        {
            engine.nfsrt = savedVertexShader15;
        }
        if (savedVertexShader16 != null)
        {
            engine.nfsrx = savedVertexShader16;
        }
        if (savedPixelShader1 != null)
        {
            engine.nfssa = savedPixelShader1;
        }
        if (savedPixelShader2 != null)
        {
            engine.nfssb = savedPixelShader2;
        }
        if (savedPixelShader3 != null)
        {
            engine.nfssf = savedPixelShader3;
        }
        if (savedPixelShader4 != null)
        {
            engine.nfssg = savedPixelShader4;
        }
        if (savedPixelShader5 != null)
        {
            engine.nfssh = savedPixelShader5;
        }
        if (savedPixelShader6 != null)
        {
            engine.nfssi = savedPixelShader6;
        }
        if (savedPixelShader7 != null)
        {
            engine.nfssj = savedPixelShader7;
        }
        if (savedPixelShader9 != null)
        {
            engine.nfssk = savedPixelShader9;
        }

        engine.nfsxg = null;
        engine.nfsxh = null;
    }
    internal virtual void udkcr()
    {
    }
    #endregion
    /// <summary>
    /// After this call, udkbr finds nothing and udkbs returns only padding, if any.
    /// </summary>
    public void udkbw()
    {
        if (constParams != null)
        {
            constParams.Clear();
        }

        return;
    }
    /// <summary>
    /// Builds the compiler profile text from a per-stage prefix followed by a shared suffix. Any
    /// other stage value throws ArgumentException.
    /// </summary>
    protected static string udkbx(shader_type shaderType)
    {
        StringBuilder gc = new StringBuilder();
        switch (shaderType)
        {
            case shader_type.Pixel:
                gc.Append(gwujw.fmayd(7345));
                break;
            case shader_type.Vertex:
                gc.Append(gwujw.fmayd(7349));
                break;
            case shader_type.Geometry:
                gc.Append(gwujw.fmayd(7357));
                break;
            default:
                throw new ArgumentException(gwujw.fmayd(7337));
        }
        gc.Append(gwujw.fmayd(7314));
        return gc.ToString();
    }
    #endregion
}
