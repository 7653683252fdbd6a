// Stand-in for SharpDX.Direct3D9 (not served by NuGet): the device's resources. Surfaces, textures, vertex and
// index buffers keep their contents in memory of their own, so a lock gives back what an earlier lock wrote;
// nothing reaches a graphics card (this machine has none). See StandInDevice.cs.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using SharpDX.Mathematics.Interop;

namespace SharpDX.Direct3D9
{
    /// <summary>Memory of a resource, shared by every wrapper handed out for it and freed with the last one.</summary>
    internal sealed class StandInMemory
    {
        private int references = 1;

        public StandInMemory(int size)
        {
            Size = Math.Max(size, 1);
            Pointer = Marshal.AllocHGlobal(Size);
            Utilities.ClearMemory(Pointer, 0, Size);
        }

        public IntPtr Pointer { get; private set; }
        public int Size { get; private set; }

        public StandInMemory AddReference()
        {
            Interlocked.Increment(ref references);
            return this;
        }

        public void Release()
        {
            if (Interlocked.Decrement(ref references) == 0)
            {
                Marshal.FreeHGlobal(Pointer);
                Pointer = IntPtr.Zero;
            }
        }

        public DataStream Open(int offset, int size, LockFlags flags)
        {
            if (offset < 0 || offset > Size)
                throw new SharpDXException(ResultCode.InvalidCall);
            if (size <= 0 || offset + size > Size)
                size = Size - offset;
            return new DataStream(Pointer + offset, size, true, (flags & LockFlags.ReadOnly) == 0);
        }
    }

    public abstract class Resource : ComObject
    {
        internal Resource(Device device) : base(IntPtr.Zero)
        {
            Device = device;
        }

        public Device Device { get; private set; }

        public object Tag { get; set; }

        public int Priority { get; set; }
    }

    public abstract class BaseTexture : Resource
    {
        internal BaseTexture(Device device) : base(device)
        {
        }

        public abstract int LevelCount { get; }

        /// <summary>Writes the first level of a 32-bit ARGB texture as a picture (BMP, PNG or JPEG) into a new stream,
        /// read from its start (the persistent layers take their picture this way).</summary>
        public static Stream ToStream(BaseTexture texture, ImageFileFormat format)
        {
            var source = (Texture)texture;
            SurfaceDescription description = source.GetLevelDescription(0);
            var stream = new MemoryStream();
            using (var bitmap = new System.Drawing.Bitmap(description.Width, description.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                var bits = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                    System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                DataStream data;
                DataRectangle rectangle = source.LockRectangle(0, LockFlags.ReadOnly, out data);
                byte[] row = new byte[bitmap.Width * 4];
                for (int y = 0; y < bitmap.Height; y++)
                {
                    data.Position = y * rectangle.Pitch;
                    data.Read(row, 0, row.Length);
                    Marshal.Copy(row, 0, bits.Scan0 + y * bits.Stride, row.Length);
                }
                source.UnlockRectangle(0);
                data.Dispose();
                bitmap.UnlockBits(bits);
                bitmap.Save(stream, format == ImageFileFormat.Png ? System.Drawing.Imaging.ImageFormat.Png
                    : format == ImageFileFormat.Jpg ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Bmp);
            }
            stream.Position = 0;
            return stream;
        }
    }

    public struct SurfaceDescription
    {
        public Format Format;
        public ResourceType Type;
        public Usage Usage;
        public Pool Pool;
        public MultisampleType MultiSampleType;
        public int MultiSampleQuality;
        public int Width;
        public int Height;
    }

    public class Surface : Resource
    {
        private readonly StandInMemory memory;
        private bool locked;

        internal Surface(Device device, int width, int height, Format format, Usage usage, Pool pool, MultisampleType multisample)
            : this(device, new StandInMemory(width * height * BytesPerPixel(format)), new SurfaceDescription
            {
                Format = format, Type = ResourceType.Surface, Usage = usage, Pool = pool, MultiSampleType = multisample,
                Width = width, Height = height
            })
        {
            if (width <= 0 || height <= 0)
                throw new SharpDXException(ResultCode.InvalidCall);
        }

        private Surface(Device device, StandInMemory memory, SurfaceDescription description) : base(device)
        {
            this.memory = memory;
            Description = description;
        }

        public SurfaceDescription Description { get; private set; }

        internal int Pitch { get { return Description.Width * BytesPerPixel(Description.Format); } }

        /// <summary>A second wrapper of the same surface, as Direct3D hands out from its getters.</summary>
        internal Surface Share()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Surface");
            return new Surface(Device, memory.AddReference(), Description);
        }

        public static Surface CreateRenderTarget(Device device, int width, int height, Format format, MultisampleType multisampleType, int multisampleQuality, bool lockable)
        {
            return new Surface(device, width, height, format, Usage.RenderTarget, Pool.Default, multisampleType);
        }

