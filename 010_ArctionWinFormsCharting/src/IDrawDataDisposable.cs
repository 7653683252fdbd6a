// Written for this build from its caller (the polar sector frees its draw data through it).
namespace Arction.WinForms.Charting
{
    /// <summary>An object that holds draw data of the renderer and can free it.</summary>
    internal interface IDrawDataDisposable
    {
        void DisposeDrawData();
    }
}
