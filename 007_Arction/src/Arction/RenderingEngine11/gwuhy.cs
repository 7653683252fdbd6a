// gwuji is DispatcherTimerTickEventManager under its obfuscated name.
global using gwuji = DispatcherTimerTickEventManager;

using System;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace Arction.RenderingEngine11
{
    /// <summary>A buffer of the <see cref="BufferPool"/> and its bookkeeping: size, stride, busy state and frames.</summary>
    internal sealed class gwuhy
    {
        /// <summary>Debug mode of the pool: descriptors keep the data object they were last sent from.</summary>
        internal static bool pkikr;

        private readonly BufferPool m_pool;
        /// <summary>The data object last sent into the buffer (debug mode only).</summary>
        internal gwuie biwtx;
        /// <summary>Taken and not yet released.</summary>
        internal bool biwty;
        /// <summary>Size of the buffer in bytes.</summary>
        internal int biwtz;
        /// <summary>The descriptor holds a live buffer.</summary>
        internal bool biwua;
        internal Buffer biwub;
        /// <summary>Keeps its data object when the buffer is found too small.</summary>
        internal bool biwue;
        /// <summary>Frame of the last upload (-1: none).</summary>
        internal long biwuf = -1;
        /// <summary>Frame in which the descriptor was last taken or released.</summary>
        internal uint biwui;
        /// <summary>Element size (stride) in bytes.</summary>
        internal int biwuj;
        /// <summary>The descriptor is in the pool's list.</summary>
        internal bool pkila;
        /// <summary>Bytes written by the last send.</summary>
        internal int pkikm;

        /// <summary>A new descriptor, taken in the pool's current frame.</summary>
        internal gwuhy(BufferPool pool, Buffer buffer, int stride)
        {
            m_pool = pool;
            biwuj = stride;
            exubs(buffer, buffer == null ? 0 : buffer.Description.SizeInBytes, (uint)pool.CurrentFrameId);
        }

        /// <summary>Releases the buffer; the descriptor then holds none.</summary>
        internal void exubr(bool disposing)
        {
            if (disposing)
                biwub?.Dispose();
            biwub = null;
            biwua = false;
            biwty = false;
            biwtx = null;
        }

        /// <summary>Takes a new buffer of the given size, in use from the given frame.</summary>
        internal void exubs(Buffer buffer, int size, uint frameId)
        {
            biwub = buffer;
            biwtz = size;
            biwua = buffer != null;
            exubu(frameId);
        }

        /// <summary>Returns the descriptor in the given frame.</summary>
        internal void exubt(uint frameId)
        {
            biwty = false;
            biwui = frameId;
        }

        /// <summary>Takes the descriptor in the given frame.</summary>
        internal void exubu(uint frameId)
        {
            biwty = true;
            biwui = frameId;
        }

        /// <summary>Records an upload in the given frame.</summary>
        internal void exubv(uint frameId)
        {
            biwuf = frameId;
        }

        /// <summary>Frames since the descriptor was last taken or released.</summary>
        internal long exubx(uint frameId)
        {
            return (long)frameId - biwui;
        }
    }

    /// <summary>Kind of buffer the pool creates: usage, binding, CPU access and options.</summary>
    internal sealed class gwuhx
    {
        /// <summary>Dynamic vertex buffer written by the CPU.</summary>
        internal static readonly gwuhx bddts = new gwuhx(BindFlags.VertexBuffer, CpuAccessFlags.Write, ResourceUsage.Dynamic, ResourceOptionFlags.None);

        internal readonly BindFlags bddtu;
        internal readonly CpuAccessFlags bddtv;
        internal readonly ResourceUsage bddtw;
        internal readonly ResourceOptionFlags bddtx;

        internal gwuhx(BindFlags bindFlags, CpuAccessFlags cpuAccess, ResourceUsage usage, ResourceOptionFlags options)
        {
            bddtu = bindFlags;
            bddtv = cpuAccess;
            bddtw = usage;
            bddtx = options;
        }
    }

    /// <summary>Data the pool sends to the GPU: element count and size, the data and its descriptor.</summary>
    internal class gwuie
    {
        internal gwuhy srnud;
        /// <summary>Number of elements.</summary>
        internal int srnuk;
        /// <summary>Element size (stride) in bytes.</summary>
        internal int srnun;
        /// <summary>The element array (its element type picks the upload at run time).</summary>
        internal dynamic ogdgg;
        /// <summary>Type code of <see cref="ogdgi"/>.</summary>
        internal TypeCode ogdgh;
        internal object ogdgi;
        internal bool VertexDataDirty = true;
    }

    /// <summary>Checks of the pool's invariants.</summary>
    internal static class gwujr
    {
        /// <summary>A failed check raises an exception with the given message.</summary>
        internal static void unlht(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }
    }
}

internal partial class DispatcherTimerTickEventManager
{
    internal static void qybtv(object source, System.Windows.IWeakEventListener listener) => AddListener(source, listener);

    internal static void qybtw(object source, System.Windows.IWeakEventListener listener) => RemoveListener(source, listener);
}

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11
    {
        /// <summary>The engine's dispatcher, as the buffer pool names it.</summary>
        internal System.Windows.Threading.Dispatcher bjikj => RenderDispatcher;

        /// <summary>Uploads the element array of a pool data object.</summary>
        internal static void UpdateCpuWritableBuffer(SharpDX.Direct3D11.DeviceContext context, Buffer buffer, gwuie data)
        {
            UpdateCpuWritableBuffer(context, buffer, data.ogdgg);
        }
    }
}
