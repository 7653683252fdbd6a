// Written for this build from its callers (the round series answer a property event through it).
namespace Arction.WinForms.Charting
{
    /// <summary>A node that drops its graphics on a property event, so that they are made again.</summary>
    internal interface IPropertyEventPropagation
    {
        void PEPEvent();
    }
}
