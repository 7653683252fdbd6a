using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Configuration;
using System.Configuration.Install; 
using System.Diagnostics;
using System.Management;
using System.Net;
using System.ServiceProcess;
using InstallerUtilities;

namespace BRANELOR.Cyrarex.Setup
{
    /// <summary>
    /// MSI custom actions for each install phase. Outside the demo checks, only release notes
    /// (Commit) and the process kill (Uninstall) run.
    /// </summary>
    [RunInstaller(true)]
    public class CyrarexCustomActions : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Milliseconds, the unit sc failure actions expect, so 60000 is one minute.
        /// </summary>
        private const int SERVICE_FAILURE_RESTART_DELAY = 60000; // Delay between service restart attempts - 1 min (in ms)

        /// <summary>
        /// Carries the version, e.g. "Cyrarex Execution Engine v2025.1.3", so each release
        /// registers under its own service name.
        /// </summary>
        private static readonly string SERVICE_NAME_EXECUTION_ENGINE = string.Format("Cyrarex Execution Engine v{0}", VersionClass.Major + "." + VersionClass.Minor + "." + VersionClass.Build);

        private const string EXECUTION_ENGINE_DB_FILE_NAME = "ExecutionEngineData.db3";

        private const string EXE_NAME_EXECUTION_ENGINE = "AnalysisExecutionEngine.exe";
        private const string EXE_NAME_MAIN_UI = "BRANELOR.Cyrarex.exe";
        private const string EXE_NAME_WIND_UI = "BRANELOR.Cyrarex.Wind.exe";
        private const string EXE_NAME_WAVE_UI = "BRANELOR.Cyrarex.Wave.exe";
        private const string EXE_NAME_PREKEY = "fl3.exe";
        private const string EXE_NAME_LAUNCHER = "BRANELOR.Cyrarex.AnalysisLauncher.exe";
        private const string DLL_COM_UNITS = "CyrarexUnits.dll";
        private const string DLL_COM_PLOT = "CyrarexPlot.dll";

        /// <summary>
        /// Must agree with the port written into CYRAREX_HTTP_SERVICE_ADDRESS_BASE, because the two
        /// are separate literals.
        /// </summary>
        private const string FIREWALL_RULE_TCP_PORT  = "8000";

        private const string FW_RULE_NAME_MAIN_UI   = "Cyrarex UI";
        private const string FW_RULE_NAME_WIND_UI   = "Cyrarex Wind UI";
        private const string FW_RULE_NAME_WAVE_UI   = "Cyrarex Wave UI";
        private const string FW_RULE_NAME_PREKEY    = "Cyrarex Preprocessor";
        private const string FW_RULE_NAME_EE        = "Cyrarex Execution Engine";
        private const string FW_RULE_NAME_LAUNCHER  = "Cyrarex Analysis Launcher";

