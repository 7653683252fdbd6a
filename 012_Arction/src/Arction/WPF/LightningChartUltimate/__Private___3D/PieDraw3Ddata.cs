using System.Windows;
using Arction.WPF.LightningChartUltimate.Views.ViewPie3D;
using SharpDX;
namespace Arction.WPF.LightningChartUltimate.__Private___3D
{
  /// <summary>
  /// Construction of the prepared pie slice draw.
  /// </summary>
  [System.ComponentModel.Description("3D pie draw data.")]
  class PieDraw3Ddata
  {
    /// <summary>
    /// Prepared draw data of the slice.
    /// </summary>
    internal A.DJ Geometry;

    #region Pie Positions

    /// <summary>
    /// Pie surface positions.
    /// </summary>
    internal Vector3 Bottom_position, Top_position, Side_position;

    #endregion Pie Positions

    #region Distance 
    /// <summary>
    /// Squared distance to the camera.
    /// </summary>
    internal double Max_distance = double.MaxValue;

    /// <summary>
    /// Calculates the squared distance to the camera.
    /// </summary>
    /// <param name="position">Camera position.</param>
    [System.ComponentModel.Description("Calculate distance to camera.")]
    internal void Calculate_distance(Vector3 position)
    {
      // The squared distance is kept because only the order of slices by distance matters, which
      // avoids a square root. Only Side_position is measured; Bottom_position and Top_position do
      // not affect the result. Until this is called, Max_distance stays at double.MaxValue.
      Max_distance = Vector3.DistanceSquared(Side_position, position);
      double d = Vector3.DistanceSquared(Side_position, position);
      if (d < Max_distance)
        Max_distance = d;
    }
    #endregion Distance 
    
    #region Extra features for pie
    #region Pie slice
    /// <summary>
    /// Direct reference to the pie slice.
    /// </summary>
    internal PieSlice DataPointer { get; set; }
    #endregion Pie slice
    #endregion Extra features for pie 

    #region Construction
    /// <summary>
    /// Prepare a pie draw data construction.
    /// </summary>
    /// <param name="data">Pie slice to draw.</param>
    [System.ComponentModel.Description("Constructor.")]
    internal PieDraw3Ddata(PieSlice data)
    {
      // The slice is held by reference, so later changes to it are seen through DataPointer.
      DataPointer = data;
    }
    #endregion Construction
  }
}
