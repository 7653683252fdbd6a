namespace Arction.RenderingEngineGDI
{
    /// <summary>
    /// Where the GDI engine renders (its context's destination; the printer gets a translated transform). Written
    /// for this build from its uses: one member per name the code uses; LC, which the chart restores as the
    /// normal destination, is the default.
    /// </summary>
    public enum RenderDestination
    {
        LC,
        TM,
        Printer,
    }
}
