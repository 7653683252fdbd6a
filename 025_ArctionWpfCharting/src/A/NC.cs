// Written from its callers (TC, the GDI paint path of the chart, ChartPrintRenderer): where the GDI painter draws.
namespace A
{
    internal enum NC
    {
        /// <summary>No GDI target: the chart draws with its rendering engine.</summary>
        A = 0,
        /// <summary>A bitmap saved to the export file.</summary>
        Bitmap = 1,
        /// <summary>Not supported: the painter throws.</summary>
        Silverlight = 2,
        /// <summary>A metafile recorded to a temporary file and converted into the export file.</summary>
        WindowsMetaFile = 3,
        /// <summary>An EMF+ dual metafile written straight to the export file.</summary>
        EnhancedMetaFile = 4,
        /// <summary>The vector recorder (HJ), saved as SVG text.</summary>
        SVG = 5,
        /// <summary>The view's own form bitmap.</summary>
        View2D = 6,
        /// <summary>A Graphics given from outside (printing and print preview).</summary>
        Preview = 7,
        C = Preview,
        J = SVG,
        // The tile layers' drawing (RendererBackendMode): the vector recorder and the form's own bitmap.
        GDIPlus = SVG,
        GDI_Forms = View2D,
    }
}
