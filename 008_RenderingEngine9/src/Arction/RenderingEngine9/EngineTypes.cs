using System.Threading.Tasks;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Kinds of the engine's 2D and 3D draw data. TRIANGLELIST is 7: the value MakeIntensityDrawData stores for
    /// its static surface buffers, which DrawWithVertexAndIndexBufferData reads back as a number.
    /// </summary>
    internal enum DrawDataType
    {
        LineDrawDataArray = 0,
        LineDrawDataArray_Antialiased = 1,
        LineDrawDataArray_Dashed = 2,
        TriangleDrawDataArray = 3,
        GradientTriangleDrawDataArray = 4,
        WideLineDrawDataArray = 5,
        RectListNoBorders = 6,
        TRIANGLELIST = 7,
        TRIANGLELIST3D = 8,
        LINELIST = 9,
        LINESTRIP = 10,
        TriangleFan2D = 11,
        TriangleStrip2D = 12
    }

    /// <summary>
    /// Primitive of the 2D series draw data (SeriesDrawData.primitiveType): etttr separate lines, ettts a strip of
    /// thick lines, etttt separate thick line segments, etttu line strip, etttv triangle list, etttw triangle
    /// strip, etttx separate (textured) triangles, ettty points. The engine's files also call it DrawDataType2D,
    /// PrimitiveType9, AnnotationPrimitiveType, PointDataType and (in the files where DrawData is the series draw
    /// data) PrimitiveType, with the names below.
    /// </summary>
    internal enum dyhwc
    {
        etttr = 0,
        ettts = 1,
        etttt = 2,
        etttu = 3,
        etttv = 4,
        etttw = 5,
        etttx = 6,
        ettty = 7,
        IntensitySeries = 8,

        LineL = etttr,
        LineS = etttu,
        LineV = ettty,
        linesThickSegments = etttt,
        lineThickStrip = ettts,
        TriangleF = etttv,
        imageXYZWUV = etttx,
        TriangleList = etttv,
        LineSegments = etttr,
        LineList = etttr,
        LineStrip = etttu,
        LineList2D = etttt,
        LineStrip2D = ettts,
        Point = ettty,
        Triangles = etttv,
        BitmapPoint = etttx,
        DotPoint = ettty,
        PointPaint = etttv,
        ShapePaint = etttv,
        Triangles0 = etttv,
        Triangles4 = etttx
    }

    // Names the engine's files use for its index mode (RenderingEngine9.wnjaz): mniuv keeps 16-bit indices,
    // mniuw 32-bit ones (chosen from the device's largest vertex index).
    internal static class RenderingEngineType
    {
        internal const RenderingEngine9.wnjaz DirectX9_16bit = RenderingEngine9.wnjaz.mniuv;
    }

    internal static class RenderType
    {
        internal const RenderingEngine9.wnjaz SharpDx = RenderingEngine9.wnjaz.mniuv;
        internal const RenderingEngine9.wnjaz Slimdx = RenderingEngine9.wnjaz.mniuw;
    }

    internal static class RenderingEngine9Mode
    {
        internal const RenderingEngine9.wnjaz Compatibility = RenderingEngine9.wnjaz.mniuw;
    }

    internal static class D3DDeviceFeatures
    {
        internal const RenderingEngine9.wnjaz Direct3D9 = RenderingEngine9.wnjaz.mniuw;
    }

    /// <summary>
    /// Floating-point precision of the calling thread under the names of the device creation code: the precision
    /// is read before and after the device is created and put back to double when the device lowered it.
    /// </summary>
    internal static class dyhwd
    {
        internal enum ddenw
        {
            onfkn = FloatingPointControl.PrecisionControl.Precision53
        }

        internal static int wsxuk()
        {
            return FloatingPointControl.GetPrecision();
        }

        internal static void wsxuj(ddenw precision)
        {
            FloatingPointControl.SetPrecision((FloatingPointControl.PrecisionControl)precision);
        }
    }

    /// <summary>
    /// Rendering helper the engine keeps a field for; none of its files calls a member of it.
    /// </summary>
    internal class dyhvu
    {
    }

    /// <summary>
    /// Effect parameter names. They are hidden strings like the engine's other shader names (see StringTable):
    /// the table is not part of the source, so they are null.
    /// </summary>
    internal static class EffectValue
    {
        internal static string WorldViewProjection { get { return null; } }
    }

    /// <summary>
    /// Size record kept in the Tag of the engine's vertex and index buffers: the allocated size in bytes and the
    /// number of vertices or indices written last.
    /// </summary>
    internal partial class BufferInfo
    {
        internal int allocatedSize;
        internal int usedCount;
    }
}
