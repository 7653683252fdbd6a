namespace A
{
    /// <summary>
    /// Settings that notify the nodes which use them (UiSettings implements it; written for this build from its
    /// implementation and the nodes' calls): F registers a receiver, H removes it and tells whether it was there.
    /// </summary>
    public interface K
    {
        void F(F receiver);

        bool H(F receiver);
    }
}
