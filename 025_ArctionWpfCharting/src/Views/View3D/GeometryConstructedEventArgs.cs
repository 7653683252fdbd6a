using System.Windows.Media.Media3D;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    ///   Class for providing information about <see cref="View3DBase.GeometryConstructed"/> event.
    /// </summary>
    public class GeometryConstructedEventArgs : ChartEventArgs
    {
        #region public fields

        /// <summary>
        ///  Mesh model.
        /// </summary>
        public MeshModel Mesh = null;

        /// <summary>
        /// X axis values array.
        /// </summary>
        public float[] X;

        /// <summary>
        /// Y axis values array.
        /// </summary>
        public float[] Y;

        /// <summary>
        /// Z axis values array.
        /// </summary>
        public float[] Z;

        #endregion
    }
}
