// Written from its callers (UiSettings is a settings source that themed nodes listen to: F adds a listener, H
// removes one).
namespace A
{
    internal interface MB
    {
        /// <summary>Adds a listener (held weakly).</summary>
        void F(IB listener);

        /// <summary>Removes a listener; false when it was not listening.</summary>
        bool H(IB listener);
    }
}
