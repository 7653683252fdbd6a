namespace Arction.Wpf.BindableCharting
{
	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Windows;
    
    /// <summary>
    /// Right-to-left zoom operation for Smith and Polar views.
    /// </summary>
    [Description("Right-to-left zoom operation for Smith and Polar views.")]
    public enum RightToLeftZoomActionRound
    {
        /// <summary>
		/// Disabled.
		/// </summary>
		[Description("Disabled.")]
        Off = 0,
        /// <summary>
		/// Zoom to show all data.
		/// </summary>
		[Description("Zoom to show all data")]
        ZoomToData = 1,
        /// <summary>
		/// Same as ZoomToData.
		/// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("RightToLeftZoomActionRound.FitView is obsolete, and will be removed at v9.0. Use RightToLeftZoomActionRound.ZoomToData instead.")]
        FitView = 1,
        /// <summary>
		/// Same as DefaultSettings.
		/// </summary>
		[Description("Default view that shows the whole view.")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("RightToLeftZoomActionRound.DefaultView is obsolete, and will be removed at v9.0. Use RightToLeftZoomActionRound.DefaultSettings instead.")]
        DefaultView = 2,
        /// <summary>
		/// Zooming with default zooming and centering settings.
		/// </summary>
		[Description("Zooming based on the default zoom and centering settings")]
        DefaultSettings = 2,
        /// <summary>
		/// Zooming is based on LabelsArea area. LabelsArea area is the area that includes all labels Angular and Radial area.
		/// </summary>
		[Description("Zooming based on LabelsArea, showing the graph and the labels.")]
        ZoomToLabelsArea = 3,
        /// <summary>
		/// Zoom functionality similar to default zoom in action.
		/// </summary>
		[Description("Zoom in.")]
        RectangleZoomIn = 4,
        /// <summary>
		/// Zoom used by right mouse button. Zooms out using the same, but inverted RectangleZoomIn algorithm.
		/// </summary>
		[Description("Zoom out.")]
        ZoomOut = 5,
        /// <summary>
		/// Switch to previous zoom level. 
		/// </summary>
		[Description("Zoom to previous level.")]
        PopFromZoomStack = 6	
	}
}
