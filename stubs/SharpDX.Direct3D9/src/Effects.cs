// Stand-in for SharpDX.Direct3D9 (not served by NuGet): effects, sprites, fonts, lines and meshes of the device
// (a host this machine lacks). There is no shader compiler here: an effect keeps its program as it was given,
// the technique, the values and the textures set on it, and counts its passes; nothing is drawn.
// See StandInDevice.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SharpDX.Mathematics.Interop;

namespace SharpDX.Direct3D9
{
    public struct Macro
    {
        public string Name;
        public string Definition;

        public Macro(string name, string definition)
        {
            Name = name;
            Definition = definition;
        }
    }

    public abstract class Include
    {
    }

    /// <summary>Names a technique or a parameter of an effect.</summary>
    public class EffectHandle
    {
        public EffectHandle(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public static implicit operator EffectHandle(string name)
        {
            return name == null ? null : new EffectHandle(name);
        }
    }

    /// <summary>Reads an effect's source; "compiling" puts its macros in front as #define lines.</summary>
    public class EffectCompiler : ComObject
    {
        private readonly string source;

        private EffectCompiler(string source) : base(IntPtr.Zero)
        {
            this.source = source;
        }

        public static EffectCompiler FromStream(Stream stream, Macro[] defines, Include includeFile, ShaderFlags flags)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            var text = new StringBuilder();
            foreach (var define in defines ?? new Macro[0])
            {
                if (define.Name != null)
                    text.Append("#define ").Append(define.Name).Append(' ').Append(define.Definition).Append('\n');
            }
            text.Append(new StreamReader(stream).ReadToEnd());
            return new EffectCompiler(text.ToString());
        }

        public DataStream CompileEffect(ShaderFlags flags)
        {
            return DataStream.Create(Encoding.UTF8.GetBytes(source), true, false);
        }
    }

    public class Effect : ComObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Dictionary<string, BaseTexture> textures = new Dictionary<string, BaseTexture>();
        private int pass = -1;
        private bool begun;

        private Effect(Device device, byte[] program) : base(IntPtr.Zero)
        {
            Device = device;
            Program = program;
        }

        public static Effect FromStream(Device device, Stream stream, ShaderFlags flags)
        {
            return FromStream(device, stream, null, null, null, flags);
        }

        public static Effect FromStream(Device device, Stream stream, Macro[] preprocessorDefines, Include includeFile, string skipConstants, ShaderFlags flags)
        {
            if (device == null || stream == null)
                throw new ArgumentNullException(device == null ? "device" : "stream");
            var program = new MemoryStream();
            stream.CopyTo(program);
            return new Effect(device, program.ToArray());
        }

        public Device Device { get; private set; }

        /// <summary>The effect's program as it was read.</summary>
        public byte[] Program { get; private set; }

        public object Tag { get; set; }

        public EffectHandle Technique { get; set; }

        public void SetValue<T>(EffectHandle parameter, T value) where T : struct
        {
            values[parameter.Name] = value;
        }

        public void SetValue<T>(EffectHandle parameter, T[] values) where T : struct
        {
            this.values[parameter.Name] = values.Clone();
        }

        public T GetValue<T>(EffectHandle parameter) where T : struct
        {
            object value;
            return values.TryGetValue(parameter.Name, out value) && value is T ? (T)value : default(T);
        }

        public void SetTexture(EffectHandle parameter, BaseTexture texture)
        {
            textures[parameter.Name] = texture;
        }

        public BaseTexture GetTexture(EffectHandle parameter)
        {
            BaseTexture texture;
            return textures.TryGetValue(parameter.Name, out texture) ? texture : null;
        }

        /// <summary>Starts the technique; every technique of the stand-in has one pass.</summary>
        public int Begin()
        {
            if (begun)
                throw new SharpDXException(ResultCode.InvalidCall);
            begun = true;
            return 1;
        }

        public void BeginPass(int pass)
        {
            if (!begun || this.pass >= 0 || pass != 0)
                throw new SharpDXException(ResultCode.InvalidCall);
            this.pass = pass;
        }

        public void CommitChanges()
        {
        }

        public void EndPass()
        {
            if (pass < 0)
                throw new SharpDXException(ResultCode.InvalidCall);
            pass = -1;
        }

