using System;
using System.Diagnostics;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.IO;
using System.IO.Packaging;
using EvtaTix.Ascent.Common.Enums;
using EvtaTix.Ascent.Common.Logging;
using EvtaTix.Ascent.Common.Wpf.Mvvm.Services;
using EvtaTix.Utility;

namespace EvtaTix.Reporting
{
    public static class DocumentConverter
    {
        private const string Xps2PdfExecutableName = "xps2pdf.exe";
        /// <summary>
        /// Passed to the converter with the -$ switch.
        /// </summary>
        private const string Xps2PdfLicenseKey = "YOUR_XPS2PDF_LICENSE_KEY";
        /// <summary>
        /// The converter is expected in the application directory.
        /// </summary>
        private static readonly string _xps2PdfExecutablePath = Path.Combine(AppSettingsUtility.ApplicationDirectory, Xps2PdfExecutableName);
        
        public static void SaveFlowDocumentAsPdf(FlowDocument document, string destination, bool openAfterSaving = false)
        {
            // A null destination ends the export silently, with no error dialog.
            if (destination == null)
            {
                return;
            }

            bool success = ConvertWithVeryPdf(document, destination);

            if (success && openAfterSaving)
            {
                // Opens the PDF with whatever program the shell associates with it.
                Process.Start(destination);
            }

            if (!success)
            {
                DialogService.ShowDialog(new DialogViewModel("Error generating report.", DialogType.OK, DialogImage.Error), false);
            }
        }

		private static bool ConvertWithVeryPdf(FlowDocument document, string destination)
        {
			return ConvertWithVeryPdf(stream => { WriteDocumentToStream(document, stream); }, destination);
        }

        /// <summary>
        /// Given a callback that writes an XPS document to a stream, converts using VeryPDF XPS2PDF utility.
        /// </summary>
        /// <param name="writeDocumentToStreamCallback">Callback to generate the raw XPS representation.</param>
        /// <param name="destination">Destination file for the PDF.</param>
        /// <returns>true if conversion succeeded.</returns>
        private static bool ConvertWithVeryPdf(Action<Stream> writeDocumentToStreamCallback, string destination)
        {
            // The temp name is unique only to the second, and an existing file with that name is
            // deleted first.
            DateTime now = DateTime.Now;

            // Generate temporary output file - this actually has to be .XPS!
            string tempOutputContent = Path.Combine(Path.GetTempPath(), $"tempxps{now:MMddyyyyHmmss}.xps");

            FileInfo content = new FileInfo(tempOutputContent);

            // If this doesn't exist, writing result will generate it.
            FileInfo final = new FileInfo(destination);

            // These flags record which files this call created, so cleanup removes only those.
            bool tempFileExists = false;
            bool finalCreated = false;

            try
            {
                // Make sure both are cleared up.
                if (content.Exists)
                {
                    content.Delete();
                }

                // Write to the temporary file location
                using (FileStream output = content.Create())
                {
                    // Mark it as being created so we can clean it up
                    tempFileExists = true;

                    // Write the Flow document to the output.
                    writeDocumentToStreamCallback(output);
                }

                // Delete destination file if it exists.
                if (final.Exists)
                {
                    final.Delete();
                }

                // Touch final file create so it does exist, and set it to be 
                // cleaned up on failure
                using (final.Create())
                {
                    // The destination now exists at zero bytes. The length check below rejects it
                    // unless the converter overwrote it.
                    finalCreated = true;
                }
                
                // Run the executable
                Process p = Process.Start(
                    new ProcessStartInfo(_xps2PdfExecutablePath, string.Format(" \"-$\" \"{0}\" \"{1}\" \"{2}\"", Xps2PdfLicenseKey, tempOutputContent, destination))
                    {
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        LoadUserProfile = true,
                        RedirectStandardOutput = true
                    });
                
                // UseShellExecute must be false for CreateNoWindow and RedirectStandardOutput to
                // take effect.
                LogManager.Info(p.StandardOutput.ReadToEnd());

                if (p != null && !p.HasExited)
                {
                    p.WaitForExit();
                }

                // FileInfo caches Exists and Length, so it must be refreshed to see the
                // converter's output.
                final.Refresh();

                if (!final.Exists || final.Length <= 0)
                {
                    throw new Exception("Output PDF file was missing or was zero bytes. Export failed.");
                }

                // Clearing the flag keeps the finished PDF from being deleted in finally.
                finalCreated = false;
                return true;
            }
            catch (Exception e)
            {
                // Every failure is logged and reported as false, and the caller then shows the
                // error dialog.
                LogManager.Error(e);
                
                return false;
            }
            finally
            {
                // Cleanup.

                if (finalCreated)
                {
                    final.Delete();
                }

                if (tempFileExists)
                {
                    // The temporary XPS is always removed once this call has created it.
                    content.Delete(); 
                }
            }
        }

        /// <summary>
        /// Given a FlowDocument, writes an XPS file-format document to the given Stream.
        /// </summary>
        /// <param name="document">Flow document</param>
        /// <param name="stream">Destination stream.</param>
        private static void WriteDocumentToStream(FlowDocument document, Stream stream)
        {
            var documentPaginatorSource = (IDocumentPaginatorSource)document;

            DocumentPaginator paginator = documentPaginatorSource.DocumentPaginator;

            // The inner using disposes the XpsDocument before the package is closed. The stream
            // must stay open until then, which is why the caller disposes it only after this
            // returns.
            using (Package xpsPackage = Package.Open(stream, FileMode.Create))
            using (var xpsDocument = new XpsDocument(xpsPackage))
            {
                XpsDocumentWriter xpsDocumentWriter = XpsDocument.CreateXpsDocumentWriter(xpsDocument);
				
                xpsDocumentWriter.Write(paginator);
            }
        }
    }
}
