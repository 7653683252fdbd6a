namespace A
{
    /// <summary>
    /// A settings node that applies itself to the rendering engine (UiSettingsRenderNode implements it; written
    /// for this build from that implementation).
    /// </summary>
    public interface I
    {
        void TEC(Arction.RenderingEngine.IRenderingEngine engine);
    }
}
