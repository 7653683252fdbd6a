#pragma warning disable 1591

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback", ConfigurationName="IAnalysisCal" +
    "lback", SessionMode=System.ServiceModel.SessionMode.Required)]
internal interface IAnalysisCallback {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback/IAnalysisCallback/AnalysisFini" +
        "shed", ReplyAction="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback/IAnalysisCallback/AnalysisFini" +
        "shedResponse")]
    void AnalysisFinished();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback/IAnalysisCallback/SetState", ReplyAction="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback/IAnalysisCallback/SetStateResp" +
        "onse")]
    void SetState(BRANELOR.Cyrarex.AnalysisExecutionEngine.AnalysisCallback.PKAnalysisStates state);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback/IAnalysisCallback/SetProgress", ReplyAction="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback/IAnalysisCallback/SetProgressRe" +
        "sponse")]
    void SetProgress(int progress);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback/IAnalysisCallback/SetStatus", ReplyAction="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback/IAnalysisCallback/SetStatusResp" +
        "onse")]
    void SetStatus(string status);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback/IAnalysisCallback/AddMessage", ReplyAction="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback/IAnalysisCallback/AddMessageResp" +
        "onse")]
    void AddMessage(BRANELOR.Cyrarex.AnalysisExecutionEngine.AnalysisCallback.PKAnalysisMessageTypes type, string message, string source, int line);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback/IAnalysisCallback/ClearMessages" +
        "", ReplyAction="http://BRANELOR.Cyrarex.ExecutionEngine.AnalysisCallback/IAnalysisCallback/ClearMessa" +
        "gesResponse")]
    void ClearMessages();
}

namespace BRANELOR.Cyrarex.AnalysisExecutionEngine.AnalysisCallback {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/BRANELOR.Cyrarex.AnalysisExecutionEngine.Analysi" +
        "sCallback", Name="PKAnalysisMessageTypes")]
    internal enum PKAnalysisMessageTypes : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Debug = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Info = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/BRANELOR.Cyrarex.AnalysisExecutionEngine.Analysi" +
        "sCallback", Name="PKAnalysisStates")]
    internal enum PKAnalysisStates : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedToExecute = -3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Terminated = -2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = -1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Initialised = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunningWarnings = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Paused = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopped = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Succeeded = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SucceededWarnings = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoLicense = 8,
    }
}


namespace BRANELOR.Cyrarex.PreKey {
    using System.Xml.Serialization;

    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    internal enum VariationActionType {
        
        Add,
        
        Remove,
    }
    
