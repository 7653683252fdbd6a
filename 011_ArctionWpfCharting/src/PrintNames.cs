// 025 names the chart's print preview window FormPrintPreview (011: LightningChartPrintPreview) and the print document
// AppPrintDlg (011: LightningChartPrintDocumentBitmap). One class each.
global using FormPrintPreview = Arction.Wpf.Charting.LightningChartPrintPreview;
global using AppPrintDlg = Arction.Wpf.Charting.LightningChartPrintDocumentBitmap;