        /// <summary>
        /// Under HKLM, so the entry applies to every user who logs on.
        /// </summary>
        private const string WINDOWS_AUTORUN_KEY    = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        // Global configuration file that is used for configuring the end-user DB working directory.
        private static readonly string GLOBAL_CONFIG_FILE = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                                         VersionClass.ShortCompany,
                                                                         VersionClass.Product,
                                                                         string.Format("Version {0}", VersionClass.Major + "." + VersionClass.Minor + "." + VersionClass.Build),
                                                                         "CyrarexGlobal.config");

        // Parameters expected to be passed by Merge Module.
        private const string PARAM_PLATFORM             = "Platform";
        private const string PARAM_TARGET_DIR           = "TargetDir";
        private const string PARAM_EXAMPLES_DIR         = "ExamplesDir";
        private const string PARAM_DATABASE_DIR         = "DataBaseDir";
        private const string PARAM_SHOW_RELEASE_NOTES   = "ShowReleaseNotes";

        // Service URLs.
        private static readonly string CYRAREX_HTTP_SERVICE_ADDRESS_BASE = @"http://+:8000/BRANELOR/Cyrarex/{0}";

        private string _targetDir;
        private string _examplesDir;
        private string _databaseDir;
        private bool   _showReleaseNotes;
        /// <summary>
        /// Stays PLATFORM_UNDEFINED when the Platform parameter is absent or unsupported, and is still
        /// handed to the regasm, installutil, sc and netsh helpers.
        /// </summary>
        private Platforms _targetPlatform = Platforms.PLATFORM_UNDEFINED;

        /// <summary>
        /// Static, so every instance shares the name and it is resolved at most once per process.
        /// </summary>
        private static string _localHostName = null;

        public CyrarexCustomActions()
        {
            // Empty rather than null so Path.Combine does not throw when a parameter is missing.
            _targetDir = _examplesDir = _databaseDir = string.Empty;
            _showReleaseNotes = false;
        }

        #region Installer Overrides

        /// <summary>
        /// Performs the installation portion of the custom action.
        /// </summary>
        /// <param name="stateSaver">The <see cref="IDictionary"/> in which to save the state of the installation.</param>
        public override void Install(IDictionary stateSaver)
        {
            Util.DebugReport("----- Cyrarex Install phase. {0} (v {1}{2}) - {3} - {4} -----", ProdName, VersionClass.FullVersion, VersionClass.IsDemoVersion ? " DEMO" : string.Empty, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
            // Each phase reparses Context.Parameters, because the path fields are filled only from
            // the current call's context.
            ParseParameters();

            // Demo builds skip every registration step but still run base.Install.
            if (!VersionClass.IsDemoVersion)
            {
                // Register COM objects.
                RegisterCOMObjects();

                // Register Cyrarex service.
                RegisterCyrarexService();

                // Register Cyrarex Launcher autorun.
                RegisterLauncherAutoRun();
            }

            base.Install(stateSaver);
        }

        /// <summary>
        /// Performs the commit portion of the transacted install.
        /// </summary>
        /// <param name="savedState">An <see cref="IDictionary"/> that contains the state of the computer before any part of the installation occurs.</param>
        public override void Commit(IDictionary savedState)
        {
            Util.DebugReport("----- Cyrarex Commit phase. {0} (v {1}{2}) - {3} - {4} -----", ProdName, VersionClass.FullVersion, VersionClass.IsDemoVersion ? " DEMO" : string.Empty, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
            ParseParameters();
            
            // The service starts last, so the firewall rules, URL reservation and settings file
            // all exist when it first runs in this phase.
            if (!VersionClass.IsDemoVersion)
            {
                // Add firewall rules.
                AddFirewallRules();

                // Add URL reservation.
                AddURLReservation();

                // Write global configuration file.
                WriteGlobalConfiguration();
                
                // Start Cyrarex service.
                StartCyrarexService();
            }

            // Checked outside the demo test, so release notes open for demo builds too.
            if (_showReleaseNotes)
            {
                ShowReleaseNotes();
            }

            base.Commit(savedState);
        }

        /// <summary>
        /// Reverts from a failed installation.
        /// </summary>
        /// <param name="savedState">An <see cref="IDictionary"/> that contains the state of the computer before the installation actions occurred.</param>
        public override void Rollback(IDictionary savedState)
        {
            Util.DebugReport("----- Cyrarex Rollback phase. {0} (v {1}{2}) - {3} - {4} -----", ProdName, VersionClass.FullVersion, VersionClass.IsDemoVersion ? " DEMO" : string.Empty, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
            ParseParameters();

            // Mirrors the service and autorun steps of Install and deletes the settings file that
            // Commit may have written.
            if (!VersionClass.IsDemoVersion)
            {
                // Unregister Cyrarex service.
                UnregisterCyrarexService();

                // Unregister Cyrarex Launcher autorun.
                UnRegisterLauncherAutoRun();

                // Delete global configuration file.
                DeleteGlobalConfiguration();
            }

            base.Rollback(savedState);
        }

        /// <summary>
        /// Removes an installation.
        /// </summary>
        /// <param name="savedState">An <see cref="IDictionary"/> that contains the state of the computer after the installation was complete.</param>
        public override void Uninstall(IDictionary savedState)
        {
            Util.DebugReport("----- Cyrarex Uninstall phase. {0} (v {1}{2}) - {3} - {4} -----", ProdName, VersionClass.FullVersion, VersionClass.IsDemoVersion ? " DEMO" : string.Empty, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
            ParseParameters();
            
            if (!VersionClass.IsDemoVersion)
            {
                // Stop Cyrarex service.
                StopCyrarexService();
            }

            // Make sure all cyrarex processes are stopped.
            StopAllCyrarexProcesses();

            if (!VersionClass.IsDemoVersion)
            {
                // Unregister Cyrarex service.
                UnregisterCyrarexService();
                
                // Remove execution engine database file.
                RemoveExecutionEngineDB();

                // Unregister Cyrarex Launcher autorun.
                UnRegisterLauncherAutoRun();
                
                // UnRegister COM objects.
                UnRegisterCOMObjects();
                
                // Remove firewall rules.
                RemoveFirewallRules();
                
                // Remove URL reservation.
                RemoveURLReservation();

                // Remove TLB files.
                RemoveTLBFiles();
            }

            base.Uninstall(savedState);
        }

        #endregion

        #region Properties

        private string ProdName
        {
            get
            {
                return VersionClass.Product;
            }
        }

        #endregion

        /// <summary>
        /// Returns false only when TargetDir is missing, before anything else is read. Any other
        /// missing or unsupported value is only logged, and its field keeps its current value:
        /// empty strings and PLATFORM_UNDEFINED on a new instance.
        /// </summary>
        private bool ParseParameters()
        {
            // TARGETDIR is a special property: it's always defined for MSI, contains the root directory 
            // where the product is being installed along with the trailing '\'.
            if (!Context.Parameters.ContainsKey(PARAM_TARGET_DIR))
            {
                Util.DebugReport("Error: Target directory was not specified for Custom Actions!");
                return false;
            }
            _targetDir = Context.Parameters[PARAM_TARGET_DIR].Trim();

            if (Context.Parameters.ContainsKey(PARAM_PLATFORM))
            {
                string platform = Context.Parameters[PARAM_PLATFORM].Trim();
                // Exact, case-sensitive match, so only "x64" and "x86" are accepted.
                if ("x64" == platform)
                {
                    _targetPlatform = Platforms.PLATFORM_x64;
                }
                else if ("x86" == platform)
                {
                    _targetPlatform = Platforms.PLATFORM_x86;
                }
                else
                {
                    Util.DebugReport("Error: Target Platform '{0}' specified for Custom Actions is not supported!", platform);
                }
            }
            else
            {
                Util.DebugReport("Error: Target Platform was not specified for Custom Actions!");
            }

            if (Context.Parameters.ContainsKey(PARAM_EXAMPLES_DIR))
            {
                _examplesDir = Context.Parameters[PARAM_EXAMPLES_DIR].Trim();
            }
            else
            {
                Util.DebugReport("Error: Examples directory was not specified for Custom Actions!");
            }

            if (Context.Parameters.ContainsKey(PARAM_DATABASE_DIR))
            {
                _databaseDir = Context.Parameters[PARAM_DATABASE_DIR].Trim();
            }
            else
            {
                Util.DebugReport("Error: Database directory was not specified for Custom Actions!");
            }

            // Only the exact value "1" turns release notes on. Any other value, or a missing key,
            // leaves them off.
            _showReleaseNotes = Context.Parameters.ContainsKey(PARAM_SHOW_RELEASE_NOTES) && Context.Parameters[PARAM_SHOW_RELEASE_NOTES] == "1";

            Util.DebugReport("\tCustom Actions Parameters:");
            // PLATFORM_UNDEFINED is logged as "x86".
            Util.DebugReport("\tPlatform '{0}'", Platforms.PLATFORM_x64 == _targetPlatform ? "x64" : "x86");
            Util.DebugReport("\tTarget Dir '{0}'",    _targetDir);
            Util.DebugReport("\tExamples Dir '{0}'",  _examplesDir);
            Util.DebugReport("\tDatabase Dir '{0}'",  _databaseDir);

            if (_showReleaseNotes)
            {
                Util.DebugReport("\tShow Release Notes");
            }

            return true;
        }

        /// <summary>
        /// Opens the PDF with its associated program. Any failure, including a missing handler, is
        /// only logged, so Commit still completes.
        /// </summary>
        private void ShowReleaseNotes()
        {
            try
            {
                string releaseNotes = Path.Combine(_targetDir, @"Manuals\Release Notes.pdf");
                if (File.Exists(releaseNotes))
                {
                    Process.Start(releaseNotes);
                }
            }
            catch (Exception excp)
            {
                Util.DebugReportException(excp, "ShowReleaseNotes() failed");
            }
        }

        #region COM Registration

        private void RegisterCOMObjects()
        {
            Util.DebugReport("Info: Register COM Objects.");

            RegisterCOMObject("Cyrarex Units",  Path.Combine(_targetDir, @"Bin", DLL_COM_UNITS));
            RegisterCOMObject("Cyrarex Plot",   Path.Combine(_targetDir, @"Bin", DLL_COM_PLOT));
        }

        private void UnRegisterCOMObjects()
        {
            Util.DebugReport("Info: Unregister COM Objects.");

            UnRegisterCOMObject("Cyrarex Units",    Path.Combine(_targetDir, @"Bin", DLL_COM_UNITS));
            UnRegisterCOMObject("Cyrarex Plot",     Path.Combine(_targetDir, @"Bin", DLL_COM_PLOT));
        }

        private void RegisterCOMObject(string description, string path)
        {
            Util.DebugReport("Info: Register {0} COM object.", description);

            // Make sure we don't have old obsolete TLB file.
            Util.RunRegasmTool(_targetPlatform, path, "/tlb /unregister");

            // Generate TLB file to have full description of our com object.
            string tlbFilePath = Path.ChangeExtension(path, "tlb");
            // Writes the type library next to the DLL, e.g. Bin\CyrarexUnits.dll gives
            // Bin\CyrarexUnits.tlb. /codebase records the DLL's file path so COM clients can load
            // it from Bin.
            Util.RunRegasmTool(_targetPlatform, path, string.Format("/tlb:\"{0}\" /codebase", tlbFilePath));
        }

        private void UnRegisterCOMObject(string description, string path)
        {
            Util.DebugReport("Info: Unregister {0} COM object.", description);

            Util.RunRegasmTool(_targetPlatform, path, "/tlb /unregister");
        }
        
        #endregion
        
        #region Autorun Registration

        /// <summary>
        /// Adds an HKLM Run value named e.g. "CyrarexLauncher 2025.1.3" that points at
        /// Bin\BRANELOR.Cyrarex.AnalysisLauncher.exe. The version in the name lets releases
        /// coexist, and UnRegisterLauncherAutoRun must build the same name.
        /// </summary>
        private void RegisterLauncherAutoRun()
        {
            Util.DebugReport("Info: Register Analysis Launcher autorun.");

            // Obtain the path to the executable.
            if(!RegistryUtil.SetRegValue(_targetPlatform, RegistryRootKeys.HKEY_LOCAL_MACHINE, WINDOWS_AUTORUN_KEY, string.Format("CyrarexLauncher {0}", VersionClass.ShortVersion), Path.Combine(_targetDir, @"Bin", EXE_NAME_LAUNCHER)))
            {
                Util.DebugReport("Error: RegisterLauncherAutoRun() failed");
            }
        }

        private void UnRegisterLauncherAutoRun()
        {
            Util.DebugReport("Info: Unregister Analysis Launcher autorun.");

            if (!RegistryUtil.DeleteRegValue(_targetPlatform, RegistryRootKeys.HKEY_LOCAL_MACHINE, WINDOWS_AUTORUN_KEY, string.Format("CyrarexLauncher {0}", VersionClass.ShortVersion)))
            {
                Util.DebugReport("Error: UnRegisterLauncherAutoRun() failed.");
            }
        }
        
        #endregion

        #region Service Registration

        private void RegisterCyrarexService()
        {
            Util.DebugReport("Info: Register Cyrarex Service.");

            // Any running or leftover service under the same name is stopped and removed first,
            // because installutil will not install a service whose name already exists.
            StopCyrarexService();
            ForceRemoveCyrarexService();
            // An empty /LogFile= keeps installutil from writing a log file, and output goes to the
            // console instead.
            int result = Util.RunInstallutilTool(_targetPlatform, Path.Combine(_targetDir, @"Bin", EXE_NAME_EXECUTION_ENGINE), @"/LogFile= /LogToConsole=true");
            if (0 == result)
            {
                Util.DebugReport("Info: {0} service registered successfully.", SERVICE_NAME_EXECUTION_ENGINE);

                // sc.exe needs the space after each "=". This sets three restart actions, each
                // after SERVICE_FAILURE_RESTART_DELAY ms (one minute): actions=
                // restart/60000/restart/60000/restart/60000. A non-zero exit is only logged and
                // installation goes on.
                result = Util.RunServiceControlTool(_targetPlatform, string.Format("failure \"{0}\" reset= 0 actions= restart/{1}/restart/{1}/restart/{1}", SERVICE_NAME_EXECUTION_ENGINE, SERVICE_FAILURE_RESTART_DELAY));
                if (0 == result)
                {
                    Util.DebugReport("Info: {0} service recovery options configured successfully.", SERVICE_NAME_EXECUTION_ENGINE);
                }
                else
                {
                    Util.DebugReport("Info: {0} service recovery options configuration failed. Exit code: {1}", SERVICE_NAME_EXECUTION_ENGINE, result);
                }
            }
            else
            {
                Util.DebugReport("Info: {0} service failed to register. Exit code: {1}", SERVICE_NAME_EXECUTION_ENGINE, result);
            }
        }

        /// <summary>
        /// Runs installutil /uninstall on the Bin copy, so the exe must still be present at that
        /// point.
        /// </summary>
        private void UnregisterCyrarexService()
        {
            Util.DebugReport("Info: Unregister Cyrarex Service.");
            
            Util.RunInstallutilTool(_targetPlatform, Path.Combine(_targetDir, @"Bin", EXE_NAME_EXECUTION_ENGINE), @"/LogFile= /LogToConsole=true /uninstall");
        }

        private void StartCyrarexService()
        {
            Util.DebugReport("Info: Starting Cyrarex Service.");

            StartService(SERVICE_NAME_EXECUTION_ENGINE);
        }

        private void StopCyrarexService()
        {
            Util.DebugReport("Info: Stopping Cyrarex Service.");

            StopService(SERVICE_NAME_EXECUTION_ENGINE, EXE_NAME_EXECUTION_ENGINE);
            // If for some reason "Cyrarex Execution Engine vX.Y.Z Debug Helper" service is still running make sure 
            // it is stopped as well in case we are upgrading from a pre-release build to a new released build.
            StopService(SERVICE_NAME_EXECUTION_ENGINE + " Debug Helper", EXE_NAME_EXECUTION_ENGINE);
        }

        private void ForceRemoveCyrarexService()
        {
            Util.DebugReport("Info: Force Removing Cyrarex Service.");
            
            ForceRemoveService(SERVICE_NAME_EXECUTION_ENGINE);
            // If for some reason "Cyrarex Execution Engine vX.Y.Z Debug Helper" service is still running make sure 
            // it is removed as well in case we are upgrading from a pre-release build to a new released build.
            ForceRemoveService(SERVICE_NAME_EXECUTION_ENGINE + " Debug Helper");
        }

        /// <summary>
        /// Starts the specified service if it is currently not running.
        /// </summary>
        /// <param name="serviceName">Name of the service to start.</param>
        private void StartService(string serviceName)
        {
            ServiceController ctrl = null;
            try
            {
                ctrl = new ServiceController(serviceName, GetLocalHostName());
                if (null != ctrl)
                {
                    // Running or already starting needs nothing. Stopped or stopping is started,
                    // and any other state (paused or pausing) is continued.
                    if ((ServiceControllerStatus.Running == ctrl.Status) ||
                        (ServiceControllerStatus.StartPending == ctrl.Status) ||
                        (ServiceControllerStatus.ContinuePending == ctrl.Status))
                    {
                        return;
                    }
                    if ((ServiceControllerStatus.Stopped == ctrl.Status) ||
                        (ServiceControllerStatus.StopPending == ctrl.Status))
                    {
                        ctrl.Start();
                    }
                    else
                    {
                        ctrl.Continue();
                    }
                }
            }
            catch (Exception excp)
            {
                // Errors are only logged, so a failed start does not fail Commit.
                Util.DebugReportException(excp, "StartService() failed");
            }
            finally
            {
                if (null != ctrl)
                {
                    ctrl.Close();
                    ctrl.Dispose();
                }
            }
        }

        /// <summary>
        /// Stops the specified service if it is currently not stopped.
        /// </summary>
        /// <param name="serviceName">Name of the service to stop.</param>
        private void StopService(string serviceName, string exeName)
        {
            ServiceController ctrl = null;
            try
            {
                try
                {
                    ctrl = new ServiceController(serviceName, GetLocalHostName());
                    if (null != ctrl)
                    {
                        // A missing service makes Status throw. That is logged below and the kill
                        // step still runs.
                        if (ServiceControllerStatus.Stopped == ctrl.Status)
                        {
                            return;
                        }
                        // A stop that is already pending is not requested again, only waited on.
                        if (ServiceControllerStatus.StopPending != ctrl.Status)
                        {
                            ctrl.Stop();
                        }
                        // Waits at most 30 seconds. A timeout throws, is logged below, and falls
                        // through to killing the process. Only a stop confirmed in time returns
                        // early.
                        ctrl.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30.0));
                        return;
                    }
                }
                catch (Exception excp)
                {
                    Util.DebugReportException(excp, "Failed to stop the service '{0}'", serviceName);
                }

                if (null != ctrl) // If ServiceController previously found then service is properly registered and exists.
                {
                    // But Services.msc can report that the service is running and does not allow
                    // you to stop it because a process has been deleted prior to stopping the service.
                    // In this case we will attempt to kill main exe process - hopefully the service will stop as a result.
                    Util.DebugReport("Warning: Attempting to kill service process '{0}'.", serviceName);
                }
                // Reached only when the controller path threw. The process is killed by its full
                // path in Bin, so the Debug Helper variant targets the same executable.
                Util.KillProcess(Path.Combine(_targetDir, @"Bin", exeName));
            }
            catch (Exception excp)
            {
                Util.DebugReportException(excp, "StopService() failed for '{0}'", serviceName);
            }
            finally
            {
                if (null != ctrl)
                {
                    ctrl.Close();
                    ctrl.Dispose();
                }
            }
        }

        /// <summary>
        /// Forcibly removes a service with the specified name.
        /// </summary>
        /// <param name="serviceName">Name of the service to remove.</param>
        private void ForceRemoveService(string serviceName)
        {
            try
            {
                // An empty path, from no matching service or a failed query, fails File.Exists, so
                // the sc DELETE fallback runs. The fallback also runs when the registered binary
                // exists but installutil /uninstall returns non-zero.
                string pathName = GetServiceExecutablePath(serviceName);
                if ((null != pathName) && File.Exists(pathName) &&
                    (0 == Util.RunInstallutilTool(_targetPlatform, pathName, @"/LogFile= /LogToConsole=true /uninstall")))
                {
                    return;
                }
                Util.RunServiceControlTool(_targetPlatform, string.Format(@"DELETE ""{0}""", serviceName));
            }
            catch (Exception excp)
            {
                Util.DebugReportException(excp, "ForceRemoveService() failed");
            }
        }

        /// <summary>
        /// The file path is built from the DataBaseDir parameter, e.g.
        /// &lt;DataBaseDir&gt;\ExecutionEngineData.db3. A missing file is skipped, and delete
        /// errors are only logged.
        /// </summary>
        private void RemoveExecutionEngineDB()
        {
            try
            {
                string connection = Path.Combine(_databaseDir, EXECUTION_ENGINE_DB_FILE_NAME);
                if (File.Exists(connection))
                {
                    File.Delete(connection);
                }
            }
            catch (Exception excp)
            {
                Util.DebugReportException(excp, "RemoveExecutionEngineDB() failed");
            }
        }

        #endregion

        #region Service Helpers

        /// <summary>
        /// Returns the path to the service executable file. 'WMIC service where (name="some_service") get PathName'
        /// this tell us where the data is stored, but we still need to parse out the path to the binary:
        /// </summary>
        /// <param name="serviceName">The name of the service.</param>
        public string GetServiceExecutablePath(string serviceName)
        {
            // The service name is placed inside single quotes in the WQL text.
            string query = string.Format("SELECT PathName FROM Win32_Service WHERE Name = '{0}'", serviceName);
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher(query);       
                foreach (ManagementObject mo in mos.Get())
                {
                    // Takes the first match only and strips double quotes from both ends of
                    // PathName, so a quoted path loses its quotes.
                    return mo.GetPropertyValue("PathName").ToString().Trim(new char[]{'"'});
                }
            }
            catch (Exception excp)
            {
                Util.DebugReport("Exception: GetServiceExecutablePath() failed. [{0}] {1}", excp.GetType().Name, excp.Message);
            }
            // Returns an empty string, never null, when nothing matches or the query throws.
            return string.Empty;
        }
        #endregion

        #region Firewall Rules Management

        /// <summary>
        /// Performs actions required after installation has been completed.
        /// </summary>
        private void AddFirewallRules()
        {
            Util.DebugReport("Info: Adding Firewall Rules.");

            string pathName = Path.Combine(_targetDir, @"Bin", EXE_NAME_MAIN_UI);
            // Each program gets two inbound rules: TCP with local port 8000 and any remote port, and
            // UDP on any port. Rule names come out as e.g. "Cyrarex UI (TCP-In)", and
            // RemoveFirewallRules must rebuild them exactly.
            AddFirewallRule(FW_RULE_NAME_MAIN_UI, pathName, @"TCP", FIREWALL_RULE_TCP_PORT, @"any", @"any");
            AddFirewallRule(FW_RULE_NAME_MAIN_UI, pathName, @"UDP", @"any", @"any", @"any");

            pathName = Path.Combine(_targetDir, @"Bin", EXE_NAME_WAVE_UI);
            AddFirewallRule(FW_RULE_NAME_WAVE_UI, pathName, @"TCP", FIREWALL_RULE_TCP_PORT, @"any", @"any");
            AddFirewallRule(FW_RULE_NAME_WAVE_UI, pathName, @"UDP", @"any", @"any", @"any");

            pathName = Path.Combine(_targetDir, @"Bin", EXE_NAME_WIND_UI);
            AddFirewallRule(FW_RULE_NAME_WIND_UI, pathName, @"TCP", FIREWALL_RULE_TCP_PORT, @"any", @"any");
            AddFirewallRule(FW_RULE_NAME_WIND_UI, pathName, @"UDP", @"any", @"any", @"any");

            pathName = Path.Combine(_targetDir, @"Bin", EXE_NAME_PREKEY);
            AddFirewallRule(FW_RULE_NAME_PREKEY, pathName, @"TCP", FIREWALL_RULE_TCP_PORT, @"any", @"any");
            AddFirewallRule(FW_RULE_NAME_PREKEY, pathName, @"UDP", @"any", @"any", @"any");

            pathName = Path.Combine(_targetDir, @"Bin", EXE_NAME_EXECUTION_ENGINE);
            AddFirewallRule(FW_RULE_NAME_EE, pathName, @"TCP", FIREWALL_RULE_TCP_PORT, @"any", @"any");
            AddFirewallRule(FW_RULE_NAME_EE, pathName, @"UDP", @"any", @"any", @"any");

            pathName = Path.Combine(_targetDir, @"Bin", EXE_NAME_LAUNCHER);
            AddFirewallRule(FW_RULE_NAME_LAUNCHER, pathName, @"TCP", FIREWALL_RULE_TCP_PORT, @"any", @"any");
            AddFirewallRule(FW_RULE_NAME_LAUNCHER, pathName, @"UDP", @"any", @"any", @"any");
        }

        /// <summary>
        /// Removes the firewall rules added during installation.
        /// </summary>
        private void RemoveFirewallRules()
        {
            Util.DebugReport("Info: Removing Firewall Rules.");

            string pathName = Path.Combine(_targetDir, @"Bin", EXE_NAME_MAIN_UI);
            RemoveFirewallRule(FW_RULE_NAME_MAIN_UI, @"TCP", pathName);
            RemoveFirewallRule(FW_RULE_NAME_MAIN_UI, @"UDP", pathName);

            pathName = Path.Combine(_targetDir, @"Bin", EXE_NAME_WAVE_UI);
            RemoveFirewallRule(FW_RULE_NAME_WAVE_UI, @"TCP", pathName);
            RemoveFirewallRule(FW_RULE_NAME_WAVE_UI, @"UDP", pathName);

            pathName = Path.Combine(_targetDir, @"Bin", EXE_NAME_WIND_UI);
            RemoveFirewallRule(FW_RULE_NAME_WIND_UI, @"TCP", pathName);
            RemoveFirewallRule(FW_RULE_NAME_WIND_UI, @"UDP", pathName);

            pathName = Path.Combine(_targetDir, @"Bin", EXE_NAME_PREKEY);
            RemoveFirewallRule(FW_RULE_NAME_PREKEY, @"TCP", pathName);
            RemoveFirewallRule(FW_RULE_NAME_PREKEY, @"UDP", pathName);

            pathName = Path.Combine(_targetDir, @"Bin", EXE_NAME_EXECUTION_ENGINE);
            RemoveFirewallRule(FW_RULE_NAME_EE, @"TCP", pathName);
            RemoveFirewallRule(FW_RULE_NAME_EE, @"UDP", pathName);

            pathName = Path.Combine(_targetDir, @"Bin", EXE_NAME_LAUNCHER);
            RemoveFirewallRule(FW_RULE_NAME_LAUNCHER, @"TCP", pathName);
            RemoveFirewallRule(FW_RULE_NAME_LAUNCHER, @"UDP", pathName);
        }

        private void AddFirewallRule(string name, string executible, string protocol, string localPort = "any", string remotePort = "any", string profile = "any")
        {
            // Optional command parameters that can be specified using <attribute>=<value>
            //    name - specifies the name of the firewall rule
            //    dir - specifies the direction of traffic to match with this rule.
            //        =in - specifies that the rule applies to inbound traffic
            //        =out - specifies that the rule applies to outbound traffic.
            //    protocol - specifies the protocol number that this firewall rule matches
            //        =any - any protocol
            //        =<0-255> - valid protocol numbers range from 0 to 255
            //        =icmpv4 - Internet control message protocol for IPv4
            //        =icmpv6 - Internet control message protocol for IPv6
            //        =tcp - Transmission Control Protocol
            //        =udp - User Datagram Protocol
            //    localport - specifies that network packets with matching local TCP/UDP ports must match this firewall rule.
            //        =any - any local port
            //        =<port range list> - see help for examples on port ranges
            //    remoteport - specifies that network packets with matching remote TCP/UDP ports must match this firewall rule.
            //        See *localport* for details.
            //    action - specifies the action that this firewall rule enforces
            //        =allow - specifies that the rule is an allow rule.
            //        =block - specifies that the rule is a block rule.
            //    program - specifies that network packets from or to this program must match this firewall rule.
            //    service - specifies that network packets from or to this service must match this firewall rule.
            //        =<service short name>
            //        =any
            //    profile - specifies that only network traffic that match the specified profiles match the firewall rule.
            //        =<profile> [[, <profile>]... ]
            //        where <profile> is one of the following values: domain,private,public,all
            //    security - specifies that rules should be unauthenticated, authenticated or negotiated but will still be considered
            //        secured if encryption is negotiated. If said part of an authenticated firewall rule,
            //        a connection is only allowed if it has first been authenticated from the IPsec module.
            //        =<none|negotiate|authenticate|authenc|authdynenc[,<value>]>
            //        where value is some combination of unencryption / encryption mechanisms (ie AH,ESP,NULL).
            //    interfacetype = specifies that only network traffic that is on the specified interface type can match the firewall rule.
            //        =<any|wireless|lan|ras>
            //    rmtcomputergrp - specifies that only computers that are in the remote computer group match the firewall rule
            //        =<SDDL>
            //    rmtusrgrp - specifies that only users that are in the remote user group match the firewall rule
            //        =<SDDL>
            //    edge - specifies that encapsulated packets traversing an edge device, (e.g. a network address translation or firewall device),
            //        are accepted by the firewall rule. An authentication exception is also automatically created for the rule.
            //        If "deferapp" is used and parameters that filter by program are not present, no authentication exception will be automatically created.
            //        Encapsulated traffic must be explicitly accepted by the network firewall.
            //        =< yes | no | deferapp | deferuser >
            string cmnd = string.Format(
                @"advfirewall firewall add rule name=""{0} ({1}-In)"" description=""{0} ({1}-In)"" dir=in protocol={1} localport={2} remoteport={3} action=allow profile={4} program=""{5}""",
                name,
                protocol,
                localPort,
                remotePort,
                profile,
                executible);
            // A non-zero netsh exit is only logged, and the remaining rules are still attempted.
            if (0 != Util.RunNetshTool(_targetPlatform, cmnd))
            {
                Util.DebugReport("Error: AddFirewallRule() failed.");
            }
        }

        private void RemoveFirewallRule(string name, string protocol, string executible)
        {
            // Deletion matches both the rule name and the program path, so a rule with the same
            // name for another path stays.
            string cmnd = string.Format("advfirewall firewall delete rule name=\"{0} ({1}-In)\" program=\"{2}\"", name, protocol, executible);
            if (0 != Util.RunNetshTool(_targetPlatform, cmnd))
            {
                Util.DebugReport("Error: RemoveFirewallRule() failed.");
            }
        }
        #endregion

        #region URL Reservation Management

        private void AddURLReservation()
        {
            Util.DebugReport("Info: Adding URL Reservation.");

            string url = GetExecutionEngineURL();
            if (null == url)
            {
                Util.DebugReport("Error: AddURLReservation() failed. Cannot find required URL.", url);
            }
            // Specifies the URL that this reservation is for.
            // sddl=<Security Descriptor Definition Language>
            //     D: Discretionary ACL
            //     A: Allow
            //       GX: Generic Execute
            //         WD: World
            string cmnd = string.Format("http add urlacl url={0} sddl=D:(A;;GX;;;WD)", url);
            // The SDDL grants GenericExecute to Everyone (WD), which lets a non-admin process
            // listen on this URL.
            if (0 != Util.RunNetshTool(_targetPlatform, cmnd))
            {
                Util.DebugReport("Error: AddURLReservation() failed.");
            }
        }

        private void RemoveURLReservation()
        {
            Util.DebugReport("Info: Removing URL Reservation.");
            
            // Removal recomputes the URL from the installed engine exe. It only matches the
            // reservation while that exe is present and still has the same ProductVersion.
            string url = GetExecutionEngineURL();
            if (null == url)
            {
                Util.DebugReport("Error: RemoveURLReservation() failed.");
            }
            string cmnd = string.Format("http delete urlacl url={0}", url);
            if (0 != Util.RunNetshTool(_targetPlatform, cmnd))
            {
                Util.DebugReport("Error: RemoveURLReservation() failed.");
            }
        }
        #endregion

        #region Configuration Management

        private void WriteGlobalConfiguration()
        {
            try
            {
                // The file lives at CommonApplicationData\ExampleEng\Cyrarex\Version
                // 2025.1.3\CyrarexGlobal.config, one file per short version. The database key is
                // the literal "DatabaseDir", which differs in case from the "DataBaseDir"
                // parameter name. The examples key reuses "ExamplesDir".
                SettingsBase Config = ConfigFile.AccessConfigFile(GLOBAL_CONFIG_FILE);
                Config["DatabaseDir"] = _databaseDir;
                Config[PARAM_EXAMPLES_DIR] = _examplesDir;
                Config.Save();
            }
            catch (Exception excp)
            {
                Util.DebugReportException(excp, "WriteGlobalConfiguration() failed");
            }
        }

        /// <summary>
        /// Errors are swallowed silently so rollback goes on with its remaining steps.
        /// </summary>
        private void DeleteGlobalConfiguration()
        {
            try
            {
                if (File.Exists(GLOBAL_CONFIG_FILE))
                {
                    File.Delete(GLOBAL_CONFIG_FILE);
                }
            }
            catch
            {
                // Ignore any error.
            }
        }

        #endregion

        #region File Management

        private void StopAllCyrarexProcesses()
        {
            Util.DebugReport("Info: Stopping Cyrarex processes if there are any.");

            Util.KillProcess(Path.Combine(_targetDir, @"Bin", @"*.exe"));
        }

        private void RemoveTLBFiles()
        {
            Util.DebugReport("Info: Deleting TLB Files.");

            try 
            {
                // Searches the whole target tree, not only Bin. The first delete that throws ends
                // the loop, so any later .tlb files stay.
                string[] tlbFiles = Directory.GetFileSystemEntries(_targetDir, "*.tlb", SearchOption.AllDirectories);
                foreach (string tlb in tlbFiles)
                {
                    File.Delete(tlb);
                }
            }
            catch (Exception excp)
            {
                Util.DebugReportException(excp, "Failed to deleting TLB files");
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Obtains the local system host name.
        /// </summary>
        public static string GetLocalHostName()
        {
            if (null == _localHostName)
            {
                try
                {
                    // Use GetHostName() to get the host name of this computer then use GetHostEntry().
                    // Always use resolved Host.HostName instead of Host.Name as Host.Name might not be equal to Host.HostName.
                    _localHostName = Dns.GetHostEntry(Dns.GetHostName()).HostName;
                }
                catch
                {
                    // The fallback is cached too, so a failed lookup is not retried on later
                    // calls.
                    _localHostName = "localhost"; // Use default.
                }
            }
            return _localHostName;
        }

        /// <summary>
        /// Generates and returns URL for local server.
        /// </summary>
        private string GetExecutionEngineURL()
        {
            // Returns null on any failure. A missing exe is only logged here, then makes
            // GetVersionInfo throw, which also yields null.
            string url = null;
            try
            {
                string targetAppPath = Path.Combine(_targetDir, @"Bin", EXE_NAME_EXECUTION_ENGINE);
                if (!File.Exists(targetAppPath))
                {
                    Util.DebugReport("Error: GetExecutionEngineURL() failed. Cannot find ExecutionEngine executable file '{0}'.", targetAppPath);
                }

                // ProductVersion of the installed exe names the URL, not VersionClass, so the
                // reservation follows whatever version that file carries.
                string fileVersion = FileVersionInfo.GetVersionInfo(targetAppPath).ProductVersion;

                url = string.Format(CYRAREX_HTTP_SERVICE_ADDRESS_BASE, fileVersion);
            }
            catch (Exception excp)
            {
                Util.DebugReportException(excp, "GetExecutionEngineURL() failed");
            }
            return url;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// components is created only by InitializeComponent, so it may be null here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        
        #endregion
    }
}
