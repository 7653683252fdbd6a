namespace BRANELOR.Cyrarex.AnalysisExecutionEngine
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Texts shown to the user about an analysis: start and exit failures, exit codes, final status (AnalysisExecutionEngineResources.resx).
    /// </summary>
    internal static class AnalysisExecutionEngineResources
    {
        private static readonly ResourceManager ResourceManager =
            new ResourceManager("BRANELOR.Cyrarex.AnalysisExecutionEngine.AnalysisExecutionEngineResources", typeof(AnalysisExecutionEngineResources).Assembly);

        internal static string Messages_Start_Error_Title { get { return ResourceManager.GetString("Messages_Start_Error_Title", CultureInfo.CurrentUICulture); } }

        internal static string Messages_Start_Error_Message { get { return ResourceManager.GetString("Messages_Start_Error_Message", CultureInfo.CurrentUICulture); } }

        internal static string Messages_Start_Failed_Launch { get { return ResourceManager.GetString("Messages_Start_Failed_Launch", CultureInfo.CurrentUICulture); } }

        internal static string Messages_Start_Exception_Message { get { return ResourceManager.GetString("Messages_Start_Exception_Message", CultureInfo.CurrentUICulture); } }

        internal static string Messages_Exit_Failed_Start { get { return ResourceManager.GetString("Messages_Exit_Failed_Start", CultureInfo.CurrentUICulture); } }

        internal static string Messages_Exit_Terminated { get { return ResourceManager.GetString("Messages_Exit_Terminated", CultureInfo.CurrentUICulture); } }

        internal static string Messages_Exit_Failure { get { return ResourceManager.GetString("Messages_Exit_Failure", CultureInfo.CurrentUICulture); } }

        internal static string Messages_Exit_Failure_Info { get { return ResourceManager.GetString("Messages_Exit_Failure_Info", CultureInfo.CurrentUICulture); } }

        internal static string MonitorStates_FailedToExecute { get { return ResourceManager.GetString("MonitorStates_FailedToExecute", CultureInfo.CurrentUICulture); } }

        internal static string MonitorStates_Succeeded { get { return ResourceManager.GetString("MonitorStates_Succeeded", CultureInfo.CurrentUICulture); } }

        internal static string Monitor_StatusMessageFormat { get { return ResourceManager.GetString("Monitor_StatusMessageFormat", CultureInfo.CurrentUICulture); } }

        internal static string Monitor_StatusAdditions { get { return ResourceManager.GetString("Monitor_StatusAdditions", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_Command_Line_NULL { get { return ResourceManager.GetString("FailingExitCode_Command_Line_NULL", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_InvalidCMDLineParam { get { return ResourceManager.GetString("FailingExitCode_InvalidCMDLineParam", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_InvOption { get { return ResourceManager.GetString("FailingExitCode_InvOption", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_InvOptionCombination { get { return ResourceManager.GetString("FailingExitCode_InvOptionCombination", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_InvControlFileORSysFile { get { return ResourceManager.GetString("FailingExitCode_InvControlFileORSysFile", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FileDoesNotExist { get { return ResourceManager.GetString("FailingExitCode_FileDoesNotExist", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_CouldNotOpen { get { return ResourceManager.GetString("FailingExitCode_CouldNotOpen", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_CorruptedError { get { return ResourceManager.GetString("FailingExitCode_CorruptedError", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_ProblemwithCreatingGeoFile { get { return ResourceManager.GetString("FailingExitCode_ProblemwithCreatingGeoFile", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_CorruptedInitVelocity { get { return ResourceManager.GetString("FailingExitCode_CorruptedInitVelocity", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_ArrayStructEmpty { get { return ResourceManager.GetString("FailingExitCode_ArrayStructEmpty", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_satufing_problem { get { return ResourceManager.GetString("FailingExitCode_satufing_problem", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_LessNoOfElements { get { return ResourceManager.GetString("FailingExitCode_LessNoOfElements", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_Invalid_Surface_Param_Analysis_Type { get { return ResourceManager.GetString("FailingExitCode_Invalid_Surface_Param_Analysis_Type", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_DBContainNoPipelines { get { return ResourceManager.GetString("FailingExitCode_DBContainNoPipelines", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_DBContainsNoElements { get { return ResourceManager.GetString("FailingExitCode_DBContainsNoElements", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_NotEnoughMemory { get { return ResourceManager.GetString("FailingExitCode_NotEnoughMemory", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_CorruptedPreKeyFile { get { return ResourceManager.GetString("FailingExitCode_CorruptedPreKeyFile", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailureToAccessDatabaseOfProject { get { return ResourceManager.GetString("FailingExitCode_FailureToAccessDatabaseOfProject", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailureToConnectToSQLDB { get { return ResourceManager.GetString("FailingExitCode_FailureToConnectToSQLDB", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailureToDisconnectToSQLDB { get { return ResourceManager.GetString("FailingExitCode_FailureToDisconnectToSQLDB", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_ErrorDuringReadingFromModelDB { get { return ResourceManager.GetString("FailingExitCode_ErrorDuringReadingFromModelDB", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_ErrorDuringWritingToModelDB { get { return ResourceManager.GetString("FailingExitCode_ErrorDuringWritingToModelDB", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailedToDisConnectDBBeforeRebuild { get { return ResourceManager.GetString("FailingExitCode_FailedToDisConnectDBBeforeRebuild", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailedToConnectDBAfterRebuild { get { return ResourceManager.GetString("FailingExitCode_FailedToConnectDBAfterRebuild", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailureToConnectToDB { get { return ResourceManager.GetString("FailingExitCode_FailureToConnectToDB", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailedToCreateDir { get { return ResourceManager.GetString("FailingExitCode_FailedToCreateDir", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailureToDisconnectToDB { get { return ResourceManager.GetString("FailingExitCode_FailureToDisconnectToDB", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailedToReconnectToDB { get { return ResourceManager.GetString("FailingExitCode_FailedToReconnectToDB", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_ModelNotContainRDEFLid { get { return ResourceManager.GetString("FailingExitCode_ModelNotContainRDEFLid", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_DuplicatedID { get { return ResourceManager.GetString("FailingExitCode_DuplicatedID", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_CorruptedXTFFile { get { return ResourceManager.GetString("FailingExitCode_CorruptedXTFFile", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_XTFContainsNoNodes { get { return ResourceManager.GetString("FailingExitCode_XTFContainsNoNodes", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_XTFContainsNoElements { get { return ResourceManager.GetString("FailingExitCode_XTFContainsNoElements", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_IncompleteXTF { get { return ResourceManager.GetString("FailingExitCode_IncompleteXTF", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailToGenerateRestartFile { get { return ResourceManager.GetString("FailingExitCode_FailToGenerateRestartFile", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailedToUpdateMCI { get { return ResourceManager.GetString("FailingExitCode_FailedToUpdateMCI", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailedOnGeneratingXTF { get { return ResourceManager.GetString("FailingExitCode_FailedOnGeneratingXTF", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailedOnGeneratingRPT { get { return ResourceManager.GetString("FailingExitCode_FailedOnGeneratingRPT", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailedToConnectInputXTFDB { get { return ResourceManager.GetString("FailingExitCode_FailedToConnectInputXTFDB", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailedToDisConnectInputXTFDB { get { return ResourceManager.GetString("FailingExitCode_FailedToDisConnectInputXTFDB", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_NoDataInQualFile { get { return ResourceManager.GetString("FailingExitCode_NoDataInQualFile", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_CriticalErrorInPreLCCalcV2 { get { return ResourceManager.GetString("FailingExitCode_CriticalErrorInPreLCCalcV2", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_ViolationOfExtentRanges { get { return ResourceManager.GetString("FailingExitCode_ViolationOfExtentRanges", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_NotEnoughEnergyForAnalysis { get { return ResourceManager.GetString("FailingExitCode_NotEnoughEnergyForAnalysis", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_FailedToGenerateGeneratorData { get { return ResourceManager.GetString("FailingExitCode_FailedToGenerateGeneratorData", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_ModelContainsNoNodes { get { return ResourceManager.GetString("FailingExitCode_ModelContainsNoNodes", CultureInfo.CurrentUICulture); } }

        internal static string FailingExitCode_UnknownCode { get { return ResourceManager.GetString("FailingExitCode_UnknownCode", CultureInfo.CurrentUICulture); } }
    }
}
