// Written for this build from its callers (SurfaceGridSeries3D's row and column inserts): the surface grid's engine
// calls with the new row's world vectors, which 006's engine takes as the new heights (coordsWY).
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.WinForms.Charting
{
    internal static partial class RenderingEngineExtensions
    {
        /// <summary>The heights (world Y) of the new row's vectors, in order.</summary>
        private static float[] ToCoordsWY(Vector3[][] vectors)
        {
            int count = 0;
            foreach (Vector3[] line in vectors)
                count += line.Length;
            float[] coordsWY = new float[count];
            int index = 0;
            foreach (Vector3[] line in vectors)
                foreach (Vector3 vector in line)
                    coordsWY[index++] = vector.Y;
            return coordsWY;
        }

        internal static void UpdateSurfaceGridSeries3DDrawData(this IRenderingEngine rd, ref DrawData sourceData, ref DrawData surface, ref DrawData surfaceCache,
            ref object vbStaticSurface, ref object ibStaticSurface, ref Vector3[][] surfaceVectors, ref DrawDataType3D drawDataType, ref float[,] surfaceData,
            int colCount, int rowCount, int newDataCopyCount, bool suppressLighting, bool oppositeNormals, bool useVertexBuffers, bool useExistingIndexBuffers)
        {
            float[] coordsWY = ToCoordsWY(surfaceVectors);
            rd.UpdateSurfaceGridSeries3DDrawData(ref sourceData, ref surface, ref surfaceCache, ref vbStaticSurface, ref ibStaticSurface, ref coordsWY, ref drawDataType,
                ref surfaceData, colCount, rowCount, newDataCopyCount, suppressLighting, oppositeNormals, useVertexBuffers, useExistingIndexBuffers);
        }

        internal static void InsertRowBackAndScrollToSurfaceGrid3DIndexedDrawData(this IRenderingEngine rd, DrawData drawData, int colCount, int rowCount,
            int newDataCopyCount, bool suppressLighting, bool oppositeNormals, ref Vector3[][] surfaceVectors)
        {
            float[] coordsWY = ToCoordsWY(surfaceVectors);
            rd.InsertRowBackAndScrollToSurfaceGrid3DIndexedDrawData(drawData, colCount, rowCount, newDataCopyCount, suppressLighting, oppositeNormals, ref coordsWY);
        }

        internal static void InsertRowBackAndScrollToSurfaceGrid3DTriangleDrawData(this IRenderingEngine rd, DrawData drawData, int colCount, int rowCount,
            int newDataCopyCount, bool suppressLighting, bool oppositeNormals, int cellRow, float[] coordsAtRow, ref Vector3[][] surfaceVectors)
        {
            float[] coordsWY = ToCoordsWY(surfaceVectors);
            rd.InsertRowBackAndScrollToSurfaceGrid3DTriangleDrawData(drawData, colCount, rowCount, newDataCopyCount, suppressLighting, oppositeNormals, cellRow, coordsAtRow, ref coordsWY);
        }
    }
}
