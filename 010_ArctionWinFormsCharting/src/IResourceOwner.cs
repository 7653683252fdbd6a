namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A node that holds rendering resources it can release (written for this build from OverlayElement, which
    /// implements it).
    /// </summary>
    internal interface IResourceOwner
    {
        void ReleaseResources();
    }
}
