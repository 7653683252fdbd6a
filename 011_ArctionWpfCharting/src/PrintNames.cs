// 025 names the chart's print preview window FormPrintPreview and 012 PrintPreviewForm (011: LightningChartPrintPreview);
// 025 names the print document AppPrintDlg (011: LightningChartPrintDocumentBitmap). One class each.
global using FormPrintPreview = Arction.Wpf.Charting.LightningChartPrintPreview;
global using PrintPreviewForm = Arction.Wpf.Charting.LightningChartPrintPreview;
global using AppPrintDlg = Arction.Wpf.Charting.LightningChartPrintDocumentBitmap;
