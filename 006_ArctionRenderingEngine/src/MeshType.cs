/*
 * Classifies mesh geometry as unspecified, face or line; the remaining names are aliases of those
 * values.
 */
#pragma warning disable 67


namespace Arction.RenderingEngine
{
    using System.Windows;
    using System.Runtime.CompilerServices;
    using System.Runtime;
    using System.Windows.Media.Media3D;
    using Arction;

    using Arction.RenderingDefinitions;

    #region Interfaces



    public enum MeshType
        {
        Unspecified,
        Face,
        Line,
        TriangleList = Face,
        LineList = Line,
        /// <summary>
        /// Shares its value with Face and TriangleList, so strip meshes cannot be told apart from
        /// list meshes.
        /// </summary>
        TriangleStrip = Face,
        }
    #endregion

}