        public static Surface CreateDepthStencil(Device device, int width, int height, Format format, MultisampleType multisampleType, int multisampleQuality, bool discard)
        {
            return new Surface(device, width, height, format, Usage.DepthStencil, Pool.Default, multisampleType);
        }

        public static Surface CreateOffscreenPlain(Device device, int width, int height, Format format, Pool pool)
        {
            return new Surface(device, width, height, format, Usage.None, pool, MultisampleType.None);
        }

        public DataRectangle LockRectangle(LockFlags flags)
        {
            DataStream stream;
            DataRectangle rectangle = LockRectangle(flags, out stream);
            stream.Dispose();
            return rectangle;
        }

        public DataRectangle LockRectangle(LockFlags flags, out DataStream stream)
        {
            if (locked)
                throw new SharpDXException(ResultCode.InvalidCall);
            locked = true;
            stream = memory.Open(0, memory.Size, flags);
            return new DataRectangle(memory.Pointer, Pitch);
        }

        public void UnlockRectangle()
        {
            if (!locked)
                throw new SharpDXException(ResultCode.InvalidCall);
            locked = false;
        }

        internal void FillWith(int value)
        {
            int bytes = BytesPerPixel(Description.Format);
            byte[] pixel = BitConverter.GetBytes(value);
            byte[] row = new byte[Pitch];
            for (int i = 0; i < row.Length; i++)
                row[i] = pixel[i % bytes];
            for (int y = 0; y < Description.Height; y++)
                Marshal.Copy(row, 0, memory.Pointer + y * Pitch, row.Length);
        }

