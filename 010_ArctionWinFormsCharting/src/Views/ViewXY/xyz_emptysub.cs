namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// The handler type of the XY legend box's series title mouse-over event field (written for this build from
    /// that field; nothing raises it in this build).
    /// </summary>
    internal delegate void xyz_emptysub(object sender, System.EventArgs e);
}
