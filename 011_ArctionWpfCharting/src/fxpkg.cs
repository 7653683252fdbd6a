// Written from its callers (fxpqq and the chart's GDI paint path): where the GDI renderer draws.
namespace Arction.Wpf.Charting
{
    internal enum fxpkg
    {
        /// <summary>No GDI target: the chart draws with its rendering engine.</summary>
        None = 0,
        /// <summary>The view's own form bitmap.</summary>
        wayrr = 1,
        /// <summary>A Graphics given from outside (printing and print preview).</summary>
        wayrs = 2,
        /// <summary>Not supported: the renderer throws.</summary>
        wayrt = 3,
        /// <summary>A bitmap saved to the file.</summary>
        wayru = 4,
        /// <summary>An EMF+ dual metafile written straight to the file.</summary>
        wayrv = 5,
        /// <summary>The vector recorder (fxpny), saved as SVG text.</summary>
        wayrw = 6,
        /// <summary>A metafile recorded to a temporary file and converted into the file.</summary>
        wayrx = 7,
    }
}
