/*
 * Declares helper types nested in the DirectX 9 engine. One is a callback taking a DxTexture,
 * which DxTexture invokes on itself during disposal. The other is a struct bundling vertex and
 * index arrays, their counts, a clear flag, an array of points, and an event used to signal that a
 * vertex copy finished.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

using SharpDX.Direct3D9;
using SharpDX.DXGI;

using Device = SharpDX.Direct3D9.Device;
using Rectangle = System.Drawing.Rectangle;
using WpfImage = System.Windows.Controls.Image;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// DirectX9 Rendering engine for LightningChart.
    /// </summary>
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        internal delegate void LRTexDispCB(DxTexture tex);
        internal struct LRVVData
        {
            internal Vertex3DNormalPointSize[] VertexData;
            internal uint[] IndexData;
            internal int IndexCount;
            internal int VertexCount;
            internal bool ClearVertex;
            internal SharpDX.Vector3[] Rect;
            internal ManualResetEvent VertexCopyDone;
        }
    }
}
