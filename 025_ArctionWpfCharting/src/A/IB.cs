// Written from its callers (ThemedNode listens to a settings source; UiSettings calls CFC when its settings change).
namespace A
{
    internal interface IB
    {
        /// <summary>The settings source changed.</summary>
        void CFC(MB settings);
    }
}