        /// <summary>Copies a rectangle of the source (all of it when null), scaled to the nearest pixel, into a rectangle of this surface.</summary>
        internal void CopyFrom(Surface source, RawRectangle? sourceRectangle, RawRectangle? destRectangle)
        {
            if (BytesPerPixel(source.Description.Format) != BytesPerPixel(Description.Format))
                throw new SharpDXException(ResultCode.InvalidCall);
            RawRectangle from = sourceRectangle ?? new RawRectangle(0, 0, source.Description.Width, source.Description.Height);
            RawRectangle to = destRectangle ?? new RawRectangle(0, 0, Description.Width, Description.Height);
            int bytes = BytesPerPixel(Description.Format);
            int toWidth = to.Right - to.Left, toHeight = to.Bottom - to.Top;
            int fromWidth = from.Right - from.Left, fromHeight = from.Bottom - from.Top;
            if (toWidth <= 0 || toHeight <= 0 || fromWidth <= 0 || fromHeight <= 0)
                return;
            byte[] pixel = new byte[bytes];
            for (int y = 0; y < toHeight; y++)
            {
                int sy = from.Top + y * fromHeight / toHeight;
                for (int x = 0; x < toWidth; x++)
                {
                    int sx = from.Left + x * fromWidth / toWidth;
                    Marshal.Copy(source.memory.Pointer + sy * source.Pitch + sx * bytes, pixel, 0, bytes);
                    Marshal.Copy(pixel, 0, memory.Pointer + (to.Top + y) * Pitch + (to.Left + x) * bytes, bytes);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
                memory.Release();
            base.Dispose(disposing);
        }

        internal static int BytesPerPixel(Format format)
        {
            switch (format)
            {
                case Format.A8:
                case Format.L8:
                    return 1;
                case Format.R5G6B5:
                case Format.D16:
                case Format.Index16:
                    return 2;
                case Format.R8G8B8:
                    return 3;
                case Format.A32B32G32R32F:
                    return 16;
                default:
                    return 4;
            }
        }
    }

    public class Texture : BaseTexture
    {
        private readonly Surface[] levels;

        public Texture(Device device, int width, int height, int levelCount, Usage usage, Format format, Pool pool)
            : base(device)
        {
            if (width <= 0 || height <= 0)
                throw new SharpDXException(ResultCode.InvalidCall);
            int count = 1;
            for (int w = width, h = height; (w > 1 || h > 1) && (levelCount == 0 || count < levelCount); count++)
            {
                w = Math.Max(1, w / 2);
                h = Math.Max(1, h / 2);
            }
            levels = new Surface[count];
            for (int i = 0; i < count; i++)
            {
                levels[i] = new Surface(device, Math.Max(1, width >> i), Math.Max(1, height >> i), format, usage, pool, MultisampleType.None);
            }
        }

        public override int LevelCount { get { return levels.Length; } }

        /// <summary>Reads a picture (BMP, PNG, JPEG, GIF) into a 32-bit ARGB texture of one level.</summary>
        public static Texture FromStream(Device device, Stream stream)
        {
            using (var bitmap = new System.Drawing.Bitmap(stream))
            {
                var texture = new Texture(device, bitmap.Width, bitmap.Height, 1, Usage.None, Format.A8R8G8B8, Pool.Managed);
                var bits = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                    System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                DataStream data;
                texture.LockRectangle(0, LockFlags.None, out data);
                for (int y = 0; y < bitmap.Height; y++)
                {
                    byte[] row = new byte[bitmap.Width * 4];
                    Marshal.Copy(bits.Scan0 + y * bits.Stride, row, 0, row.Length);
                    data.Position = y * texture.levels[0].Pitch;
                    data.Write(row, 0, row.Length);
                }
                texture.UnlockRectangle(0);
                data.Dispose();
                bitmap.UnlockBits(bits);
                return texture;
            }
        }

        public SurfaceDescription GetLevelDescription(int level)
        {
            return levels[level].Description;
        }

        public Surface GetSurfaceLevel(int level)
        {
            return levels[level].Share();
        }

        public DataRectangle LockRectangle(int level, LockFlags flags)
        {
            return levels[level].LockRectangle(flags);
        }

        public DataRectangle LockRectangle(int level, LockFlags flags, out DataStream stream)
        {
            return levels[level].LockRectangle(flags, out stream);
        }

        public void UnlockRectangle(int level)
        {
            levels[level].UnlockRectangle();
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                foreach (var level in levels)
                    level.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public struct VertexBufferDescription
    {
        public Format Format;
        public ResourceType Type;
        public Usage Usage;
        public Pool Pool;
        public int SizeInBytes;
        public VertexFormat Fvf;
    }

    public struct IndexBufferDescription
    {
        public Format Format;
        public ResourceType Type;
        public Usage Usage;
        public Pool Pool;
        public int SizeInBytes;
    }

    public class VertexBuffer : Resource
    {
        private readonly StandInMemory memory;

        public VertexBuffer(Device device, int sizeInBytes, Usage usage, VertexFormat format, Pool pool)
            : this(device, new StandInMemory(sizeInBytes), new VertexBufferDescription
            {
                Format = Format.Unknown, Type = ResourceType.VertexBuffer, Usage = usage, Pool = pool, SizeInBytes = sizeInBytes, Fvf = format
            })
        {
        }

        private VertexBuffer(Device device, StandInMemory memory, VertexBufferDescription description) : base(device)
        {
            this.memory = memory;
            Description = description;
        }

        /// <summary>A second wrapper of the same buffer.</summary>
        internal VertexBuffer Share()
        {
            return new VertexBuffer(Device, memory.AddReference(), Description);
        }

        public VertexBufferDescription Description { get; private set; }

        public DataStream Lock(int offsetToLock, int sizeToLock, LockFlags lockFlags)
        {
            return memory.Open(offsetToLock, sizeToLock, lockFlags);
        }

        public void Unlock()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
                memory.Release();
            base.Dispose(disposing);
        }
    }

    public class IndexBuffer : Resource
    {
        private readonly StandInMemory memory;

        public IndexBuffer(Device device, int sizeInBytes, Usage usage, Pool pool, bool sixteenBit) : base(device)
        {
            memory = new StandInMemory(sizeInBytes);
            Description = new IndexBufferDescription
            {
                Format = sixteenBit ? Format.Index16 : Format.Index32, Type = ResourceType.IndexBuffer, Usage = usage, Pool = pool, SizeInBytes = sizeInBytes
            };
        }

        public IndexBufferDescription Description { get; private set; }

        public DataStream Lock(int offsetToLock, int sizeToLock, LockFlags lockFlags)
        {
            return memory.Open(offsetToLock, sizeToLock, lockFlags);
        }

        public void Unlock()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
                memory.Release();
            base.Dispose(disposing);
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VertexElement
    {
        public short Stream;
        public short Offset;
        public DeclarationType Type;
        public DeclarationMethod Method;
        public DeclarationUsage Usage;
        public byte UsageIndex;

        /// <summary>Closes an element list.</summary>
        public static readonly VertexElement VertexDeclarationEnd = new VertexElement(255, 0, DeclarationType.Unused, DeclarationMethod.Default, DeclarationUsage.Position, 0);

        public VertexElement(short stream, short offset, DeclarationType type, DeclarationMethod method, DeclarationUsage usage, byte usageIndex)
        {
            Stream = stream;
            Offset = offset;
            Type = type;
            Method = method;
            Usage = usage;
            UsageIndex = usageIndex;
        }
    }

    public class VertexDeclaration : ComObject
    {
        public VertexDeclaration(Device device, VertexElement[] elements) : base(IntPtr.Zero)
        {
            if (elements == null || elements.Length == 0 || elements[elements.Length - 1].Stream != 255)
                throw new SharpDXException(ResultCode.InvalidCall);
            Device = device;
            Elements = (VertexElement[])elements.Clone();
        }

        public Device Device { get; private set; }

        public VertexElement[] Elements { get; private set; }
    }
}
