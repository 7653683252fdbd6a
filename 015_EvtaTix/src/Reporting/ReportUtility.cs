using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using EvtaTix.Data;
using EvtaTix.Utility;

namespace EvtaTix.Reporting
{
    public static class ReportUtility
    {
        /// <summary>
        /// The report is written to the data folder shared with the host, which is told it is ready.
        /// </summary>
        public static string ReportFilePath => Path.Combine(AppSettingsUtility.DataPath, "EvtaTix.pdf");

        /// <summary>
        /// Writes the recording's report as a PDF: its length and a table of the snapshots with their
        /// time, type and heart rate. Runs on the UI thread, which owns the document.
        /// </summary>
        public static Task MakeReportAsync(EcgBlobObject ecg)
        {
            var document = new FlowDocument { FontFamily = new System.Windows.Media.FontFamily("Segoe UI"), FontSize = 12 };
            document.Blocks.Add(new Paragraph(new Run("ECG Report")) { FontSize = 20, FontWeight = FontWeights.Bold });
            document.Blocks.Add(new Paragraph(new Run($"Recording length: {TimeSpan.FromSeconds(Math.Ceiling((double)ecg.EcgSamples.Count / ecg.EcgSampleRate))} ({ecg.EcgSamples.Count} samples at {ecg.EcgSampleRate} Hz)")));

            var rows = new TableRowGroup();
            rows.Rows.Add(Row("Time", "Type", "Heart rate"));
            foreach (EcgSnapshotInfo snapshot in ecg.Snapshots)
            {
                rows.Rows.Add(Row(snapshot.TimeDisplay, snapshot.TypeDisplay, snapshot.HeartRate.ToString()));
            }
            var table = new Table();
            table.RowGroups.Add(rows);
            document.Blocks.Add(table);

            DocumentConverter.SaveFlowDocumentAsPdf(document, ReportFilePath);
            return Task.FromResult(true);
        }

        private static TableRow Row(params string[] cells)
        {
            var row = new TableRow();
            foreach (string cell in cells)
            {
                row.Cells.Add(new TableCell(new Paragraph(new Run(cell))));
            }
            return row;
        }
    }
}