        public void End()
        {
            if (!begun)
                throw new SharpDXException(ResultCode.InvalidCall);
            begun = false;
            pass = -1;
        }
    }

    public class Sprite : ComObject
    {
        private bool begun;

        public Sprite(Device device) : base(IntPtr.Zero)
        {
            Device = device;
            Transform = new RawMatrix { M11 = 1f, M22 = 1f, M33 = 1f, M44 = 1f };
        }

        public Device Device { get; private set; }

        public RawMatrix Transform { get; set; }

        public void Begin(SpriteFlags flags)
        {
            if (begun)
                throw new SharpDXException(ResultCode.InvalidCall);
            begun = true;
        }

        public void Draw(Texture texture, RawColorBGRA color, RawRectangle? sourceRect, RawVector3? center, RawVector3? position)
        {
            if (!begun)
                throw new SharpDXException(ResultCode.InvalidCall);
        }

        public void Flush()
        {
        }

        public void End()
        {
            if (!begun)
                throw new SharpDXException(ResultCode.InvalidCall);
            begun = false;
        }
    }

    /// <summary>A text drawer over a GDI+ font: measures text as GDI+ does; drawing draws nothing.</summary>
    public class Font : ComObject
    {
        private readonly System.Drawing.Font font;

        public Font(Device device, System.Drawing.Font font) : base(IntPtr.Zero)
        {
            if (font == null)
                throw new ArgumentNullException("font");
            Device = device;
            this.font = (System.Drawing.Font)font.Clone();
        }

        public Device Device { get; private set; }

        public RawRectangle MeasureText(Sprite sprite, string text, FontDrawFlags drawFlags)
        {
            using (var bitmap = new System.Drawing.Bitmap(1, 1))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                var size = graphics.MeasureString(text ?? "", font, new System.Drawing.PointF(0, 0), System.Drawing.StringFormat.GenericTypographic);
                return new RawRectangle(0, 0, (int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
            }
        }

        /// <summary>Returns the height of the text drawn, as Direct3D does.</summary>
        public int DrawText(Sprite sprite, string text, RawRectangle rect, FontDrawFlags drawFlags, RawColorBGRA color)
        {
            var measured = MeasureText(sprite, text, drawFlags);
            return measured.Bottom - measured.Top;
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
                font.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>A line drawer: keeps its pattern, width and antialiasing.</summary>
    public class Line : ComObject
    {
        public Line(Device device) : base(IntPtr.Zero)
        {
            Device = device;
            Pattern = -1;
            PatternScale = 1f;
            Width = 1f;
        }

        public Device Device { get; private set; }
        public bool Antialias { get; set; }
        public int Pattern { get; set; }
        public float PatternScale { get; set; }
        public float Width { get; set; }

        private bool begun;

        public void Begin()
        {
            if (begun)
                throw new SharpDXException(ResultCode.InvalidCall);
            begun = true;
        }

        public void Draw<T>(T[] vertexList, RawColorBGRA color) where T : struct
        {
            if (!begun)
                throw new SharpDXException(ResultCode.InvalidCall);
        }

        public void DrawTransform<T>(T[] vertexList, RawMatrix transform, RawColorBGRA color) where T : struct
        {
            if (!begun)
                throw new SharpDXException(ResultCode.InvalidCall);
        }

        public void End()
        {
            if (!begun)
                throw new SharpDXException(ResultCode.InvalidCall);
            begun = false;
        }
    }

    /// <summary>A mesh of vertices in the flexible vertex format; its vertex buffer holds them.</summary>
    public class Mesh : ComObject
    {
        private readonly VertexBuffer vertexBuffer;

        public Mesh(Device device, int vertexCount, VertexFormat format) : base(IntPtr.Zero)
        {
            int size = 0;
            if ((format & VertexFormat.Position) != 0) size += 12;
            if ((format & VertexFormat.Normal) != 0) size += 12;
            if ((format & VertexFormat.Diffuse) != 0) size += 4;
            size += 8 * (((int)(format & VertexFormat.TextureCountMask)) >> 8);
            vertexBuffer = new VertexBuffer(device, size * vertexCount, Usage.None, format, Pool.Managed);
        }

        /// <summary>A reference to the mesh's vertex buffer; the caller disposes it.</summary>
        public VertexBuffer VertexBuffer { get { return vertexBuffer.Share(); } }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
                vertexBuffer.Dispose();
            base.Dispose(disposing);
        }
    }
}
