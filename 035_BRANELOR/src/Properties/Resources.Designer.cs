namespace fl3.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The program's texts (Resources.resx): messages, usage text and the analysis engine options.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("fl3.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ANALYSIS_PROGRESS_RUNNING
        {
            get { return ResourceManager.GetString("ANALYSIS_PROGRESS_RUNNING", Culture); }
        }

        internal static string CR_KEYWORD_STATUS_FILE
        {
            get { return ResourceManager.GetString("CR_KEYWORD_STATUS_FILE", Culture); }
        }

        internal static string CR_KEYWORD_STATUS_FILE_BODY
        {
            get { return ResourceManager.GetString("CR_KEYWORD_STATUS_FILE_BODY", Culture); }
        }

        internal static string CR_MISSING_EXTENSION_FILE
        {
            get { return ResourceManager.GetString("CR_MISSING_EXTENSION_FILE", Culture); }
        }

        internal static string DR_ANALYSIS_ALREADY_RUNNING
        {
            get { return ResourceManager.GetString("DR_ANALYSIS_ALREADY_RUNNING", Culture); }
        }

        internal static string DR_ANALYSIS_B_FAILED
        {
            get { return ResourceManager.GetString("DR_ANALYSIS_B_FAILED", Culture); }
        }

        internal static string DR_ANALYSIS_CLEAN_TEMP_FILE
        {
            get { return ResourceManager.GetString("DR_ANALYSIS_CLEAN_TEMP_FILE", Culture); }
        }

        internal static string DR_ANALYSIS_CONSOLE_PIPES
        {
            get { return ResourceManager.GetString("DR_ANALYSIS_CONSOLE_PIPES", Culture); }
        }

        internal static string DR_ANALYSIS_ENGINE_ABORTED
        {
            get { return ResourceManager.GetString("DR_ANALYSIS_ENGINE_ABORTED", Culture); }
        }

        internal static string DR_ANALYSIS_ENGINE_NOT_FOUND
        {
            get { return ResourceManager.GetString("DR_ANALYSIS_ENGINE_NOT_FOUND", Culture); }
        }

        internal static string DR_ANALYSIS_ENGINE_NOT_OPEN
        {
            get { return ResourceManager.GetString("DR_ANALYSIS_ENGINE_NOT_OPEN", Culture); }
        }

        internal static string DR_ANALYSIS_EXIT_CODE
        {
            get { return ResourceManager.GetString("DR_ANALYSIS_EXIT_CODE", Culture); }
        }

        internal static string DR_COMMUNICATIONS_CLOSED
        {
            get { return ResourceManager.GetString("DR_COMMUNICATIONS_CLOSED", Culture); }
        }

        internal static string DR_COMMUNICATIONS_DISABLED
        {
            get { return ResourceManager.GetString("DR_COMMUNICATIONS_DISABLED", Culture); }
        }

        internal static string DR_COMMUNICATIONS_OPENING
        {
            get { return ResourceManager.GetString("DR_COMMUNICATIONS_OPENING", Culture); }
        }

        internal static string DR_RETURN_CODE
        {
            get { return ResourceManager.GetString("DR_RETURN_CODE", Culture); }
        }

        internal static string DR_SOFTWARE_IDENTIFIER
        {
            get { return ResourceManager.GetString("DR_SOFTWARE_IDENTIFIER", Culture); }
        }

        internal static string ERR_ACM_CANNOT_SET_CURRENT_DIR
        {
            get { return ResourceManager.GetString("ERR_ACM_CANNOT_SET_CURRENT_DIR", Culture); }
        }

        internal static string ERR_ACM_INCORRECT_ARGUMENTS
        {
            get { return ResourceManager.GetString("ERR_ACM_INCORRECT_ARGUMENTS", Culture); }
        }

        internal static string ERR_ACM_INVALID_COMMAND_LINE_OPTION
        {
            get { return ResourceManager.GetString("ERR_ACM_INVALID_COMMAND_LINE_OPTION", Culture); }
        }

        internal static string ERR_ACM_TOO_MANY_ARGUMENTS
        {
            get { return ResourceManager.GetString("ERR_ACM_TOO_MANY_ARGUMENTS", Culture); }
        }

        internal static string ERR_ACM_UNKNOWN_ERROR
        {
            get { return ResourceManager.GetString("ERR_ACM_UNKNOWN_ERROR", Culture); }
        }

        internal static string ERR_ACM_UNSUPPORTED_CHARS_IN_PATH
        {
            get { return ResourceManager.GetString("ERR_ACM_UNSUPPORTED_CHARS_IN_PATH", Culture); }
        }

        internal static string ERR_ANALYSIS_ENGINE_FAILED
        {
            get { return ResourceManager.GetString("ERR_ANALYSIS_ENGINE_FAILED", Culture); }
        }

        internal static string ERR_ANALYSIS_ENGINE_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_ANALYSIS_ENGINE_NOT_FOUND", Culture); }
        }

        internal static string ERR_INPUT_FILE_NOT_FOUND
        {
            get { return ResourceManager.GetString("ERR_INPUT_FILE_NOT_FOUND", Culture); }
        }

        internal static string ERR_INPUT_FILE_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("ERR_INPUT_FILE_NOT_SUPPORTED", Culture); }
        }

        internal static string ERR_INPUT_FILE_PATH_TOO_LONG
        {
            get { return ResourceManager.GetString("ERR_INPUT_FILE_PATH_TOO_LONG", Culture); }
        }

        internal static string ERR_INSUFICIENT_PERMISSIONS
        {
            get { return ResourceManager.GetString("ERR_INSUFICIENT_PERMISSIONS", Culture); }
        }

        internal static string ERR_INVALID_INPUT_FILE_PATH
        {
            get { return ResourceManager.GetString("ERR_INVALID_INPUT_FILE_PATH", Culture); }
        }

        internal static string ERR_NO_ARGUMENTS_SPECIFIED
        {
            get { return ResourceManager.GetString("ERR_NO_ARGUMENTS_SPECIFIED", Culture); }
        }

        internal static string ERR_TEMP_FILE_CREATE_FAILED
        {
            get { return ResourceManager.GetString("ERR_TEMP_FILE_CREATE_FAILED", Culture); }
        }

        internal static string ERR_UNKNOWN
        {
            get { return ResourceManager.GetString("ERR_UNKNOWN", Culture); }
        }

        internal static string FILE_EXT_INP
        {
            get { return ResourceManager.GetString("FILE_EXT_INP", Culture); }
        }

        internal static string GENERIC_ERROR_MESSAGE
        {
            get { return ResourceManager.GetString("GENERIC_ERROR_MESSAGE", Culture); }
        }

        internal static string KW_LOG_COMMAND_LINE
        {
            get { return ResourceManager.GetString("KW_LOG_COMMAND_LINE", Culture); }
        }

        internal static string NO_LOCALIZATION
        {
            get { return ResourceManager.GetString("NO_LOCALIZATION", Culture); }
        }

        internal static string OPTION_BEAUTIFY_PRINTOUT
        {
            get { return ResourceManager.GetString("OPTION_BEAUTIFY_PRINTOUT", Culture); }
        }

        internal static string OPTION_ENGINE_DEBUG
        {
            get { return ResourceManager.GetString("OPTION_ENGINE_DEBUG", Culture); }
        }

        internal static string OPTION_GUIDEBOOK_SERVICES
        {
            get { return ResourceManager.GetString("OPTION_GUIDEBOOK_SERVICES", Culture); }
        }

        internal static string OPTION_ORIGINAL_KEY_WORD_FILE
        {
            get { return ResourceManager.GetString("OPTION_ORIGINAL_KEY_WORD_FILE", Culture); }
        }

        internal static string PREPROCESSOR_FAILED
        {
            get { return ResourceManager.GetString("PREPROCESSOR_FAILED", Culture); }
        }

        internal static string PREPROCESSOR_NAME
        {
            get { return ResourceManager.GetString("PREPROCESSOR_NAME", Culture); }
        }

        internal static string SERVICE_DISCOVERY_ANALYSIS_SERVICE_CONTRACT
        {
            get { return ResourceManager.GetString("SERVICE_DISCOVERY_ANALYSIS_SERVICE_CONTRACT", Culture); }
        }

        internal static string SERVICE_DISCOVERY_TAG
        {
            get { return ResourceManager.GetString("SERVICE_DISCOVERY_TAG", Culture); }
        }

        internal static string USAGE_H_BDEVELOPMENT
        {
            get { return ResourceManager.GetString("USAGE_H_BDEVELOPMENT", Culture); }
        }

        internal static string USAGE_H_DPARAMETERS
        {
            get { return ResourceManager.GetString("USAGE_H_DPARAMETERS", Culture); }
        }

        internal static string USAGE_H_DPARAMETERS_2
        {
            get { return ResourceManager.GetString("USAGE_H_DPARAMETERS_2", Culture); }
        }

        internal static string USAGE_H_DPARAMETERS_3
        {
            get { return ResourceManager.GetString("USAGE_H_DPARAMETERS_3", Culture); }
        }

        internal static string USAGE_NAME_AND_DESC
        {
            get { return ResourceManager.GetString("USAGE_NAME_AND_DESC", Culture); }
        }

        internal static string USAGE_PARAMETERS
        {
            get { return ResourceManager.GetString("USAGE_PARAMETERS", Culture); }
        }

        internal static string USAGE_PARAMETERS_4
        {
            get { return ResourceManager.GetString("USAGE_PARAMETERS_4", Culture); }
        }

        internal static string USAGE_PARAMETERS_5
        {
            get { return ResourceManager.GetString("USAGE_PARAMETERS_5", Culture); }
        }

        internal static string USAGE_SYNTAX
        {
            get { return ResourceManager.GetString("USAGE_SYNTAX", Culture); }
        }

        internal static string USAGE_SYNTAX_2
        {
            get { return ResourceManager.GetString("USAGE_SYNTAX_2", Culture); }
        }

        internal static string USAGE_SYNTAX_3
        {
            get { return ResourceManager.GetString("USAGE_SYNTAX_3", Culture); }
        }

        internal static string USAGE_SYNTAX_4
        {
            get { return ResourceManager.GetString("USAGE_SYNTAX_4", Culture); }
        }

        internal static string USAGE_TITLE
        {
            get { return ResourceManager.GetString("USAGE_TITLE", Culture); }
        }

        internal static string WARNING_0
        {
            get { return ResourceManager.GetString("WARNING_0", Culture); }
        }

        internal static string WARN_UNSUPPORTED_CHARACTERS
        {
            get { return ResourceManager.GetString("WARN_UNSUPPORTED_CHARACTERS", Culture); }
        }
    }
}
