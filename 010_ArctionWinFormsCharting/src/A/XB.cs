namespace A
{
    /// <summary>
    /// An item that shows when the mouse is over it (written for this build from its uses): ZEC tells it whether
    /// it is the item under the mouse, AFC whether it is highlighted.
    /// </summary>
    internal interface XB
    {
        void ZEC(bool moused);
        void AFC(bool highlighted);
    }
}
