/*
 * Runs one analysis from a command line: the first argument names an input keyword file and the
 * remaining arguments are switches. The constructor parses and validates those arguments and, when
 * communications are enabled globally, builds a WCF service host with UDP discovery around the
 * shared static AnalysisReporter. Run, which is called after construction, preprocesses the input
 * into a temporary file, launches the external engine executable on it and returns an exit code.
 * Each stage stores its result in errorCode, and any failure skips the later stages. ShowMessage
 * then turns that code into a console line and an error state on the reporter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;

using BRANELOR.Cyrarex.Util.IO;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Util;
using fl3.Properties;
using BRANELOR.Analytics;

/// <summary>
/// Implements ICrashReporter so that crash reports can ask this instance for the current stage and
/// the input file path.
/// </summary>
internal sealed class AnalysisRunner : ICrashReporter
{
#region Constructor

	/// <summary>
	/// Every early return leaves a failure in errorCode. Run then skips all work and only reports
	/// that code.
	/// </summary>
	public AnalysisRunner(string[] args)
	{
		// Registration happens before parsing, so a crash during parsing still reaches
		// GetApplicationState, which reports the missing-file state while inputFile is null.
		CrashReporting.CrashReporter	= this;
		CrashReporting.SilentMode		= true;

	// Parse the command line
		this.options				= new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		// ParseCommandLine must run before ParseFileName, because ParseFileName reads makeLogs to
		// decide whether to build the log paths.
		this.errorCode				= this.ParseCommandLine(args);

		if(this.errorCode != ExitCodes.Success)
		{
			this.ShowUsage();
			return;
		}

	// Parse the file name
		this.errorCode				= this.ParseFileName(args[0]);

		if(this.errorCode != ExitCodes.Success)
		{	
			return;
		}

		// GetCallBackOptions and WriteDebugLog both read reporter.FileName later.
		reporter.FileName		= this.inputFile;
		reporter.DebugReport(string.Format(Resources.DR_SOFTWARE_IDENTIFIER, this.inputFile));

		// A false result marks the run AnalysisAlreadyRunning, so Run does nothing beyond
		// reporting that code.
		if(!reporter.InitializeExternalSource())
		{
			this.errorCode			= ExitCodes.AnalysisAlreadyRunning;
			reporter.DebugReport(string.Format(Resources.DR_ANALYSIS_ALREADY_RUNNING, this.inputFile));
			return;
		}

		// Returning here leaves communicator null, and errorCode stays Success.
		if(!CyrarexGlobalConfig.Default.IsEnabledCommunications)
		{
			reporter.DebugReport(Resources.DR_COMMUNICATIONS_DISABLED);
			return;
		}

		// The fresh Guid gives every run its own endpoint address under the shared base address.
		this.communication_uri		= string.Format(DecodeCache.DecodeString(-1542690638), AnalysisRunner.COMMUNICATION_BASE_ADDRESS, Guid.NewGuid());
		
		// Host setup errors are only logged, and errorCode is left unchanged.
		try
		{
		// Host the analysis reporter as the service instance
			this.communicator		= new ServiceHost(reporter, new Uri[0]);
		
		// Add analysis service to expose its methods
			this.communicator.AddServiceEndpoint(
				typeof(IAnalysisService),
				CyrarexGlobalConfig.Default.GetCommunicationBinding(),
				this.communication_uri);
		
		// Enable service discovery
			ServiceDiscoveryBehavior discover_behavior = new ServiceDiscoveryBehavior();
		// Enable clients to find this service by sending multicast messages and listening for replies, similar to WS-Discovery
			discover_behavior.AnnouncementEndpoints.Add(new UdpAnnouncementEndpoint());
			// The announcement endpoint lets the host announce itself over UDP. The discovery
			// endpoint added next lets it answer discovery probes.
			this.communicator.Description.Behaviors.Add(discover_behavior);

			this.communicator.AddServiceEndpoint(new UdpDiscoveryEndpoint());

			reporter.DebugReport(string.Format("Created communicator service at {0}", this.communication_uri));
		}
		catch(Exception ex)
		{
			reporter.DebugReport(string.Format("Creating communicator for {0} failed", this.communication_uri), ex);
		}
	}
#endregion

#region Fields
	/// <summary>
	/// Resolved from the executing assembly's folder, so the current directory has no effect on it.
	/// </summary>
	private static readonly string			ARK_ENGINE					= Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"mko_user_supplied/analysis_engine/bin/acm.exe");
	/// <summary>
	/// Computed once when the type is first used, from the global communications configuration.
	/// </summary>
	private static readonly string			COMMUNICATION_BASE_ADDRESS	= string.Concat(CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, null), @"_AnalysisService");
	/// <summary>
	/// One reporter shared by the service host, the preprocessing step and the engine run.
	/// </summary>
	internal static readonly AnalysisReporter	reporter					= new AnalysisReporter();
	internal static AnalysisReporter			Analysis					{ get { return reporter; } }

	private ServiceHost						communicator;
	private string							communication_uri;
	private KeywordFile						keyword_file;
	private string							inputFile;
	private string							preprocessed_input_file;
	private string							log_file;
	/// <summary>
	/// com_dir, log_file and pre_key_file are set only when -logs was given.
	/// </summary>
	private string							pre_key_file;
	private string							com_dir;
	private bool							debug							= false;
	private bool							beautify						= false;
	private bool							enableCommunications			= false;
	private bool							makeLogs						= false;
	/// <summary>
	/// True only when -options supplied a file name. That file is then kept after the analysis.
	/// </summary>
	private bool							keepPreprocessedFile			= false;
	private bool							noReview						= false;
	private Dictionary<string, string>		options;
	/// <summary>
	/// Set by -pre, and the preprocessor can also set it through the ref argument in
	/// DoPreprocessing.
	/// </summary>
	private bool							analysisBlocked					= false;
	private ExitCodes						errorCode						= ExitCodes.Success;

#endregion

	/// <summary>
	/// Returns either one of the runner's own ExitCodes or the engine's exit code, cast to int.
	/// </summary>
	internal int							Run()
	{
		Stopwatch							totalSW							= new Stopwatch();
		Stopwatch							analysisSW						= new Stopwatch();
		try
		{
			// Skipped entirely when construction failed. The stored code is then only logged and
			// returned.
			if(this.errorCode == ExitCodes.Success)
			{
				// The log folder sits beside the input and is named after it. Any failure here is
				// ignored.
				if(this.makeLogs)
				{
					try
					{
						Directory.CreateDirectory(this.com_dir);
						File.WriteAllText(this.log_file, Resources.KW_LOG_COMMAND_LINE + Environment.CommandLine);
					}
					catch
					{
						// Not that important... continue normally
					}
				}
				
			// Tell the frontend that we are running this analysis
				reporter.State			= AnalysisStates.Running;
				
			// Setup the necessary files/folders and other stuff
				this.StartLocalCommunication();

				// If -options named a file, that name is kept; otherwise only a temporary path is
				// chosen.
				this.errorCode				= this.CreatePreprocessingSubdirectory();

				if(this.errorCode == ExitCodes.Success)
				{
					// totalSW times only the preprocessing step.
					totalSW.Start();

					this.errorCode			= this.DoPreprocessing();
					
					totalSW.Stop();

					if(this.errorCode == ExitCodes.Success)
					{
					// After preprocessing.
						if(this.analysisBlocked)
						{
						// Analysis blocked: only report the preprocessing result
							if(reporter.HasWarnings)
								reporter.State		= AnalysisStates.SucceededWarnings;
							else
								reporter.State		= AnalysisStates.Succeeded;
						}
						else
						{
						// Make the analysis command line...
							string				call_back_options	= this.GetCallBackOptions();

							// The copy of the preprocessed file is deleted first, because
							// File.Copy without overwrite throws when the target exists.
							if(this.makeLogs)
							{
								try
								{
									File.AppendAllText(this.log_file, string.Format(DecodeCache.DecodeString(-1542690329), Environment.NewLine, ARK_ENGINE, call_back_options));

									if(File.Exists(this.pre_key_file))
									{
										File.Delete(this.pre_key_file);
									}
									File.Copy(this.preprocessed_input_file, this.pre_key_file);
								}
								catch
								{
									// Not that important... continue normally
								}
							}

						// Check for non ASCII path
							if(this.inputFile.ContainsNoneASCIICharacters())
							{
								// Non-ASCII characters in the input path only produce a warning,
								// and the engine is still launched.
								int					non_ascii_char_count;
								string				invalid_chars				= this.inputFile.FindNonASCIICharacters(out non_ascii_char_count);
								// GetPluralS picks the plural suffix from the character count for
								// the warning text.
								string				warning_message				= string.Format(Resources.WARN_UNSUPPORTED_CHARACTERS, non_ascii_char_count.GetPluralS(), invalid_chars);

								reporter.AddMessage(AnalysisMessageTypes.Warning, warning_message, Resources.NO_LOCALIZATION, -1);
								reporter.DebugReport(string.Format(Resources.WARNING_0, warning_message));
							}

							reporter.Status		= Resources.ANALYSIS_PROGRESS_RUNNING;

							// The external source stays attached for exactly the engine's run and
							// is detached right after it.
							reporter.AttachExternalSource();

							analysisSW.Start();

							// From here on, errorCode may hold the engine's own exit code.
							this.errorCode			= this.DoAnalysis(call_back_options);

							analysisSW.Stop();

							reporter.DebugReport(Resources.DR_ANALYSIS_EXIT_CODE, this.errorCode);

							reporter.DetachExternalSource(true);

							// Log analysis time as a runtime performance statistics
							RuntimePerformanceReporting.LogAnalysisTime(
								this.inputFile,
								totalSW.ElapsedMilliseconds,
								analysisSW.ElapsedMilliseconds);
						}
					}
				}
				
			// Inform the frontend that we are ready
				this.ShowMessage(this.errorCode);

				// Runs after ShowMessage, so the final state is published before the service host
				// closes.
				this.EndLocalCommunication();
			}
		}
		catch(Exception e)
		{
			// After an unexpected exception, ShowMessage and EndLocalCommunication are not
			// reached. Only AnalysisFailed is logged and returned.
			reporter.DebugReport(Resources.DR_ANALYSIS_B_FAILED, e);
			this.errorCode				= ExitCodes.AnalysisFailed;
		}

		reporter.DebugReport(Resources.DR_RETURN_CODE, this.errorCode);

		return (int)this.errorCode;
	}

#region Input/output files methods

	/// <summary>
	/// Only chooses a file path and creates nothing on disk. For input C:\m\a.dat it yields a
	/// Guid-named file with the .dat extension in the temp folder.
	/// </summary>
	private ExitCodes						CreatePreprocessingSubdirectory()
	{
		if(this.preprocessed_input_file == null)
		{
			try
			{
				string						ext;
			// Create a temp file with unique name and same extension as the input file
				ext							= Path.GetExtension(this.inputFile);
				// Keeping the input's extension gives the preprocessed file the same type as the
				// source.
				this.preprocessed_input_file	= Path.Combine(Path.GetTempPath(), Path.ChangeExtension(Guid.NewGuid().ToString(), ext));
			}
			catch
			{
				// temporary file couldn't be created
				this.preprocessed_input_file	= null;
				return ExitCodes.CouldNotCreateTempFile;
			}
		}
		
		return ExitCodes.Success;
	}
	
#endregion

#region Physics

	/// <summary>
	/// args[0] is the input file, so switches are read from index 1. The flags are reset first so
	/// that each parse starts from defaults.
	/// </summary>
	private ExitCodes						ParseCommandLine(string[] args)
	{
		// An empty command line makes the constructor show the usage text.
		if(args.Length == 0)
		{
			return ExitCodes.NoArgumentsSpecified;
		}

		this.debug						= false;
		this.makeLogs					= false;
		this.analysisBlocked			= false;
		this.preprocessed_input_file	= null;
		this.beautify					= false;
		this.keepPreprocessedFile		= false;
		this.noReview					= false;
		this.enableCommunications		= false;
		
		for(int i = 1; i < args.Length; i++)
		{
			string						arg = args[i];

			switch(arg)
			{
				case "-d":
				case "-debug":
					this.debug			= true;
					break;
				case "-o":
				case "-options":
					// Consumes the following non-dash tokens as a file name, advancing i past them
					// through the ref argument.
					this.preprocessed_input_file = FetchPreprocessedInputFile(args, ref i);
					this.keepPreprocessedFile	= this.preprocessed_input_file != null;
					break;
				case "-b":
				case "-beautify":
					this.beautify		= true;
					break;
				case "-l":
				case "-logs":
					this.makeLogs		= true;
					break;
				case "-c":
				case "-communications":
					this.enableCommunications = true;
					break;
				case "-p":
				case "-pre":
					// -pre stops the run after preprocessing.
					this.analysisBlocked	= true;
					break;
				case "-noreview":
					this.noReview		= true;
					break;
				default:
					// Flags.IsInteractive returns true, so every unrecognised argument ends
					// parsing with UnknownCommandLineArguments. The ParseKeywords branch is taken
					// only when that returns false and the argument has the expected prefix.
					if(Flags.IsInteractive() || !args[i].StartsWith(DecodeCache.DecodeString(-1542689816),
						                                    StringComparison.OrdinalIgnoreCase))
						return ExitCodes.UnknownCommandLineArguments;
					else
						ParseKeywords(args[i]);
					break;
			}
		}
		
		return ExitCodes.Success;
	}

	/// <summary>
	/// Removes a 12-character prefix if present, then stores key=value pairs split on ';'. For
	/// "a=1;b=x y;=z;c" the result is a→1 and b→"x y" in quotes, while "=z" and "c" are skipped.
	/// Keys are case-insensitive, and a later duplicate overwrites an earlier one.
	/// </summary>
	private void							ParseKeywords(string options)
	{
		if(options.StartsWith(DecodeCache.DecodeString(-1542689850),
		                      StringComparison.OrdinalIgnoreCase))
			options						= options.Substring(12);

		foreach(string option in options.Split(new char[]{';'}))
		{
			int							splitPos = option.IndexOf('=');
			
			if(splitPos > 0)
			{
				string					key = option.Substring(0, splitPos);
				string					value = option.Substring(splitPos + 1);
				
				// Values containing a space or tab are wrapped in quotes.
				if(value.Contains(' ') || value.Contains('\t'))
					value				= string.Format("\"{0}\"", value);
				
				this.options[key]			= value;
			}
		}
	}
		
	/// <summary>
	/// Returns null when the next token is missing or starts with '-'. Unquoted tokens are joined
	/// with no separator. For {"in","-o","C:\my","file.dat","-d"} with idx 1, the result is
	/// "C:\myfile.dat" and idx ends at 3, so the loop resumes at "-d".
	/// </summary>
	private string							FetchPreprocessedInputFile(string[] args, ref int idx)
	{
		string							result = null;
		
		if(idx + 1 < args.Length && !args[idx+1].StartsWith("-"))
		{
			++idx;
			if(CommonOperations.IsQuotedLine(args[idx], true))
			{
				result					= CommonOperations.StripQuotes(args[idx], true);
			}
			else
			{
				while(idx < args.Length)
				{
					result				+= args[idx];
					if(idx + 1 < args.Length && !args[idx + 1].StartsWith("-"))
						++idx;
					else
						break;
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// Input without an extension gets .dat. An unsupported extension gets .dat appended, so
	/// "m.txt" becomes "m.txt.dat". If that file is missing, the result is InputFileNotSupported
	/// rather than InputFileNotFound.
	/// </summary>
	private ExitCodes						ParseFileName(string fileArg)
	{
		this.inputFile					= CommonOperations.StripQuotes(fileArg, true);

		if(!CommonOperations.IsValidPath(this.inputFile, false))
		{
			return ExitCodes.InvalidInputFilePath;
		}

		string								fileExt = Path.GetExtension(this.inputFile);
		bool								unknownExtension = false;

		// If the parameter doesn't have an extension, force it to be "dat"
		if(fileExt.Length == 0)
		{
			this.inputFile				= Path.ChangeExtension(this.inputFile, "dat");
		}
		else if(!fileExt.Equals(".dat", StringComparison.OrdinalIgnoreCase)
		        && !fileExt.Equals(".mod", StringComparison.OrdinalIgnoreCase)
		        && !fileExt.Equals(Resources.FILE_EXT_INP, StringComparison.OrdinalIgnoreCase))
		{
			this.inputFile				+= ".dat";
			unknownExtension			= true;
		}
		
		try
		{
			// Relative paths are resolved against the current directory. Later steps, such as the
			// discovery scope Uri, need this absolute path.
			this.inputFile				= Path.GetFullPath(this.inputFile);
		}
		catch(PathTooLongException)
		{
			return ExitCodes.InputFileNameTooLong;
		}
		catch(System.Security.SecurityException)
		{
			return ExitCodes.NotEnoughPermissions;
		}
		catch
		{
			return ExitCodes.InvalidInputFilePath;
		}

		if(!File.Exists(this.inputFile))
		{
			return unknownExtension ? ExitCodes.InputFileNotSupported : ExitCodes.InputFileNotFound;
		}

		// For C:\w\m.dat this gives folder C:\w\m, copy C:\w\m\precombusted_m.dat and log
		// C:\w\m\m.dat.log.
		if(makeLogs)
		{
		// log is saved in the same dir of the input
			this.com_dir				= Path.Combine(Path.GetDirectoryName(this.inputFile), Path.GetFileNameWithoutExtension(this.inputFile));
			this.pre_key_file			= Path.Combine(this.com_dir, "precombusted_" + Path.GetFileName(this.inputFile));
			this.log_file				= Path.Combine(this.com_dir, Path.GetFileName(this.inputFile) + ".log");
		}

		return ExitCodes.Success;
	}

	/// <summary>
	/// KeywordFile reads the input with the parsed options and writes the preprocessed file. When
	/// IsReady or Process returns false, no message is added here. Only an exception sets the
	/// Failed state, and ShowMessage stays silent for PreprocessorFailed.
	/// </summary>
	private ExitCodes						DoPreprocessing()
	{
		try
		{
			this.keyword_file			= new KeywordFile(this.inputFile, this.options);
			if(!this.keyword_file.IsReady())
				return ExitCodes.PreprocessorFailed;
			if(!this.keyword_file.Process(this.preprocessed_input_file, ref this.analysisBlocked))
				return ExitCodes.PreprocessorFailed;
		}
		catch(Exception e)
		{
			reporter.DebugReport(Resources.DR_ANALYSIS_B_FAILED, e);
			reporter.Status			= Resources.PREPROCESSOR_NAME;
			reporter.AddMessage(AnalysisMessageTypes.Error, string.Format(Resources.PREPROCESSOR_FAILED, reporter.Status, e.Message), Resources.NO_LOCALIZATION, -1);
			reporter.State			= AnalysisStates.Failed;
			return ExitCodes.PreprocessorFailed;
		}
		return ExitCodes.Success;
	}

	/// <summary>
	/// The quoted preprocessed path comes first, followed by optional resource-defined switches and
	/// the original file name. The pieces are appended with no separator added here.
	/// </summary>
	private string							GetCallBackOptions()
	{
		StringBuilder						options = new StringBuilder();

		options.Append(string.Format("\"{0}\"", this.preprocessed_input_file));

		if(this.enableCommunications)
		{
			options.Append(Resources.OPTION_GUIDEBOOK_SERVICES);
		}

		if(this.debug)
		{
			options.Append(Resources.OPTION_ENGINE_DEBUG);
		}

		options.Append(string.Format(Resources.OPTION_ORIGINAL_KEY_WORD_FILE, reporter.FileName));

		if(this.beautify)
		{
			options.Append(Resources.OPTION_BEAUTIFY_PRINTOUT);
		}

		return options.ToString();
	}

	/// <summary>
	/// Returns the engine's exit code once it finishes, or a runner code if the engine cannot be
	/// found or started.
	/// </summary>
	private ExitCodes						DoAnalysis(string optionList)
	{
		bool								redirectOutput = false;
		bool								noWindow = false;
		StringBuilder						out_str;
		StringBuilder						err_str;

		try
		{
			if(
				!File.Exists(ARK_ENGINE)
				)
			{
				reporter.DebugReport(Resources.DR_ANALYSIS_ENGINE_NOT_FOUND);
				return ExitCodes.AnalysisEngineNotFound;
			}
		}
		catch(Exception e)
		{
			reporter.DebugReport(Resources.DR_ANALYSIS_ENGINE_NOT_OPEN, e);
			return ExitCodes.NotEnoughPermissions;
		}

		// Output is captured when communications or -noreview are on. The window is hidden only
		// with -noreview.
		redirectOutput				= this.enableCommunications || this.noReview;
		noWindow					= this.noReview;
		
		ProcessStartInfo			startInfo	= null;

		try
		{
			startInfo					= new ProcessStartInfo(ARK_ENGINE, optionList);
			// Process requires UseShellExecute to be false for output redirection.
			startInfo.UseShellExecute	= false;
			startInfo.RedirectStandardError	= redirectOutput;
			startInfo.RedirectStandardOutput = redirectOutput;
			startInfo.CreateNoWindow	= noWindow;
		// just to be safe
			startInfo.WorkingDirectory	= Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		}
		catch(Exception e)
		{
			reporter.DebugReport(Resources.DR_ANALYSIS_ENGINE_NOT_OPEN, e);
			return ExitCodes.NotEnoughPermissions;
		}

		Process						proc		= null;
        out_str = new StringBuilder();
        err_str = new StringBuilder();
		try
		{
			// A stop requested before launch ends the run as Stopped with Success, and the
			// temporary file is not deleted.
			if(reporter.UserCommand == AnalysisCommands.Stop)
			{
				reporter.State		= AnalysisStates.Stopped;
				reporter.DebugReport(DecodeCache.DecodeString(-1542691705));
				return ExitCodes.Success;
			}
			proc						= new Process();
			proc.StartInfo				= startInfo;

			if(redirectOutput)
			{
				// The handlers collect each line. Asynchronous reading starts only after Start,
				// because BeginOutputReadLine needs a running process.
				proc.ErrorDataReceived += (s, e) => err_str.AppendLine(e.Data);
				proc.OutputDataReceived += (s, e) => out_str.AppendLine(e.Data);
			}

			proc.Start();
			if(redirectOutput)
			{
				proc.BeginErrorReadLine();
				proc.BeginOutputReadLine();
			}
		}
		catch(InvalidOperationException e)
		{
			reporter.DebugReport(Resources.DR_ANALYSIS_ENGINE_NOT_OPEN, e);
			return ExitCodes.AnalysisEngineNotFound;
		}
		catch(System.ComponentModel.Win32Exception e)
		{
			reporter.DebugReport(Resources.DR_ANALYSIS_ENGINE_NOT_OPEN, e);
			return ExitCodes.NotEnoughPermissions;
		}
		catch(Exception e)
		{
			reporter.DebugReport(Resources.DR_ANALYSIS_ENGINE_NOT_OPEN, e);
			return ExitCodes.AnalysisFailed;
		}

		try
		{
			// Waits with no timeout until the engine exits.
			proc.WaitForExit();
		}
		catch(Exception e)
		{
			reporter.DebugReport(Resources.DR_ANALYSIS_ENGINE_ABORTED, e);
			return ExitCodes.AnalysisFailed;
		}

		try
		{
			// Standard error goes to a debug log file. Flags.IsDebugOutputEnabled returns false,
			// so the per-line debug messages are not added.
			WriteDebugLog(err_str.ToString());
			if(Flags.IsDebugOutputEnabled())
			{
				foreach(string msg in err_str.ToString().Split(new char[]{'\n', '\r'}, System.StringSplitOptions.RemoveEmptyEntries))
					reporter.AddMessage(AnalysisMessageTypes.Debug, msg, DecodeCache.DecodeString(-1542691524), -1);
				foreach(var msg in out_str.ToString().Split(new char[]{'\n', '\r'}, System.StringSplitOptions.RemoveEmptyEntries))
					reporter.AddMessage(AnalysisMessageTypes.Debug, msg, DecodeCache.DecodeString(-1542691563), -1);
			}
		}
		catch(Exception e)
		{
			reporter.DebugReport(Resources.DR_ANALYSIS_CONSOLE_PIPES, e);
		}

		// The temporary file is deleted unless -options named it. The early returns above leave it
		// in place.
		if(!this.keepPreprocessedFile)
		{
			try
			{
				File.Delete(this.preprocessed_input_file);
			}
			catch(Exception e)
			{
				reporter.DebugReport(Resources.DR_ANALYSIS_CLEAN_TEMP_FILE, e);
			}
		}

		// The engine's exit code is read in the same ExitCodes space, which is why ShowMessage has
		// ACM_ cases.
		return (ExitCodes)proc.ExitCode;
	}

	/// <summary>
	/// Success, and the codes whose message was already sent, return silently. Every other code
	/// prints a console line, sets Status, adds an error message and marks the state Failed.
	/// </summary>
	private void							ShowMessage(ExitCodes errorCode)
	{
		string								errorMessage = string.Empty;

		switch(errorCode)
		{
			case ExitCodes.Success:
			// No error.
				return;

			case ExitCodes.NotEnoughPermissions:
				errorMessage			= string.Format(Resources.ERR_INSUFICIENT_PERMISSIONS, ARK_ENGINE);
				break;

			case ExitCodes.AnalysisEngineNotFound:
				errorMessage			= string.Format(Resources.ERR_ANALYSIS_ENGINE_NOT_FOUND, ARK_ENGINE);
				break;

			case ExitCodes.AnalysisFailed:
				errorMessage			= Resources.ERR_ANALYSIS_ENGINE_FAILED;
				break;

			case ExitCodes.CouldNotCreateTempFile:
				errorMessage			= Resources.ERR_TEMP_FILE_CREATE_FAILED;
				break;

			case ExitCodes.InputFileNotFound:
				errorMessage			= string.Format(Resources.ERR_INPUT_FILE_NOT_FOUND, this.inputFile);
				break;

			case ExitCodes.InputFileNotSupported:
				errorMessage			= string.Format(Resources.ERR_INPUT_FILE_NOT_SUPPORTED, Path.GetExtension(this.inputFile));
				break;

			case ExitCodes.NoArgumentsSpecified:
				errorMessage			= Resources.ERR_NO_ARGUMENTS_SPECIFIED;
				break;

			case ExitCodes.InvalidInputFilePath:
				errorMessage			= Resources.ERR_INVALID_INPUT_FILE_PATH;
				break;

			case ExitCodes.InputFileNameTooLong:
				errorMessage			= Resources.ERR_INPUT_FILE_PATH_TOO_LONG;
				break;

			case ExitCodes.ACM_UnknownError:
				errorMessage			= Resources.ERR_ACM_UNKNOWN_ERROR;
				break;

			case ExitCodes.ACM_IncorrectArguments:
				errorMessage			= Resources.ERR_ACM_INCORRECT_ARGUMENTS;
				break;

			case ExitCodes.ACM_CannotSetCurrentDir:
				errorMessage			= Resources.ERR_ACM_CANNOT_SET_CURRENT_DIR;
				break;

			case ExitCodes.ACM_TooManyArguments:
				errorMessage			= Resources.ERR_ACM_TOO_MANY_ARGUMENTS;
				break;

			case ExitCodes.ACM_InvalidCommandLineOption:
				errorMessage			= Resources.ERR_ACM_INVALID_COMMAND_LINE_OPTION;
				break;

			case ExitCodes.ACM_UnsupportedCharsInPath:
				errorMessage			= Resources.ERR_ACM_UNSUPPORTED_CHARS_IN_PATH;
				break;

			case ExitCodes.PreprocessorFailed:
			case ExitCodes.ACM_KnownError:
			case ExitCodes.ACM_InvalidLicense:
			case ExitCodes.ACM_InvalidAcademicLicense:
			case ExitCodes.ACM_CannotOpenLicenseFile:
			case ExitCodes.ACM_MemoryAllocationError:
			case ExitCodes.ACM_CannotOpenVerificationFile:
			case ExitCodes.ACM_CannotOpenKeywordFile:
				// the message itself was already sent
				return;

			// Unlisted codes, including unknown engine codes, are reported with their numeric
			// value.
			default:
				errorMessage			= string.Format(Resources.ERR_UNKNOWN, errorCode);
				break;
		}

		Console.WriteLine(string.Format(Resources.GENERIC_ERROR_MESSAGE, errorMessage));
		reporter.Status				= errorMessage;
		reporter.AddMessage(AnalysisMessageTypes.Error, errorMessage, Resources.NO_LOCALIZATION, -1);
		reporter.State				= AnalysisStates.Failed;
	}

#endregion

#region Communications

	/// <summary>
	/// Adds a discovery scope built from the absolute input path to every endpoint. It then opens
	/// the host, waits for a client and registers the service, in that order. Any failure is only
	/// logged.
	/// </summary>
	private void							StartLocalCommunication()
	{
	// enable local communication if requested
		if(this.enableCommunications)
		{
			try
			{
				reporter.DebugReport(Resources.DR_COMMUNICATIONS_OPENING);

			// Custimize an endpoint behavior to express the scope
				EndpointDiscoveryBehavior	discover_scope = new EndpointDiscoveryBehavior();
				// new Uri needs an absolute path, which ParseFileName guarantees through
				// GetFullPath.
				discover_scope.Scopes.Add(new Uri(this.inputFile));

				foreach(ServiceEndpoint endpoint in this.communicator.Description.Endpoints)
				{
					endpoint.Behaviors.Add(discover_scope);
				}

			// Open the service host
				this.communicator.Open();
				reporter.ExpectClientConnection();
				
			// Enable service discovery
				ServiceDiscoverer.RegisterService(
					Resources.SERVICE_DISCOVERY_TAG,
					Resources.SERVICE_DISCOVERY_ANALYSIS_SERVICE_CONTRACT,
					this.communication_uri,
					this.inputFile,
					reporter);
			}
			catch(Exception ex)
			{
				reporter.DebugReport(string.Format("Failed to register service for input file {0}", this.inputFile), ex);
			}
		}
	}

	/// <summary>
	/// Tears down in reverse of StartLocalCommunication: finalize, unregister, then close. If any
	/// step fails, the host is aborted instead.
	/// </summary>
	private void							EndLocalCommunication()
	{
		if(this.enableCommunications)
		{
			try
			{
				reporter.FinalizeCommunications();

				ServiceDiscoverer.UnregisterService(
					Resources.SERVICE_DISCOVERY_TAG,
					Resources.SERVICE_DISCOVERY_ANALYSIS_SERVICE_CONTRACT,
					this.communication_uri,
					this.inputFile,
					reporter);

				if(this.communicator != null)
				{
					this.communicator.Close();
					reporter.DebugReport(Resources.DR_COMMUNICATIONS_CLOSED);
				}
			}
			catch(Exception ex)
			{
				reporter.DebugReport("Failed to release communicator: {0}", ex);
				try
				{
					if(this.communicator != null)
					{
						this.communicator.Abort();
					}
				}
				catch
				{
				}
			}
			finally
			{
				// Both fields are cleared whether closing succeeded or not.
				this.communicator	= null;
				this.communication_uri	= string.Empty;
			}
		}
	}

#endregion

#region Usage

	/// <summary>
	/// The development lines and extra parameters are printed only when Flags.IsInteractive is
	/// false.
	/// </summary>
	private void							ShowUsage()
	{
		System.Console.WriteLine(string.Empty);
		System.Console.WriteLine(Resources.USAGE_TITLE);
		System.Console.WriteLine(string.Empty);
		
		string								hacksaw = string.Empty;
		
		if(!Flags.IsInteractive())
			hacksaw						= Resources.USAGE_H_BDEVELOPMENT;
		
		System.Console.WriteLine(string.Format(Resources.USAGE_NAME_AND_DESC, hacksaw));
		System.Console.WriteLine(string.Empty);
		System.Console.WriteLine(Resources.USAGE_SYNTAX);
		System.Console.WriteLine(Resources.USAGE_SYNTAX_2);
		System.Console.WriteLine(Resources.USAGE_SYNTAX_3);
		System.Console.WriteLine(Resources.USAGE_SYNTAX_4);
		System.Console.WriteLine(Resources.USAGE_PARAMETERS);
		System.Console.WriteLine(Resources.USAGE_PARAMETERS_4);
		System.Console.WriteLine(Resources.USAGE_PARAMETERS_5);
		
		if(!Flags.IsInteractive())
		{
			System.Console.WriteLine(Resources.USAGE_H_DPARAMETERS);
			System.Console.WriteLine(Resources.USAGE_H_DPARAMETERS_2);
			System.Console.WriteLine(Resources.USAGE_H_DPARAMETERS_3);
		}
	}
#endregion

	/// <summary>
	/// Writes nothing when debug reporting is off or the message is blank. The log name comes from
	/// reporter.FileName with a "console" tag, the file is overwritten, and errors are ignored.
	/// </summary>
	public void								WriteDebugLog(string message)
	{
		if(!DebugReporting.IsEnabled || string.IsNullOrWhiteSpace(message))
			return;

		try
		{
			string logFileName			= DebugReporting.GenerateLogName(reporter.FileName, "console");
			File.WriteAllText(logFileName, message);
			reporter.DebugReport("Logged debug console into {0}", logFileName);
		}
		catch
		{
		}
	}

#region ICrashReporter Members

	/// <summary>
	/// Reports the stage reached: before the input path is known, before the preprocessor exists,
	/// or after it is created.
	/// </summary>
	public string GetApplicationState(bool debug)
	{
		if(this.inputFile == null)
		{
			return Resources.CR_MISSING_EXTENSION_FILE;
		}

		if(this.keyword_file == null)
		{
			return Resources.CR_KEYWORD_STATUS_FILE;
		}

		return Resources.CR_KEYWORD_STATUS_FILE_BODY;
	}

	/// <summary>
	/// Attaches the input path, which is null if parsing stopped before ParseFileName ran.
	/// </summary>
	public string GetCrashReportAttachment(bool debug)
	{
		return this.inputFile;
	}

#endregion

}
