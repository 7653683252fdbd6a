namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
	#region EE Enumerations

	/// <summary>
	/// Modes within which the Analysis execution process can be carried out
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.datacontract.org/2004/07/BRANELOR.Cyrarex.AnalysisExecutionEngine", Name = ("AnalysisModes"))]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	public enum AnalysisModes
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Full = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		PostProcessing = 1,
	}

	#endregion
}
