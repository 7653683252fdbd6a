namespace A
{
    /// <summary>
    /// A settings node that passes its settings on to a rendering engine (written for this build from
    /// UiSettingsRenderNode, which implements it).
    /// </summary>
    internal interface I
    {
        void TEC(Arction.RenderingEngine.IRenderingEngine engine);
    }
}