    public enum ExitCodes {
        InputFileNameTooLong = -12,
        AnalysisAlreadyRunning = -11,
        UnknownCommandLineArguments = -10,
        PreprocessorFailed = -9,
        InvalidInputFilePath = -8,
        NotEnoughPermissions = -7,
        AnalysisEngineNotFound = -6,
        InputFileNotSupported = -5,
        CouldNotCreateTempFile = -4,
        NoArgumentsSpecified = -3,
        AnalysisFailed = -2,
        InputFileNotFound = -1,
        Success = 0,
        ACM_UnknownError = 1,
        ACM_KnownError = 2,
        ACM_IncorrectArguments = 10,
        ACM_CannotSetCurrentDir = 11,
        ACM_TooManyArguments = 12,
        ACM_InvalidCommandLineOption = 13,
        ACM_UnsupportedCharsInPath = 14,
        ACM_InvalidLicense = 20,
        ACM_InvalidAcademicLicense = 21,
        ACM_CannotOpenLicenseFile = 22,
        ACM_MemoryAllocationError = 30,
        ACM_CannotOpenVerificationFile = 31,
        ACM_CannotOpenKeywordFile = 32,
        // Codes of the pre-processing stage that the engine (001) turns into user messages; their numbers are not in the source.
        PreKeyArgumentExpected = 101,
        PreKeyInvalidCMDLineArg = 102,
        PreKeyInvalidCMDLineMCOption = 103,
        PreKeyInvalidCMDLineMCOptionCombination = 104,
        PreKeyInvalidControlFileORSystemsFile = 105,
        PreKeyNoFile = 106,
        PreKeyCouldNotOpenFile = 107,
        PreKeyCorruptedErrorFile = 108,
        PreKeyProblemsCreatingGeometryFile = 109,
        PreKeyCorruptedDataforRegenerationOfInitialVelocity = 110,
        PreKeyArrayStructureEmpty = 111,
        PreKeyInsufficientMemoryForMeshing = 112,
        PreKeyLessThanMinimumNumberOfElements = 113,
        PreKeyInvalidSurfaceParametersForAnalysisType = 114,
        PreKeyDatabaseContainsNoPipelines = 115,
        PreKeyDatabaseContainsNoElements = 116,
        PreKeyNotEnoughMemory = 117,
        PreKeyCorruptedPreKeyFile = 118,
        PreKeyFailureToAccessTheInternalDatabaseOfAProject = 119,
        PreKeyFailureToConnectToTheSQLiteDB = 120,
        PreKeyFailureToDisconnectFromTheSQLiteDB = 121,
        PreKeyErrorDuringReadingFromAModelDatabase = 122,
        PreKeyErrorDuringWritingToAModelDatabase = 123,
        PreKeyFailedToDisconnectFromTheDBBeforeRebuild = 124,
        PreKeyFailedToConnectToTheDBAfterRebuild = 125,
        PreKeyFailedToConnectToTheDB = 126,
        PreKeyFailedToCreateDir = 127,
        PreKeyFailedToDisConnectToTheDB = 128,
        PreKeyFailedToReconnectForTheDB = 129,
        PreKeyTheModelDoesNotContainRDEFLid = 130,
        PreKeyDuplicatedID = 131,
        PreKeyCorruptedXTFFile = 132,
        PreKeyXTFContainsNoNodes = 133,
        PreKeyXTFContainsNoElements = 134,
        PreKeyIncompleteXTF = 135,
        PreKeyFailedToGenerateRestartFile = 136,
        PreKeyFailedToUpdateMCI = 137,
        PreKeyFailedToGenerateXTFFile = 138,
        PreKeyFailedToGenerateRPTFile = 139,
        PreKeyFailedToConnectToTheInputXTFDB = 140,
        PreKeyFailedToDisconnectFromTheInputXTFDB = 141,
        PreKeyNoDataInQualFile = 142,
        PreKeyCriticalErrorInPreLCCalcV2 = 143,
        PreKeyViolationOfExtentRanges = 144,
        PreKeyNotEnoughEnergyForAnalysis = 145,
        PreKeyFailedToGenerateGeneratorOutputData = 146,
        PreKeyTheModelContainsNoNodes = 147,
    }

    [System.ServiceModel.ServiceContractAttribute(Namespace="http://BRANELOR.Cyrarex.Analysis", Name="IAnalysis", SessionMode=System.ServiceModel.SessionMode.Required)]
    internal interface IAnalysisService {
        [System.ServiceModel.OperationContractAttribute()]
        void StartReporting(string callbackEndpointAddress);
        [System.ServiceModel.OperationContractAttribute()]
        void StopReporting();
        [System.ServiceModel.OperationContractAttribute()]
        string GetFileName();
        [System.ServiceModel.OperationContractAttribute()]
        void SetCommand(AnalysisCommands command);
    }

    internal enum AnalysisStates {
        FailedToExecute = -3,
        Terminated = -2,
        Unknown = -1,
        Initialised = 0,
        Running = 1,
        RunningWarnings = 2,
        Paused = 3,
        Stopped = 4,
        Succeeded = 5,
        SucceededWarnings = 6,
        Failed = 7,
        NoLicense = 8
    }
    internal enum AnalysisMessageTypes {
        Debug = 0,
        Info = 1,
        Warning = 2,
        Error = 3
    }
    internal enum AnalysisCommands { None, Pause, Resume, Stop }
    internal enum AnalysisInfoAccessTypes { Publisher, Consumer }
}
#pragma warning restore 1591
