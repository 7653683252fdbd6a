#pragma warning disable 1591
 namespace Arction.LightningChartUltimate
  {

    /// <summary>
    /// Zoom direction.
    /// </summary>
   [System.ComponentModel.Description("Zoom direction.")]
   public enum RectangleZoomDirectionLayered
    {
       /// <summary>
       /// Horizontal zooming only 
       /// </summary>
       [System.ComponentModel.Description("Horizontal zooming only ")]
       Horizontal = 0,

       /// <summary>
       /// Vertical zooming only
       /// </summary>
       [System.ComponentModel.Description("Vertical zooming only")]
       Vertical = 1,

       /// <summary>
       /// Zoom in horizontal and vertical direction
       /// </summary>
       [System.ComponentModel.Description("Zoom in horizontal and vertical direction")]
       Both = 2

    }

}
