namespace BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback
{
	/// <summary>
	/// The Cyrarex analyis modes
	/// </summary>
	public enum EEAnalysisModes { Full, PostProcessing };
}
